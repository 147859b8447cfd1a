using UnityEngine;

/// <summary>
/// A letter left in the player's own town: the button reads it (its sender and text), from where
/// it may be thrown away.
/// </summary>
public class LetterActionSelect : TargetActionBase
{
	public override ActionButtonID ButtonID
	{
		get { return ActionButtonID.LetterSelect; }
	}

	protected override bool IsAvailable()
	{
		return ManagerBase<DataManager>.Instance.IsInMyTown() && ManagerBase<LetterManager>.Instance.FindController(GetComponent<Identity>().instanceID) != null;
	}

	public override void Run()
	{
		ManagerBase<UIManager>.Instance.ActionCtrl.HideActionMenu();
		NetworkHelper.SendLetterRead((int)ManagerBase<LetterManager>.Instance.FindController(GetComponent<Identity>().instanceID).GetData().LetterNo);
	}
}
