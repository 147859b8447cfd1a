using UnityEngine;

/// <summary>
/// Edge-of-screen arrow toward a visiting avatar, as the raft's locator points at the raft, with
/// the first letter of the visitor's nickname on it ("Child/Abbr").
/// </summary>
public class AvatarLocatorWidget : RaftLocatorWidget
{
	public long visitorID;

	protected override void Start()
	{
		base.Start();
		AvatarData avatar = ManagerBase<AvatarManager>.Instance.GetAvatar(visitorID);
		string nickname = avatar != null ? avatar.Nickname : null;
		transform.Find("Child/Abbr").GetComponent<UILabel>().text = string.IsNullOrEmpty(nickname) ? string.Empty : nickname.Substring(0, 1) + ".";
	}
}
