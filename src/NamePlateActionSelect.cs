/// <summary>
/// A name plate of the player's own town: the button opens the plate's text for writing
/// ("NamePlate Widget", as a screen of its own: its OK and close go back to the town).
/// </summary>
public class NamePlateActionSelect : TargetActionBase
{
	public override ActionButtonID ButtonID
	{
		get { return ActionButtonID.NamePlateSelect; }
	}

	protected override bool IsAvailable()
	{
		return ManagerBase<DataManager>.Instance.IsInMyTown();
	}

	public override void Run()
	{
		ManagerBase<UIManager>.Instance.ActionCtrl.HideActionMenu();
		NamePlateController ctrl = ManagerBase<NamePlateManager>.Instance.FindController(GetComponent<Identity>().instanceID);
		ManagerBase<UIManager>.Instance.ChangeToGUIView<NamePlateWidget>("NamePlate Widget", GUIViewOption.Default, widget =>
		{
			widget.ctrl = ctrl;
			widget.SetDirtyView();
		});
	}
}
