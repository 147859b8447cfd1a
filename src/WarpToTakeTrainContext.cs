/// <summary>
/// A walk out of a building to take the train to another town; LeaveBuildingJob starts the trip
/// once outdoors.
/// </summary>
public class WarpToTakeTrainContext : WarpContext
{
	public long townID;
}
