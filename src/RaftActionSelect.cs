using UnityEngine;

/// <summary>
/// The dock of the player's own town: the button opens the raft, the Raft Wait Widget while it is
/// still on its way, else the Raft Widget.
/// </summary>
public class RaftActionSelect : TargetActionBase
{
	public override ActionButtonID ButtonID
	{
		get { return ActionButtonID.ShipStuff; }
	}

	protected override bool IsAvailable()
	{
		return ManagerBase<DataManager>.Instance.IsInMyTown() && ManagerBase<DataManager>.Instance.GetRaft() != null;
	}

	public override void Run()
	{
		ManagerBase<UIManager>.Instance.ActionCtrl.HideActionMenu();
		bool waiting = ManagerBase<DataManager>.Instance.GetRaft().WillOpenAt > ManagerBase<NetworkManager>.Instance.Now;
		ManagerBase<UIManager>.Instance.ChangeToGUIView(waiting ? "Raft Wait Widget" : "Raft Widget");
	}
}
