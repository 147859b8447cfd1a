/*
 * Lists the avatar's stored goods and seeds as selectable slots. The player then sets a count, a
 * total price and an advert flag for the picked one, and a sell request goes out for road shop
 * slot slotNo. OnUpdateView rebuilds the list and clears the pick. SelectItem, called from a slot,
 * seeds the right view. The click handlers change the shared fields selected, sellCount, price and
 * advert, and every change is redrawn through UpdateRightView.
 */
using System.Collections.Generic;
using UnityEngine;
using QuavaRix;
using QuavaRix.Blueprint;

/// <summary>
/// Puts an item of the storage up for sale in a road shop slot: the left list holds the stored
/// goods (SellbyNpcSlot); once one is picked, the right view sets how many and for how much
/// (starting at the item's price for each), with or without an advert.
/// </summary>
public class RoadShopSellWidget : PopupBaseType1
{
	public GameObject slotPrefab;
	public UIGrid uiGrid;
	public Transform rightChildView;

	public short slotNo;

	private SellbyNpcSlot selected;
	private int sellCount;
	private int price;
	private bool advert;

	protected override void Start()
	{
		base.Start();
		SetupViewTransform(transform.Find("Child"));
	}

	protected override void OnUpdateView()
	{
		MyAvatarData avatar = ManagerBase<DataManager>.Instance.GetMyAvatar();
		// Stuff and seed storages are merged into one list, and empty stacks are dropped, so every
		// slot shows a count of at least 1.
		List<StorageStuffItemData> items = new List<StorageStuffItemData>(avatar.StuffStorage.Items.Values);
		items.AddRange(avatar.SeedStorage.Items.Values);
		items.RemoveAll(a => a.Count <= 0);

		for (int i = 0; i < items.Count; i++)
		{
			// Slots are children named by their index and are reused across refreshes; only the
			// missing ones are created from slotPrefab.
			Transform child = uiGrid.transform.Find(i.ToString());
			if (child == null)
			{
				child = NGUITools.AddChild(uiGrid.gameObject, slotPrefab).transform;
				child.name = i.ToString();
			}
			child.gameObject.SetActive(true);
			child.GetComponent<SellbyNpcSlot>().SetItem(items[i].StuffRef, items[i].Count);
		}
		// Children past the item count are left over from an earlier, longer list, and they are
		// hidden rather than destroyed.
		for (int i = items.Count; i < uiGrid.transform.childCount; i++)
		{
			uiGrid.transform.GetChild(i).gameObject.SetActive(false);
		}
		uiGrid.Reposition();

		// Any earlier pick is dropped, and the right view stays hidden until a slot is chosen
		// again.
		selected = null;
		rightChildView.gameObject.SetActive(false);
	}

	public void SelectItem(SellbyNpcSlot slot)
	{
		if (selected != null)
		{
			selected.SetSelected(false);
		}
		selected = slot;
		selected.SetSelected(true);
		// A new pick starts at one unit, priced at the item's unit Price.
		sellCount = 1;
		price = slot.stuff.Price;
		advert = false;
		rightChildView.gameObject.SetActive(true);
		UpdateRightView();
	}

	private void UpdateRightView()
	{
		rightChildView.Find("Name").GetComponent<UILabel>().text = selected.stuff.L10N().ExtName;
		rightChildView.Find("Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetItemIconTextureByName(selected.stuff.Name);
		rightChildView.Find("Count/Label").GetComponent<UILabel>().text = sellCount.ToString();
		rightChildView.Find("Price/Label").GetComponent<UILabel>().text = price.ToNumberString();
		rightChildView.Find("Advert/Check").gameObject.SetActive(advert);
	}

	public void OnClickCountPlus()
	{
		// The count is capped by the stack size the slot was given, selected.count.
		if (selected != null && sellCount < selected.count)
		{
			sellCount++;
			// The price moves by one unit price per count step, so a manual price change is kept:
			// with unit 30 and count 2 at 60, Price+ gives 61, then Count- gives 31.
			price += selected.stuff.Price;
			UpdateRightView();
		}
	}

	public void OnClickCountMinus()
	{
		if (selected != null && sellCount > 1)
		{
			sellCount--;
			// The price never drops below 1, even when manual changes left it under one unit
			// price.
			price = Mathf.Max(1, price - selected.stuff.Price);
			UpdateRightView();
		}
	}

	public void OnClickPricePlus()
	{
		if (selected != null)
		{
			price++;
			UpdateRightView();
		}
	}

	public void OnClickPriceMinus()
	{
		if (selected != null && price > 1)
		{
			price--;
			UpdateRightView();
		}
	}

	public void OnClickAdvert()
	{
		if (selected != null)
		{
			advert = !advert;
			UpdateRightView();
		}
	}

	public void OnClickSell()
	{
		if (!IsExpanded() || selected == null)
		{
			return;
		}
		// The price is the total for the whole stack, and it is sent with the count narrowed to
		// short.
		NetworkHelper.SendRoadShopItemSell(slotNo, selected.stuff.ID, price, (short)sellCount, advert ? RoadShopItemAdvertState.Advert : RoadShopItemAdvertState.NotAdvert);
		Hide();
	}

	public void OnClickClose()
	{
		if (IsExpanded())
		{
			Hide();
		}
	}

	void OnNavigateBack()
	{
		OnClickClose();
	}
}
