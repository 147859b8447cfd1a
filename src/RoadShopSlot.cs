/*
 * Drives one slot of a road shop list, which shows either an item for sale, an "add item" prompt
 * or an "add slot" purchase, by switching between child views under "Child". UpdateView must run
 * first because it caches childView and the parent widget, and every later method uses them.
 * SetShopItem and SetNpcShopItem fill the sale view from player-shop or NPC-shop data, and SetLock
 * and the sold-out helpers then decide which buttons, lock and buyer views are shown. Click
 * handlers send buy or collect requests through NetworkHelper and guard them with the parent
 * widget's isRequestLock flag, which is cleared in each request's completion callback.
 */
using Core;
using QuavaRix.Blueprint;
using UnityEngine;
using QuavaRix;
using System;

public class RoadShopSlot : MonoBehaviour {

	/// <summary>
	/// Selects which child view SetView shows and how OnClickSlot routes a tap, so each Set method
	/// assigns it before calling SetView.
	/// </summary>
	public RoadShopSlot.SlotState slotState;

	/// <summary>
	/// Each member name is used through ToString() as the name of a child object under "Child", so
	/// renaming a member requires renaming the matching child.
	/// </summary>
	public enum SlotState
	{
		SALE = 0,
		ADDITEM = 1,
		ADDSLOT = 2
	};

	/// <summary>
	/// Assigned in UpdateView and later read for shopSlotCapacity and for the add-item and add-slot
	/// callbacks.
	/// </summary>
	private RoadShopWidget parent;
	private Transform childView;


	public UITexture itemTexture;
	public UILabel itemCount;
	public UILabel itemPrice;
	public UISprite itemGrade;
	public GameObject tradeView;
	public GameObject soldOut;
	public GameObject itemInfo;
	public GameObject priceButton;
	public GameObject lockView;
	public GameObject buyButton;
	public GameObject onSaleButton;


	/// <summary>
	/// When shopItem is null, SetLock and OnClickBuy treat the slot as holding the NPC item in
	/// npcShopItem.
	/// </summary>
	private RoadShopItem shopItem;
	private NpcTownRoadShopItem npcShopItem;
	
	/// <summary>
	/// Minimum avatar level taken from the item's blueprint row and compared in SetLock; a row that
	/// is not found leaves the earlier value in place.
	/// </summary>
	private int itemLevel;

	/// <summary>
	/// Caches the "Child" transform and the owning widget, which SetView, SetScrollView and
	/// SetAddSlot all read.
	/// </summary>
	public void UpdateView(RoadShopWidget parent)
	{
		gameObject.SetActive(true);
		childView = transform.Find("Child");
		this.parent = parent;
	}

	/// <summary>
	/// Points the UIDragScrollView found on each BoxCollider2D's GameObject under the child view at
	/// the given scroll view, so drags that start on a button still scroll the list.
	/// </summary>
	public void SetScrollView(UIScrollView scrollView)
	{
		BoxCollider2D[] boxColliders = childView.GetComponentsInChildren<BoxCollider2D>();
		foreach(BoxCollider2D boxCollider in boxColliders)
		{
			UIDragScrollView dragScrollView = GOHelper.GetComponent<UIDragScrollView>(boxCollider.gameObject);
			dragScrollView.scrollView = scrollView;
		}
	}

