/*
 * Lists every blueprint TicketShopItem whose ShopType matches the widget's ShopType, one slot
 * prefab per record, under a title chosen by the shop type. Each refresh, through OnUpdateView or
 * the public UpdateView, destroys the old slots and rebuilds them, numbering them from 1 in record
 * order. Closing is ignored unless the popup is fully expanded.
 */
using System.Collections.Generic;
using Core;
using QuavaRix;
using UnityEngine;
using QuavaRix.Blueprint;

public class TicketShopWidget: PopupBaseType1
{
	public GameObject slotPrefab;
	public UIGrid slotGrid;

	public Action nextFunc;
	public TicketShopType ShopType { get; set; }

	protected override void Start()
	{
		base.Start();
		SetupViewTransform(transform.Find("Child"));
	}
	
	protected override void OnUpdateView()
	{
		ResetLayout();
	}

	private void ResetLayout()
	{
		WidgetTitle title = viewTransform.Find("Title/WidgetTitle").GetComponent<WidgetTitle>();
		title.SetString(StringUtil.GetUIString("Title_TicketShop_" + ShopType));

		// reset layout
		List<Transform> itemList = new List<Transform>();
		foreach(Transform item in slotGrid.transform)
		{
			itemList.Add(item);
		}
		
		for(int i=0; i<itemList.Count; i++)
		{
			// Detaching first keeps the old slots out of the grid's Reposition below, because
			// Destroy only takes effect at the end of the frame.
			itemList[i].parent = null;
			Destroy(itemList[i].gameObject);
			itemList[i] = null;
		}
		
		// One-based; also incremented for records without a ticket, whose slots stay unfilled but
		// still take a number.
		int slotCount = 1;
		foreach(KeyValuePair<int, TicketShopItem> kv in BlueprintStorage.Instance.Tables.TicketShopItem.Records)
		{
			if(ShopType != kv.Value.ShopType)
				continue;

			GameObject listItem = NGUITools.AddChild(slotGrid.gameObject, slotPrefab);
			listItem.name = slotCount.ToString();
			listItem.GetComponent<TicketShopSlot>().UpdateSlot(kv.Value, slotCount, nextFunc);
			slotCount++;
		}
	
		slotGrid.Reposition();
	}
	
	public void OnClickClose()
	{
		if(IsExpanded() == false)
			return;
		
		UIManager.Instance.ChangeToBasicState();
	}
	
	void OnNavigateBack()
	{
		OnClickClose();
	}

	public void UpdateView()
	{
		ResetLayout();
	}
}
