/// <summary>
/// The chat panel's terms (ChatWidget).
/// </summary>
public static class ChatInzi
{
	/// <summary>
	/// The panel's tabs, by their index: the town and global lines, and the visitors.
	/// </summary>
	public enum Tab
	{
		Normal,
		Visitor,
	}
}
