/*
 * A popup for moving clothing items between the player's cloth bag and a cabinet, with one tab
 * each for body clothes, head accessories and body accessories. ResetLayout fills one grid with
 * the bag's entries for the current tab and the other with the cabinet items whose equipment
 * socket matches. Tapping a bag cell asks the server to add it to the cabinet, and tapping a
 * cabinet cell asks it to add it to the bag. Each response rebuilds both grids and releases
 * isRequestLock, so only one move request is pending at a time. The Show/HidePossible pairs
 * preview a move before it happens, and closing clears the locally stored "new" lists behind the
 * tab badges.
 */
using QuavaRix;
using QuavaRix.Blueprint;
using System.Collections.Generic;
using UnityEngine;

public class ClosetCabinetWidget : PopupBaseType1 
{
	/// <summary>
	/// Tab index 0, 1 or 2. ResetLayout maps it to a bag type, and tab objects are looked up by
	/// this number as their name.
	/// </summary>
	private int curTabIndex;

	public Transform tabs;
	
	public UIReuseGrid uiGridCabinet;
	
	public UIReuseGrid uiGridBag;

	/// <summary>
	/// Both lists are taken from the avatar data once in Start and are read again on every
	/// ResetLayout.
	/// </summary>
	private List<QuavaRix.ClothBag> clothBagList;
	private List<ClothCabinetItem> closetCabinetList;

	private ClothBagType curBagType;
	/// <summary>
	/// Set when a move request is sent and cleared in its response callback. Further item taps are
	/// ignored until then.
	/// </summary>
	private bool isRequestLock = false;

	/// <summary>
	/// Capacity of the bag whose type matches the current tab. ResetLayout only assigns it when
	/// such a bag exists, so with no matching bag it keeps the previous tab's value.
	/// </summary>
	private int curBagCapacity = 0;
	private int indexCabinet;
	/// <summary>
	/// Sum of ItemCount over the bag's entries, so stacked copies count one by one. This total, not
	/// the number of cells, is compared with capacity to decide whether the bag is full.
	/// </summary>
	private int curBagItemCount = 0;

	/// <summary>
	/// Number of listed bag entries that are not equipped, counted by UpdateEquipCellData. It
	/// decides the right arrow sprite.
	/// </summary>
	private int enableMoveCabinetItemCount;
	private int enableMoveBagItemCount;

	/// <summary>
	/// Equipment ref of the item being previewed. It is shared between Show and Hide so that Hide
	/// can find the same slot it changed.
	/// </summary>
	private int selectedItemRefID;
	/// <summary>
	/// These flags make each preview apply at most once and get undone only if it was shown.
	/// </summary>
	private bool isShowPossibleCabinet;
	private bool isShowPossibleClothBag;

	protected override void Start()
	{
		base.Start();

		isRequestLock = false;
		curBagCapacity = 0;
		
		curTabIndex = 0;

		curBagItemCount = 0;

		curBagType = ClothBagType.Body;

		SetupViewTransform(transform.Find("Child"));

		clothBagList = ManagerBase<DataManager>.Instance.GetMyAvatar().ClothBagList;
		closetCabinetList = ManagerBase<DataManager>.Instance.GetMyAvatar().ClothCabinetItemList;
		// Badges start from stored data here. ActivateTab then hides the badge on whichever tab
		// becomes active.
		UpdateTabNewIcon();
	}

	/// <summary>
	/// Tab children are used by sibling order: 0 is body clothes, 1 is head accessories and 2 is
	/// body accessories. A badge shows when its stored list is non-null and non-empty.
	/// </summary>
	private void UpdateTabNewIcon()
	{
		List<int> newBodyCloth = ManagerBase<DataManager>.Instance.GetLocal().GetListData<int>(PlayerLocalData.Key.List_NewBodyCloth);
		tabs.GetChild(0).Find("Off/New").gameObject.SetActive(newBodyCloth != null && newBodyCloth.Count > 0);
		List<int> newHeadAcc = ManagerBase<DataManager>.Instance.GetLocal().GetListData<int>(PlayerLocalData.Key.List_NewHeadAcc);
		tabs.GetChild(1).Find("Off/New").gameObject.SetActive(newHeadAcc != null && newHeadAcc.Count > 0);
		List<int> newBodyAcc = ManagerBase<DataManager>.Instance.GetLocal().GetListData<int>(PlayerLocalData.Key.List_NewBodyAcc);
		tabs.GetChild(2).Find("Off/New").gameObject.SetActive(newBodyAcc != null && newBodyAcc.Count > 0);
	}

