/// <summary>
/// The craft shop's room, with its making place (CraftMaking).
/// </summary>
public class CraftShopInteriorController : InteriorController
{
	CraftShopInteriorData data;

	public CraftShopInteriorController(CraftShopInteriorData data)
		: base(data.InteriorID, data.BuildingInteriorRef.BundleNumber, data.BuildingInteriorRef.Exterior + InteriorSuffix)
	{
		this.data = data;
	}

	public CraftShopInteriorData GetData()
	{
		return data;
	}
}
