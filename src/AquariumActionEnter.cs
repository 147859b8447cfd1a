/// <summary>
/// The aquarium of the town shown: the button goes in as the house's does, VisitBuildingJob
/// putting the player in the aquarium's room with its tanks.
/// </summary>
public class AquariumActionEnter : HouseActionEnter
{
	protected override IJob EnterJob()
	{
		return new VisitBuildingJob(ManagerBase<DataManager>.Instance.GetBuilding<AquariumData>().ID, false);
	}
}
