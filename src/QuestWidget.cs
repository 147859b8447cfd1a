/*
 * Shows the player's quest list as a sliding popup whose grid holds one slot per active quest. The
 * slots are a specialty slot, main, side and time-order quests, and one slot per event quest.
 * ResetLayout rebuilds the grid only when QuestManager.isUpdated is set, and clears that flag as
 * it does so. It reuses existing slots found by name, creates missing ones from questSlotPrefab
 * and destroys whatever is left over. The Refresh methods either update a single slot in place or
 * set isUpdated and call RefreshView so that the next rebuild adds or removes the slot. Slot
 * clicks come back through EventDelegates bound by method name.
 */
using System;
using System.Collections.Generic;
using Blueprint = QuavaRix.Blueprint;

public class QuestWidget : PopupBaseSlideH
{
	public UnityEngine.GameObject questSlotPrefab;
	public UnityEngine.GameObject view;

	/// <summary>
	/// Slot GameObject names used to find each fixed slot in the grid; event slots are named by
	/// their refId and the specialty slot by "0".
	/// </summary>
	public const string MainQuestSlot = "1Main";
	public const string SideQuestSlot = "2Side";
	public const string TimeOrderSlot = "3Time";
	/// <summary>
	/// When set, Hide does nothing while the UI is in tutorial mode.
	/// </summary>
	public bool tutorialLock;

	protected override void Start()
	{
		base.Start();

		// Sets viewTransform, which RefreshView checks before rebuilding.
		SetupViewTransform(base.transform.Find("Child"));
	}

	protected override void OnBeginExpand()
	{
		// Only repositions the slots already in the grid; the rebuild itself happens in
		// OnEndExpand.
		UnityEngine.Transform grid = GOHelper.FindChild(view, "Slots").transform;
		UIGrid gridInfo = grid.GetComponent<UIGrid>();
		gridInfo.Reposition();
	}

	protected override void OnUpdateView()
	{
	}

	protected override void OnEndExpand()
	{
		ResetLayout();
	}

	public void RefreshView()
	{
		// When any check fails, isUpdated stays set, so the rebuild still happens on the next
		// OnEndExpand.
		if (IsExpanded() == false)
			return;

		if (viewTransform == null)
			return;

		if (viewTransform.gameObject.activeSelf == false)
			return;

		ResetLayout();
	}

	public void RefreshTimeOrderIcon()
	{
		if (ManagerBase<QuestManager>.Instance.TimeOrderData == null)
			return;

		var timeOrder = ManagerBase<QuestManager>.Instance.TimeOrderData.TimeOrder;

		UnityEngine.Transform grid = GOHelper.FindChild(view, "Slots").transform;
		UnityEngine.Transform slotTransform = grid.Find(TimeOrderSlot);
		if (slotTransform == null)
		{
			// No slot exists yet but the order is open, so a rebuild is requested to create it.
			if (timeOrder.TimeOrderState != QuavaRix.TimeOrderState.Closed)
			{
				ManagerBase<QuestManager>.Instance.isUpdated = true;
				RefreshView();
			}
		}
		else
		{
			// A slot exists for an order that is gone or closed, so a rebuild is requested to
			// remove it.
			if (timeOrder == null || timeOrder.TimeOrderState == QuavaRix.TimeOrderState.Closed)
			{
				ManagerBase<QuestManager>.Instance.isUpdated = true;
				RefreshView();
			}
			else
			{
				UIScrollView scrollViewController = grid.parent.GetComponent<UIScrollView>();
				// The order is still open and its slot exists, so it is updated in place without a
				// rebuild.
				slotTransform.GetComponent<QuestSlot>().UpdateTimeOrderView(scrollViewController, new EventDelegate(this, "OnClickTimeOrder"));
			}
		}
	}