	protected override void OnUpdateView()
	{
		uiGridCabinet.ResetPosition();
		uiGridBag.ResetPosition();

		// Reactivating the current tab runs ResetLayout, so every view update rebuilds both grids.
		ActivateTab(curTabIndex);
	}

	public void ResetLayout()
	{
		uiGridCabinet.ClearItem(false);
		uiGridBag.ClearItem(false);
		
		// Any other index leaves curBagType unchanged.
		switch (curTabIndex)
		{
			case 0:
				curBagType = ClothBagType.Body;
				break;
			case 1:
				curBagType = ClothBagType.HeadAcc;
				break;
			case 2:
				curBagType = ClothBagType.BodyAcc;
				break;
		}

		curBagItemCount = 0;
		// Example trace: capacity 5 and two entries with counts 2 and 1 give bag cells 0 and 1, an
		// empty cell 2, and curBagItemCount 3.
		foreach (QuavaRix.ClothBag bag in clothBagList)
		{
			if (curBagType == bag.ClothBagType)
			{
				QuavaRix.Blueprint.ClothBag blueprint = BlueprintStorage.Instance.Tables.ClothBag[bag.ClothBagRef];
				curBagCapacity = blueprint.Capacity;

				// Reset inside the matching branch, just before the UpdateEquipCellData calls that
				// increment it.
				enableMoveCabinetItemCount = 0;

				int itemCount = 0;
				if (bag.ItemList != null){
					itemCount = bag.ItemList.Count;
				}
				
				for (int i = 0; i < itemCount; i++)
				{
					ClothBagItem item = bag.ItemList[i];
					uiGridBag.AddItem(UpdateEquipCellData(new EquipCellDataEx(i, item)), false);
					curBagItemCount += item.ItemCount;
				}

				// One empty cell at most, indexed after the last entry. ShowPossibleClothBag
				// places its preview icon in it.
				if (itemCount < curBagCapacity)
				{
					uiGridBag.AddItem(UpdateEquipCellData(new EquipCellDataEx(itemCount, null)), false);
				}
			}
		}

		// The right arrow shows as active only when at least one bag entry is not equipped.
		viewTransform.Find("BtnRight").GetComponent<UISprite>().spriteName = enableMoveCabinetItemCount > 0 
			? "Popup_FrameBig_InPageArrow02" 
			: "Popup_FrameBig_InPageArrow02Off";

		indexCabinet = 0;
		if (closetCabinetList != null)
		{
			foreach (ClothCabinetItem item in closetCabinetList)
			{
				Equipment blueprint = BlueprintStorage.Instance.Tables.Equipment[item.EquipmentRef];

				if (curBagType == ClothBagType.Body && blueprint.Socket == Socket.Body)
				{
					uiGridCabinet.AddItem(new ClosetCabinetItemData(indexCabinet, item), false);
					indexCabinet++;
				}
				else if (curBagType == ClothBagType.HeadAcc && blueprint.Socket == Socket.HeadAcc)
				{
					uiGridCabinet.AddItem(new ClosetCabinetItemData(indexCabinet, item), false);
					indexCabinet++;
				}
				else if (curBagType == ClothBagType.BodyAcc && blueprint.Socket == Socket.BodyAcc)
				{
					uiGridCabinet.AddItem(new ClosetCabinetItemData(indexCabinet, item), false);
					indexCabinet++;
				}
			}
			// A trailing empty cell is added whenever the cabinet list exists. It serves as the
			// preview target for ShowPossibleCabinet and makes indexCabinet at least 1.
			uiGridCabinet.AddItem(new ClosetCabinetItemData(indexCabinet, null), false);
			indexCabinet++;
		}
		// The left arrow is active only if the cabinet list exists and the bag has room by stacked
		// count. For example, capacity 5 with counts 2 and 3 gives 5 < 5, which is false, so the
		// arrow is off.
		if (indexCabinet > 0 && curBagItemCount < curBagCapacity)
		{
			viewTransform.Find("BtnLeft").GetComponent<UISprite>().spriteName = "Popup_FrameBig_InPageArrow01";
		}
		else
		{
			viewTransform.Find("BtnLeft").GetComponent<UISprite>().spriteName = "Popup_FrameBig_InPageArrow01Off";
		}

		uiGridCabinet.transform.parent.GetComponent<UIReuseScrollView>().DisableSpring();
		uiGridCabinet.UpdateAll();
		uiGridBag.transform.parent.GetComponent<UIReuseScrollView>().DisableSpring();
		uiGridBag.UpdateAll();
	}

