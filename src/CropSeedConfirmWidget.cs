/*
 * Shows a confirmation popup with one icon per seed id in items, drawn into a fixed pool of grid
 * slots. OK and Cancel hide the widget by name and then run the matching GOAction; back navigation
 * acts as Cancel.
 */
using UnityEngine;
using System.Collections.Generic;

public class CropSeedConfirmWidget : PopupBaseType1
{
	public List<int>		items;

	public GOAction			okHandler;
	public GOAction			cancelHandler;

	protected override void Start()
	{
		base.Start();
		
		// Setup Slide View
		SetupViewTransform(transform.Find("Child"));
	}

	protected override void OnUpdateView()
	{
		var root = viewTransform.Find("Item/Grid");
		// Slots past items.Count are hidden, and all slots are hidden when items is null; ids
		// beyond the number of slots are never shown.
		for (var i = 0; i < root.childCount; i ++)
		{
			var child = root.GetChild(i);
			
			if (items == null || items.Count <= i)
			{
				child.gameObject.SetActive(false);
			}
			else
			{
				child.gameObject.SetActive(true);
				
				var stuffId = items[i];
				
				var icon = child.Find("Icon");
				icon.GetComponent<UITexture>().mainTexture = ResourceHelper.GetStuffIconTextureById(stuffId);
			}
		}
		
		// Repositioning closes the gaps left by hidden slots.
		root.GetComponent<UIGrid>().Reposition();
	}

	public void OnCancelClick()
	{
		if (!IsExpanded())
		{
			return;
		}

		ManagerBase<WidgetManager>.Instance.HideWidget("Crop Seed Confirm Widget");
		
		// do cancel after Hide widget
		// because handler can open Widget
		if (cancelHandler != null)
		{
			cancelHandler.Do();
		}
	}
	
	public void OnOkClick()
	{
		if (!IsExpanded())
		{
			return;
		}

		// The widget is hidden before the handler runs, in the same order as OnCancelClick, so a
		// handler that opens another widget is not hidden along with this one.
		ManagerBase<WidgetManager>.Instance.HideWidget("Crop Seed Confirm Widget");
		
		if (okHandler != null)
		{
			okHandler.Do();
		}
	}

	private void OnNavigateBack()
	{
		OnCancelClick();
	}
}
