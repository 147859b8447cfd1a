/// <summary>
/// The call-dweller post of the player's own town: the button opens the residents' list.
/// </summary>
public class CallDwellerActionSelect : TargetActionBase
{
	public override ActionButtonID ButtonID
	{
		get { return ActionButtonID.CallDwellerSelect; }
	}

	protected override bool IsAvailable()
	{
		return ManagerBase<DataManager>.Instance.IsInMyTown();
	}

	public override void Run()
	{
		ManagerBase<UIManager>.Instance.ActionCtrl.HideActionMenu();
		ManagerBase<UIManager>.Instance.ChangeToGUIView("Dweller Widget");
	}
}
