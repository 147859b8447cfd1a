/// <summary>
/// The player's own aquarium while an aquarium of the next grade exists: the button opens the
/// upgrade ("BuildingUpgrade Widget"), as the house's does.
/// </summary>
public class AquariumActionUpgrade : TargetActionBase
{
	public override ActionButtonID ButtonID
	{
		get { return ActionButtonID.BuildingUpgrade; }
	}

	protected override bool IsAvailable()
	{
		AquariumData aquarium = ManagerBase<DataManager>.Instance.GetBuilding<AquariumData>();
		if (!ManagerBase<DataManager>.Instance.IsInMyTown() || aquarium == null)
		{
			return false;
		}
		foreach (QuavaRix.Blueprint.Aquarium row in BlueprintStorage.Instance.Tables.Aquarium.Records.Values)
		{
			if (row.Grade == aquarium.AquariumRef.Grade + 1)
			{
				return true;
			}
		}
		return false;
	}

	public override void Run()
	{
		ManagerBase<UIManager>.Instance.ActionCtrl.HideActionMenu();
		AquariumData aquarium = ManagerBase<DataManager>.Instance.GetBuilding<AquariumData>();
		ManagerBase<UIManager>.Instance.ChangeToGUIView<BuildingUpgradeWidget>(HouseActionUpgrade.BuildingUpgradeWidgetID, GUIViewOption.Default, widget =>
		{
			widget.SetTargetInfo(IdentifierType.Aquarium, aquarium.BuildingId.id, aquarium.AquariumRef.ID);
			widget.SetDirtyView();
		});
	}
}
