/*
 * Drives a popup where items are picked for a dweller's order, or an order's reward is collected.
 * The viewMode decides what happens. REWARDMODE shows the current order's rewards and collects
 * them. ORDERMODE gathers chosen item IDs in orderedStuff, up to the dweller's slot count, and
 * sends them as a supply. NONEDWELLERMODE only shows a description with the button off. Each add
 * or remove rebuilds the view through UpdateView. Both requests check and set isRequestLock on the
 * "Dweller Order Widget" list, and pass that list's ResetDwellerOrderView as the response
 * callback, which clears the lock and rebuilds the list. UpdateView reads dwellerRefId and
 * viewMode, and the modes that reach dwellerData read it too, so these must be set before the view
 * updates.
 */
using Core;
using System;
using System.Collections.Generic;
using QuavaRix;
using QuavaRix.Blueprint;
using UnityEngine;

/// <summary>
/// Selects which bottom panel, button label and button rule UpdateView applies.
/// </summary>
public enum DwellerOrderWidgetMode
{
	REWARDMODE,
	ORDERMODE,
	NONEDWELLERMODE
}

public class DwellerOrderSupplyWidget : PopupBaseType1
{
	public GameObject supplySlotPrefab;

	public UIGrid gridT;

	public UIGrid gridB;

	public int dwellerRefId;

	public DwellerData dwellerData;

	public bool isRequestLock;

	public bool isSlotDragging;

	public DwellerOrderWidgetMode viewMode;

	/// <summary>
	/// Item IDs chosen for the order, one entry per filled bottom slot. The same ID may appear more
	/// than once, and AddDwellerOrder caps the count at the dweller's DwellerOrderSlotCount.
	/// </summary>
	private List<int> orderedStuff = new List<int> ();

	protected override void Start ()
	{
		base.Start ();
		SetupViewTransform (transform.Find ("Child"));
	}

	protected override void OnUpdateView ()
	{
		UpdateView ();
	}