	/// <summary>
	/// Sets the unused count and equipped flag on bag cells and returns placeholder cells (null
	/// Data) untouched. As a side effect it increments enableMoveCabinetItemCount for each
	/// non-equipped entry, so it belongs inside ResetLayout after that counter is reset.
	/// </summary>
	private EquipCellDataEx UpdateEquipCellData(EquipCellDataEx data)
	{
		if (data.Data == null)
		{
			return data;
		}

		bool isEquipped = false;
		isEquipped = ManagerBase<DataManager>.Instance.GetMyAvatar().Appearence.IsEquipped(data.Data.EquipmentRef);	// '장착 중' 처리

		data.UnusedCount = data.Data.ItemCount;
		data.IsEquipped = isEquipped;

		if(!isEquipped)
			enableMoveCabinetItemCount++;

		return data;
	}
	
	private void DeactivateTab(int tabIndex)
	{
		// Tabs are found here by name but in UpdateTabNewIcon by sibling order, so each tab's name
		// must equal its position.
		Transform currTab = tabs.Find(tabIndex.ToString());
		currTab.Find("On").gameObject.SetActive(false);
		currTab.Find("Off").gameObject.SetActive(true);
	}

	private void ActivateTab(int tabIndex)
	{
		Transform nextTab = tabs.Find(tabIndex.ToString());
		nextTab.Find("On").gameObject.SetActive(true);
		nextTab.Find("Off/New").gameObject.SetActive(false);
		nextTab.Find("Off").gameObject.SetActive(false);
		// Assigned before ResetLayout because ResetLayout reads curTabIndex to choose the bag
		// type.
		curTabIndex = tabIndex;
		ResetLayout();
	}

	public void OnClickClose()
	{
		ResetNewIcon();
		ManagerBase<UIManager>.Instance.ChangeToBasicState();
	}

	private void ResetNewIcon()
	{
		ManagerBase<DataManager>.Instance.GetLocal().SetListData<int>(PlayerLocalData.Key.List_NewBodyCloth, new List<int>());
		ManagerBase<DataManager>.Instance.GetLocal().SetListData<int>(PlayerLocalData.Key.List_NewHeadAcc, new List<int>());
		ManagerBase<DataManager>.Instance.GetLocal().SetListData<int>(PlayerLocalData.Key.List_NewBodyAcc, new List<int>());
	}

	private void OnNavigateBack()
	{
		OnClickClose();
	}

	public void OnClickTab(GameObject tab)
	{
		// The tab object's name must parse as an integer; int.Parse throws otherwise.
		int index = int.Parse(tab.name);
		ChangeTab(index);
	}

	public void ChangeTab(int index)
	{
		// Tapping the active tab does nothing, so no rebuild happens.
		if (curTabIndex == index)
		{
			return;
		}

		DeactivateTab(curTabIndex);
		ActivateTab(index);
	}

