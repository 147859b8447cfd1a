using UnityEngine;

/// <summary>
/// The road shop of a town: the button opens its stall ("RoadShop Widget"), the player's own to
/// sell from, another town's to buy from.
/// </summary>
public class RoadShopActionSelect : TargetActionBase
{
	public override ActionButtonID ButtonID
	{
		get { return ActionButtonID.RoadShopSelect; }
	}

	protected override bool IsAvailable()
	{
		TownData town = ManagerBase<DataManager>.Instance.GetTown();
		return town != null && (town.RoadShop != null || town.ID == -1);
	}

	public override void Run()
	{
		ManagerBase<UIManager>.Instance.ActionCtrl.HideActionMenu();
		ManagerBase<UIManager>.Instance.ChangeToGUIView("RoadShop Widget");
	}
}