	private void UpdateView ()
	{
		// The top grid's parent scroll view is handed to every slot built below.
		UIScrollView grid = gridT.transform.parent.GetComponent<UIScrollView> ();

		// Children are copied out first so the grid's own child list is not changed while it is
		// being walked.
		List<Transform> list = new List<Transform> ();
		foreach (Transform item in gridT.transform) {
			list.Add (item);
		}

		for (int i = 0; i < list.Count; i++) {
			// Detaching before Destroy matters because Unity destroys at the end of the frame.
			// Without it, Reposition later in this method would still lay out the old slots.
			list [i].parent = null;
			UnityEngine.Object.Destroy (list [i].gameObject);
			list [i] = null;
		}

		QuavaRix.Blueprint.Dweller dwellerRef = BlueprintStorage.Instance.Tables.Dweller [dwellerRefId];
		List<Stuff> specialtyItems = new List<Stuff> ();
		// Keeps every order record whose ID is listed in the dweller's DwellerOrderStuff and looks
		// up that same ID in the Stuff table. The top grid follows the record order of the table,
		// not the order of the list.
		foreach (KeyValuePair<int, QuavaRix.Blueprint.DwellerOrder> kv in BlueprintStorage.Instance.Tables.DwellerOrder.Records) {
			if (dwellerRef.DwellerOrderStuff.Contains (kv.Value.ID)) {
				specialtyItems.Add (BlueprintStorage.Instance.Tables.Stuff [kv.Value.ID]);
			}
		}

		for (int i = 0; i < specialtyItems.Count; i++) {
			var std = NGUITools.AddChild (gridT.gameObject, supplySlotPrefab);
			// Zero-padded names keep name order equal to index order, so "10" sorts after "09"
			// rather than after "1".
			std.name = i.ToString ("D2");

			int usedCount = 0;
			if (orderedStuff != null) {
				// Counts how often this item is already in the order. For example, orderedStuff
				// [5, 7, 5] gives 2 for item 5.
				usedCount = orderedStuff.FindAll (obj => obj == specialtyItems [i].ID).Count;
			}
			std.GetComponent<DwellerOrderSupplySlot> ().UpdateView (specialtyItems [i], grid, usedCount, viewMode == DwellerOrderWidgetMode.ORDERMODE);
		}
		gridT.Reposition ();

		Transform underFolder = transform.Find ("Child/B");
		Transform nonDwellerUnderFolder = transform.Find ("Child/BDesc");

		if (viewMode == DwellerOrderWidgetMode.REWARDMODE) {
			underFolder.gameObject.SetActive (true);
			nonDwellerUnderFolder.gameObject.SetActive (false);

			// The town's current order is matched by the dweller's group ID, not its own ID. With
			// no order or no reward list, the bottom slots are left as they were.
			var order = DataManager.Instance.GetTown ().DwellerOrders.Find (obj => obj.DwellerGroupRef == dwellerData.DwellerRef.GroupID);
			if (order != null && order.RewardList != null) {
				for (int i = 0; i < gridB.transform.childCount; ++i) {
					Transform t = gridB.transform.GetChild (i);
					if (order.RewardList.Count > i) {
						// Slots past the end of the reward list get 0, which is passed as the
						// empty value.
						t.GetComponent<DwellerOrderCellSlot> ().SetCellSlot (i, order.RewardList [i], dwellerRef, viewMode == DwellerOrderWidgetMode.REWARDMODE);
					} else {
						t.GetComponent<DwellerOrderCellSlot> ().SetCellSlot (i, 0, dwellerRef, viewMode == DwellerOrderWidgetMode.REWARDMODE);
					}
				}
			}
			// In reward mode the button stays on, and storage room is checked only on click in
			// IsEnableReceiveReward.
			transform.Find ("Child/Button").GetComponent<TButtonEnabler> ().enableButton = true;
		} else if (viewMode == DwellerOrderWidgetMode.ORDERMODE) {
			underFolder.gameObject.SetActive (true);
			nonDwellerUnderFolder.gameObject.SetActive (false);

			for (int i = 0; i < gridB.transform.childCount; ++i) {
				Transform t = gridB.transform.GetChild (i);
				// With 2 items ordered and 4 slots, slots 0 and 1 show the items and slots 2 and 3
				// get 0.
				if (orderedStuff.Count > i) {
					t.GetComponent<DwellerOrderCellSlot> ().SetCellSlot (i, orderedStuff [i], dwellerRef, viewMode == DwellerOrderWidgetMode.REWARDMODE);
				} else {
					t.GetComponent<DwellerOrderCellSlot> ().SetCellSlot (i, 0, dwellerRef, viewMode == DwellerOrderWidgetMode.REWARDMODE);
				}
			}
			transform.Find ("Child/Button").GetComponent<TButtonEnabler> ().enableButton = orderedStuff.Count > 0;
		} else if (viewMode == DwellerOrderWidgetMode.NONEDWELLERMODE) {
			underFolder.gameObject.SetActive (false);
			nonDwellerUnderFolder.gameObject.SetActive (true);

			transform.Find ("Child/Button").GetComponent<TButtonEnabler> ().enableButton = false;

		}

		// The button shows LabelR in reward mode and Label in the other two modes.
		transform.Find ("Child/Button/Label").gameObject.SetActive (viewMode != DwellerOrderWidgetMode.REWARDMODE);
		transform.Find ("Child/Button/LabelR").gameObject.SetActive (viewMode == DwellerOrderWidgetMode.REWARDMODE);

		HideGuideTooltip ();
	}

	public void OnClickClose ()
	{
		Hide ();
	}

	void OnNavigateBack ()
	{
		OnClickClose ();
	}

