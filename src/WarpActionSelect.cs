/// <summary>
/// The exit of an interior (a Warp): the button leaves the building for the town.
/// </summary>
public class WarpActionSelect : TargetActionBase
{
	public override ActionButtonID ButtonID
	{
		get { return ActionButtonID.WarpSelect; }
	}

	protected override bool IsAvailable()
	{
		return !ManagerBase<DataManager>.Instance.IsOutdoor();
	}

	public override void Run()
	{
		ManagerBase<UIManager>.Instance.ActionCtrl.HideActionMenu();
		GetComponent<Warp>().OnWarp();
	}
}