	/// <summary>
	/// Fills the sale view for an NPC-sold item, choosing the price icon from the money type and
	/// the icon texture and level limit from the blueprint table that matches the item type.
	/// </summary>
	public void SetNpcShopItem(NpcTownRoadShopItem npcShopItem)
	{
        slotState = SlotState.SALE;
		SetView();
        // npcShopItem is set after SetView, and shopItem is cleared. OnClickBuy relies on
        // shopItem being null to pick the npc path.
        this.npcShopItem = npcShopItem;
        this.shopItem = null;

        priceButton.gameObject.SetActive(true);
        // Coin shows the gold sprite; any other money type shows the diamond sprite.
        priceButton.transform.Find("Icon").GetComponent<UISprite>().spriteName = npcShopItem.MoneyType == NpcTownRoadShopItemMoneyType.Coin ? "Main_BgWealth_IcGoldB" : "Main_BgWealth_IcDiaB";

		tradeView.SetActive(false);

		itemPrice.text = npcShopItem.Price.ToString();
		itemCount.text = npcShopItem.ItemCount.ToString();

		// Grade sprite stays hidden unless the Equipment branch below sets it through
		// GUIUtil.SetEquipmentGrade.
		itemGrade.gameObject.SetActive(false);

		if (npcShopItem.ItemType == NpcTownRoadShopItemType.Artifact) {
			QuavaRix.Blueprint.Artifact artifact = BlueprintStorage.Instance.Tables.Artifact[npcShopItem.ItemRef];
			if (artifact != null) {
				itemTexture.mainTexture = ResourceHelper.GetFieldDecoIconTextureByName(artifact.BundleNumber, artifact.Exterior);
				itemLevel = artifact.LevLimit;
			}
		} else if (npcShopItem.ItemType == NpcTownRoadShopItemType.Equipment) {
			QuavaRix.Blueprint.Equipment equipment = BlueprintStorage.Instance.Tables.Equipment[npcShopItem.ItemRef];
			if (equipment != null) {
				itemTexture.mainTexture = ResourceHelper.GetEquipmentIconTextureByName(equipment.BundleNumber, equipment.Name);
				itemLevel = equipment.LevLimit;
				GUIUtil.SetEquipmentGrade(itemGrade, equipment.Grade);
			}
		} else if (npcShopItem.ItemType == NpcTownRoadShopItemType.Furniture) {
			QuavaRix.Blueprint.Furniture furniture = BlueprintStorage.Instance.Tables.Furniture[npcShopItem.ItemRef];
			if (furniture != null) {
				itemTexture.mainTexture = ResourceHelper.GetFurnitureIconTextureByName(furniture.BundleNumber, furniture.Name);
				itemLevel = furniture.LevLimit;
			}
		} else if (npcShopItem.ItemType == NpcTownRoadShopItemType.Specialty) {
			QuavaRix.Blueprint.Specialty specialty = BlueprintStorage.Instance.Tables.Specialty[npcShopItem.ItemRef];
			if (specialty != null) {
				itemTexture.mainTexture = ResourceHelper.GetFieldDecoIconTextureByName(specialty.BundleNumber, specialty.Exterior);
				itemLevel = specialty.LevLimit;
			}
		} else if (npcShopItem.ItemType == NpcTownRoadShopItemType.Stuff) {
			QuavaRix.Blueprint.Stuff stuff = BlueprintStorage.Instance.Tables.Stuff[npcShopItem.ItemRef];
			if (stuff != null) {
				itemTexture.mainTexture = ResourceHelper.GetItemIconTextureByName(stuff.Name);
				itemLevel = stuff.LevLimit;
			}
		} else if (npcShopItem.ItemType == NpcTownRoadShopItemType.Ticket) {
			QuavaRix.Blueprint.Ticket ticket = BlueprintStorage.Instance.Tables.Ticket[npcShopItem.ItemRef];
			if (ticket != null) {
				itemTexture.mainTexture = ResourceHelper.GetTicketIconTextureByTicketRef(ticket);
				itemLevel = ticket.LevLimit;
			}
		}
		
		// Sold-out NPC items hide the icon, count and buttons; otherwise SetLock decides between
		// the price button and the level lock.
		if (npcShopItem.SellingState == NpcTownRoadShopItemState.SoldOut) {
			lockView.SetActive(false);
			soldOut.SetActive(true);
			buyButton.SetActive(false);
			onSaleButton.SetActive(false);
			itemTexture.gameObject.SetActive(false);
			itemCount.gameObject.SetActive(false);

            SetNpcSoldOutInfo(npcShopItem);
		} else {
			soldOut.SetActive(false);
			itemTexture.gameObject.SetActive(true);
			itemCount.gameObject.SetActive(true);
			buyButton.SetActive(true);
			onSaleButton.SetActive(false);

			SetLock();
		}

		// NPC items never show the advertisement marker, unlike player items, which use
		// SetAdState.
		childView.transform.Find("SALE/Ad").gameObject.SetActive(false);

        // A crystal item priced at 0 gets its double-click buy button disabled, and ForceDisable
        // is then applied to it.
        if (npcShopItem.MoneyType == NpcTownRoadShopItemMoneyType.Crystal)
		{
			GOHelper.GetComponent<TDoubleClickButton>(buyButton).enabled = !(npcShopItem.Price == 0);
			if (GOHelper.GetComponent<TDoubleClickButton>(buyButton).enabled == false) {
				TDoubleClickButton.ForceDisable(buyButton);			
			}
		}
	}

