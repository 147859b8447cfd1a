using UnityEngine;

/// <summary>
/// The delivery pot of the player's own town: the button opens the DragonBoat Widget, its boats
/// and their crates.
/// </summary>
public class DragonBoatActionSelect : TargetActionBase
{
	public override ActionButtonID ButtonID
	{
		get { return ActionButtonID.AirShipStuff; }
	}

	protected override bool IsAvailable()
	{
		return ManagerBase<DataManager>.Instance.IsInMyTown();
	}

	public override void Run()
	{
		ManagerBase<UIManager>.Instance.ActionCtrl.HideActionMenu();
		ManagerBase<UIManager>.Instance.ChangeToGUIView("DragonBoat Widget");
	}
}
