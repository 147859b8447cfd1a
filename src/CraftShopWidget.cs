/*
 * Runs a crafting-shop popup that lists craft designs of one kind (equipment, furniture or
 * artifact, picked by curDesignType), filters them by the active tab, and shows details for the
 * chosen one. Details include the owned product count, material counts, the price and a 3D
 * preview, and the popup can send a buy request. Opening goes through OnUpdateView, then
 * ChangeTab(1), then ResetLayout, which rebuilds the grid and auto-selects its first item.
 * SelectDesignSlot then runs UpdateLView, which calls Update3DLook. The shared fields curTabIndex,
 * selectedDesign and isRequestLock tie these steps together. Buying goes from
 * OnClickCraftShopItemBuy, optionally through a payment dialog, to SendPacket.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using QuavaRix;
using QuavaRix.Blueprint;

public class CraftShopWidget : PopupBaseType1
{
	/// <summary>
	/// Children are named "1", "2", … so a tab's name parses to its index; each has "On" and "Off"
	/// children that carry an "Icon" sprite.
	/// </summary>
	public Transform tabs;
	/// <summary>
	/// Holds CraftShopItemData entries whose Index equals their position, so GetItem(Index) finds
	/// the same entry again.
	/// </summary>
	public UIReuseGrid recipeGrid;
	/// <summary>
	/// Its parent carries the PropStoreLookView; its own UITexture shows the prop render texture
	/// while a non-equipment design is selected.
	/// </summary>
	public GameObject maskObject3D;
	/// <summary>
	/// Its parent carries the AvatarLookView; its UITexture shows the character render texture for
	/// equipment designs.
	/// </summary>
	public GameObject maskCharacter3D;

	/// <summary>
	/// Must be set before OnUpdateView runs; it picks the title, how many tabs appear, and which
	/// data table each design's Product is looked up in.
	/// </summary>
	public CraftDesignType curDesignType;

	/// <summary>
	/// Starts at 0, but tabs are named from "1", so the first DeactivateTab call finds no child "0"
	/// and returns early.
	/// </summary>
	int curTabIndex = 0;

	/// <summary>
	/// Null means nothing is selected; ResetLayout auto-selects the first grid item only while this
	/// is null.
	/// </summary>
	CraftShopItemData selectedDesign = null;

	/// <summary>
	/// Set once a buy request has been sent so SendPacket sends no second one; ResetLayout clears
	/// it.
	/// </summary>
	private bool isRequestLock = false;

	/// <summary>
	/// These counts match the highest case in ConverNumToClothSocket, ConverNumToFurnitureType and
	/// ConverNumToArtifactType, so every visible tab maps to a real category.
	/// </summary>
	private const int ClothMaxTabs = 3;
	private const int FurnitureMaxTabs = 5;
	private const int ArtifactMaxTabs = 6;

	/// <summary>
	/// Passed to AvatarLookView.ShowAppearence when previewing equipment on the avatar.
	/// </summary>
	private const float AvatarViewportSize = 0.8f;

	protected override void Start()
	{
		base.Start();
		// Every later transform.Find path starts with "Child/", so the popup body lives under that
		// child.
		SetupViewTransform(transform.Find("Child"));
	}

	/// <summary>
	/// Hides both previews and unbinds their render textures, so neither preview keeps showing once
	/// the popup starts to shrink.
	/// </summary>
	protected override void OnBeginShrink()
	{
		maskObject3D.transform.parent.GetComponent<PropStoreLookView>().HidePropView();
		maskObject3D.transform.GetComponent<UITexture>().mainTexture = null;

		maskCharacter3D.transform.parent.GetComponent<AvatarLookView>().HideAppearence();
		maskCharacter3D.transform.GetComponent<UITexture>().mainTexture = null;
	}

	/// <summary>
	/// The selection is cleared before ChangeTab so ResetLayout picks the first design; the popup
	/// therefore always reopens on tab 1.
	/// </summary>
	protected override void OnUpdateView()
	{
		UpdateTitle();
		UpdateTabIcon();
		selectedDesign = null;
		ChangeTab(1);
	}

	private void UpdateTitle()
	{
		// Main and shadow labels get the same localized string; any other design type leaves the
		// title as it was.
		if (curDesignType == CraftDesignType.Equipment)
		{
			transform.Find("Child/Title/WidgetTitle").GetComponent<WidgetTitle>().widgetTitle.text = BlueprintStorage.Instance.GetUIString("Craft_Shop_Title_E");
			transform.Find("Child/Title/WidgetTitle").GetComponent<WidgetTitle>().shadowTitle.text = BlueprintStorage.Instance.GetUIString("Craft_Shop_Title_E");
		}
		else if (curDesignType == CraftDesignType.Furniture)
		{
			transform.Find("Child/Title/WidgetTitle").GetComponent<WidgetTitle>().widgetTitle.text = BlueprintStorage.Instance.GetUIString("Craft_Shop_Title_F");
			transform.Find("Child/Title/WidgetTitle").GetComponent<WidgetTitle>().shadowTitle.text = BlueprintStorage.Instance.GetUIString("Craft_Shop_Title_F");
		}
		else if (curDesignType == CraftDesignType.Artifact)
		{
			transform.Find("Child/Title/WidgetTitle").GetComponent<WidgetTitle>().widgetTitle.text = BlueprintStorage.Instance.GetUIString("Craft_Shop_Title_A");
			transform.Find("Child/Title/WidgetTitle").GetComponent<WidgetTitle>().shadowTitle.text = BlueprintStorage.Instance.GetUIString("Craft_Shop_Title_A");
		}
	}

	/// <summary>
	/// Builds the design list for the current type and tab. Each record of that type whose product
	/// category matches the tab goes into an owned list when the player's count is above zero, or
	/// otherwise into a locked list. Owned designs keep the table's enumeration order and come
	/// first, followed by the locked designs sorted by descending ID. The method then blanks the
	/// details panel and selects the first entry.
	/// </summary>
	private void ResetLayout()
	{
		maskObject3D.transform.parent.GetComponent<PropStoreLookView>().HidePropView();
		maskObject3D.transform.GetComponent<UITexture>().mainTexture = null;

		maskCharacter3D.transform.parent.GetComponent<AvatarLookView>().HideAppearence();
		maskCharacter3D.transform.GetComponent<UITexture>().mainTexture = null;

		// Rebuilding the list also re-enables buying after an earlier request.
		isRequestLock = false;

		recipeGrid.ResetPosition();
		recipeGrid.ClearItem(false);

		MyAvatarData myAvatar = ManagerBase<DataManager>.Instance.GetMyAvatar ();

		List<CraftDesign> haveList = new List<CraftDesign>();
		List<CraftDesign> lockList = new List<CraftDesign>();

		foreach (KeyValuePair<int, CraftDesign> pair in BlueprintStorage.Instance.Tables.CraftDesign.Records)
		{
			// Records of other design types are skipped before any product table lookup, so each
			// lookup below goes to the table that matches the type.
			if (pair.Value.Type != curDesignType) continue;
			if (curDesignType == CraftDesignType.Equipment)
			{
				Equipment equ_item = BlueprintStorage.Instance.Tables.Equipment[pair.Value.Product];
				// The tab index picks the socket, e.g. curTabIndex 2 gives BodyAcc, so only
				// designs whose product uses that socket stay in the list.
				if (equ_item.Socket != ConverNumToClothSocket(curTabIndex)) continue;

				// A design counts as owned when FindItemByRefID on the design's own ID returns
				// more than zero.
				if (myAvatar.Ticket.FindItemByRefID(pair.Value.ID) > 0)
					haveList.Add(pair.Value);
				else
					lockList.Add(pair.Value);
			}
			else if (curDesignType == CraftDesignType.Furniture)
			{
				Furniture fur_item = BlueprintStorage.Instance.Tables.Furniture[pair.Value.Product];
				// Tab 3 maps to Wallpaper, for example, so only furniture with that filter value
				// is listed.
				if (fur_item.Fillter != ConverNumToFurnitureType(curTabIndex)) continue;

				if (myAvatar.Ticket.FindItemByRefID(pair.Value.ID) > 0)
					haveList.Add (pair.Value);
				else
					lockList.Add (pair.Value);
			}
			else if (curDesignType == CraftDesignType.Artifact)
			{
				Artifact art_item = BlueprintStorage.Instance.Tables.Artifact[pair.Value.Product];
				// Tab 6 maps to Building, for example, so only artifacts of that type are listed.
				if (art_item.Type != ConverNumToArtifactType(curTabIndex)) continue;

				if (myAvatar.Ticket.FindItemByRefID(pair.Value.ID) > 0)
					haveList.Add (pair.Value);
				else
					lockList.Add (pair.Value);
			}
		}

		// Subtracting obj1 from obj2 gives descending order: locked IDs 3, 7 and 5 end up as 7, 5,
		// 3.
		lockList.Sort((CraftDesign obj1, CraftDesign obj2) => {
			return obj2.ID - obj1.ID;
		});

		List<CraftDesign> designList = new List<CraftDesign>();
		designList.AddRange(haveList);
		designList.AddRange(lockList);

		for (int i = 0; i < designList.Count; ++i)
		{
			// Each item's Index is its position in designList. OnClickTab and OnUpdateView clear
			// the selection before the list is rebuilt, so the first item is flagged here and
			// selected below.
			recipeGrid.AddItem(new CraftShopItemData(i, designList[i],(selectedDesign == null) ? (i == 0) : (i == selectedDesign.Index)   ), false);
		}

		recipeGrid.transform.parent.GetComponent<UIReuseScrollView>().DisableSpring();
		recipeGrid.UpdateAll();

		// Blanks the details panel and picks which preview container is visible before the
		// selection fills the panel in again.
		ClearLView();

		// An empty tab leaves the panel blank and the buy button disabled.
		if (selectedDesign != null || designList.Count == 0) return;

		// Index 0 is the first owned design when one exists, otherwise the locked design with the
		// highest ID.
		CraftShopItemData firstSlotData = recipeGrid.GetItem(0) as CraftShopItemData;
		SelectDesignSlot(firstSlotData);
	}

	/// <summary>
	/// Resets the recipe, material and price fields to empty and disables the buy button. Equipment
	/// shows the avatar preview container and every other type shows the prop container, so only
	/// one of them is active at a time.
	/// </summary>
	private void ClearLView()
	{
		Transform lView = transform.Find("Child/LView");

		lView.Find("Recipe/Icon").GetComponent<UITexture>().mainTexture = null;
		lView.Find("Recipe/Count").GetComponent<UILabel>().text = string.Empty;

		lView.Find("Mat_1/Icon").GetComponent<UITexture>().mainTexture = null;
		lView.Find("Mat_1/Count").GetComponent<UILabel>().text = string.Empty;

		lView.Find("Mat_2/Icon").GetComponent<UITexture>().mainTexture = null;
		lView.Find("Mat_2/Count").GetComponent<UILabel>().text = string.Empty;

		lView.Find("Button/Price").GetComponent<UILabel>().text = string.Empty;
		lView.Find("Button").GetComponent<TButtonEnabler>().enableButton = false;

		if (curDesignType == CraftDesignType.Equipment)
		{
			maskCharacter3D.transform.parent.gameObject.SetActive(true);
			maskObject3D.transform.parent.gameObject.SetActive(false);
		}
		else
		{
			maskObject3D.transform.parent.gameObject.SetActive(true);
			maskCharacter3D.transform.parent.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Returns the UI to its basic state; SendPacket also calls this after each purchase attempt
	/// that gets past its lock check.
	/// </summary>
	public void OnClickClose()
	{
		ManagerBase<UIManager>.Instance.ChangeToBasicState();
	}

	void OnNavigateBack()
	{
		OnClickClose();
	}

	/// <summary>
	/// The tab's GameObject name must be an integer string, because int.Parse throws
	/// FormatException on anything else.
	/// </summary>
	public void OnClickTab(GameObject tab)
	{
		int tabIndex = int.Parse(tab.name);

		// Clearing first makes ResetLayout select the new tab's first design instead of an index
		// taken from the old list.
		selectedDesign = null;

		ChangeTab(tabIndex);
	}

	/// <summary>
	/// The old tab is switched off using curTabIndex before it is overwritten, and ResetLayout
	/// reads curTabIndex, so the assignment must come before it.
	/// </summary>
	private void ChangeTab(int index)
	{
		DeactivateTab(curTabIndex);
		ActivateTab(index);
		curTabIndex = index;

		ResetLayout();
	}

	private void DeactivateTab(int tabIndex)
	{
		Transform tab = tabs.Find(tabIndex.ToString());
		// A missing child, such as "0" on first use, is ignored rather than failing.
		if (tab == null) return;
		tab.Find("On").gameObject.SetActive(false);
		tab.Find("Off").gameObject.SetActive(true);
	}

	private void ActivateTab(int tabIndex)
	{
		Transform tab = tabs.Find(tabIndex.ToString());
		if (tab == null) return;
		tab.Find("On").gameObject.SetActive(true);
		tab.Find("Off").gameObject.SetActive(false);
	}

	/// <summary>
	/// Shows tabs "1" through the type's maximum and sets both On and Off icons to the same sprite;
	/// each of those children must exist, or Find returns null and the access throws.
	/// </summary>
	private void UpdateTabIcon()
	{
		// 預先關掉所有 Tab
		for (int i = 0; i < tabs.childCount; ++i)
		{
			tabs.GetChild(i).gameObject.SetActive(false);
		}

		if (curDesignType == CraftDesignType.Equipment)
		{
			for (int i = 1; i <= ClothMaxTabs; ++i)
			{
				tabs.Find(i.ToString()).gameObject.SetActive(true);
				tabs.Find(i.ToString() + "/Off/Icon").GetComponent<UISprite>().spriteName = ConverNumToClothIconName(i);
				tabs.Find(i.ToString() + "/On/Icon").GetComponent<UISprite>().spriteName = ConverNumToClothIconName(i);
			}
		}
		else if (curDesignType == CraftDesignType.Furniture)
		{
			for (int i = 1; i <= FurnitureMaxTabs; ++i)
			{
				tabs.Find(i.ToString()).gameObject.SetActive(true);
				tabs.Find(i.ToString() + "/Off/Icon").GetComponent<UISprite>().spriteName = ConverNumToFurnitureIconName(i);
				tabs.Find(i.ToString() + "/On/Icon").GetComponent<UISprite>().spriteName = ConverNumToFurnitureIconName(i);
			}
		}
		else if (curDesignType == CraftDesignType.Artifact)
		{
			for (int i = 1; i <= ArtifactMaxTabs; ++i)
			{
				tabs.Find(i.ToString()).gameObject.SetActive(true);
				tabs.Find(i.ToString() + "/Off/Icon").GetComponent<UISprite>().spriteName = ConverNumToArtifactIconName(i);
				tabs.Find(i.ToString() + "/On/Icon").GetComponent<UISprite>().spriteName = ConverNumToArtifactIconName(i);
			}
		}

		// Re-lays out the tab grid after the visibility changes above.
		tabs.GetComponent<UIGrid>().Reposition();
	}

	/// <summary>
	/// Moves the highlight: the previous entry is looked up by its stored Index and unflagged, and
	/// the new one is flagged. The grid is redrawn once, and then the details panel is refilled for
	/// the new design.
	/// </summary>
	public void SelectDesignSlot(CraftShopItemData slotData)
	{
		if (selectedDesign != null)
		{
			CraftShopItemData curSelectedData = recipeGrid.GetItem(selectedDesign.Index) as CraftShopItemData;
			curSelectedData.Selected = false;
		}

		selectedDesign = slotData;
		selectedDesign.Selected = true;
		recipeGrid.UpdateAll();

		UpdateLView();
	}

	/// <summary>
	/// Fills the details panel and decides whether buying is possible. The player must own more
	/// than zero of the design, and each material the design has must be owned at least in its
	/// required count. For example, owning 1 of the design with Material1 needing 3 while holding 2
	/// shows "2/3" in red and keeps the button disabled.
	/// </summary>
	private void UpdateLView()
	{
		if (selectedDesign == null) return;

		MyAvatarData myAvatar = ManagerBase<DataManager>.Instance.GetMyAvatar ();

		Transform lView = transform.Find("Child/LView");

		bool designUsable = false;

		int productCount = myAvatar.Ticket.FindItemByRefID(selectedDesign.Design.ID);
		lView.Find("Recipe/Count").GetComponent<UILabel>().text = productCount.ToString();
		// A count of zero is drawn red, any other count white.
		lView.Find("Recipe/Count").GetComponent<UILabel>().color = (productCount == 0) ? new Color32(255, 0, 0, 255) : new Color32(255, 255, 255, 255);

		designUsable = productCount > 0;

		if (selectedDesign.Design.Material1 != null)
		{
			Texture mat_1_icon = null;
			int      mat_1_count = 0;
			if (selectedDesign.Design.Type == CraftDesignType.Equipment)
			{
				// The product icon is assigned here, inside the Material1 branch, using the icon
				// source for the design's type.
				lView.Find("Recipe/Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetEquipmentIconTextureById(selectedDesign.Design.Product);
				mat_1_icon =ResourceHelper.GetEquipmentIconTextureById(selectedDesign.Design.Material1.ItemRef);
				// Equipment materials are counted from the cabinet entry with a matching
				// EquipmentRef; when no entry matches, the count is 0.
				ClothCabinetItem equipItem = myAvatar.ClothCabinetItemList.Find((ClothCabinetItem obj) =>
					{return obj.EquipmentRef == selectedDesign.Design.Material1.ItemRef;});
				mat_1_count = (equipItem != null) ? equipItem.ItemCount : 0;
			}
			else if (selectedDesign.Design.Type == CraftDesignType.Furniture)
			{
				lView.Find("Recipe/Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetFurnitureIconTextureById(selectedDesign.Design.Product);
				mat_1_icon = ResourceHelper.GetFurnitureIconTextureById(selectedDesign.Design.Material1.ItemRef);
				// Furniture materials are counted from FurnitureStorage, and artifact materials
				// from the avatar's unused artifact count.
				mat_1_count = myAvatar.FurnitureStorage.FindItemByRefID(selectedDesign.Design.Material1.ItemRef, null);
			}
			else if (selectedDesign.Design.Type == CraftDesignType.Artifact)
			{
				lView.Find("Recipe/Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetFieldDecoIconTextureById(selectedDesign.Design.Product);
				mat_1_icon = ResourceHelper.GetFieldDecoIconTextureById(selectedDesign.Design.Material1.ItemRef);
				mat_1_count = myAvatar.GetUnusedArtifactItemCount(selectedDesign.Design.Material1.ItemRef);
			}

			lView.Find("Mat_1/Icon").GetComponent<UITexture>().mainTexture = mat_1_icon;
			lView.Find("Mat_1/Count").GetComponent<UILabel>().text = mat_1_count.ToString() + "/" + selectedDesign.Design.Material1.Count.ToString();
			// Red when the requirement exceeds the owned count; exactly enough, e.g. "3/3", stays
			// white.
			lView.Find("Mat_1/Count").GetComponent<UILabel>().color = (selectedDesign.Design.Material1.Count > mat_1_count) ? new Color32(255, 0, 0, 255) : new Color32(255, 255, 255, 255);

			// Only narrows: once designUsable is false, a later material cannot make it true
			// again.
			if (designUsable == true)
				designUsable = (mat_1_count >= selectedDesign.Design.Material1.Count);
		}
		else
		{
			lView.Find("Mat_1/Icon").GetComponent<UITexture>().mainTexture = null;
			lView.Find("Mat_1/Count").GetComponent<UILabel>().text = string.Empty;
		}

		// Works like Material1, but the product icon is not touched here.
		if (selectedDesign.Design.Material2 != null)
		{
			Texture mat_2_icon = null;
			int      mat_2_count = 0;
			if (selectedDesign.Design.Type == CraftDesignType.Equipment)
			{
				mat_2_icon = ResourceHelper.GetEquipmentIconTextureById(selectedDesign.Design.Material2.ItemRef);
				ClothCabinetItem equipItem = myAvatar.ClothCabinetItemList.Find((ClothCabinetItem obj) =>
					{return obj.EquipmentRef == selectedDesign.Design.Material2.ItemRef;});
				mat_2_count = (equipItem != null) ? equipItem.ItemCount : 0;
			}
			else if (selectedDesign.Design.Type == CraftDesignType.Furniture)
			{
				mat_2_icon = ResourceHelper.GetFurnitureIconTextureById(selectedDesign.Design.Material2.ItemRef);
				mat_2_count = myAvatar.FurnitureStorage.FindItemByRefID(selectedDesign.Design.Material2.ItemRef, null);
			}
			else if (selectedDesign.Design.Type == CraftDesignType.Artifact)
			{
				mat_2_icon = ResourceHelper.GetFieldDecoIconTextureById(selectedDesign.Design.Material2.ItemRef);
				mat_2_count = myAvatar.GetUnusedArtifactItemCount(selectedDesign.Design.Material2.ItemRef);
			}

			lView.Find("Mat_2/Icon").GetComponent<UITexture>().mainTexture = mat_2_icon;
			lView.Find("Mat_2/Count").GetComponent<UILabel>().text = mat_2_count.ToString() + "/" + selectedDesign.Design.Material2.Count.ToString();
			lView.Find("Mat_2/Count").GetComponent<UILabel>().color = (selectedDesign.Design.Material2.Count > mat_2_count) ? new Color32(255, 0, 0, 255) : new Color32(255, 255, 255, 255);

			if (designUsable == true)
				designUsable = (mat_2_count >= selectedDesign.Design.Material2.Count);
		}
		else
		{
			lView.Find("Mat_2/Icon").GetComponent<UITexture>().mainTexture = null;
			lView.Find("Mat_2/Count").GetComponent<UILabel>().text = string.Empty;
		}

		// The price is shown whether or not the player can afford it; the button's state ignores
		// coins, and the buy handler deals with a shortage.
		lView.Find("Button/Price").GetComponent<UILabel>().text = selectedDesign.Design.CostCoin.ToString();
		lView.Find("Button").GetComponent<TButtonEnabler>().enableButton = designUsable;

		Update3DLook();
	}

	/// <summary>
	/// Non-equipment designs are drawn by the prop viewer into the shared propStoreViewRT.
	/// Equipment is tried on a fresh CharacterAppearenceData filled from the player's avatar, so
	/// SetEquipment changes that separate object and not the avatar's own appearance. The view is
	/// cleared first in each branch so the previous design's model is hidden before the new one is
	/// shown.
	/// </summary>
	private void Update3DLook()
	{
		if (selectedDesign.Design.Type != CraftDesignType.Equipment)
		{
			maskObject3D.transform.parent.GetComponent<PropStoreLookView>().HidePropView();
			maskObject3D.transform.GetComponent<UITexture>().mainTexture = null;

			if (selectedDesign.Design.Type == CraftDesignType.Artifact)
			{
				Artifact arti = BlueprintStorage.Instance.Tables.Artifact[selectedDesign.Design.Product];
				maskObject3D.transform.parent.GetComponent<PropStoreLookView>().ShowPropView(arti, false);
				maskObject3D.transform.GetComponent<UITexture>().mainTexture = ManagerBase<UIManager>.Instance.propStoreViewRT;
			}
			else if (selectedDesign.Design.Type == CraftDesignType.Furniture)
			{
				Furniture furn = BlueprintStorage.Instance.Tables.Furniture[selectedDesign.Design.Product];
				maskObject3D.transform.parent.GetComponent<PropStoreLookView>().ShowFurnitureView(furn);
				maskObject3D.transform.GetComponent<UITexture>().mainTexture = ManagerBase<UIManager>.Instance.propStoreViewRT;
			}
		}
		else
		{
			AvatarLookView avatarLookView = maskCharacter3D.transform.parent.GetComponent<AvatarLookView>();

			avatarLookView.HideAppearence();
			maskCharacter3D.transform.GetComponent<UITexture>().mainTexture = null;

			CharacterAppearenceData tempApp = new CharacterAppearenceData();
			tempApp.CopyFrom(ManagerBase<DataManager>.Instance.GetMyAvatar().Appearence);

			Equipment item = BlueprintStorage.Instance.Tables.Equipment[selectedDesign.Design.Product];

			avatarLookView.avatarAppearence = tempApp;
			avatarLookView.avatarAppearence.SetEquipment(item.ID);
			avatarLookView.ShowAppearence(true, AvatarViewportSize);

			maskCharacter3D.transform.GetComponent<UITexture>().mainTexture = ManagerBase<UIManager>.Instance.characterViewRT;
		}
	}

	/// <summary>
	/// When coins are short, the payment dialog is shown with the design's cost, and its callback,
	/// wrapped in a GOAction bound to this GameObject, runs SendPacket. When coins are enough,
	/// SendPacket runs at once.
	/// </summary>
	public void OnClickCraftShopItemBuy()
	{
		if (selectedDesign == null) return;

		if (ManagerBase<DataManager>.Instance.GetMyAvatar().Money.Coin < selectedDesign.Design.CostCoin)
		{
			ManagerBase<WidgetManager>.Instance.CrystalPayment("CrystalPayment_LackGoods", null, selectedDesign.Design.CostCoin, 0, GOAction.New(gameObject).OnLive(delegate()
			{
				SendPacket();
			}), null, 0);
		}
		else
		{
			SendPacket();
		}
	}

	/// <summary>
	/// Checks coins again because this can run after the payment dialog. A request is sent only
	/// when coins cover the cost and none is already pending, and the popup is closed either way.
	/// For example, with a cost of 100 and 80 coins, nothing is sent but the popup still closes.
	/// </summary>
	void SendPacket()
	{
		if (isRequestLock) return;

		if (ManagerBase<DataManager>.Instance.GetMyAvatar().Money.Coin >= selectedDesign.Design.CostCoin)
		{
			NetworkHelper.SendCraftShopItemBuy(selectedDesign.Design.ID, null);
			isRequestLock = true;
		}

		OnClickClose();
	}

	/// <summary>
	/// The slot name decides the material: "Mat_1" reads Material1, and any other name reads
	/// Material2. Artifact materials use a prop tooltip with the FieldDeco identifier, in line with
	/// the FieldDeco icons in UpdateLView, while equipment and furniture materials use the storage
	/// tooltip without a count.
	/// </summary>
	public void OnPressMatSlot(GameObject slot)
	{
		if (selectedDesign == null) return;
		if (slot.name == "Mat_1" && selectedDesign.Design.Material1 == null) return;
		if (slot.name == "Mat_2" && selectedDesign.Design.Material2 == null) return;

		int itemRef = (slot.name == "Mat_1") ? selectedDesign.Design.Material1.ItemRef : selectedDesign.Design.Material2.ItemRef;

		if (selectedDesign.Design.Type == CraftDesignType.Artifact)
		{
			TooltipPropAction tooltip = ManagerBase<WidgetManager>.Instance.ShowWidget("Tooltip Prop Action") as TooltipPropAction;
			tooltip.UpdateView(itemRef, slot.transform, IdentifierType.FieldDeco, true, 0f);
		}
		else if (selectedDesign.Design.Type == CraftDesignType.Equipment)
		{
			TooltipStorageItem tooltip = ManagerBase<WidgetManager>.Instance.ShowWidget("Tooltip Storage Item") as TooltipStorageItem;
			tooltip.UpdateViewHideCount(itemRef, slot.transform, StorageType.Equipment, false);
		}
		else if (selectedDesign.Design.Type == CraftDesignType.Furniture)
		{
			TooltipStorageItem tooltip = ManagerBase<WidgetManager>.Instance.ShowWidget("Tooltip Storage Item") as TooltipStorageItem;
			tooltip.UpdateViewHideCount(itemRef, slot.transform, StorageType.Furniture, false);
		}
	}

	/// <summary>
	/// Hides both tooltip kinds, since the released slot may have opened either one.
	/// </summary>
	public void OnReleaseMatSlot()
	{
		ManagerBase<WidgetManager>.Instance.HideWidget("Tooltip Prop Action");
		ManagerBase<WidgetManager>.Instance.HideWidget("Tooltip Storage Item");
	}

	/// <summary>
	/// Maps tab numbers 1 to 3 to sockets; any other number gives Socket.Undefined.
	/// </summary>
	Socket ConverNumToClothSocket(int num)
	{
		Socket socket = Socket.Undefined;
		switch (num)
		{
		case 1:
			socket = Socket.HeadAcc;
			break;
		case 2:
			socket = Socket.BodyAcc;
			break;
		case 3:
			socket = Socket.Body;
			break;
		}
		return socket;
	}

	/// <summary>
	/// Maps tab numbers 1 to 5 to furniture filters; any other number gives None.
	/// </summary>
	FurnitureFillterType ConverNumToFurnitureType(int num)
	{
		FurnitureFillterType filter = FurnitureFillterType.None;
		switch (num)
		{
		case 1:
			filter = FurnitureFillterType.Furniture;
			break;
		case 2:
			filter = FurnitureFillterType.Linoleum;
			break;
		case 3:
			filter = FurnitureFillterType.Wallpaper;
			break;
		case 4:
			filter = FurnitureFillterType.WallFurniture;
			break;
		case 5:
			filter = FurnitureFillterType.Window;
			break;
		}
		return filter;
	}

	/// <summary>
	/// Maps tab numbers 1 to 6 to artifact types; any other number gives None.
	/// </summary>
	ArtifactType ConverNumToArtifactType(int num)
	{
		ArtifactType type = ArtifactType.None;
		switch (num)
		{
		case 1:
			type = ArtifactType.Prop;
			break;
		case 2:
			type = ArtifactType.FloorTile;
			break;
		case 3:
			type = ArtifactType.Fence;
			break;
		case 4:
			type = ArtifactType.Deco;
			break;
		case 5:
			type = ArtifactType.Plant;
			break;
		case 6:
			type = ArtifactType.Building;
			break;
		}
		return type;
	}

	/// <summary>
	/// The inverse of ConverNumToClothSocket; an unlisted socket gives 0, the same value
	/// curTabIndex holds before any tab has been picked.
	/// </summary>
	int ConverClothSocketToNum(Socket type)
	{
		int num = 0;
		switch (type)
		{
		case Socket.HeadAcc:
			num = 1;
			break;
		case Socket.BodyAcc:
			num = 2;
			break;
		case Socket.Body:
			num = 3;
			break;
		}
		return num;
	}

	/// <summary>
	/// The inverse of ConverNumToFurnitureType, returning 0 for filters outside the five tabs.
	/// </summary>
	int ConverFurnitureTypeToNum(FurnitureFillterType type)
	{
		int num = 0;
		switch (type)
		{
		case FurnitureFillterType.Furniture:
			num = 1;
			break;
		case FurnitureFillterType.Linoleum:
			num = 2;
			break;
		case FurnitureFillterType.Wallpaper:
			num = 3;
			break;
		case FurnitureFillterType.WallFurniture:
			num = 4;
			break;
		case FurnitureFillterType.Window:
			num = 5;
			break;
		}
		return num;
	}

	/// <summary>
	/// The inverse of ConverNumToArtifactType, returning 0 for types outside the six tabs.
	/// </summary>
	int ConverArtifactTypeToNum(ArtifactType type)
	{
		int num = 0;
		switch (type)
		{
		case ArtifactType.Prop:
			num = 1;
			break;
		case ArtifactType.FloorTile:
			num = 2;
			break;
		case ArtifactType.Fence:
			num = 3;
			break;
		case ArtifactType.Deco:
			num = 4;
			break;
		case ArtifactType.Plant:
			num = 5;
			break;
		case ArtifactType.Building:
			num = 6;
			break;
		}
		return num;
	}

	/// <summary>
	/// Gives the sprite name for each equipment tab number and an empty string for any other
	/// number; UpdateTabIcon uses it for both the On and Off icons.
	/// </summary>
	string ConverNumToClothIconName(int num)
	{
		string iconName = string.Empty;
		switch (num)
		{
		case 1:
			iconName = "BtBg_06_LockBg003_2ic";
			break;
		case 2:
			iconName = "BtBg_06_LockBg003_1ic";
			break;
		case 3:
			iconName = "BtBg_06_LockBg003_4ic";
			break;
		}
		return iconName;
	}

	/// <summary>
	/// Gives the sprite name for each of the five furniture tab numbers, or an empty string for any
	/// other.
	/// </summary>
	string ConverNumToFurnitureIconName(int num)
	{
		string iconName = string.Empty;
		switch (num)
		{
		case 1:
			iconName = "BtBg_06_LockBg004_1ic";
			break;
		case 2:
			iconName = "BtBg_06_LockBg004_3ic";
			break;
		case 3:
			iconName = "BtBg_06_LockBg004_4ic";
			break;
		case 4:
			iconName = "BtBg_06_LockBg004_2ic";
			break;
		case 5:
			iconName = "BtBg_06_LockBg004_5ic";
			break;
		}

		return iconName;
	}

	/// <summary>
	/// Gives the sprite name for each of the six artifact tab numbers, or an empty string for any
	/// other.
	/// </summary>
	string ConverNumToArtifactIconName(int num)
	{
		string iconName = string.Empty;
		switch (num)
		{
		case 1:
			iconName = "BtBg_06_LockBg002_4ic";
			break;
		case 2:
			iconName = "BtBg_06_LockBg002_3ic";
			break;
		case 3:
			iconName = "BtBg_06_LockBg002_5ic";
			break;
		case 4:
			iconName = "BtBg_06_LockBg002_6ic";
			break;
		case 5:
			iconName = "BtBg_06_LockBg002_7ic";
			break;
		case 6:
			iconName = "BtBg_06_LockBg002_8ic";
			break;
		}
		return iconName;
	}

}