	/// <summary>
	/// Sums the quantities of Stuff rewards for the current order by storage type: Barn for
	/// StuffStorage, Silo for SeedStorage. Other reward types and stuff types add nothing. The silo
	/// check runs first, so when both storages are full only the silo warning appears.
	/// </summary>
	private bool IsEnableReceiveReward ()
	{
		QuavaRix.DwellerOrder order = DataManager.Instance.GetTown ().DwellerOrders.Find (obj => obj.DwellerGroupRef == dwellerData.DwellerRef.GroupID);

		int siloCount = 0;
		int barnCount = 0;

		if (order != null && order.RewardList != null) {
			foreach (var orderId in order.RewardList) {
				var orderRef = BlueprintStorage.Instance.Tables.DwellerOrderReward [orderId];
				if (orderRef.RewardItemType == DwellerOrderRewardType.Stuff) {
					Stuff s = BlueprintStorage.Instance.Tables.Stuff [orderRef.RewardItemId];
					if (s.Type == StuffType.Barn) {
						barnCount += orderRef.Qty;
					} else if (s.Type == StuffType.Silo) {
						siloCount += orderRef.Qty;
					}
				}
			}
		}

		if (siloCount > 0 && !DataManager.Instance.GetMyAvatar ().SeedStorage.CanInsertToStorage (siloCount)) {
			UIManager.Instance.StorageFullOnGUI (StuffType.Silo);
			return false;
		}

		if (barnCount > 0 && !DataManager.Instance.GetMyAvatar ().StuffStorage.CanInsertToStorage (barnCount)) {
			UIManager.Instance.StorageFullOnGUI (StuffType.Barn);
			return false;
		}

		return true;
	}

	public void OnClickSupplyButton ()
	{
		// The popup closes whether or not the collect request was sent.
		if (viewMode == DwellerOrderWidgetMode.REWARDMODE) {
			if (IsEnableReceiveReward ()) {
				var widget = WidgetManager.Instance.GetWidget<DwellerOrderWidget> ("Dweller Order Widget");
				// A pending request on the list widget, or a missing list widget, stops the
				// collect.
				if (widget == null || widget.isRequestLock) {
					return;
				}

				StopAllCoroutines ();
				NetworkHelper.SendDwellerOrderCollect (
					dwellerData.DwellerRef.GroupID,
					GOAction.New (widget.gameObject).OnLive (() => {
						widget.ResetDwellerOrderView ();
					})
				);
				// The lock is set right after sending, and ResetDwellerOrderView clears it when
				// the response callback runs.
				widget.isRequestLock = true;
			}
			OnClickClose ();
		} else if (viewMode == DwellerOrderWidgetMode.ORDERMODE) {
			// 일하는중의 주문서를 바꿀경우
			if (dwellerData.ActionState == DwellerActionState.Running) {
				// On Yes, the running action is stopped first and SendSupply is passed as its
				// completion callback. Any other answer sends nothing and leaves the popup open.
				var widget = WidgetManager.Instance.ShowWidget ("Question Widget") as QuestionWidget;
				widget.questionText = StringUtil.GetUIString ("Dweller_Order_StopAction_Supply");
				widget.resultCallback = GOAction<QuestionResult>.New (this.gameObject).OnLive (result => {
					if (result == QuestionResult.Yes) {
						NetworkHelper.SendDwellerActionStop (
							dwellerData.GroupID,
							dwellerData.DwellerRef.ID,
							GOAction.New ().OnAlways (SendSupply),
							false
						);
					}
				});
			} else {
				SendSupply ();
			}
		}
	}

	/// <summary>
	/// Sends the whole orderedStuff list for the dweller's group, locks the list widget and closes
	/// this popup. It returns early if the list widget is missing or already locked.
	/// </summary>
	void SendSupply ()
	{
		var widget = WidgetManager.Instance.GetWidget<DwellerOrderWidget> ("Dweller Order Widget");
		if (widget == null || widget.isRequestLock) {
			return;
		}

		NetworkHelper.SendDwellerOrderSupply (
			dwellerData.DwellerRef.GroupID,
			orderedStuff,
			GOAction.New (widget.gameObject).OnLive (() => {
				widget.ResetDwellerOrderView ();
			})
		);
		widget.isRequestLock = true;

		OnClickClose ();
	}

