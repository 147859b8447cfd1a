/// <summary>
/// The beauty shop's room, with its chair (BeautyShopChair) and its walls (IndoorBeautyShop).
/// </summary>
public class BeautyShopInteriorController : InteriorController
{
	BeautyShopInteriorData data;

	public BeautyShopInteriorController(BeautyShopInteriorData data)
		: base(data.InteriorID, data.BuildingInteriorRef.BundleNumber, data.BuildingInteriorRef.Exterior + InteriorSuffix)
	{
		this.data = data;
	}

	public BeautyShopInteriorData GetData()
	{
		return data;
	}
}
