using UnityEngine;

/// <summary>
/// A bouquet of roses left in the player's own town: the button shows who gave how many, to
/// pick them up. No button of its own is named (ActionButtonID has none for bouquets), so it
/// takes the plain Select.
/// </summary>
public class PosyActionSelect : TargetActionBase
{
	public override ActionButtonID ButtonID
	{
		get { return ActionButtonID.Select; }
	}

	protected override bool IsAvailable()
	{
		return ManagerBase<DataManager>.Instance.IsInMyTown() && ManagerBase<PosyManager>.Instance.FindController(GetComponent<Identity>().instanceID) != null;
	}

	public override void Run()
	{
		ManagerBase<UIManager>.Instance.ActionCtrl.HideActionMenu();
		NetworkHelper.SendPosyRead((int)ManagerBase<PosyManager>.Instance.FindController(GetComponent<Identity>().instanceID).GetData().PosyID);
	}
}
