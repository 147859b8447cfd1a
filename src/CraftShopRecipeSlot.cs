/*
 * A reusable scroll-list cell shows one craft design: the product's icon, how many of that product
 * the player's avatar holds, a selection marker, and a sign shown when the design's ticket is held
 * and every required material is in stock. UpdateData takes the cell's data object and redraws the
 * whole cell, because the cell is reused for different rows. A click passes the data to the parent
 * CraftShopWidget. Press shows a tooltip, and release or drag-out hides it. CraftShopItemData
 * carries the index, design and selection flag that drive the view.
 */
using System;
using System.Linq;
using UnityEngine;
using Core;
using QuavaRix;
using QuavaRix.Blueprint;

public class CraftShopRecipeSlot : UIReuseScrollViewCell
{
	public CraftShopItemData			itemData;

	public UITexture					iconTexture;
	public UILabel						itemCount;

	bool waitForTooltip = false;

	public override void UpdateData(IReuseCellData cellData)
	{
		// The cell is reused, so every visible part is rewritten from the new data here.
		itemData = cellData as CraftShopItemData;
		UpdateView();
	}

	void UpdateView()
	{
		if (itemData.Design.Type == CraftDesignType.Equipment)
		{
			iconTexture.mainTexture		= ResourceHelper.GetEquipmentIconTextureById(itemData.Design.Product);
			ClothCabinetItem cabinetItem = ManagerBase<DataManager>.Instance.GetMyAvatar().ClothCabinetItemList.Find(delegate(ClothCabinetItem obj)
			{
				return (obj.EquipmentRef == itemData.Design.Product);
			});
			// A cabinet entry that exists shows its count, even "0". With no entry the label is
			// blank.
			itemCount.text = (cabinetItem != null) ? cabinetItem.ItemCount.ToString() : string.Empty;
		}
		else if (itemData.Design.Type == CraftDesignType.Furniture)
		{
			iconTexture.mainTexture = ResourceHelper.GetFurnitureIconTextureById(itemData.Design.Product);
			var itemCountVal        = ManagerBase<DataManager>.Instance.GetMyAvatar().FurnitureStorage.FindItemByRefID(itemData.Design.Product);
			// A count of zero shows a blank label rather than "0".
			itemCount.text			= (itemCountVal != 0) ? itemCountVal.ToString() : string.Empty ;
		}
		else if (itemData.Design.Type == CraftDesignType.Artifact)
		{
			iconTexture.mainTexture = ResourceHelper.GetFieldDecoIconTextureById(itemData.Design.Product);
			var itemCountVal        = ManagerBase<DataManager>.Instance.GetMyAvatar().GetUnusedArtifactItemCount(itemData.Design.Product);
			itemCount.text			= (itemCountVal != 0) ? itemCountVal.ToString() : string.Empty;
		}

		transform.Find("Select").gameObject.SetActive(itemData.Selected);
		// The sign child is shown or hidden from the ticket and material check.
		transform.Find("Sign").gameObject.SetActive(UpdateSignIcon());
	}

