/*
 * Builds a level popup: OnUpdateView lists every permit action and stuff record whose unlock level
 * equals level, then fills reward slots from the list SetRewards last stored, but only in the
 * LEVEL_UP view. Slots are looked up by child name, created from the prefab when missing and
 * reused on later updates, and surplus children are hidden rather than destroyed. Close and back
 * both return the UI to its basic state, and only while the popup is expanded.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using QuavaRix.Blueprint;

/// <summary>
/// What a level brings: the actions it permits and the goods it unlocks. LEVEL_UP celebrates the
/// level just reached, with its reward; LEVEL_PREVIEW shows the next level ahead of time.
/// </summary>
public class LevelUpWidget : PopupBaseType1
{
	public enum VIEW_TYPE
	{
		LEVEL_UP,
		LEVEL_PREVIEW,
	}

	public VIEW_TYPE viewType = VIEW_TYPE.LEVEL_UP;
	public int level;

	public GameObject unlockSlotPrefab;
	public UIGrid unlockGrid;
	public GameObject rewardSlotPrefab;
	public UIGrid rewardGrid;

	// The reward of a LEVEL_UP view, one slot each: money first, then the goods.
	private readonly List<(TItemType type, int itemRef, int count)> rewards = new List<(TItemType type, int itemRef, int count)>();

	/// <summary>
	/// Clears the old rewards first, so a second call replaces rather than adds. Example: coin 100,
	/// crystal 0, heart 5 gives two slots, Coin then Heart, because zero or negative amounts are
	/// dropped.
	/// </summary>
	public void SetRewards(int coin, int crystal, int heart, List<QuavaRix.RewardItem> items, List<QuavaRix.RewardItem> artifacts, List<QuavaRix.RewardItem> tickets)
	{
		rewards.Clear();
		AddReward(TItemType.Coin, coin);
		AddReward(TItemType.Crystal, crystal);
		AddReward(TItemType.Heart, heart);
		// The goods mix stuff with furniture; the furniture table tells them apart.
		items?.ForEach(item => rewards.Add((BlueprintStorage.Instance.Tables.Furniture[item.ItemRef] != null ? TItemType.Furniture : TItemType.Stuff, item.ItemRef, item.Count)));
		AddRewards(TItemType.Artifact, artifacts);
		AddRewards(TItemType.Ticket, tickets);
	}

	/// <summary>
	/// Money has no item reference, so 0 is stored with it.
	/// </summary>
	void AddReward(TItemType type, int count)
	{
		if (count > 0)
			rewards.Add((type, 0, count));
	}

	void AddRewards(TItemType type, List<QuavaRix.RewardItem> items)
	{
		if (items != null)
			items.ForEach(item => rewards.Add((type, item.ItemRef, item.Count)));
	}

	protected override void Start()
	{
		base.Start();
		SetupViewTransform(transform.Find("Child"));
	}

	protected override void OnUpdateView()
	{
		viewTransform.Find("Title").GetComponent<UILabel>().text = StringUtil.GetUIString(viewType == VIEW_TYPE.LEVEL_UP ? "LevelUp_Title" : "LevelPreview_Title");
		viewTransform.Find("Level").GetComponent<UILabel>().text = StringUtil.GetLevel(level);
		viewTransform.Find("FX").gameObject.SetActive(viewType == VIEW_TYPE.LEVEL_UP);

		List<string> unlocks = new List<string>();
		foreach (PermitActionType type in Enum.GetValues(typeof(PermitActionType)))
		{
			// Undefined is skipped; an action is listed only at the exact level that permits it,
			// not at the levels after.
			if (type != PermitActionType.Undefined && BlueprintStorage.Instance.GetActionPermitLevel(type) == level)
			{
				unlocks.Add(StringUtil.GetUIString("Permit_" + type));
			}
		}
		foreach (Stuff stuff in BlueprintStorage.Instance.Tables.Stuff.Records.Values)
		{
			if (stuff.LevLimit == level)
			{
				unlocks.Add(stuff.L10N().ExtName);
			}
		}

		for (int i = 0; i < unlocks.Count; i++)
		{
			// Slots are named by their index so that a later update finds and reuses the same
			// child.
			Transform slot = unlockGrid.transform.Find(i.ToString());
			if (slot == null)
			{
				slot = NGUITools.AddChild(unlockGrid.gameObject, unlockSlotPrefab).transform;
				slot.name = i.ToString();
			}
			slot.gameObject.SetActive(true);
			slot.Find("Label").GetComponent<UILabel>().text = unlocks[i];
		}
		// Hides children past the current count, e.g. five slots from an earlier update and three
		// unlocks now hides the last two.
		for (int i = unlocks.Count; i < unlockGrid.transform.childCount; i++)
		{
			unlockGrid.transform.GetChild(i).gameObject.SetActive(false);
		}
		unlockGrid.Reposition();
		viewTransform.Find("Empty").gameObject.SetActive(unlocks.Count == 0);

		// A preview shows no rewards, so this hides every reward slot.
		int shown = viewType == VIEW_TYPE.LEVEL_UP ? rewards.Count : 0;
		for (int i = 0; i < shown; i++)
		{
			Transform slot = rewardGrid.transform.Find(i.ToString());
			if (slot == null)
			{
				slot = NGUITools.AddChild(rewardGrid.gameObject, rewardSlotPrefab).transform;
				slot.name = i.ToString();
			}
			slot.gameObject.SetActive(true);
			slot.GetComponent<TItemView>().SetItem(rewards[i].type, rewards[i].itemRef, rewards[i].count);
		}
		for (int i = shown; i < rewardGrid.transform.childCount; i++)
		{
			rewardGrid.transform.GetChild(i).gameObject.SetActive(false);
		}
		rewardGrid.Reposition();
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
