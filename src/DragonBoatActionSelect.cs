using UnityEngine;

/// <summary>
/// The delivery pot of the town shown: the button opens the DragonBoat Widget, the town's boats
/// and their crates (a resident's crates that ask for help are filled for them).
/// </summary>
public class DragonBoatActionSelect : TargetActionBase
{
	public override ActionButtonID ButtonID
	{
		get { return ActionButtonID.AirShipStuff; }
	}

	protected override bool IsAvailable()
	{
		return true;
	}

	public override void Run()
	{
		ManagerBase<UIManager>.Instance.ActionCtrl.HideActionMenu();
		ManagerBase<UIManager>.Instance.ChangeToGUIView("DragonBoat Widget");
	}
}
