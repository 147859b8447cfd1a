using QuavaRix;

/// <summary>
/// A craft shop's room and the craft shop grade it belongs to.
/// </summary>
public class CraftShopInteriorData
{
	public CraftShopInteriorData(InstanceID interiorID, QuavaRix.Blueprint.CraftShop buildingInteriorRef)
	{
		InteriorID = interiorID;
		BuildingInteriorRef = buildingInteriorRef;
	}

	public InstanceID InteriorID { get; private set; }
	public QuavaRix.Blueprint.CraftShop BuildingInteriorRef { get; private set; }
}