	/// <summary>
	/// Fills the sale view for a player-shop item: TraderId 0 marks an item sold at a fixed price,
	/// and a positive TraderId marks an item listed for trade by that avatar.
	/// </summary>
	public void SetShopItem(RoadShopItem shopItem)
	{
        slotState = SlotState.SALE;
		SetView();
		
		this.shopItem = shopItem;
		
		// Price button and trade view are mutually exclusive: the price shows only for TraderId 0,
		// the trader's nickname only for TraderId above 0.
		priceButton.gameObject.SetActive(shopItem.TraderId == 0);
		tradeView.SetActive(shopItem.TraderId > 0);

		itemGrade.gameObject.SetActive(false);
		
		itemPrice.text = shopItem.Price.ToString();
		itemCount.text = shopItem.Count.ToString();

		if (tradeView.activeSelf)
		{
			tradeView.transform.Find ("Label").GetComponent<UILabel> ().text = shopItem.Nickname;
		}

        var stuff = BlueprintStorage.Instance.Tables.Stuff[shopItem.StuffRef];
        if (stuff != null) {
            itemTexture.mainTexture = ResourceHelper.GetItemIconTextureByName(stuff.Name);
            itemLevel = stuff.LevLimit;
        }
		if (shopItem.SellingState == RoadShopItemState.SoldOut)
		{
			lockView.SetActive(false);
			soldOut.SetActive(true);
			buyButton.SetActive(false);
			onSaleButton.SetActive(false);
			itemTexture.gameObject.SetActive(false);
			itemCount.gameObject.SetActive(false);

			SetSoldOutInfo(shopItem);
		}
		else
		{
			// Example outside one's own town: with TraderId 0, buyButton is shown and onSaleButton
			// hidden; with another avatar's TraderId, buyButton is hidden and onSaleButton shows
			// the "RoadShop_Trade" label. In one's own town buyButton is always hidden.
			bool isMyShopItem = shopItem.TraderId == ManagerBase<DataManager>.Instance.GetMyAvatarID();
			soldOut.SetActive(false);
			itemTexture.gameObject.SetActive(true);
			itemCount.gameObject.SetActive(true);
			buyButton.SetActive(!ManagerBase<DataManager>.Instance.IsInMyTown() && (shopItem.TraderId == 0 || isMyShopItem));
			onSaleButton.SetActive(ManagerBase<DataManager>.Instance.IsInMyTown() || (shopItem.TraderId > 0 && !isMyShopItem));
			
			SetLock();
			
			if (shopItem.TraderId != 0 && !isMyShopItem)
			{
				onSaleButton.transform.Find("Label").GetComponent<TLocalizedString>().stringID = "RoadShop_Trade";
			}
		}	

		// Runs in both the sold-out and unsold branches, so the advertisement marker follows the
		// item's advert state either way.
		SetAdState ();
	}

	private void SetRoadShopInfoStuff(RoadShopItem shopItem)
	{
	}

	/// <summary>
	/// Shows the player's own profile thumbnail with an empty name for a sold-out NPC item, using
	/// the blank profile until the download finishes.
	/// </summary>
	private void SetNpcSoldOutInfo(NpcTownRoadShopItem shopItem) {
		Transform sprite = soldOut.transform.Find("Sprite");
		Transform userImg = soldOut.transform.Find("Texture");

		sprite.gameObject.SetActive(false);
		userImg.gameObject.SetActive(true);

		soldOut.transform.Find("ActorName").GetComponent<UILabel>().text = string.Empty;
		userImg.GetComponent<UITexture>().mainTexture = ResourceHelper.GetMiscTexture("BlankProfile");
		// The callback is bound to the thumbnail's GameObject, and a null texture keeps the blank
		// placeholder.
		GameManager.Tools.DownloadProfileThumbnail(ManagerBase<DataManager>.Instance.GetMyAvatarID(), GOAction<Texture2D>.New(userImg.gameObject).OnLive((Texture2D a) =>
		                                                                                                                             {
			if (a != null)
			{
				userImg.GetComponent<UITexture>().mainTexture = a;
			}
		}));
	}

