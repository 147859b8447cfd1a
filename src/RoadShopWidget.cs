using System.Collections.Generic;
using UnityEngine;
using QuavaRix;

/// <summary>
/// The road shop of the town. Slot "i" (1 to the capacity) shows the item for sale in slot i, or
/// an empty slot where the owner puts an item up; in my town a last slot buys one more slot. The NPC town shows its
/// own goods. isRequestLock keeps two buy requests from running at once.
/// </summary>
public class RoadShopWidget : PopupBaseType1
{
	public GameObject slotPrefab;
	public UIScrollView scrollView;
	public UIGrid uiGrid;

	public bool isRequestLock;
	public int shopSlotCapacity;

	private RoadShop shownShop;
	private int shownItemCount = -1;

	protected override void Start()
	{
		base.Start();
		SetupViewTransform(transform.Find("Child"));
	}

	protected override void OnUpdateView()
	{
		TownData town = ManagerBase<DataManager>.Instance.GetTown();
		List<RoadShopSlot> slots = new List<RoadShopSlot>();

		if (town.ID == -1)
		{
			foreach (NpcTownRoadShopItem npcItem in town.NpcRoadShopItems)
			{
				RoadShopSlot slot = GetSlot(npcItem.SlotNo);
				slot.SetNpcShopItem(npcItem);
				slots.Add(slot);
			}
			shownShop = null;
		}
		else
		{
			RoadShop shop = town.RoadShop;
			shopSlotCapacity = shop.Capacity;
			for (short slotNo = 1; slotNo <= shopSlotCapacity; slotNo++)
			{
				RoadShopSlot slot = GetSlot(slotNo);
				RoadShopItem item = shop.RoadShopItemList != null ? shop.RoadShopItemList.Find(a => a.SlotNo == slotNo) : null;
				if (item != null)
				{
					slot.SetShopItem(item);
				}
				else
				{
					slot.SetAddItem();
				}
				slots.Add(slot);
			}
			if (ManagerBase<DataManager>.Instance.IsInMyTown())
			{
				RoadShopSlot addSlot = GetSlot(shopSlotCapacity + 1);
				addSlot.SetAddSlot();
				slots.Add(addSlot);
			}
			shownShop = shop;
			shownItemCount = GoodsState(shop);
		}

		foreach (Transform child in uiGrid.transform)
		{
			child.gameObject.SetActive(slots.Exists(a => a.transform == child));
		}
		uiGrid.Reposition();
	}

	/// <summary>
	/// The slot named by its number, made from the prefab the first time.
	/// </summary>
	private RoadShopSlot GetSlot(int slotNo)
	{
		Transform child = uiGrid.transform.Find(slotNo.ToString());
		if (child == null)
		{
			child = NGUITools.AddChild(uiGrid.gameObject, slotPrefab).transform;
			child.name = slotNo.ToString();
		}
		RoadShopSlot slot = child.GetComponent<RoadShopSlot>();
		slot.UpdateView(this);
		slot.SetScrollView(scrollView);
		return slot;
	}

	/// <summary>
	/// The shop's goods as one number that changes when a slot fills, empties or sells.
	/// </summary>
	private static int GoodsState(RoadShop shop)
	{
		if (shop.RoadShopItemList == null)
		{
			return 0;
		}
		return shop.RoadShopItemList.Count + 100 * shop.RoadShopItemList.FindAll(a => a.SellingState == RoadShopItemState.SoldOut).Count;
	}

	/// <summary>
	/// Redraws when the shop's capacity or goods change while it is open.
	/// </summary>
	protected override void OnUpdateState()
	{
		RoadShop shop = ManagerBase<DataManager>.Instance.GetTown().RoadShop;
		if (shownShop == null || shop == null)
		{
			return;
		}
		int itemCount = GoodsState(shop);
		if (shop != shownShop || shop.Capacity != shopSlotCapacity || itemCount != shownItemCount)
		{
			OnUpdateView();
		}
	}

	/// <summary>
	/// The owner puts an item up for sale in the empty slot.
	/// </summary>
	public void AddItemClicked(short slotNo)
	{
		if (!IsExpanded() || isRequestLock)
		{
			return;
		}
		RoadShopSellWidget sellWidget = ManagerBase<WidgetManager>.Instance.GetWidget<RoadShopSellWidget>("RoadShopSell Widget");
		sellWidget.slotNo = slotNo;
		sellWidget.Show();
	}

	public void AddSlotClicked()
	{
		if (!IsExpanded() || isRequestLock)
		{
			return;
		}
		NetworkHelper.SendRoadShopCapacityIncrease(() =>
		{
			ManagerBase<UIManager>.Instance.ShowDiamondShopWidget();
		});
	}

	public void OnClickClose()
	{
		if (IsExpanded() && !isRequestLock)
		{
			ManagerBase<UIManager>.Instance.ChangeToBasicState();
		}
	}

	void OnNavigateBack()
	{
		OnClickClose();
	}
}
