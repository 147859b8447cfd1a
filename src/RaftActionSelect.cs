using UnityEngine;

/// <summary>
/// The dock of the town shown: the button opens the raft, the Raft Wait Widget while it is still on
/// its way, else the Raft Widget.
/// </summary>
public class RaftActionSelect : TargetActionBase
{
	public override ActionButtonID ButtonID
	{
		get { return ActionButtonID.ShipStuff; }
	}

	protected override bool IsAvailable()
	{
		// In a resident's town the raft opens only once it is in, for its boxes that ask for help.
		RaftData raft = ManagerBase<DataManager>.Instance.GetRaft();
		return raft != null && (ManagerBase<DataManager>.Instance.IsInMyTown() || raft.WillOpenAt <= ManagerBase<NetworkManager>.Instance.Now);
	}

	public override void Run()
	{
		ManagerBase<UIManager>.Instance.ActionCtrl.HideActionMenu();
		bool waiting = ManagerBase<DataManager>.Instance.GetRaft().WillOpenAt > ManagerBase<NetworkManager>.Instance.Now;
		ManagerBase<UIManager>.Instance.ChangeToGUIView(waiting ? "Raft Wait Widget" : "Raft Widget");
	}
}