	/// <summary>
	/// Fills the sold-out overlay with the buyer: BuyerId 0 shows the fixed Npc row's localized
	/// name and icon, and any other id shows the stored nickname and a downloaded profile
	/// thumbnail.
	/// </summary>
	private void SetSoldOutInfo(RoadShopItem shopItem)
	{
		Transform sprite = soldOut.transform.Find("Sprite");
		Transform userImg = soldOut.transform.Find("Texture");

        // In one's own town the collider on the buyer picture is turned off, which stops taps
        // there; OnClickInfo also returns early in that case.
        if (ManagerBase<DataManager>.Instance.IsInMyTown()) {
            userImg.Find("BG").GetComponent<BoxCollider2D>().enabled = false;
        }

		//구입자 정보 보여줌
		sprite.gameObject.SetActive(shopItem.BuyerId == 0);
		userImg.gameObject.SetActive(shopItem.BuyerId != 0);
		if (shopItem.BuyerId == 0)
		{
			Npc npc = BlueprintStorage.Instance.Tables.Npc[2004];
			soldOut.transform.Find("ActorName").GetComponent<UILabel>().text = npc.L10N().ExtName;
			sprite.GetComponent<UITexture>().mainTexture = ResourceHelper.GetNpcIconTexture(npc.Name);
		}
		else
		{
			soldOut.transform.Find("ActorName").GetComponent<UILabel>().text = shopItem.Nickname;
			userImg.GetComponent<UITexture>().mainTexture = ResourceHelper.GetMiscTexture("BlankProfile");
			GameManager.Tools.DownloadProfileThumbnail(shopItem.BuyerId, GOAction<Texture2D>.New(userImg.gameObject).OnLive((Texture2D a) =>
			                                                                                                                 {
				if (a != null)
				{
					userImg.GetComponent<UITexture>().mainTexture = a;
				}
			}));
		}
	}

	/// <summary>
	/// Example: an avatar at level 9 and an itemLevel of 10 show the lock with the level text and
	/// hide the price. At level 10 or above the price shows for NPC items, or for player items only
	/// when TraderId is 0.
	/// </summary>
	private void SetLock()
	{
		if (ManagerBase<DataManager>.Instance.GetMyAvatar().Level < itemLevel)
		{
			priceButton.SetActive(false);
			lockView.SetActive(true);

			lockView.transform.Find("Desc").GetComponent<UILabel>().text = StringUtil.GetLevel(itemLevel);
		}
		else
		{
			if (shopItem == null) {
				priceButton.SetActive(true);
			} else {
				priceButton.SetActive(shopItem.TraderId == 0);
			}

			lockView.SetActive(false);
		}

	}

	//광고 표시
	private void SetAdState()
	{
		childView.transform.Find("SALE/Ad").gameObject.SetActive(shopItem.AdvertState == RoadShopItemAdvertState.Advert);
	}

