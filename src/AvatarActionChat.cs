using UnityEngine;

/// <summary>
/// Another player's avatar in the town: the button proposes a one-to-one chat to it; the wait shows
/// until its answer comes (OneToOneChatChangeNoti).
/// </summary>
public class AvatarActionChat : TargetActionBase
{
	public override ActionButtonID ButtonID
	{
		get { return ActionButtonID.AvatarChat; }
	}

	protected override bool IsAvailable()
	{
		return GetComponent<Identity>().instanceID.id != ManagerBase<DataManager>.Instance.GetMyAvatarID();
	}

	public override void Run()
	{
		ManagerBase<UIManager>.Instance.ActionCtrl.HideActionMenu();
		NetworkHelper.SendOneToOneChatPropose(GetComponent<Identity>().instanceID.id, null);
	}
}