	public void RefreshDwellerIcon()
	{
		UnityEngine.Transform grid = GOHelper.FindChild(view, "Slots").transform;
		// Slot "0" exists only when ResetLayout found the avatar's level high enough, so below
		// that level this does nothing.
		UnityEngine.Transform slotTransform = grid.Find("0");
		if (slotTransform == null)
			return;

		UIScrollView scrollViewController = grid.parent.GetComponent<UIScrollView>();
		slotTransform.GetComponent<QuestSlot>().UpdateSpecialtyView(scrollViewController, new EventDelegate(this, "OnClickSpecialtySlot"));
	}

	void ResetLayout()
	{
		// Consumes the flag: a second call with no new update returns at once and leaves the grid
		// as it is.
		if (ManagerBase<QuestManager>.Instance.isUpdated == true)
			ManagerBase<QuestManager>.Instance.isUpdated = false;
		else
			return;
		
		UnityEngine.Transform grid = GOHelper.FindChild(view, "Slots").transform;
		UIScrollView scrollViewController = grid.parent.GetComponent<UIScrollView>();
		// Panel restriction is turned off while the fixed slots are built and switched back on
		// before the event slots are added.
		scrollViewController.restrictWithinPanel = false;

		// Every current child starts out marked for removal; each slot that is still wanted is
		// taken off this list below.
		List<UnityEngine.Transform> recyclableSlots = new List<UnityEngine.Transform>();
		foreach (UnityEngine.Transform child in grid)
			recyclableSlots.Add(child);

		// Uses >=, so an avatar at exactly the LuckyShop permit level gets the slot (permit level
		// 10, avatar level 10 → shown).
		if (ManagerBase<DataManager>.Instance.GetMyAvatar().Level >= BlueprintStorage.Instance.GetActionPermitLevel(QuavaRix.Blueprint.PermitActionType.LuckyShop))
		{
			UnityEngine.Transform slotTransform = grid.Find("0");
			if (slotTransform == null)
			{
				slotTransform = UnityEngine.Object.Instantiate(questSlotPrefab).transform;
				slotTransform.parent = grid;
				slotTransform.localScale = UnityEngine.Vector3.one;
				slotTransform.localPosition = UnityEngine.Vector3.zero;
				slotTransform.gameObject.name = "0";
			}
			else
			{
				recyclableSlots.Remove(slotTransform);
			}
			slotTransform.GetComponent<QuestSlot>().UpdateSpecialtyView(scrollViewController, new EventDelegate(this, "OnClickSpecialtySlot"));
		}

		// create MainQuest Slot
		if (ManagerBase<QuestManager>.Instance.MainQuestData != null
			&& ManagerBase<QuestManager>.Instance.MainQuestData.state != QuavaRix.MainQuestState.Closed)
		{
			UnityEngine.Transform slotTransform = grid.Find(MainQuestSlot);
			if (slotTransform == null)
			{
				slotTransform = UnityEngine.Object.Instantiate(questSlotPrefab).transform;
				slotTransform.parent = grid;
				slotTransform.localScale = UnityEngine.Vector3.one;
				slotTransform.localPosition = UnityEngine.Vector3.zero;
				slotTransform.gameObject.name = MainQuestSlot;
			}
			else
			{
				recyclableSlots.Remove(slotTransform);
			}
			slotTransform.GetComponent<QuestSlot>().UpdateView(scrollViewController, ManagerBase<QuestManager>.Instance.MainQuestData, new EventDelegate(this, "OnClickSlot"));
		}

		// Create SideQuest Slot
		if (ManagerBase<QuestManager>.Instance.SideQuestData != null
			&& ManagerBase<QuestManager>.Instance.SideQuestData.state != QuavaRix.SideQuestState.Closed)
		{
			UnityEngine.Transform slotTransform = grid.Find(SideQuestSlot);
			if (slotTransform == null)
			{
				slotTransform = UnityEngine.Object.Instantiate(questSlotPrefab).transform;
				slotTransform.parent = grid;
				slotTransform.localScale = UnityEngine.Vector3.one;
				slotTransform.localPosition = UnityEngine.Vector3.zero;
				slotTransform.gameObject.name = SideQuestSlot;
			}
			else
			{
				recyclableSlots.Remove(slotTransform);
			}
			slotTransform.GetComponent<QuestSlot>().UpdateView(scrollViewController, ManagerBase<QuestManager>.Instance.SideQuestData, new EventDelegate(this, "OnClickSlot"));
		}

		// Create TimeOrder Slot
		if (ManagerBase<QuestManager>.Instance.TimeOrderData != null
			&& ManagerBase<QuestManager>.Instance.TimeOrderData.TimeOrder.TimeOrderState != QuavaRix.TimeOrderState.Closed)
		{
			UnityEngine.Transform slotTransform = grid.Find(TimeOrderSlot);
			if (slotTransform == null)
			{
				slotTransform = UnityEngine.Object.Instantiate(questSlotPrefab).transform;
				slotTransform.parent = grid;
				slotTransform.localScale = UnityEngine.Vector3.one;
				slotTransform.localPosition = UnityEngine.Vector3.zero;
				slotTransform.gameObject.name = TimeOrderSlot;
			}
			else
			{
				recyclableSlots.Remove(slotTransform);
			}
			slotTransform.GetComponent<QuestSlot>().UpdateTimeOrderView(scrollViewController, new EventDelegate(this, "OnClickTimeOrder"));
		}

		scrollViewController.restrictWithinPanel = true;

		// Create Event Slots
		int index = 0;
		foreach (EventQuestData eventQuestData in ManagerBase<QuestManager>.Instance.EventQuestDataList)
		{
			// Event slots are keyed by refId, so two entries with the same refId share one slot,
			// which the later entry updates.
			UnityEngine.Transform slotTransform = grid.Find(eventQuestData.refId.ToString());
			if (slotTransform == null)
			{
				slotTransform = UnityEngine.Object.Instantiate(questSlotPrefab).transform;
				slotTransform.parent = grid;
				slotTransform.localScale = UnityEngine.Vector3.one;
				slotTransform.localPosition = UnityEngine.Vector3.zero;
				slotTransform.gameObject.name = eventQuestData.refId.ToString();
			}
			else
			{
				recyclableSlots.Remove(slotTransform);
			}

			QuestSlot component = slotTransform.GetComponent<QuestSlot>();

			component.UpdateView(scrollViewController, eventQuestData, new EventDelegate(this, "OnClickSlot"));
			index++;
		}

		// Leftovers are slots for quests that closed or vanished; each is detached and destroyed
		// at once so the Reposition below lays out only the kept slots.
		for (int i = 0; i < recyclableSlots.Count; ++i)
		{
			recyclableSlots[i].parent = null;
			UnityEngine.Object.DestroyImmediate(recyclableSlots[i].gameObject);
			recyclableSlots[i] = null;
		}
		grid.GetComponent<UIGrid>().Reposition();
	}

	/// <summary>
	/// These three handlers are looked up by the method-name strings in the EventDelegates above,
	/// so renaming one means changing those strings too.
	/// </summary>
	void OnClickSlot(UnityEngine.GameObject slot)
	{
		slot.GetComponent<QuestSlot>().OnClickSlot();
	}

	void OnClickTimeOrder(UnityEngine.GameObject slot)
	{
		slot.GetComponent<QuestSlot>().OnClickTimeOrder();
	}

	void OnClickSpecialtySlot(UnityEngine.GameObject slot)
	{
		slot.GetComponent<QuestSlot>().OnClickSpecialtySlot();
	}

	public void OnClickCloseButton()
	{
		// If the quest info widget is open, the UI is first returned to its basic state, then the
		// list shrinks.
		if (ManagerBase<WidgetManager>.Instance.IsWidgetActive("Quest Info Widget"))
			ManagerBase<UIManager>.Instance.ChangeToBasicState();

		Shrink();
	}

	public override void Hide()
	{
		if (tutorialLock && ManagerBase<UIManager>.Instance.IsTutorialMode())
			return;

		base.Hide();
	}
}
