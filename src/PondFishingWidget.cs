/*
 * Drives a two-tab popup from town and session data. OnUpdateView resets to startTab, and SetTab
 * toggles the tab buttons and panels and refreshes the chosen panel. OnUpdateState keeps the
 * contest countdown current while tab 0 is showing. The contest panel rebuilds ranked rows in
 * rankGrid from a sorted copy of the player list. The paper panel requests a new paper when needed
 * and shows whatever is cached in the meantime. The click handlers act only while IsExpanded()
 * holds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The town's pond fishing contest. Tab 0 ("Contest") shows the ranking, the time left, the join
/// button and the reward that waits for the player; tab 1 ("Paper") the fishing paper, asked
/// anew from the server once the cached one has expired. startTab picks the tab it opens on.
/// </summary>
public class PondFishingWidget : PopupBaseType1
{
	/// <summary>
	/// Must match the number of children under "Tabs", each named by its index and holding On and
	/// Off children.
	/// </summary>
	private const int TabCount = 2;

	public int startTab;

	public GameObject rankSlotPrefab;
	public UIGrid rankGrid;

	/// <summary>
	/// Written by SetTab and read by OnUpdateState, so the countdown label is only updated while
	/// the contest tab is visible.
	/// </summary>
	private int tabIndex;

	protected override void Start()
	{
		base.Start();
		SetupViewTransform(transform.Find("Child"));
	}

	protected override void OnUpdateView()
	{
		SetTab(startTab);
	}

	protected override void OnUpdateState()
	{
		TownData town = ManagerBase<DataManager>.Instance.GetTown();
		if (tabIndex == 0 && town.FishingContest != null)
		{
			viewTransform.Find("Contest/Time").GetComponent<UILabel>().text = StringUtil.GetStringRemainTime(town.FishingContest.WillCloseAt, true);
		}
	}

	private void SetTab(int index)
	{
		tabIndex = index;
		for (int i = 0; i < TabCount; i++)
		{
			viewTransform.Find("Tabs/" + i + "/On").gameObject.SetActive(i == index);
			viewTransform.Find("Tabs/" + i + "/Off").gameObject.SetActive(i != index);
		}
		viewTransform.Find("Contest").gameObject.SetActive(index == 0);
		viewTransform.Find("Paper").gameObject.SetActive(index == 1);

		if (index == 0)
		{
			UpdateContest();
			UpdateRewardInfo();
			return;
		}

		PondFishingPaperData paper = ManagerBase<DataManager>.Instance.GameSession.FishingPaper;
		// Requests a new paper when none is cached or when ExpireAt is at or before the server
		// clock, so equality counts as expired. The request is not awaited, so the line below
		// shows the old or empty paper until new data arrives.
		if (paper == null || paper.ExpireAt <= ManagerBase<NetworkManager>.Instance.Now)
		{
			NetworkHelper.SendPondFishingContestPaper();
		}
		UpdatePondFishingInfo();
	}

	/// <summary>
	/// The ranking, best first, and the join button while the player may still join.
	/// </summary>
	public void UpdateContest()
	{
		TownData town = ManagerBase<DataManager>.Instance.GetTown();
		// Sorting a copy leaves the town's own list in its original order. A null contest or
		// player list gives an empty ranking.
		List<PondFishingPlayerData> players = town.FishingContest != null && town.FishingContest.PlayerList != null
			? new List<PondFishingPlayerData>(town.FishingContest.PlayerList)
			: new List<PondFishingPlayerData>();
		// Ascending by Rank, so ranks 3, 1, 2 come out as 1, 2, 3.
		players.Sort((a, b) => a.Rank.CompareTo(b.Rank));

		// Every row is hidden first and then reused by index name, so rows left over from a longer
		// earlier ranking stay hidden.
		foreach (Transform child in rankGrid.transform)
		{
			child.gameObject.SetActive(false);
		}
		for (int i = 0; i < players.Count; i++)
		{
			Transform slot = rankGrid.transform.Find(i.ToString());
			if (slot == null)
			{
				slot = NGUITools.AddChild(rankGrid.gameObject, rankSlotPrefab).transform;
				slot.name = i.ToString();
			}
			slot.gameObject.SetActive(true);
			slot.Find("Rank").GetComponent<UILabel>().text = players[i].Rank.ToString();
			slot.Find("Name").GetComponent<UILabel>().text = players[i].Nickname;
			// The total weight is scaled by 0.001 before formatting; a total of 2500 is passed to
			// GetWeight as 2.5.
			slot.Find("Weight").GetComponent<UILabel>().text = StringUtil.GetWeight(players[i].GetTotalWeight() * 0.001f);
		}
		rankGrid.Reposition();

		long myID = ManagerBase<DataManager>.Instance.GetMyAvatarID();
		viewTransform.Find("Contest/Empty").gameObject.SetActive(!town.IsPondFishingStarted());
		// Join shows only once the contest has started and the player has not joined. Empty shows
		// only before the start, and both stay hidden after joining.
		viewTransform.Find("Contest/Join").gameObject.SetActive(town.IsPondFishingStarted() && !town.IsJoinedPondFishing(myID));
	}

	public void UpdateRewardInfo()
	{
		TownData town = ManagerBase<DataManager>.Instance.GetTown();
		viewTransform.Find("Contest/Reward").gameObject.SetActive(town.FishingContestJoinState == TownData.PondFishingContestJoinState.HasReward);
	}

	/// <summary>
	/// The paper as last read from the server.
	/// </summary>
	public void UpdatePondFishingInfo()
	{
		PondFishingPaperData paper = ManagerBase<DataManager>.Instance.GameSession.FishingPaper;
		int count = paper != null && paper.Items != null ? paper.Items.Count : 0;
		viewTransform.Find("Paper/Count").GetComponent<UILabel>().text = count.ToString();
		viewTransform.Find("Paper/Empty").gameObject.SetActive(count == 0);
		viewTransform.Find("Paper/Time").GetComponent<UILabel>().text = paper != null ? StringUtil.GetStringRemainTime(paper.ExpireAt, true) : string.Empty;
	}

	public void OnClickTab(GameObject tab)
	{
		if (IsExpanded())
		{
			// The tab index is parsed from the name of the node two levels above the clicked
			// object, "0" or "1"; a non-numeric name makes int.Parse throw FormatException.
			SetTab(int.Parse(tab.transform.parent.parent.name));
		}
	}

	public void OnClickJoin()
	{
		if (IsExpanded())
		{
			NetworkHelper.SendPondFishingContestJoin();
		}
	}

	public void OnClickReward()
	{
		if (!IsExpanded())
		{
			return;
		}
		NetworkHelper.SendPondFishingContestRewardCollect(ManagerBase<AvatarManager>.Instance.GetPlayerCharacter());
		// The reward button is hidden as soon as the request is sent, without waiting for its ack.
		viewTransform.Find("Contest/Reward").gameObject.SetActive(false);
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
