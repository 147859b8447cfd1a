using QuavaRix;
using QuavaRix.Blueprint;

/// <summary>
/// The town's house: its grade's blueprint, its interior and the interior points its decoration
/// earns.
/// </summary>
public class HouseData : BuildingData
{
	public QuavaRix.Blueprint.House HouseRef { get; private set; }
	public HouseInteriorData InteriorData { get; private set; }
	public int InteriorPoint { get; set; }

	/// <summary>
	/// The house's number is its grade's ref; the interior takes the same ref.
	/// </summary>
	public HouseData Set(int houseRefID, GrPos pos, Direction direction)
	{
		base.Set(new InstanceID(IdentifierType.House, 0), new InstanceID(IdentifierType.HouseInterior, houseRefID), pos, direction);
		SetHouseRefID(houseRefID);
		return this;
	}

	public void SetHouseRefID(int houseRefID)
	{
		SetInteriorId(houseRefID);
		HouseRef = BlueprintStorage.Instance.Tables.House[houseRefID];
	}

	public void SetInteriorData(HouseInteriorData interiorData)
	{
		InteriorData = interiorData;
	}
}
