/// <summary>
/// The player's own house while a house of the next grade exists: the button opens the upgrade
/// ("BuildingUpgrade Widget"): before and after, the materials owned and needed, and its OK.
/// </summary>
public class HouseActionUpgrade : TargetActionBase
{
	public const string BuildingUpgradeWidgetID = "BuildingUpgrade Widget";

	public override ActionButtonID ButtonID
	{
		get { return ActionButtonID.HouseUpgrade; }
	}

	protected override bool IsAvailable()
	{
		HouseController house = ManagerBase<BuildingManager>.Instance.FindHouseController();
		if (!ManagerBase<DataManager>.Instance.IsInMyTown() || house == null)
		{
			return false;
		}
		int grade = house.GetData().HouseRef.Grade;
		foreach (QuavaRix.Blueprint.House row in BlueprintStorage.Instance.Tables.House.Records.Values)
		{
			if (row.Grade == grade + 1)
			{
				return true;
			}
		}
		return false;
	}

	public override void Run()
	{
		ManagerBase<UIManager>.Instance.ActionCtrl.HideActionMenu();
		HouseData house = ManagerBase<BuildingManager>.Instance.FindHouseController().GetData();
		ManagerBase<UIManager>.Instance.ChangeToGUIView<BuildingUpgradeWidget>(BuildingUpgradeWidgetID, GUIViewOption.Default, widget =>
		{
			widget.SetTargetInfo(IdentifierType.House, house.BuildingId.id, house.HouseRef.ID);
			widget.SetDirtyView();
		});
	}
}
