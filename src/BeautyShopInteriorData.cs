using QuavaRix;

/// <summary>
/// A beauty shop's room and the beauty shop grade it belongs to.
/// </summary>
public class BeautyShopInteriorData
{
	public BeautyShopInteriorData(InstanceID interiorID, QuavaRix.Blueprint.BeautyShop buildingInteriorRef)
	{
		InteriorID = interiorID;
		BuildingInteriorRef = buildingInteriorRef;
	}

	public InstanceID InteriorID { get; private set; }
	public QuavaRix.Blueprint.BeautyShop BuildingInteriorRef { get; private set; }
}
