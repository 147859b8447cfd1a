/// <summary>
/// Where the player is: the town, and the building and interior when indoors (InvalidID when
/// outdoors), with their blueprint references and the outdoor map.
/// </summary>
public class WorldSceneData
{
	public long TownID;
	public InstanceID BuildingID = InstanceID.InvalidID;
	public int BuildingRefID;
	public InstanceID InteriorID = InstanceID.InvalidID;
	public int InteriorRefID;
	public int MapType;

	public WorldSceneData()
	{
	}

	/// <summary>
	/// A copy, e.g. to remember the scene that is being left.
	/// </summary>
	public WorldSceneData(WorldSceneData other)
	{
		TownID = other.TownID;
		BuildingID = other.BuildingID;
		BuildingRefID = other.BuildingRefID;
		InteriorID = other.InteriorID;
		InteriorRefID = other.InteriorRefID;
		MapType = other.MapType;
	}

	public bool IsOutdoor()
	{
		return InteriorID == InstanceID.InvalidID;
	}
}