	public void OnClickBagItem(EquipCellDataEx cellData)
	{
		// An equipped item can be moved only while the bag holds at least two copies of it. The
		// last equipped copy stays, and its preview is withdrawn before the alert.
		if (cellData.IsEquipped && cellData.Data.ItemCount <= 1)
		{
			HidePossibleCabinet();
			ManagerBase<WidgetManager>.Instance.Alert(AlertMessageType.Info, "Alert_NotMoveCloset");
			return;
		}

		// This lock check comes after the alert branch, so the alert still appears while a request
		// is pending.
		if (isRequestLock) return;
		isRequestLock = true;

		NetworkHelper.SendClothCabinetAddItem(cellData.Data.EquipmentRef, GOAction.New(gameObject).OnLive(() =>
		{
			ResetLayout();
			isRequestLock = false;
		}));

		// Only the flag is cleared here; the preview visuals stay until ResetLayout in the
		// response replaces the cells.
		isShowPossibleCabinet = false;
	}

	private bool IsExistClothBag(int equipID)
	{
		foreach (QuavaRix.ClothBag clothBag in clothBagList)
		{
			if (clothBag.ItemList == null)
			{
				continue;
			}

			if (clothBag.ItemList.Find(a => a.EquipmentRef == equipID) != null)
			{
				return true;
			}
		}
		return false;
	}

	public void OnClickCabinetItem(int equipTargetID)
	{
		// The bag counts as full when its stacked item count has reached capacity. Any bag preview
		// is undone before the alert.
		if (curBagCapacity <= curBagItemCount)
		{
			HidePossibleClothBag();

			ManagerBase<WidgetManager>.Instance.Alert(AlertMessageType.Info, "Alert_NotEnoughClothBag");
			return;
		}

		if (isRequestLock) return;
		isRequestLock = true;

		NetworkHelper.SendClothBagAddItem(equipTargetID, GOAction.New(gameObject).OnLive(() =>
		{
			ResetLayout();
			isRequestLock = false;
		}));

		isShowPossibleClothBag = false;
	}

