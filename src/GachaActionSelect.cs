using UnityEngine;

/// <summary>
/// The gacha machine of the player's own town: the button opens the gacha board.
/// </summary>
public class GachaActionSelect : TargetActionBase
{
	public override ActionButtonID ButtonID
	{
		get { return ActionButtonID.GachaSelect; }
	}

	public override int LevLimit
	{
		get { return BlueprintStorage.Instance.GetActionPermitLevel(QuavaRix.Blueprint.PermitActionType.Gacha); }
	}

	protected override bool IsAvailable()
	{
		return ManagerBase<DataManager>.Instance.IsInMyTown();
	}

	public override void Run()
	{
		ManagerBase<UIManager>.Instance.ActionCtrl.HideActionMenu();
		ManagerBase<UIManager>.Instance.ChangeToGUIView("Gacha Widget");
	}
}