	/// <summary>
	/// Returns true only when the ticket for this design is held and each non-null material meets
	/// its required count. For example, if Material1 needs 2 and storage holds 1, it returns false.
	/// A design type outside the three listed needs only the ticket.
	/// </summary>
	bool UpdateSignIcon()
	{
		MyAvatarData myAvatar = ManagerBase<DataManager>.Instance.GetMyAvatar();

		// The ticket is looked up by the design ID, not by the product ID.
		if (myAvatar.Ticket.FindItemByRefID(itemData.Design.ID) == 0)
			return false;

		if (itemData.Design.Type == CraftDesignType.Equipment)
		{
			if (itemData.Design.Material1 != null)
			{
				ClothCabinetItem cabinetItem = myAvatar.ClothCabinetItemList.Find(delegate (ClothCabinetItem obj)
				{
					return obj.EquipmentRef == itemData.Design.Material1.ItemRef;
				});

				// A missing cabinet entry counts as having none of that material.
				if (cabinetItem == null || cabinetItem.ItemCount < itemData.Design.Material1.Count)
					return false;
			}

			if (itemData.Design.Material2 != null)
			{
				ClothCabinetItem cabinetItem = myAvatar.ClothCabinetItemList.Find(delegate (ClothCabinetItem obj)
				{
					return obj.EquipmentRef == itemData.Design.Material2.ItemRef;
				});

				if (cabinetItem == null || cabinetItem.ItemCount < itemData.Design.Material2.Count)
					return false;
			}
		}
		else if (itemData.Design.Type == CraftDesignType.Furniture)
		{
			if (itemData.Design.Material1 != null) 
			{
				if (myAvatar.FurnitureStorage.FindItemByRefID(itemData.Design.Material1.ItemRef)
					< itemData.Design.Material1.Count)
					return false;
			}

			if (itemData.Design.Material2 != null)
			{
				if (myAvatar.FurnitureStorage.FindItemByRefID(itemData.Design.Material2.ItemRef)
					< itemData.Design.Material2.Count)
					return false;
			}
		}
		else if (itemData.Design.Type == CraftDesignType.Artifact)
		{
			if (itemData.Design.Material1 != null)
			{
				if (myAvatar.GetUnusedArtifactItemCount(itemData.Design.Material1.ItemRef) 
					< itemData.Design.Material1.Count)
					return false;
			}

			if (itemData.Design.Material2 != null)
			{
				if (myAvatar.GetUnusedArtifactItemCount(itemData.Design.Material2.ItemRef)
					< itemData.Design.Material2.Count)
					return false;
			}
		}

		return true;
	}

	public void OnClickSlot()
	{
		// Walks up the parent objects to find the widget. If none is found, the click does
		// nothing.
		CraftShopWidget craftShopWidget = NGUITools.FindInParents<CraftShopWidget>(gameObject);
		if (craftShopWidget != null)
			craftShopWidget.SelectDesignSlot(itemData);
	}

	public void OnPressItemSlot()
	{
		// Artifacts use the prop tooltip with a FieldDeco identifier. Equipment and furniture use
		// the storage tooltip without a count.
		if (itemData.Design.Type == CraftDesignType.Artifact)
		{
			(ManagerBase<WidgetManager>.Instance.ShowWidget("Tooltip Prop Action") as TooltipPropAction)
				.UpdateView(itemData.Design.Product, transform, IdentifierType.FieldDeco, onShowCooldown: true);
		}
		else if (itemData.Design.Type == CraftDesignType.Equipment)
		{
			(ManagerBase<WidgetManager>.Instance.ShowWidget("Tooltip Storage Item") as TooltipStorageItem)
				.UpdateViewHideCount(itemData.Design.Product, transform, StorageType.Equipment, onShowCooldown: true);
		}
		else if (itemData.Design.Type == CraftDesignType.Furniture)
		{
			(ManagerBase<WidgetManager>.Instance.ShowWidget("Tooltip Storage Item") as TooltipStorageItem)
				.UpdateViewHideCount(itemData.Design.Product, transform, StorageType.Furniture, onShowCooldown: true);
		}
	}

	public void OnReleaseItemSlot()
	{
		// Both tooltips are hidden because the slot does not record which one it opened.
		ManagerBase<WidgetManager>.Instance.HideWidget("Tooltip Prop Action");
		ManagerBase<WidgetManager>.Instance.HideWidget("Tooltip Storage Item");
	}

	public void OnDragOutSlot()
	{
		// Dragging off the slot closes the tooltip the same way a release does.
		ManagerBase<WidgetManager>.Instance.HideWidget("Tooltip Prop Action");
		ManagerBase<WidgetManager>.Instance.HideWidget("Tooltip Storage Item");
	}
}

[System.Serializable]
public class CraftShopItemData : IReuseCellData
{
	/// <summary>
	/// Index, design and selection are stored as given. UpdateView reads Design and Selected when
	/// the cell is bound.
	/// </summary>
	public CraftShopItemData(int index, CraftDesign design, bool selected)
	{
		Index = index;
		Design = design;
		Selected = selected;
	}

	public int Index			{ get; set; }
	public CraftDesign Design	{ get; set; }
	public bool Selected		{ get; set; }
}
