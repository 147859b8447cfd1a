using System.Collections.Generic;
using QuavaRix;

/// <summary>
/// One of the avatar's social lists (friends, followers, helpers ...) as its pages came from the
/// server: the avatars on it, the last page read and whether a fetch is under way.
/// </summary>
public class FriendListData
{
	public FriendListData()
	{
		FriendList = new List<FriendPaperItem>();
	}

	public List<FriendPaperItem> FriendList { get; private set; }
	public short LastPageNo { get; set; }
	public bool IsServerSyncing { get; set; }

	public FriendPaperItem FindFriend(long avatarID)
	{
		return FriendList.Find(a => a.AvatarId == avatarID);
	}

	/// <summary>
	/// A page's avatars replace the ones known before; the fetch is over.
	/// </summary>
	public void AddPage(FriendPaper paper)
	{
		IsServerSyncing = false;
		if (paper.ItemList == null)
			return;
		foreach (FriendPaperItem item in paper.ItemList)
		{
			FriendList.RemoveAll(a => a.AvatarId == item.AvatarId);
			FriendList.Add(item);
		}
	}
}
