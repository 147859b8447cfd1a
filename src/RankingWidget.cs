/*
 * Draws the view from RankingListData's cache and keeps that cache fresh. Every OnUpdateView shows
 * what is already cached, lights a Wait marker when the current view has nothing, and sends the
 * matching request again. Tab and period clicks change state and redraw at once, while the replies
 * only update the Wait and Hall markers.
 */
using System.Collections.Generic;
using UnityEngine;
using QuavaRix;
using Blueprint = QuavaRix.Blueprint;

/// <summary>
/// The rankings. Tabs 1 to 4 are the category rankings (visitors, raft points, pond fishing,
/// board orders), daily or overall; tab 0 the fame ranking, with the hall of fame and its
/// comments. Each view asks the server for its records when it opens and redraws when they come.
/// </summary>
public class RankingWidget : PopupBaseType1
{
	private const int FameTab = 0;
	private const int TabCount = 5;
	private const short FirstHall = 1;

	public UIGrid commentGrid;
	public GameObject commentSlotPrefab;

	/// <summary>
	/// This indexes the Tabs/{i} children, and tabs 1 to 4 double as RankingCategory values.
	/// </summary>
	private int tabIndex = 1;
	private Blueprint.RankingPeriod period = Blueprint.RankingPeriod.Daily;
	private List<FameHallComment> comments = new List<FameHallComment>();

	protected override void Start()
	{
		base.Start();
		SetupViewTransform(transform.Find("Child"));
	}

	/// <summary>
	/// Opens on the fame ranking.
	/// </summary>
	public void SetFameRankingMode()
	{
		tabIndex = FameTab;
		SetDirtyView();
	}

	protected override void OnUpdateView()
	{
		for (int i = 0; i < TabCount; i++)
		{
			// Exactly one tab shows its On child: tabIndex 2 turns on Tabs/2/On, and every other
			// tab shows Off.
			viewTransform.Find("Tabs/" + i + "/On").gameObject.SetActive(i == tabIndex);
			viewTransform.Find("Tabs/" + i + "/Off").gameObject.SetActive(i != tabIndex);
		}
		viewTransform.Find("Fame").gameObject.SetActive(tabIndex == FameTab);
		viewTransform.Find("Ranking").gameObject.SetActive(tabIndex != FameTab);

		RankingListData data = ManagerBase<DataManager>.Instance.GetRankingListData();
		if (tabIndex == FameTab)
		{
			viewTransform.Find("Fame/Wait").gameObject.SetActive(data.fameRankingData == null);
			// Both fame requests call ShowFameRanking on reply, so whichever reply comes last sets
			// the final state of both markers.
			NetworkHelper.SendFameRankingRecord(GOAction.New(gameObject).OnLive(ShowFameRanking));
			NetworkHelper.SendFameHallRecord(FirstHall, GOAction.New(gameObject).OnLive(ShowFameRanking));
			return;
		}

		// The cast relies on tab numbers 1 to 4 matching the enum's values.
		Blueprint.RankingCategory category = (Blueprint.RankingCategory)tabIndex;
		viewTransform.Find("Ranking/Period/Daily/On").gameObject.SetActive(period == Blueprint.RankingPeriod.Daily);
		viewTransform.Find("Ranking/Period/All/On").gameObject.SetActive(period == Blueprint.RankingPeriod.All);
		viewTransform.Find("Ranking/Wait").gameObject.SetActive(data.GetRankingData(category, period) == null);
		// category is a local captured at request time, so the reply checks the category that was
		// asked for.
		NetworkHelper.SendRankingRecord(period, category, GOAction.New(gameObject).OnLive(() =>
		{
			viewTransform.Find("Ranking/Wait").gameObject.SetActive(data.GetRankingData(category, period) == null);
		}));
	}

	private void ShowFameRanking()
	{
		RankingListData data = ManagerBase<DataManager>.Instance.GetRankingListData();
		viewTransform.Find("Fame/Wait").gameObject.SetActive(data.fameRankingData == null);
		// Hall stays hidden until the record for hall 1 is cached.
		viewTransform.Find("Fame/Hall").gameObject.SetActive(data.GetFameHallData(FirstHall) != null);
	}

	/// <summary>
	/// The hall's comments as the server last sent them.
	/// </summary>
	public void ChangeFameHallCommentData(List<FameHallComment> comments)
	{
		// A null list is treated as empty, which hides every slot.
		this.comments = comments ?? new List<FameHallComment>();
		for (int i = 0; i < this.comments.Count; i++)
		{
			// Slots are named by index and reused. A missing slot is made from the prefab, so the
			// grid only grows.
			Transform slot = commentGrid.transform.Find(i.ToString());
			if (slot == null)
			{
				slot = NGUITools.AddChild(commentGrid.gameObject, commentSlotPrefab).transform;
				slot.name = i.ToString();
			}
			slot.gameObject.SetActive(true);
			slot.Find("Text").GetComponent<UILabel>().text = this.comments[i].Text;
		}
		// Leftover slots are hidden, not destroyed: with 3 comments and 5 children, slots 3 and 4
		// go inactive.
		for (int i = this.comments.Count; i < commentGrid.transform.childCount; i++)
		{
			commentGrid.transform.GetChild(i).gameObject.SetActive(false);
		}
		commentGrid.Reposition();
	}

	public void OnClickTab(GameObject tab)
	{
		if (IsExpanded())
		{
			// The tab number is the name of the clicked object's grandparent, so a button under
			// Tabs/3/On gives 3. int.Parse throws on a name that is not a number.
			tabIndex = int.Parse(tab.transform.parent.parent.name);
			OnUpdateView();
		}
	}

	public void OnClickPeriod(GameObject button)
	{
		if (IsExpanded())
		{
			// Only a parent named Daily picks Daily, and any other name picks All.
			period = button.transform.parent.name == "Daily" ? Blueprint.RankingPeriod.Daily : Blueprint.RankingPeriod.All;
			OnUpdateView();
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