	/// <summary>
	/// In one's own town shows the add-item prompt; when visiting, hides all three state views and
	/// shows "Empty", which SetView never turns on.
	/// </summary>
	public void SetAddItem()
	{
        slotState = SlotState.ADDITEM;
		if (ManagerBase<DataManager>.Instance.IsInMyTown())
		{
			SetView();
		}
		else
		{
			childView.Find(SlotState.ADDITEM.ToString()).gameObject.SetActive(false);
			childView.Find(SlotState.ADDSLOT.ToString()).gameObject.SetActive(false);
			childView.Find(SlotState.SALE.ToString()).gameObject.SetActive(false);
			childView.Find("Empty").gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Shows the slot-expansion view with its crystal price. Example: a first cost of 100, an
	/// increment of 50, a default capacity of 4 and a current capacity of 6 give 100 + (6 - 4) * 50
	/// = 200.
	/// </summary>
	public void SetAddSlot()
	{
        slotState = SlotState.ADDSLOT;
		SetView ();

		int incrementFirstCost = BlueprintStorage.Instance.GetConstantInt(ConstantType.RoadShopCapacityIncrementFirstCostCrystal);
		int incrementCost = BlueprintStorage.Instance.GetConstantInt(ConstantType.RoadShopCapacityIncrementCostCrystal);
		int defaultCost = BlueprintStorage.Instance.GetConstantInt(ConstantType.RoadShopCapacityDefault);
		int price = incrementFirstCost + (parent.shopSlotCapacity - defaultCost) * incrementCost;

		Transform child = childView.Find(slotState.ToString());
		child.Find("PriceButton/Label").GetComponent<UILabel>().text = price.ToNumberString();
		GOHelper.GetComponent<TDoubleClickButton>(childView.Find("Frame").gameObject);
	}

	/// <summary>
	/// Hides all four child views, "Empty" included, then shows only the one named after slotState.
	/// </summary>
	private void SetView()
	{
		childView.Find(SlotState.ADDITEM.ToString()).gameObject.SetActive(false);
		childView.Find(SlotState.ADDSLOT.ToString()).gameObject.SetActive(false);
		childView.Find(SlotState.SALE.ToString()).gameObject.SetActive(false);
		childView.Find("Empty").gameObject.SetActive(false);
		childView.Find(slotState.ToString()).gameObject.SetActive(true);
	}

	// Event Function 세팅
	public void OnClickSlot()
	{
		var widget = ManagerBase<WidgetManager>.Instance.GetWidget<RoadShopWidget>("RoadShop Widget");

		if (slotState == SlotState.SALE)
		{
			if (ManagerBase<DataManager>.Instance.IsInMyTown())
			{
				if (shopItem.SellingState == RoadShopItemState.SoldOut)
				{
					// isRequestLock blocks a second collect request until the completion callback
					// of the first clears it.
					if (widget != null && widget.isRequestLock == true) return;
					if (widget != null) widget.isRequestLock = true;

					// TraderId 0 collects sale income with the price and buyer, while a trader's
					// item collects the trade through a separate request carrying the trader id.
					if (shopItem.TraderId == 0)
					{
						NetworkHelper.SendRoadShopItemIncomeCollect(shopItem.SlotNo, shopItem.StuffRef, shopItem.Count, shopItem.Price, shopItem.BuyerId,
						                                                GUIUtil.UIWorldToUIScreenPoint(transform.position), () =>
						                                                {
							if (widget != null) widget.isRequestLock = false;
						});
					}
					else
					{
						NetworkHelper.SendRoadShopItemTradeCollect(shopItem.SlotNo, shopItem.StuffRef, shopItem.Count, shopItem.TraderId, 
						                     GUIUtil.UIWorldToUIScreenPoint(transform.position), () =>
						                     {
							if (widget != null) widget.isRequestLock = false;
						});
					}
				}
				else
				{
					var widget1 = ManagerBase<WidgetManager>.Instance.ShowWidget("RoadShopItem Widget") as RoadShopItemWidget;
					widget1.shopItem = shopItem;
				}
			}
			else
			{
				OnClickInfo();
			}
		}
		else if (slotState == SlotState.ADDITEM)
		{
			OnClickSale();
		}
		else if (slotState == SlotState.ADDSLOT)
		{
			OnClickAddSlot();
		}
	}

	/// <summary>
	/// Opens the buyer's avatar info only when visiting another town and only for a buyer other
	/// than the player.
	/// </summary>
	public void OnClickInfo()
	{
		if (shopItem == null)
		{
			return;
		}

		if (ManagerBase<DataManager>.Instance.IsInMyTown())
		{
			return;
		}

		if (shopItem.BuyerId != 0 && shopItem.BuyerId != ManagerBase<DataManager>.Instance.GetMyAvatarID())
		{
			ManagerBase<WidgetManager>.Instance.ShowAvatarInfo(shopItem.BuyerId, false, true);
		}
	}

	/// <summary>
	/// Without a player item, buying goes through the NPC path. For a fixed-price item whose price
	/// exceeds the player's coins, a crystal payment prompt opens and its confirm callback sends
	/// the same request; the player's own trade listing opens the item widget instead, and other
	/// traders' listings do nothing here.
	/// </summary>
	public void OnClickBuy()
	{
        if (shopItem == null && npcShopItem != null) {
            BuyNpcItem();
        } else if (shopItem.TraderId == 0) {
            if (ManagerBase<DataManager>.Instance.GetMyAvatar().Money.Coin >= shopItem.Price)
            {
                SendPacket();
            }
            else
            {
                ManagerBase<WidgetManager>.Instance.CrystalPayment("CrystalPayment_LackGoods", null, shopItem.Price, 0, GOAction.New(gameObject).OnLive(() => { SendPacket(); }), null);
            }
        } else if (shopItem.TraderId == ManagerBase<DataManager>.Instance.GetMyAvatarID()) {
            var widget = ManagerBase<WidgetManager>.Instance.ShowWidget("RoadShopItem Widget") as RoadShopItemWidget;
			widget.shopItem = shopItem;
        }
	}

    /// <summary>
    /// Coin items fall back to the crystal payment prompt when coins are short, while crystal items
    /// open the diamond shop when crystals are short.
    /// </summary>
    private void BuyNpcItem() {
        if (npcShopItem.MoneyType == NpcTownRoadShopItemMoneyType.Coin) {
            if (ManagerBase<DataManager>.Instance.GetMyAvatar().Money.Coin >= npcShopItem.Price)
            {
                SendNpcPacket();
            }
            else
            {
                ManagerBase<WidgetManager>.Instance.CrystalPayment("CrystalPayment_LackGoods", null, npcShopItem.Price, 0, GOAction.New(gameObject).OnLive(() => { SendNpcPacket();}), null);
            }
        } else {
            if (ManagerBase<DataManager>.Instance.GetMyAvatar().Money.Crystal >= npcShopItem.Price)
            {
                SendNpcPacket();
            }
            else
            {
                ManagerBase<UIManager>.Instance.ShowDiamondShopWidget ();
            }
        }
    }

    /// <summary>
    /// Sends the NPC buy request and returns silently while another request holds the widget lock.
    /// </summary>
    private void SendNpcPacket()
	{
		var widget = ManagerBase<WidgetManager>.Instance.GetWidget<RoadShopWidget> ("RoadShop Widget");
		if (widget != null && widget.isRequestLock == true) return;

        // Only Stuff items have a stuff type to send; every other NPC item type sends
        // StuffType.Undefined.
        StuffType stuffType = StuffType.Undefined;
        if (npcShopItem.ItemType == NpcTownRoadShopItemType.Stuff) {
            var stuff = BlueprintStorage.Instance.Tables.Stuff[npcShopItem.ItemRef];
            stuffType = stuff.Type;
        }

		if (widget != null) widget.isRequestLock = true;
        // The first callback opens the diamond shop; the last one releases the request lock.
        NetworkHelper.SendNpcRoadShopItemBuy(npcShopItem.SlotNo, GUIUtil.UIWorldToUIScreenPoint(transform.position), () => { ManagerBase<UIManager>.Instance.ShowDiamondShopWidget (); }, stuffType,() =>
                                                    {
		    	if (widget != null) widget.isRequestLock = false;
		    });
    }

    private void SendPacket()
	{
		var widget = ManagerBase<WidgetManager>.Instance.GetWidget<RoadShopWidget> ("RoadShop Widget");
		if (widget != null && widget.isRequestLock == true) return;

		// Returns before the lock is taken when the stuff row is missing, so no lock is left set
		// without a request.
		var stuff = BlueprintStorage.Instance.Tables.Stuff[shopItem.StuffRef];
		if (stuff == null)
		{
			return;
		}
        if (widget != null) widget.isRequestLock = true;
        NetworkHelper.SendRoadShopItemBuy(shopItem.SlotNo, GUIUtil.UIWorldToUIScreenPoint(transform.position), () => { ManagerBase<UIManager>.Instance.ShowDiamondShopWidget (); }, stuff.Type,() =>
		                                            {
			if (widget != null) widget.isRequestLock = false;
		});
	}

	
	/// <summary>
	/// Parses the slot number from this GameObject's name, so the name must be a numeric string
	/// within short range or short.Parse throws.
	/// </summary>
	public void OnClickSale()
	{
		if (ManagerBase<DataManager>.Instance.IsInMyTown())
		{
			parent.AddItemClicked(short.Parse(gameObject.name));
		}
	}

	public void OnClickAddSlot()
	{
		parent.AddSlotClicked();
	}
}