	/// <summary>
	/// Expects obj to carry an AvatarClothSlot, meaning a bag cell. The method walks the cabinet
	/// cells in order and stops at the first empty cell (showing the item's icon there) or at the
	/// first cell with the same equipment ref (showing its count plus one, e.g. 2 becomes 3). The
	/// flag is set even when no cell matched.
	/// </summary>
	public void ShowPossibleCabinet(GameObject obj)
	{
		if (isShowPossibleCabinet)
			return;

		if (obj.GetComponent<AvatarClothSlot>().GetData().Data == null)
		{
			return;
		}

		selectedItemRefID = obj.GetComponent<AvatarClothSlot>().GetData().Data.EquipmentRef;

		for (int i = 0; i < uiGridCabinet.transform.childCount; ++i)
		{
			Transform target = uiGridCabinet.transform.GetChild(i);
			if (target.GetComponent<AvatarCabinetSlot>().GetData().Data == null)
			{
				target.Find("Frame").GetComponent<UISprite>().alpha = 1.0f;
				target.Find("Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetEquipmentIconTextureById(selectedItemRefID);
				target.Find("Icon").gameObject.SetActive(true);
				break;
			}
			else if (target.GetComponent<AvatarCabinetSlot>().GetData().Data.EquipmentRef == selectedItemRefID)
			{
				int cnt = target.GetComponent<AvatarCabinetSlot>().GetData().Data.ItemCount;
				target.Find("Frame/Deco/Count").GetComponent<UILabel>().text = (cnt+1).ToNumberString();
				break;
			}
		}
		isShowPossibleCabinet = true;
	}

	/// <summary>
	/// Reverses ShowPossibleCabinet. For empty cells, only the one holding a preview texture is
	/// cleared. For the matching ref, the real count is restored, or the label is left blank when
	/// the count is 1 or less.
	/// </summary>
	public void HidePossibleCabinet()
	{
		if (!isShowPossibleCabinet)
			return;

		for (int i = 0; i < uiGridCabinet.transform.childCount; ++i)
		{
			Transform target = uiGridCabinet.transform.GetChild(i);
			if (target.GetComponent<AvatarCabinetSlot>().GetData().Data == null)
			{
				Transform icon = target.Find("Icon");
				if (icon.GetComponent<UITexture>().mainTexture != null)
				{
					target.Find("Frame").GetComponent<UISprite>().alpha = 0.0f;
					icon.GetComponent<UITexture>().mainTexture = null;
					icon.gameObject.SetActive(false);
					break;
				}
			}
			else if (target.GetComponent<AvatarCabinetSlot>().GetData().Data.EquipmentRef == selectedItemRefID)
			{
				int cnt = target.GetComponent<AvatarCabinetSlot>().GetData().Data.ItemCount;
				if (cnt > 1)
				{
					target.Find("Frame/Deco/Count").GetComponent<UILabel>().text = cnt.ToNumberString();
				}
				else
				{
					target.Find("Frame/Deco/Count").GetComponent<UILabel>().text = string.Empty;
				}
				break;
			}
		}
		isShowPossibleCabinet = false;
	}

	public void ShowPossibleClothBag(GameObject obj)
	{
		if (isShowPossibleClothBag)
			return;

		// When the bag is full no preview is shown, matching the guard in OnClickCabinetItem.
		if (curBagCapacity <= curBagItemCount)
			return;

		if (obj.GetComponent<AvatarCabinetSlot>().GetData().Data == null)
		{
			return;
		}

		selectedItemRefID = obj.GetComponent<AvatarCabinetSlot>().GetData().Data.EquipmentRef;

		for (int i = 0; i < uiGridBag.transform.childCount; ++i)
		{
			Transform target = uiGridBag.transform.GetChild(i);
			if (target.GetComponent<AvatarClothSlot>().GetData().Data == null)
			{
				target.Find("Frame").GetComponent<UISprite>().alpha = 1.0f;
				target.Find("Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetEquipmentIconTextureById(selectedItemRefID);
				target.Find("Icon").gameObject.SetActive(true);
				// Unlike ShowPossibleCabinet, the flag is set only when a target cell was found,
				// so Hide runs only after a real change.
				isShowPossibleClothBag = true;
				break;
			}
			else if (target.GetComponent<AvatarClothSlot>().GetData().Data.EquipmentRef == selectedItemRefID)
			{
				int cnt = target.GetComponent<AvatarClothSlot>().GetData().Data.ItemCount;
				target.Find("Frame/Deco/Count").GetComponent<UILabel>().text = (cnt+1).ToNumberString();
				isShowPossibleClothBag = true;
				break;
			}
		}
	}

	/// <summary>
	/// Mirrors HidePossibleCabinet on the bag grid.
	/// </summary>
	public void HidePossibleClothBag()
	{
		if (!isShowPossibleClothBag)
			return;

		for (int i = 0; i < uiGridBag.transform.childCount; ++i)
		{
			Transform target = uiGridBag.transform.GetChild(i);
			if (target.GetComponent<AvatarClothSlot>().GetData().Data == null)
			{
				Transform icon = target.Find("Icon");
				if (icon.GetComponent<UITexture>().mainTexture != null)
				{
					target.Find("Frame").GetComponent<UISprite>().alpha = 0.0f;
					icon.GetComponent<UITexture>().mainTexture = null;
					icon.gameObject.SetActive(false);
					break;
				}
			}
			else if (target.GetComponent<AvatarClothSlot>().GetData().Data.EquipmentRef == selectedItemRefID)
			{
				int cnt = target.GetComponent<AvatarClothSlot>().GetData().Data.ItemCount;
				if (cnt > 1)
				{
					target.Find("Frame/Deco/Count").GetComponent<UILabel>().text = cnt.ToNumberString();
				}
				else
				{
					target.Find("Frame/Deco/Count").GetComponent<UILabel>().text = string.Empty;
				}
				break;
			}
		}
		isShowPossibleClothBag = false;
	}

	/// <summary>
	/// Searches the cabinet grid's current child transforms for a slot whose itemRefId matches.
	/// Returns null if there is no match.
	/// </summary>
	public GameObject FindClosetSlot(int refId)
	{
		Transform grid = uiGridCabinet.transform;
		for(int i = 0; i < grid.childCount; ++i)
		{
			GameObject child = grid.GetChild(i).gameObject;
			AvatarCabinetSlot slot = child.GetComponent<AvatarCabinetSlot>();
			if (slot != null && slot.itemRefId == refId )
			{
				return child;
			}
		}

		return null;
	}
}
