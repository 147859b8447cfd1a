using System.Collections;
using Nettention.Proud;

/// <summary>
/// The jobs that keep the player's P2P group (the players in the same place of the town) in step
/// as its members come and go.
/// </summary>
public static partial class Jobs
{
	/// <summary>
	/// A player joined the group: the player's character is announced to the newcomer alone, so it
	/// sees where the player stands (a spawn sent to one host is not a broadcast).
	/// </summary>
	public static Job SyncP2PJoin(HostID memberHostId, HostID groupHostId)
	{
		return new Job(AnnounceToNewMember(memberHostId, groupHostId));
	}

	/// <summary>
	/// A player left the group. When it is the player itself, the town's group is cleared, so the
	/// routes the player sends no longer go to that group.
	/// </summary>
	public static Job SyncP2PLeave(HostID memberHostId, HostID groupHostId)
	{
		return new Job(ForgetGroup(memberHostId, groupHostId));
	}

	private static IEnumerator AnnounceToNewMember(HostID memberHostId, HostID groupHostId)
	{
		if (GameManager.IsTownConfigured() == false
			|| (int)groupHostId != ManagerBase<DataManager>.Instance.GetP2PGroupID()
			|| (int)memberHostId == ManagerBase<NetworkManager>.Instance.GetLocalHostID())
		{
			yield break;
		}

		ManagerBase<AvatarManager>.Instance.GetPlayerCharacter().GetComponent<CharacterNetSync>().NotifySpawn((int)memberHostId);
	}

	private static IEnumerator ForgetGroup(HostID memberHostId, HostID groupHostId)
	{
		if ((int)memberHostId == ManagerBase<NetworkManager>.Instance.GetLocalHostID()
			&& (int)groupHostId == ManagerBase<DataManager>.Instance.GetP2PGroupID())
		{
			LCon.Log("Left P2P group {0}", groupHostId);
			GameManager.Connection.P2pGroupID = (int)HostID.HostID_None;
		}
		yield break;
	}
}
