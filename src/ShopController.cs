/// <summary>
/// A shop building (a beauty shop too, by its id's kind). The action cue shows while the shop has
/// news for its owner: a change inside it, or a construction that waits to be completed. Its
/// actions upgrade it, and go into a beauty shop.
/// </summary>
public class ShopController : BuildingController
{
	ShopData data;

	public ShopController(ShopData data)
		: base(data,
			data.ID.idType == IdentifierType.BeautyShop ? data.BeautyShopRef.ID : data.ShopRef.ID,
			data.ID.idType == IdentifierType.BeautyShop ? data.BeautyShopRef.BundleNumber : data.ShopRef.BundleNumber,
			data.ID.idType == IdentifierType.BeautyShop ? data.BeautyShopRef.Exterior : data.ShopRef.Exterior,
			data.ID.idType == IdentifierType.BeautyShop ? data.BeautyShopRef.Area : data.ShopRef.Area,
			data.ID.idType == IdentifierType.BeautyShop ? data.BeautyShopRef.PivotOffset : data.ShopRef.PivotOffset)
	{
		this.data = data;
	}

	public new ShopData GetData()
	{
		return data;
	}

	protected override void OnLoad()
	{
		base.OnLoad();
		if (data.ID.idType == IdentifierType.BeautyShop)
		{
			GOHelper.GetComponent<BeautyShopActionEnter>(physicalObject.gameObject);
		}
		GOHelper.GetComponent<ShopActionUpgrade>(physicalObject.gameObject);
		UpdateActionMark();
		UpdateTimeCheck();
	}

	public void UpdateActionMark()
	{
		SetActionMark(data.ShopChanged || data.IsWaitForBuildComplete());
	}

	/// <summary>
	/// While the shop is being built, the cue is checked again when the construction ends.
	/// </summary>
	public void UpdateTimeCheck()
	{
		if (physicalObject == null)
		{
			return;
		}
		TraitTimeTrigger trigger = GOHelper.GetComponent<TraitTimeTrigger>(physicalObject.gameObject);
		trigger.StopAll();
		if (data.IsWaitForBuild())
		{
			trigger.Run(data.BuildAt, GOAction.New(physicalObject.gameObject).OnLive(UpdateActionMark));
		}
	}
}
