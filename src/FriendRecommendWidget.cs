/*
 * Runs a two-tab friend popup. Tab 0 lists recommended avatars as slots in a grid, or a single
 * search result while one is held. When no recommendations are cached it asks the server for them,
 * and results come back through SetRecommendFriends or SetSearchedFriends followed by
 * UpdateRecommendFriends. Tab 1 shows the Facebook invite button and an invitation reward box,
 * whose progress or cooldown comes from the player's SnsInvitation record. currentTab gates both
 * redraw paths, and coroutines drive the refresh-button delay, the store-link wait and the reward
 * countdown.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using QuavaRix;
using Core;
using QuavaRix.Blueprint;

public class FriendRecommendWidget : PopupBaseType1
{
	public GameObject recommendSlot;

	public UIGrid uiGrid;

	public GameObject refreshButton;

	public GameObject searchView;

	public GameObject searchButton;

	public GameObject inviteView;

	public GameObject rewardBoxView;

	public UIInput searchInput;

	/// <summary>
	/// Result of the last ID search; while it is not null it is shown instead of the
	/// recommendations. Refreshing and a failed search set it back to null.
	/// </summary>
	private List<FriendRecommendation> searchedList;

	/// <summary>
	/// Starts empty so the first visit to tab 0 requests a list from the server.
	/// </summary>
	private List<FriendRecommendation> recommandList = new List<FriendRecommendation>();
	/// <summary>
	/// Fewest characters the search box must hold before the search button is enabled.
	/// </summary>
	private const int MinNickName = 2;
	/// <summary>
	/// True while the reward countdown runs; it blocks reward claims and a second countdown.
	/// </summary>
	private bool isRewardCoolTime;

	/// <summary>
	/// Time of the last share, where the default value means no share yet; used to ignore share
	/// taps within five seconds.
	/// </summary>
	private DateTime friendRecTime = new DateTime();

	/// <summary>
	/// 0 for the recommendation tab, 1 for the invite tab.
	/// </summary>
	public int currentTab
	{
		get;
		set;
	}

	/// <summary>
	/// Chooses what closing the popup returns to: the basic UI state when true, otherwise the
	/// Friend Widget view.
	/// </summary>
	public bool IsMainHudeOpen {
		get;
		set;
	}

	protected override void Start()
	{
		base.Start();

		// ActivateTab finds the tabs and the wait panel through viewTransform, so the view is set
		// up from Child first.
		this.SetupViewTransform(this.transform.Find("Child"));

		this.ActivateTab(this.currentTab);
		isRewardCoolTime = false;
	}

	protected override void OnUpdateView()
	{
		// Hides the friend count label and re-enables refresh, which may still be off if
		// OnBeginShrink stopped the five-second timer.
		Transform views = this.transform.Find("Child/FriendText");
		views.gameObject.SetActive(false);
		refreshButton.GetComponent<TButtonEnabler>().enableButton = true;
	}

	protected override void OnBeginShrink()
	{
		// Stops the refresh timer, the store-link wait and the reward countdown when the popup
		// closes.
		this.StopAllCoroutines();
	}


	/// <summary>
	/// Stores the list only; UpdateRecommendFriends draws it.
	/// </summary>
	public void SetRecommendFriends(List<FriendRecommendation> recommandList)
	{
		this.recommandList = recommandList;
	}

	public void UpdateRecommendFriends()
	{
		// Server replies can arrive after the user has switched to the invite tab, so the grid is
		// rebuilt only while tab 0 is showing.
		if (this.currentTab != 0)
		{
			return;
		}
		// Ends the wait started by ActivateTab or OnClickSearchButton.
		viewTransform.Find("WaitPanel").GetComponent<TWaitPanel>().Stop();
		this.UpdateFriendsCount();

		// Children are copied out first so the grid's transform is not changed while it is being
		// enumerated. Each child is unparented before Destroy, which only takes effect at frame
		// end, so Reposition below sees just the new slots.
		List<Transform> list = new List<Transform>();
		foreach (Transform child in this.uiGrid.transform) {
			list.Add(child);
		}
		for (int i = 0; i < list.Count; i++) {
			list[i].parent = null;
			UnityEngine.Object.Destroy (list [i].gameObject);
			list [i] = null;
		}

		if (this.searchedList != null)
		{
			for (short i = 0; i < this.searchedList.Count; i++)
			{
				// The player's own avatar is never listed as a search result, so searching for
				// one's own ID leaves the grid empty.
				if (searchedList[i].AvatarId == ManagerBase<DataManager>.Instance.GetMyAvatarID())
				{
					continue;
				}

				GameObject slot = NGUITools.AddChild(this.uiGrid.gameObject, this.recommendSlot);
				// The slot name is the item's index in the source list.
				slot.name = i.ToString();

				// The last argument marks avatars that FindExistFriend already finds among the
				// player's friends.
				slot.GetComponent<FriendRecommendSlot>().UpdateView(
					this.searchedList[i],
					new EventDelegate(this, "OnAddFriend"),
					this.FindExistFriend(this.searchedList[i].AvatarId));
			}
		}
		else if (this.recommandList != null)
		{
			for (short i = 0; i < this.recommandList.Count; i++)
			{
				GameObject slot = NGUITools.AddChild(this.uiGrid.gameObject, this.recommendSlot);
				slot.name = i.ToString();

				slot.GetComponent<FriendRecommendSlot>().UpdateView(
					this.recommandList[i],
					new EventDelegate(this, "OnAddFriend"),
					this.FindExistFriend(this.recommandList[i].AvatarId));
			}
		}

		// Scrolls the clipping panel back to its start before the new slots are laid out.
		this.uiGrid.transform.parent.GetComponent<UIPanel>().clipOffset = Vector2.zero;
		this.uiGrid.transform.parent.localPosition = Vector3.zero;
		this.uiGrid.Reposition();
	}

	public void SetSearchedFriends(FriendRecommendation searched)
	{
		// A failed search shows an alert and drops any earlier result, so the next redraw shows
		// recommendations again. This method only stores state; the caller redraws.
		if (searched == null)
		{
			ManagerBase<WidgetManager>.Instance.Alert(AlertMessageType.Prohibition, "Alert_FriendSearchFail");
			this.searchedList = null;
			return;
		}

		this.searchedList = new List<FriendRecommendation>();
		this.searchedList.Add(searched);
	}

	/// <summary>
	/// Looks through the local friend list, which holds the avatars of every page read, for this
	/// avatar ID.
	/// </summary>
	private bool FindExistFriend(long friendId)
	{
		return ManagerBase<DataManager>.Instance.GetFriend().FindFriend(friendId) != null;
	}

	#region Button Event

	public void OnCloseRecommend()
	{
		if (this.IsMainHudeOpen == true)
		{
			ManagerBase<UIManager>.Instance.ChangeToBasicState();
		}
		else
		{
			ManagerBase<UIManager>.Instance.ChangeState(
				new UIStateGUIView("Friend Widget", GUIViewOption.Default | GUIViewOption.NoDim | GUIViewOption.CloseOnTouchBG));
		}
	}

	void OnNavigateBack()
	{
		this.OnCloseRecommend();
	}

	public void OnRefreshRecommend()
	{
		// Clearing the search first makes the server's reply redraw the recommendation list.
		this.searchedList = null;
		NetworkHelper.SendFriendRecommendationList();

		// Refresh stays disabled for five seconds after each request.
		this.refreshButton.GetComponent<TButtonEnabler>().enableButton = false;
		this.StartCoroutine(EnableRefreshButton()); 
	}

	private IEnumerator EnableRefreshButton()
	{
		yield return new WaitForSeconds(5f);
		this.refreshButton.GetComponent<TButtonEnabler>().enableButton = true;
	}

	public void OnChangeInput()
	{
		// Checks the raw text with spaces included: "A" keeps search disabled, while "AB" or " A"
		// enables it.
		if (string.IsNullOrEmpty(this.searchInput.value)) {
			this.searchButton.GetComponent<TButtonEnabler> ().enableButton = false;
		} else if (this.searchInput.value.Length < MinNickName) {
			this.searchButton.GetComponent<TButtonEnabler> ().enableButton = false;
		} else {
			this.searchButton.GetComponent<TButtonEnabler> ().enableButton = true;
		}
	}

	public void OnClickSearchButton()
	{
		viewTransform.Find("WaitPanel").GetComponent<TWaitPanel>().Play();

		// The typed ID is read as base-32 text, upper-cased after trimming, and converted to a
		// numeric avatar ID for the request.
		string avatarNickname = this.searchInput.value.Trim().ToUpper();
		long avatarId = DataHelper.ChangeBase32ToLong(avatarNickname);

		if (Regex.IsMatch(avatarId.ToString(), @"[0-9]"))
		{
			NetworkHelper.SendFriendSearch(avatarId);
		}
		else
		{
			viewTransform.Find("WaitPanel").GetComponent<TWaitPanel>().Stop();
			ManagerBase<WidgetManager>.Instance.Alert(AlertMessageType.Prohibition, "Friend_Alert_InvalidID");
		}

		// Restores the search box's placeholder text.
		this.searchInput.defaultText = StringUtil.GetUIString("Friend_InputID");
	}
	/// <summary>
	/// Shows the friend count as "count / max", e.g. "12 / 50" when the blueprint maximum is 50.
	/// </summary>
	private void UpdateFriendsCount()
	{
		short friendCount = ManagerBase<DataManager>.Instance.GetMyAvatar().GameFriendCount;
		int friendMaxCount = BlueprintStorage.Instance.GetConstantInt(ConstantType.GameFriendCountMax);

		Transform friendCountText = this.transform.Find("Child/FriendText");
		friendCountText.gameObject.SetActive(true);

		friendCountText.GetComponent<UILabel>().text 
			= friendCount.ToString() + " / " + friendMaxCount.ToString();
	}

	public void OnAddFriend(GameObject slot)
	{
		short friendCount = ManagerBase<DataManager>.Instance.GetMyAvatar().GameFriendCount;
		int friendMaxCount = BlueprintStorage.Instance.GetConstantInt(ConstantType.GameFriendCountMax);

		// At the cap, where the count equals the blueprint maximum, an alert is shown instead of
		// sending the request.
		if (friendCount == friendMaxCount)
		{
			ManagerBase<WidgetManager>.Instance.Alert(AlertMessageType.Prohibition, "Alert_FriendCountMax");
			return;
		}

		// The slot's Add icon plays while the request runs and is handed to SendFriendAdd.
		TWaitSprite statusIcon = slot.transform.Find("Add").GetComponent<TWaitSprite>();
		statusIcon.Play();

		FriendRecommendSlot FRSlot = slot.GetComponent<FriendRecommendSlot>();
		// The confirmation text is formatted now from the slot's friend name and is shown from the
		// OnAlways callback of an action bound to this widget's GameObject.
		string friendAdded = StringUtil.GetUIString("Alert_Friend_Added", FRSlot.friendName);
		NetworkHelper.SendFriendAdd(FRSlot.avatarId, statusIcon, GOAction.New(this.gameObject).OnAlways(() =>{
			ManagerBase<WidgetManager>.Instance.AlertWithString(AlertMessageType.Info, friendAdded);
		}));
	}

	#endregion Button Event

	#region Tab Event

	public void OnClickRecommendTab()
	{
		this.ActivateTab(0);
	}

	public void OnClickSerachTab()
	{
		this.ActivateTab(1);
	}

	private void ActivateTab(int tabIndex)
	{
		// Tab 0 shows refresh, search and grid; tab 1 shows invite and reward box.
		this.refreshButton.SetActive(tabIndex == 0);
		this.searchView.SetActive(tabIndex == 0);
		this.uiGrid.gameObject.SetActive(tabIndex == 0);

		this.inviteView.SetActive(tabIndex == 1);
		this.rewardBoxView.SetActive(tabIndex == 1);

		// Set before UpdateRecommendFriends and UpdateSNSLoginStatus below, because both return
		// early unless their tab is current.
		this.currentTab = tabIndex;

		this.uiGrid.transform.parent.GetComponent<UIPanel> ().clipOffset = Vector2.zero;
		this.uiGrid.transform.parent.localPosition = Vector3.zero;

		if (tabIndex == 0)
		{
			viewTransform.Find("Tabs/0/Off").gameObject.SetActive(false);
			viewTransform.Find("Tabs/0/On").gameObject.SetActive(true);
			viewTransform.Find("Tabs/1/Off").gameObject.SetActive(true);
			viewTransform.Find("Tabs/1/On").gameObject.SetActive(false);

			this.searchInput.enabled = true;
			this.searchInput.defaultText = StringUtil.GetUIString("Friend_InputID");
			OnChangeInput();

			// Requests from the server only when nothing is cached; otherwise the cached list, or
			// a held search result, is redrawn at once.
			if (this.recommandList == null || this.recommandList.Count == 0)
			{
				viewTransform.Find("WaitPanel").GetComponent<TWaitPanel>().Play();
				NetworkHelper.SendFriendRecommendationList();
			}
			else
			{
				UpdateRecommendFriends();
			}
		}
		else
		{
			viewTransform.Find("Tabs/0/Off").gameObject.SetActive(true);
			viewTransform.Find("Tabs/0/On").gameObject.SetActive(false);
			viewTransform.Find("Tabs/1/Off").gameObject.SetActive(false);
			viewTransform.Find("Tabs/1/On").gameObject.SetActive(true);
			// A recommendation request may still be pending, so its wait panel is stopped when
			// leaving tab 0.
			viewTransform.Find("WaitPanel").GetComponent<TWaitPanel>().Stop();
			UpdateSNSLoginStatus();
		}
	}

	public void OnClickShare()
	{
		string url = CylarixHubMain.Instance.GetStoreLinkUrl();
		DateTime nowTime = DateTime.Now;
		// A tap less than five seconds after the last share is ignored: a tap 3 seconds after a
		// share returns here, while one 6 seconds after shares again. If the stored time is later
		// than now, the check is skipped.
		if (this.friendRecTime != new DateTime())
		{
			if (this.friendRecTime < nowTime)
			{
				double timer = (nowTime - this.friendRecTime).TotalSeconds;
				if (timer < 5.0d)
				{
					return;
				}
			}
		}

		if (url != null)
		{
			this.ShareMessage(url);
			this.friendRecTime = DateTime.Now;
			NetworkHelper.SendSnsInvitationAdd(1);
		}
		else 
		{
			// With no store link yet, one is requested and WaitForUrl polls for it. The coroutine
			// is started by name so that StopCoroutine can end an earlier poller first, which
			// keeps repeated taps to one poller.
			CylarixHubMain.Instance.RequestStoreLinkUrl();
			StopCoroutine("WaitForUrl");
			StartCoroutine("WaitForUrl");
		}
	}

	private void ShareMessage(string url)
	{
		string msg = StringUtil.GetUIString("FriendInvite_Message", url);
		TNativeCalls.ShareMessage(msg);
	}

	/// <summary>
	/// Checks once per frame until the store link exists, then shares just as OnClickShare does. It
	/// has no time limit and ends only on success or when coroutines are stopped.
	/// </summary>
	private IEnumerator WaitForUrl() {
		while(true) {
			string url = CylarixHubMain.Instance.GetStoreLinkUrl();
			if(url != null) {
				this.ShareMessage(url);
				this.friendRecTime = DateTime.Now;
				NetworkHelper.SendSnsInvitationAdd(1);
				break;
			}
			yield return null;
		}
	}

	public void UpdateSNSLoginStatus()
	{
		// Redraws only while the invite tab is showing.
		if (this.currentTab == 1)
		{
			this.UpdateFBStatus();
			this.SetInviteRewardView();
		}
	}

	public void UpdateFBStatus()
	{
		Transform fbLogin = this.inviteView.transform.Find("ScrollView/FBLogin");
		this.SetSnsLoginView(fbLogin, SNSType.Facebook);
	}

	private void SetSnsLoginView(Transform snsLoginView, SNSType type)
	{
			// Only Facebook fills these; any other type leaves empty labels and a null sprite
			// name.
			string snsInviteText = string.Empty;
			string connectText = string.Empty;
			string spriteName = null;

			if (type == SNSType.Facebook)
			{
				// When logged out the button is blue and connects; when logged in it is green and
				// invites.
				if (FacebookHelper.IsLoggedIn() == false)
				{
					connectText = StringUtil.GetUIString("Friend_Facebook_Connect");
					spriteName = "BtBgH68Blue";
				}
				else
				{
					connectText = StringUtil.GetUIString("Friend_Facebook_Invite");
					spriteName = "BtBgH69Green";
				}
				snsInviteText = StringUtil.GetUIString("Friend_Facebook_InviteLabel");
			}

			//스트링 입력 
			snsLoginView.Find("ButtonView/Label").GetComponent<UILabel>().text = snsInviteText;
			snsLoginView.Find("ButtonView/Connect/Label").GetComponent<UILabel>().text = connectText;
			snsLoginView.Find("ButtonView/Connect/BG").GetComponent<UISprite>().spriteName = spriteName;
	}

	private void SetInviteRewardView()
	{		
		// The friend count label belongs to tab 0 and is hidden here.
		Transform mainPanel = this.transform.Find("Child/FriendText");
		mainPanel.gameObject.SetActive(false);

		UIProgressBar progressBar = this.rewardBoxView.transform.Find("RewardProgress").GetComponent<UIProgressBar>();
		Transform rewardBG = this.rewardBoxView.transform.Find("RewardBg");

		UILabel rewardLabel = this.rewardBoxView.GetComponent<UILabel>();

		float maxCnt = (float)BlueprintStorage.Instance.GetConstantInt(ConstantType.SnsInvitationCountMax);
		QuavaRix.SnsInvitation reward = ManagerBase<DataManager>.Instance.GetMyAvatar().SnsInvitation;
		this.rewardBoxView.gameObject.SetActive(true);

		DateTime today = DateTime.Now;

		if (reward != null)
		{
			// A set CanInvitationAt that is still ahead of now means the reward is on cooldown: an
			// empty bar is shown and the countdown coroutine takes over the label.
			if (reward.CanInvitationAt != new DateTime() && DateTime.Compare(today, reward.CanInvitationAt) < 0)
			{
				progressBar.value = 0.0f;
				rewardBG.gameObject.SetActive(false);
				progressBar.gameObject.SetActive(true);
				StartCoroutine(WaitCoolTime());
				return;
			}
		}		
		isRewardCoolTime = false;
		// A missing invitation record counts as zero invitations.
		var invitationCount = reward != null ? reward.InvitationCount : 0;
		// At or above the maximum the label reads Receive. Below it, progress is shown, e.g. 2
		// invitations of 5 gives "2/5" and a bar value of 0.4.
		if(maxCnt <= invitationCount)
		{
			rewardLabel.text = StringUtil.GetUIString("Receive");
			progressBar.gameObject.SetActive(false);
			rewardBG.gameObject.SetActive(true);
		}
		else if (invitationCount < maxCnt )
		{
			rewardLabel.text = invitationCount + "/" + maxCnt;
			progressBar.value = invitationCount / maxCnt;
			rewardBG.gameObject.SetActive(false);
			progressBar.gameObject.SetActive(true);
		}
	}

	public void OnClickFBInvite()
	{
		// The same button logs in when logged out and sends invites once logged in.
		if(FacebookHelper.IsLoggedIn() == false)
		{
			FacebookHelper.FBLogin();
		}
		else
		{
			FacebookHelper.FriendInvite();
		}
	}

	public void OnclickReward()
	{
		// Claims are ignored while the cooldown countdown runs.
		if (isRewardCoolTime == false)
		{
			NetworkHelper.SendSnsInvitationRewardCollectReq();
		}
	}

	private IEnumerator WaitCoolTime()
	{
		// Starting it a second time while a countdown runs does nothing. It is started only after
		// SetInviteRewardView has found a non-null reward.
		if (isRewardCoolTime == false)
		{
			isRewardCoolTime = true;
			QuavaRix.SnsInvitation reward = ManagerBase<DataManager>.Instance.GetMyAvatar().SnsInvitation;
			UILabel rewardLabel = this.rewardBoxView.GetComponent<UILabel>();

			while (true)
			{
				DateTime today = DateTime.Now;
				TimeSpan timeDiff = reward.CanInvitationAt - today;
				// The label shows the hours, minutes and seconds left without padding, e.g.
				// "1:5:9".
				rewardLabel.text = timeDiff.Hours + ":" + timeDiff.Minutes + ":" + timeDiff.Seconds;

				yield return new WaitForSeconds(1);
				// Time left is measured before the one-second wait, so the countdown ends on the
				// first tick after it drops below zero. It then redraws the invite tab, which now
				// finds the cooldown over.
				if(timeDiff.TotalSeconds < 0)
				{
					this.isRewardCoolTime = false;
					UpdateSNSLoginStatus();
					yield break;
				}
			}
		}
	}
	#endregion Tab Event
}
