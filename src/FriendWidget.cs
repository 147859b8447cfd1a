using UnityEngine;
using QuavaRix;

/// <summary>
/// The friend lists, one per tab (Friend.TabButtonType): friends, followers, helpers and Facebook
/// friends, in a reused grid of FriendSlot rows. A list that is empty is asked from the server when
/// its tab opens; the rows redraw when its pages arrive. A row's button visits that town, its
/// picture shows the profile.
/// </summary>
public class FriendWidget : PopupBaseSlideH
{
	public UIReuseGrid uiGrid;

	private Friend.TabButtonType tab = Friend.TabButtonType.Friend;
	private int shownCount = -1;

	protected override void Start()
	{
		base.Start();
		SetupViewTransform(transform.Find("Child"));
	}

	protected override void OnUpdateView()
	{
		for (int i = 0; i <= (int)Friend.TabButtonType.FacebookFriend; i++)
		{
			viewTransform.Find("Tabs/" + i + "/On").gameObject.SetActive(i == (int)tab);
			viewTransform.Find("Tabs/" + i + "/Off").gameObject.SetActive(i != (int)tab);
		}
		FriendListData list = GetList(tab);
		if (list.FriendList.Count == 0 && !list.IsServerSyncing)
		{
			RequestList(tab);
		}
		UpdateList();
	}

	/// <summary>
	/// Redraws when the shown list changes size (a page came in).
	/// </summary>
	protected override void OnUpdateState()
	{
		if (GetList(tab).FriendList.Count != shownCount)
		{
			UpdateList();
		}
	}

	private static FriendListData GetList(Friend.TabButtonType tab)
	{
		DataManager data = ManagerBase<DataManager>.Instance;
		switch (tab)
		{
			case Friend.TabButtonType.Follower: return data.GetFollower();
			case Friend.TabButtonType.Helper: return data.GetHelper();
			case Friend.TabButtonType.FacebookFriend: return data.GetFBFriend();
			default: return data.GetFriend();
		}
	}

	private static void RequestList(Friend.TabButtonType tab)
	{
		switch (tab)
		{
			case Friend.TabButtonType.Follower: NetworkHelper.SendFriendFollowerList(1); break;
			case Friend.TabButtonType.Helper: NetworkHelper.SendFriendHelperList(1); break;
			case Friend.TabButtonType.FacebookFriend: NetworkHelper.SendFacebookFriendList(1); break;
			default: NetworkHelper.SendFriendList(1); break;
		}
	}

	private void UpdateList()
	{
		FriendListData list = GetList(tab);
		shownCount = list.FriendList.Count;
		uiGrid.ClearItem(false);
		for (int i = 0; i < list.FriendList.Count; i++)
		{
			FriendCellData cell = new FriendCellData(i, list.FriendList[i], tab == Friend.TabButtonType.Friend);
			cell.OnClickVisit = new EventDelegate(this, "OnClickVisit");
			cell.OnClickInfo = new EventDelegate(this, "OnClickInfo");
			uiGrid.AddItem(cell, false);
		}
		uiGrid.UpdateAll();
		viewTransform.Find("NoData").gameObject.SetActive(shownCount == 0 && !list.IsServerSyncing);
	}

	/// <summary>
	/// The pages of the tab's list have been read from the server.
	/// </summary>
	public void UpdateSyncedData(Friend.TabButtonType syncedTab)
	{
		if (syncedTab == tab && viewTransform != null)
		{
			UpdateList();
		}
	}

	/// <summary>
	/// The server had nothing (more) to give: the list shows as it is, or as empty.
	/// </summary>
	public void UpdateNoSyncedData()
	{
		if (viewTransform != null)
		{
			UpdateList();
		}
	}

	public void OnClickTab(GameObject button)
	{
		if (IsExpanded())
		{
			tab = (Friend.TabButtonType)int.Parse(button.transform.parent.parent.name);
			OnUpdateView();
		}
	}

	public void OnClickVisit(GameObject slot)
	{
		FriendPaperItem friend = slot.GetComponent<FriendSlot>().cellData.Data;
		ManagerBase<UIManager>.Instance.ChangeToBasicState();
		SceneHelper.LeaveTown(friend.AvatarId);
	}

	public void OnClickInfo(GameObject slot)
	{
		FriendPaperItem friend = slot.GetComponent<FriendSlot>().cellData.Data;
		if (friend.AvatarId != -1)
		{
			// The profile reopens the friend list when it closes.
			ManagerBase<UIManager>.Instance.ChangeToGUIView<MySocialInfoWidget>("SocialInfo Widget", GUIViewOption.Default, widget =>
			{
				widget.avatarID = friend.AvatarId;
				widget.isConnectFromFriend = true;
				widget.isExistBackWidget = false;
			});
		}
	}

	public void OnClickClose()
	{
		if (IsExpanded())
		{
			ManagerBase<UIManager>.Instance.ChangeToBasicState();
		}
	}

	void OnNavigateBack()
	{
		OnClickClose();
	}
}
