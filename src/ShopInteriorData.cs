using QuavaRix;

/// <summary>
/// A shop's room: the shop it belongs to and the shop grade that gives its room.
/// </summary>
public class ShopInteriorData
{
	public ShopInteriorData(InstanceID buildingID, InstanceID interiorID, QuavaRix.Blueprint.Shop buildingInteriorRef)
	{
		BuildingID = buildingID;
		InteriorID = interiorID;
		BuildingInteriorRef = buildingInteriorRef;
	}

	public InstanceID BuildingID { get; private set; }
	public InstanceID InteriorID { get; private set; }
	public QuavaRix.Blueprint.Shop BuildingInteriorRef { get; private set; }
}
