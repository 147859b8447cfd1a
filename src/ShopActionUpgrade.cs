/// <summary>
/// The player's own shop or beauty shop while a grade above it exists: the button opens the
/// upgrade ("BuildingUpgrade Widget"), as the house's does. A beauty shop's next grade is in its
/// group, a shop's of its shop type.
/// </summary>
public class ShopActionUpgrade : TargetActionBase
{
	public override ActionButtonID ButtonID
	{
		get { return ActionButtonID.BuildingUpgrade; }
	}

	private ShopData GetData()
	{
		BuildingController building = ManagerBase<BuildingManager>.Instance.FindController(GetComponent<Identity>().instanceID);
		return building != null ? building.GetData() as ShopData : null;
	}

	protected override bool IsAvailable()
	{
		ShopData shop = GetData();
		if (!ManagerBase<DataManager>.Instance.IsInMyTown() || shop == null)
		{
			return false;
		}
		if (shop.ID.idType == IdentifierType.Shop)
		{
			return DataHelper.GetNextGradeShop(shop.ShopRef.ShopType, shop.ShopRef.Grade) != null;
		}
		foreach (QuavaRix.Blueprint.BeautyShop row in BlueprintStorage.Instance.Tables.BeautyShop.Records.Values)
		{
			if (row.GroupID == shop.BeautyShopRef.GroupID && row.Grade == shop.BeautyShopRef.Grade + 1)
			{
				return true;
			}
		}
		return false;
	}

	public override void Run()
	{
		ManagerBase<UIManager>.Instance.ActionCtrl.HideActionMenu();
		ShopData shop = GetData();
		int refID = shop.ID.idType == IdentifierType.Shop ? shop.ShopRef.ID : shop.BeautyShopRef.ID;
		ManagerBase<UIManager>.Instance.ChangeToGUIView<BuildingUpgradeWidget>(HouseActionUpgrade.BuildingUpgradeWidgetID, GUIViewOption.Default, widget =>
		{
			widget.SetTargetInfo(shop.ID.idType, shop.BuildingId.id, refID);
			widget.SetDirtyView();
		});
	}
}