	/// <summary>
	/// Places the tooltip at the target's world position, then shifts it by (180, 70) in its
	/// parent's local space. With a null target the tooltip shows wherever it last was.
	/// </summary>
	public void ShowGuideTooltip (Transform target)
	{
		Transform tooltip = transform.Find ("Child/Tooltip");
		if (tooltip == null) {
			return;
		}
		tooltip.gameObject.SetActive (true);

		if (target != null) {
			Transform child = tooltip.Find ("Child");

			child.position = target.position;

			child.localPosition += new Vector3 (180f, 70f, 0f);
		}
	}

	public void HideGuideTooltip ()
	{
		// Runs at the end of every UpdateView, so any rebuild hides the tooltip.
		transform.Find ("Child/Tooltip").gameObject.SetActive (false);
	}

	public void OnClickHandFriend ()
	{
		Hide ();

		// Closes this popup and opens the Friend widget on social tab index 4.
		UIManager.Instance.SetTabIndex (UITabs.Social, 4);
		UIManager.Instance.ChangeState (new UIStateGUIView ("Friend Widget", GUIViewOption.Default | GUIViewOption.NoDim | GUIViewOption.CloseOnTouchBG));
	}

	public void OnClickBuySpecialty ()
	{
		Hide ();

		UIManager.Instance.ChangeToGUIView ("Prop Store Widget", GUIViewOption.Default);
	}

	public void AddDwellerOrder (GameObject slot)
	{
		// Once the order holds DwellerOrderSlotCount items, further drops are ignored. For
		// example, with 3 slots a 4th item is dropped silently.
		if (orderedStuff.Count >= dwellerData.DwellerRef.DwellerOrderSlotCount) {
			return;
		}

		orderedStuff.Add (slot.GetComponent<DwellerOrderSupplySlot> ().itemRef.ID);
		UpdateView ();
	}

	public void RemoveDwellerOrder (int removeRefId)
	{
		// List.Remove takes out only the first match, so one copy of a duplicated item is removed
		// per call.
		orderedStuff.Remove (removeRefId);
		UpdateView ();
	}

	/// <summary>
	/// Previews the dragged item in the next free bottom slot. Those children are named from "1",
	/// so with 2 items ordered, child "3" shows the icon. Nothing happens when the order is full or
	/// no such child exists.
	/// </summary>
	public void ShowPossibleSlot (GameObject slot)
	{
		if (orderedStuff.Count >= dwellerData.DwellerRef.DwellerOrderSlotCount) {
			return;
		}

		Stuff itemRef = slot.GetComponent<DwellerOrderSupplySlot> ().itemRef;
		Transform t = gridB.transform.Find ((orderedStuff.Count + 1).ToString ());
		if (t == null) {
			return;
		}
		t.Find ("On/Supply").gameObject.SetActive (false);
		t.Find ("On/Item").gameObject.SetActive (true);

		t.Find ("On/Item/Icon").GetComponent<UITexture> ().mainTexture = ResourceHelper.GetItemIconTextureByName (itemRef.Name);
	}

	public void HidePossibleSlot ()
	{
		if (orderedStuff.Count >= dwellerData.DwellerRef.DwellerOrderSlotCount) {
			return;
		}

		// Finds the same slot ShowPossibleSlot used, as long as orderedStuff has not changed in
		// between, and restores its empty "Supply" look.
		Transform t = gridB.transform.Find ((orderedStuff.Count + 1).ToString ());
		if (t == null) {
			return;
		}
		t.Find ("On/Supply").gameObject.SetActive (true);
		t.Find ("On/Item").gameObject.SetActive (false);

		t.Find ("On/Item/Icon").GetComponent<UITexture> ().mainTexture = null;
	}

	public void OnDragStartSlot ()
	{
		// isSlotDragging is set and cleared only by these two handlers in this class.
		this.isSlotDragging = true;
	}

	public void OnDragReleaseSlot ()
	{
		isSlotDragging = false;
	}
}
