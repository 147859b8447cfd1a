/// <summary>
/// The friend screen's lists.
/// </summary>
public static class Friend
{
	/// <summary>
	/// The tabs of the friend widget, in their order ("Tabs/0" ...).
	/// </summary>
	public enum TabButtonType
	{
		Friend,
		Follower,
		Helper,
		FacebookFriend,
	}
}
