/// <summary>
/// The town's craft shop building.
/// </summary>
public class CraftShopController : BuildingController
{
	CraftShopData data;

	/// <summary>
	/// All base arguments come from data.CraftShopRef, which must be non-null.
	/// </summary>
	public CraftShopController(CraftShopData data)
		: base(data, data.CraftShopRef.ID, data.CraftShopRef.BundleNumber, data.CraftShopRef.Exterior, data.CraftShopRef.Area, data.CraftShopRef.PivotOffset)
	{
		this.data = data;
	}

	/// <summary>
	/// Hides the base GetData rather than overriding it; only a CraftShopController reference
	/// reaches this one.
	/// </summary>
	public new CraftShopData GetData()
	{
		return data;
	}
}
