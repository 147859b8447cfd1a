/*
 * Runs a store popup with two views in one widget: a list of the theme-shop sets on offer, and the
 * exchange items of one chosen set with a 3D preview. The tabPickItemView flag chooses the view.
 * ChangeTabIndex toggles the panels, UpdateDataSource rebuilds themeExchangeList for
 * selectedShopID, and FetchDataToGrids fills the matching grid and the ticket count. Exchanges,
 * purchases and ticket picks go through NetworkHelper behind the isRequetLock flag, and most
 * success callbacks refill the grids. The selected index and horizontal scroll are stored through
 * UIManager before requests and on shrink, and read back in Start.
 */
using System.Collections.Generic;
using UnityEngine;
using QuavaRix;
using QuavaRix.Blueprint;
using Core;

public class PropStoreWidget : PopupBaseType1
{
    public GameObject pickView;
    /// <summary>
    /// Its parent holds the PropStoreLookView that renders previews and a "Specialty" child panel;
    /// its own UITexture shows the preview render texture, or null when nothing is previewed.
    /// </summary>
    public GameObject maskStore3D;
    /// <summary>
    /// ShowTooltipDesc places its "Child" under the pressed target, and HideTooltipEmpty hides it
    /// on every view update.
    /// </summary>
    public GameObject tooltipShortcut;

    /// <summary>
    /// Holds StoreItemData for the chosen set; its parent's UIPanel clipOffset.x is the scroll
    /// position that SaveUIData stores and FetchDataToGrids restores.
    /// </summary>
    public UIReuseGrid itemGrid;
    /// <summary>
    /// Holds one StoreThemeSetData per listed set and is shown only while tabPickItemView is false.
    /// </summary>
    public UIReuseGrid pickSetGrid;

    /// <summary>
    /// Spawned on the first reward display, reused after that, and destroyed by DestroyEffectObj
    /// when the pick widget finishes.
    /// </summary>
    private GameObject pickEffectObj;

    /// <summary>
    /// False shows the set list and true shows the items of the selected set; the default false
    /// makes the first open show the list.
    /// </summary>
    private bool tabPickItemView;

    /// <summary>
    /// Position in itemGrid and in themeExchangeList, because each StoreItemData gets the loop
    /// index i. ChangeTabIndex resets it to 0, while a refresh after a request keeps it.
    /// </summary>
    private int selectedIndex;
    /// <summary>
    /// ThemeShop ID that filters exchange records and goes into pick requests; selectedEventID is 0
    /// for a set with no event.
    /// </summary>
    private int selectedShopID;
    private int selectedEventID;
    /// <summary>
    /// themeShopPickID and pickGrade are set only by SetSelectSetID and are read by
    /// OnClickPickByTicket and ShowRewardEffect.
    /// </summary>
    private int themeShopPickID;
    private int pickGrade;
    /// <summary>
    /// Saved clipOffset.x of the item panel. Restoring 240 sets the panel localPosition.x to -240
    /// and clipOffset.x to 240, so the content stays where it was.
    /// </summary>
    private float remainScrollX;

    /// <summary>
    /// True while a request sent from here is pending; success and failure callbacks both clear it,
    /// and FetchDataToGrids clears it as well.
    /// </summary>
    public bool isRequetLock;
    
    /// <summary>
    /// Rebuilt only while the item view is active, and read by index in FetchDataToGrids.
    /// </summary>
    private List<ThemeShopExchange> themeExchangeList = new List<ThemeShopExchange>();

    protected override void Start()
    {
        base.Start();

        SetupViewTransform(transform.Find("Child"));

        // Reads back what SaveUIData stored; with no stored data both values keep their default of
        // 0.
        StoreUIData storeData = ManagerBase<UIManager>.Instance.GetStoreUIData();
        if (storeData != null)
        {
            selectedIndex = storeData.selectedIndex;
            remainScrollX = storeData.scrollX;
        }
    }

    protected override void OnBeginShrink()
    {
        // Saves before teardown so the next open can return to the same scroll, then releases the
        // preview so the render texture is no longer shown.
        SaveUIData();

        maskStore3D.transform.parent.GetComponent<PropStoreLookView>().HidePropView();
        maskStore3D.transform.GetComponent<UITexture>().mainTexture = null;
    }

    protected override void OnUpdateView()
    {
        // Rebuilds whichever view is current and keeps the saved scroll (isRemain true).
        ChangeTabIndex(true);
        HideTooltipEmpty();
    }

    public void OnClickClose()
    {
        ManagerBase<UIManager>.Instance.ChangeToBasicState();        
    }

    private void OnNavigateBack()
    {
        // Back navigation does the same as the close button.
        OnClickClose();
    }

    private void ChangeTabIndex(bool isRemain = false)
    {
        // Every view switch starts at the first entry, so FetchDataToGrids highlights and previews
        // item 0.
        selectedIndex = 0;

        // The L and R panels show only in the item view; the set-list grid's parent shows only in
        // the list view.
        viewTransform.Find("L").gameObject.SetActive(tabPickItemView);
        viewTransform.Find("R").gameObject.SetActive(tabPickItemView);
        pickSetGrid.transform.parent.gameObject.SetActive(!tabPickItemView);

        viewTransform.Find("C/Ticket").gameObject.SetActive(true);
        // Must run before FetchDataToGrids, which reads themeExchangeList.
        UpdateDataSource();
        FetchDataToGrids(isRemain);

        if (!tabPickItemView)
        {
            viewTransform.Find("C/Buff").gameObject.SetActive(false);
        }
        else
        {
            // The Buff marker needs an avatar event whose ThemeShopEventRef equals selectedEventID
            // and whose BonusTag is above 0; with no matching entry it stays hidden.
            var themeShopEventTable = ManagerBase<DataManager>.Instance.GetMyAvatar().ThemeShopEventList.Find(obj => obj.ThemeShopEventRef == selectedEventID);

            if (themeShopEventTable != null)
            {                
                viewTransform.Find("C/Buff").gameObject.SetActive(themeShopEventTable.BonusTag > 0);
            }
            else
            {
                viewTransform.Find("C/Buff").gameObject.SetActive(false);
            }
        }
    }

    private void UpdateDataSource()
    {
        if (tabPickItemView)
        {
            // Collects every ThemeShopExchange record of the selected shop, then sorts by ID
            // ascending so the grid order does not depend on record iteration order.
            themeExchangeList.Clear();
            foreach (var item in BlueprintStorage.Instance.Tables.ThemeShopExchange.Records)
            {
                if (selectedShopID == item.Value.ThemeShop)
                {
                    themeExchangeList.Add(item.Value);
                }
            }

            themeExchangeList.Sort(delegate(ThemeShopExchange obj1, ThemeShopExchange obj2)
            {
                // Subtraction comparison: IDs 12 and 5 give 7, so 5 comes first.
                return obj1.ID - obj2.ID;
            });
        }
    }

    private void FetchDataToGrids(bool isRemain = false)
    {
        // Any new fill releases the request lock, including fills from request callbacks.
        isRequetLock = false;

        if (!tabPickItemView)
        {
            // List view: hide the item grid and its preview, then rebuild pickSetGrid from
            // scratch.
            pickSetGrid.transform.parent.gameObject.SetActive(true);
            itemGrid.transform.parent.gameObject.SetActive(false);
            maskStore3D.transform.parent.GetComponent<PropStoreLookView>().HidePropView();
            maskStore3D.transform.GetComponent<UITexture>().mainTexture = null;

            pickSetGrid.ResetPosition();
            pickSetGrid.ClearItem(false);

            // Counts only the entries actually added, so StoreThemeSetData indices stay contiguous
            // from 0.
            int index = 0;

            List<ThemeShopEvent> shopEventList = ManagerBase<DataManager>.Instance.GetMyAvatar().ThemeShopEventList;

            // Sorts the avatar's own event list in place by Sort ascending; Sort values 3 and 1
            // put the 1 first.
            shopEventList.Sort(delegate(ThemeShopEvent obj1, ThemeShopEvent obj2)
            {
                return obj1.Sort - obj2.Sort;
            });

            // In tutorial mode, every tutorial-flagged ThemeShop record is listed first with a
            // null event, followed by the active events.
            if (ManagerBase<UIManager>.Instance.IsTutorialMode() == true)
            {
                foreach (var item in BlueprintStorage.Instance.Tables.ThemeShop.Records)
                {
                    if (item.Value.Tutorial == true)
                    {
                        pickSetGrid.AddItem(new StoreThemeSetData(index, null, item.Value, IsCompletePieceCheck(item.Value.ID)), false);
                        index++;
                    }
                }
                
                foreach (var item in shopEventList)
                {
                    // An event counts as active only strictly between StartAt and EndAt, so it is
                    // left out at exactly its start or end instant.
                    if (item.StartAt < ManagerBase<NetworkManager>.Instance.Now && item.EndAt > ManagerBase<NetworkManager>.Instance.Now)
                    {                        
                        // The set record comes from the event's ThemeShopRef; IsCompletePieceCheck
                        // decides the completion flag that each entry carries.
                        var themeshop = BlueprintStorage.Instance.Tables.ThemeShop[item.ThemeShopRef];
                        
                        pickSetGrid.AddItem(new StoreThemeSetData(index, item, themeshop, IsCompletePieceCheck(themeshop.ID)), false);
                        index++;
                    }
                }
            }
            else
            {
                // Outside the tutorial only active events are listed.
                foreach (var item in shopEventList)
                {
                    if (item.StartAt < ManagerBase<NetworkManager>.Instance.Now && item.EndAt > ManagerBase<NetworkManager>.Instance.Now)
                    {
                        var themeshop = BlueprintStorage.Instance.Tables.ThemeShop[item.ThemeShopRef];

                        pickSetGrid.AddItem(new StoreThemeSetData(index, item, themeshop, IsCompletePieceCheck(themeshop.ID)), false);
                        index++;
                    }
                }
            }

            // Items are added with false and drawn together by the single UpdateAll call.
            pickSetGrid.transform.parent.GetComponent<UIReuseScrollView>().DisableSpring();
            pickSetGrid.UpdateAll();
        }
        else
        {
            // Item view: show the item grid and add one StoreItemData per exchange of type
            // Artifact, Ticket or Specialty; records of other types get no grid entry.
            pickSetGrid.transform.parent.gameObject.SetActive(false);
            itemGrid.transform.parent.gameObject.SetActive(true);
            itemGrid.transform.gameObject.SetActive(true);

            itemGrid.ResetPosition();
            itemGrid.ClearItem(false);

            for (int i = 0; i < themeExchangeList.Count; i++)
            {
                if (themeExchangeList[i].Type == ThemeShopItemType.Artifact)
                {                    
                    // The last argument marks the entry at selectedIndex as selected, so the
                    // highlight survives a refresh.
                    itemGrid.AddItem(new StoreItemData(i, StoreItemType.ARTIFACT, themeExchangeList[i].ItemID, themeExchangeList[i].RewardItemID, selectedIndex == i), false);
                }
                else if (themeExchangeList[i].Type == ThemeShopItemType.Ticket)
                {
                    itemGrid.AddItem(new StoreItemData(i, StoreItemType.TICKET, themeExchangeList[i].ItemID, themeExchangeList[i].RewardItemID, selectedIndex == i), false);
                }
                else if (themeExchangeList[i].Type == ThemeShopItemType.Specialty)
                {
                    itemGrid.AddItem(new StoreItemData(i, StoreItemType.SPECIALTY, themeExchangeList[i].ItemID, themeExchangeList[i].RewardItemID, selectedIndex == i), false);
                }
            }

            // Puts the panel back at the saved scroll after ResetPosition moved it to the start.
            if (isRemain == true)
            {
                itemGrid.transform.parent.GetComponent<UIPanel>().transform.localPosition = new Vector2(-remainScrollX, 0.0f);
                itemGrid.transform.parent.GetComponent<UIPanel>().clipOffset = new Vector2(remainScrollX, 0.0f);
            }

            itemGrid.transform.parent.GetComponent<UIReuseScrollView>().DisableSpring();
            itemGrid.UpdateAll();

            // Previews the selected entry; with an empty list the index drops back to 0 and the
            // right-hand panel is cleared.
            if (itemGrid.Items.Count != 0)
            {
                StoreItemData storeItem = itemGrid.GetItem(selectedIndex) as StoreItemData;
                StoreItemView(storeItem.StoreItemType, storeItem.ItemRefId);
            }
            else
            {
                selectedIndex = 0;

                EmptySotreView();
            }
        }

        // Runs in both views so the ThemeShop ticket count is current after every fill.
        UpdateTicketCount();
    }

    /// <summary>
    /// Returns true as soon as any Artifact or Specialty exchange of the shop has at least ItemQty
    /// unused items: with ItemQty 3, holding 3 gives true and holding 2 moves on. Ticket exchanges
    /// never count, and a shop with no exchanges gives false.
    /// </summary>
    private bool IsCompletePieceCheck(int themeShopID)
    {
        foreach (var item in BlueprintStorage.Instance.Tables.ThemeShopExchange.Records)
        {
            if (themeShopID == item.Value.ThemeShop)
            {
                if (item.Value.Type == ThemeShopItemType.Artifact)
                {
                    if (ManagerBase<DataManager>.Instance.GetMyAvatar().GetUnusedArtifactItemCount(item.Value.ItemID) >= item.Value.ItemQty)
                    {
                        return true;
                    }
                }
                else if (item.Value.Type == ThemeShopItemType.Specialty)
                {
                    if (ManagerBase<DataManager>.Instance.GetMyAvatar().GetUnusedSpecialtyMakerCount(item.Value.ItemID) >= item.Value.ItemQty)
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    public void OnClickStoreItemSlot(StoreItemData slotData)
    {
        // Clears the old highlight, sets the new one and redraws both slots. Clicking the selected
        // slot again leaves it selected, because true is set after false.
        StoreItemData preStore = itemGrid.GetItem(selectedIndex) as StoreItemData;
        preStore.Selected = false;

        selectedIndex = slotData.Index;
        slotData.Selected = true;

        itemGrid.UpdateItem(preStore.Index);
        itemGrid.UpdateItem(selectedIndex);

        StoreItemView(slotData.StoreItemType, slotData.ItemRefId);
    }

    /// <summary>
    /// Ignored while a request is pending. The state is saved before sending; success refills the
    /// grids with the saved scroll, and failure only releases the lock.
    /// </summary>
    public void OnClickExchange(int exchangeID, GameObject slot)
    {
        if (isRequetLock == true)
        {
            return;
        }

        SaveUIData();

        NetworkHelper.SendThemeShopExchange(exchangeID, GUIUtil.UIWorldToUIScreenPoint(slot.transform.position), GOAction.New(gameObject).OnLive(()=>
        {
            isRequetLock = false;
            FetchDataToGrids(true);
        }), GOAction.New(gameObject).OnLive(()=>
        {
            isRequetLock = false;
        }));

        // The lock is set after the send call returns; both callbacks clear it.
        isRequetLock = true;
    }

    /// <summary>
    /// Hides the previous preview and shows the buttons, then fills the right panel by type.
    /// Artifacts get a 3D view, specialties get a 3D view plus a stuff icon, and any other type
    /// gets no preview with LabelNo3D shown.
    /// </summary>
    private void StoreItemView(StoreItemType itemType, int itemRefId)
    {
        maskStore3D.transform.parent.GetComponent<PropStoreLookView>().HidePropView();
        viewTransform.Find("R/Buttons").gameObject.SetActive(true);

        if (itemType == StoreItemType.ARTIFACT)
        {
           Artifact artifact = BlueprintStorage.Instance.Tables.Artifact[itemRefId];
           maskStore3D.transform.parent.GetComponent<PropStoreLookView>().ShowPropView(artifact, false);
           maskStore3D.transform.GetComponent<UITexture>().mainTexture = ManagerBase<UIManager>.Instance.propStoreViewRT;

           viewTransform.Find("R/Label").GetComponent<UILabel>().text = artifact.L10N().ExtName;
           viewTransform.Find("R/LabelNo3D").gameObject.SetActive(false);

            viewTransform.Find("R/LabelNo3D").gameObject.SetActive(false);
            maskStore3D.transform.parent.Find("Specialty").gameObject.SetActive(false);
        }
        else if (itemType == StoreItemType.SPECIALTY)
        {
            Specialty specialty = BlueprintStorage.Instance.Tables.Specialty[itemRefId];

            // A missing specialty record leaves the panel with the buttons on and the prop view
            // hidden.
            if (specialty == null)
            {
                return;    
            }
          
            maskStore3D.transform.parent.GetComponent<PropStoreLookView>().ShowSpecialtyView(specialty);
            maskStore3D.transform.GetComponent<UITexture>().mainTexture = ManagerBase<UIManager>.Instance.propStoreViewRT;

            viewTransform.Find("R/Label").GetComponent<UILabel>().text = specialty.L10N().ExtName;
            viewTransform.Find("R/LabelNo3D").gameObject.SetActive(false);
            maskStore3D.transform.parent.Find("Specialty").gameObject.SetActive(true);
            maskStore3D.transform.parent.Find("Specialty/Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetStuffIconTextureById(specialty.Stuff.ItemRef);
        }
        else
        {
            maskStore3D.transform.parent.GetComponent<PropStoreLookView>().HidePropView();
            maskStore3D.transform.GetComponent<UITexture>().mainTexture = null;

            viewTransform.Find("R/Label").GetComponent<UILabel>().text = string.Empty;            
            viewTransform.Find("R/LabelNo3D").gameObject.SetActive(true);
            maskStore3D.transform.parent.Find("Specialty").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shown when the item grid is empty: no preview and no label.
    /// </summary>
    private void EmptySotreView()
    {
        maskStore3D.transform.parent.GetComponent<PropStoreLookView>().HidePropView();
        maskStore3D.transform.GetComponent<UITexture>().mainTexture = null;
        viewTransform.Find("R/Label").GetComponent<UILabel>().text = string.Empty;
        // The buttons are hidden for an empty list, and StoreItemView shows them again.
        viewTransform.Find("R/Buttons").gameObject.SetActive(false);
    }

    /// <summary>
    /// Enters outdoor placement for the selected artifact at the screen centre (half the width and
    /// half the height), passing its coin, crystal and heart prices.
    /// </summary>
    public void OnClickBuyNow()
    {
        StoreItemData storeItem = itemGrid.GetItem(selectedIndex) as StoreItemData;
        Artifact artifact = BlueprintStorage.Instance.Tables.Artifact[storeItem.ItemRefId];
            
        Vector3 placePos = new Vector3(ManagerBase<WidgetManager>.Instance.GetWidth() / 2, ManagerBase<WidgetManager>.Instance.GetHeight() / 2);

        // Name plates are placed as name plates. Every other artifact type is placed as a field
        // decoration (the kinds UIStatePlaceOutdoor places).
        IdentifierType indentifierType = artifact.Type == ArtifactType.NamePlate ? IdentifierType.NamePlate : IdentifierType.FieldDeco;

        ManagerBase<UIManager>.Instance.ChangeState(new UIStatePlaceOutdoor(artifact.ID, indentifierType, placePos, artifact.PriceCoin, artifact.PriceCrystal, artifact.PriceHeart, true));
    }

    /// <summary>
    /// Ignored while a request is pending. Prices are checked in order: coin first, crystal only
    /// when PriceCoin is 0, and with both at 0 the buy is sent at once.
    /// </summary>
    public void OnClickBuy(GameObject btn)
    {
        if (isRequetLock == true)
        {
            return;
        }

        StoreItemData storeItem = itemGrid.GetItem(selectedIndex) as StoreItemData;
        MyAvatarData avatar = ManagerBase<DataManager>.Instance.GetMyAvatar();
        Artifact artifact = BlueprintStorage.Instance.Tables.Artifact[storeItem.ItemRefId];

        if (artifact.PriceCoin != 0)
        {
            if (avatar.Money.Coin >= artifact.PriceCoin)
            {
                SendBuy(btn);
            }
            else
            { 
                // Short on coins: the crystal payment prompt gets the full coin price, and SendBuy
                // runs from its callback.
                ManagerBase<WidgetManager>.Instance.CrystalPayment("CrystalPayment_LackGoods", null, artifact.PriceCoin, 0, GOAction.New(gameObject).OnLive(() =>
                {
                    SendBuy(btn);
                }));
            }
        }
        else if (artifact.PriceCrystal != 0)
        {
            if (avatar.Money.Crystal >= artifact.PriceCrystal)
            {
                SendBuy(btn);
            }
            else
            {
                // Short on crystals: opens the diamond shop; its handlers are empty, so no
                // purchase is sent from this path.
                DiamondShopWidget diamondWidget = ManagerBase<UIManager>.Instance.ShowDiamondShopWidget() as DiamondShopWidget;
                if (diamondWidget != null)
                {
                    diamondWidget.ackHandler = delegate()
                    {

                    };
                    diamondWidget.cancelHandler = delegate()
                    {

                    };    
                }
            }
        }
        else
        {
            SendBuy(btn);
        }
    }

    private void SendBuy(GameObject slot)
    {
        // Locks before sending, so repeated taps on the buy path are ignored.
        isRequetLock = true;

        SaveUIData();

        // The item is captured now, so the success effect and reward use it even if the selection
        // changes before the reply.
        StoreItemData selectedData = itemGrid.GetItem(selectedIndex) as StoreItemData;

        NetworkHelper.SendArtifactItemBuy(selectedData.ItemRefId, GOAction.New(gameObject).OnLive(()=>
        {
            // On success, plays a one-item reward effect at the pressed button, then unlocks and
            // refills with the saved scroll.
            ManagerBase<AssetChangesetManager>.Instance.PlayRewardEffectArtifact(slot.transform, new RewardItem()
            { 
                ItemRef = selectedData.ItemRefId,
                Count = 1
            });
            isRequetLock = false;
            FetchDataToGrids(true);
        }), GOAction.New(gameObject).OnLive(()=>
        {
            isRequetLock = false;
        }));
    }

    private void SaveUIData()
    {
        // Always reads the item panel, even in the list view, and passes a new StoreUIData each
        // time.
        remainScrollX = itemGrid.transform.parent.GetComponent<UIPanel>().clipOffset.x;

        StoreUIData data = new StoreUIData();
        data.selectedIndex = selectedIndex;
        data.scrollX = remainScrollX;
        ManagerBase<UIManager>.Instance.SetStoreUIData(data);
    }

    private void UpdateTicketCount()
    {
        // Shows how many ThemeShop tickets the avatar holds, the currency for pick requests.
        int count = ManagerBase<DataManager>.Instance.GetMyAvatar().Ticket.FindItemByRefType(TicketType.ThemeShop);
        viewTransform.Find("C/Ticket/Number").GetComponent<UILabel>().text = count.ToString();
    }

    /// <summary>
    /// Stores the pick parameters without refreshing any view.
    /// </summary>
    public void SetSelectSetID(int eventId, int shopId, int themePickID, int grade)
    {
        selectedEventID = eventId;
        selectedShopID = shopId;
        this.themeShopPickID = themePickID;
        pickGrade = grade;
    }

    /// <summary>
    /// Opens the item view for the slot's set; a set without an event, as tutorial sets are added,
    /// gets event ID 0.
    /// </summary>
    public void OnClickPickSetSlot(GameObject slot)
    {
        tabPickItemView = true;

        if (slot.GetComponent<PropPickSetSlot>().pickData.ThemeShopEvent != null)
        {
            selectedEventID = slot.GetComponent<PropPickSetSlot>().pickData.ThemeShopEvent.ThemeShopEventRef;
        }
        else
        {
            selectedEventID = 0;
        }

        selectedShopID = slot.GetComponent<PropPickSetSlot>().pickData.ThemeShop.ID;

        ChangeTabIndex(true);
    }

    public void OnChangePickSetView()
    {
        // Reopens the item view for the current selectedShopID without changing it.
        tabPickItemView = true;
        ChangeTabIndex(true);
    }

    /// <summary>
    /// Ignored while a request is pending. Tutorial mode sends the tutorial buy, which takes no
    /// event ID, and otherwise sends the event buy. Both callbacks only clear the lock; no grid is
    /// refilled here.
    /// </summary>
    public void OnClickPickByTicket()
    {
        if (isRequetLock == true)
        {
            return;
        }

        if (ManagerBase<UIManager>.Instance.IsTutorialMode() == true)
        {
            NetworkHelper.SendThemeShopTutorialBuy(this.themeShopPickID, selectedShopID, GOAction.New(gameObject).OnLive(()=>
            {
                isRequetLock = false;
            }), GOAction.New(gameObject).OnLive(()=>
            {
                isRequetLock = false;
            }));                
        }
        else
        {
            NetworkHelper.SendThemeShopEventBuy(this.themeShopPickID, selectedEventID, selectedShopID, GOAction.New(gameObject).OnLive(()=>
            {
                isRequetLock = false;
            }), GOAction.New(gameObject).OnLive(()=>
            {
                isRequetLock = false;
            }));    
        }

        isRequetLock = true;
    }

    public void OnClickBackPickSetList()
    {
        // Blocked during a request so the list is not rebuilt while a reply is pending.
        if (isRequetLock == true)
        {
            return;
        }

        tabPickItemView = false;
        ChangeTabIndex(true);
    }

    public void OnClickStorageBtn()
    {
        // Resets both prop tabs to their first page before entering the placement-ready state.
        ManagerBase<UIManager>.Instance.SetTabIndex(UITabs.Props, 0);
        ManagerBase<UIManager>.Instance.SetTabIndex(UITabs.FieldProps, 0);
        ManagerBase<UIManager>.Instance.ChangeState(new UIStatePlaceOutdoorReady());
    }

    public void OnPressBlockTicket(GameObject target)
    {
            
    }
    
    public void ShowTooltipDesc(Transform target)
    {
        tooltipShortcut.SetActive(true);
        // Places the tooltip 0.3 world units below the target; ShortCut1 is enabled only outdoors,
        // the same condition that OnClickGoBoatOrder checks.
        tooltipShortcut.transform.Find("Child").position = target.position - new Vector3(0.0f, 0.3f, 0.0f);

        tooltipShortcut.transform.Find("Child/ShortCut1").GetComponent<TButtonEnabler>().enableButton = ManagerBase<DataManager>.Instance.IsOutdoor();
    }

    public void OnClickGoBoatOrder()
    {
        // Acts only outdoors and while the popup is expanded; it closes the store, selects the
        // dock building and points the camera at it.
        if (ManagerBase<DataManager>.Instance.IsOutdoor() == false)
        {
            return;
        }
            
        if ((this.IsExpanded() == false))
        {
            return;
        }
        BuildingController buildingController = ManagerBase<BuildingManager>.Instance.FindSlotBuildingControllerByType(QuavaRix.Blueprint.SlotBuildingType.Dock);
        GameObject docks = buildingController.GetGameObject();
        ManagerBase<UIManager>.Instance.ChangeToBasicState();
        ManagerBase<UIManager>.Instance.SelectTarget(docks);
        GameManager.Scene.CameraController.SetLookAtTarget(docks.transform);                
    }
    
    public void OnClickGoTicketShop()
    {
        // Acts only while expanded and opens the ticket shop on its ThemeShop tab.
        if ((this.IsExpanded() == false))
        {
            return;
        }
        ManagerBase<UIManager>.Instance.ChangeToGUIView("Ticket Shop Widget", GUIViewOption.Default, delegate (WidgetBase widget)
        {
            (widget as TicketShopWidget).ShopType = QuavaRix.Blueprint.TicketShopType.ThemeShop;
        });                
    }

    public void HideTooltipEmpty()
    {
        tooltipShortcut.SetActive(false);
    }

    /// <summary>
    /// Maps picked set refs to ThemeShopPickSet records and skips missing refs. It then sums
    /// ticket, artifact and specialty deltas for each set whose RewardID equals the changed ref.
    /// Artifact deltas of 1 and 2 on the same ref give 3, and changes that match no picked set are
    /// dropped.
    /// </summary>
    public void OnPickThemeShop(ThemeShopEventBuyAck payloadObj, List<int> pickedSetItemRefList)
    {
        List<ThemeShopPickSet> pickSetList = new List<ThemeShopPickSet>();
        for (int i = 0; i < pickedSetItemRefList.Count; i++)
        {
            var set = BlueprintStorage.Instance.Tables.ThemeShopPickSet[pickedSetItemRefList[i]];
            if (set == null)
            {
                continue;
            }

            pickSetList.Add(set);
        }

        var rewardList = new Dictionary<ThemeShopPickSet, int>();
        if (payloadObj.TicketChangeList != null)
        {
            for (int i = 0; i < payloadObj.TicketChangeList.Count; i++)
            {
                var item = payloadObj.TicketChangeList[i];
                if (item.TicketItemChangeCount != null)
                {
                    // Find returns the first matching set, so duplicate picked refs add to a
                    // single entry.
                    var existPickSet = pickSetList.Find(obj => obj.RewardID == item.TicketItemChangeCount.TicketRef);
                    if (existPickSet != null)
                    {
                        if (rewardList.ContainsKey(existPickSet))
                        {
                            rewardList[existPickSet] += item.TicketItemChangeCount.DeltaCount;
                        }
                        else
                        {
                            rewardList.Add(existPickSet, item.TicketItemChangeCount.DeltaCount);
                        }
                    }
                }
            }
        }

        if (payloadObj.ArtifactChangeList != null)
        {
            for (int i = 0; i < payloadObj.ArtifactChangeList.Count; i++)
            {
                var item = payloadObj.ArtifactChangeList[i];
                if (item.ArtifactItemChangeCount != null)
                {
                    var existPickSet = pickSetList.Find(obj => obj.RewardID == item.ArtifactItemChangeCount.ArtifactRef);
                    if (existPickSet != null)
                    {
                        if (rewardList.ContainsKey(existPickSet))
                        {
                            // Artifact deltas are cast to int before they are summed.
                            rewardList[existPickSet] += (int)item.ArtifactItemChangeCount.DeltaItemCount;
                        }
                        else
                        {
                            rewardList.Add(existPickSet, (int)item.ArtifactItemChangeCount.DeltaItemCount);
                        }
                    }
                }
            }
        }

        if (payloadObj.SpecialtyChangeList != null)
        {
            for (int i = 0; i < payloadObj.SpecialtyChangeList.Count; i++)
            {
                var item = payloadObj.SpecialtyChangeList[i];
                if (item.SpecialtyItemChangeCount != null)
                {
                    var existPickSet = pickSetList.Find(obj => obj.RewardID == item.SpecialtyItemChangeCount.SpecialtyRef);
                    if (existPickSet != null)
                    {
                        if (rewardList.ContainsKey(existPickSet))
                        {
                            rewardList[existPickSet] += item.SpecialtyItemChangeCount.DeltaItemCount;
                        }
                        else
                        {
                            rewardList.Add(existPickSet, (int)item.SpecialtyItemChangeCount.DeltaItemCount);
                        }
                    }
                }
            }
        }

        ShowRewardEffect(rewardList);
    }

    /// <summary>
    /// Does the same aggregation as OnPickThemeShop for the tutorial reply, then shows the same
    /// reward effect.
    /// </summary>
    public void OnPickThemeShopTutorial(ThemeShopTutorialBuyAck payloadObj, List<int> pickedSetItemRefList)
    {
        List<ThemeShopPickSet> pickSetList = new List<ThemeShopPickSet>();
        for (int i = 0; i < pickedSetItemRefList.Count; i++)
        {
            var set = BlueprintStorage.Instance.Tables.ThemeShopPickSet[pickedSetItemRefList[i]];
            if (set == null)
            {
                continue;
            }

            pickSetList.Add(set);
        }

        var rewardList = new Dictionary<ThemeShopPickSet, int>();
        if (payloadObj.TicketChangeList != null)
        {
            for (int i = 0; i < payloadObj.TicketChangeList.Count; i++)
            {
                var item = payloadObj.TicketChangeList[i];
                if (item.TicketItemChangeCount != null)
                {
                    var existPickSet = pickSetList.Find(obj => obj.RewardID == item.TicketItemChangeCount.TicketRef);
                    if (existPickSet != null)
                    {
                        if (rewardList.ContainsKey(existPickSet))
                        {
                            rewardList[existPickSet] += item.TicketItemChangeCount.DeltaCount;
                        }
                        else
                        {
                            rewardList.Add(existPickSet, item.TicketItemChangeCount.DeltaCount);
                        }
                    }
                }
            }
        }

        if (payloadObj.ArtifactChangeList != null)
        {
            for (int i = 0; i < payloadObj.ArtifactChangeList.Count; i++)
            {
                var item = payloadObj.ArtifactChangeList[i];
                if (item.ArtifactItemChangeCount != null)
                {
                    var existPickSet = pickSetList.Find(obj => obj.RewardID == item.ArtifactItemChangeCount.ArtifactRef);
                    if (existPickSet != null)
                    {
                        if (rewardList.ContainsKey(existPickSet))
                        {
                            rewardList[existPickSet] += (int)item.ArtifactItemChangeCount.DeltaItemCount;
                        }
                        else
                        {
                            rewardList.Add(existPickSet, (int)item.ArtifactItemChangeCount.DeltaItemCount);
                        }
                    }
                }
            }
        }

        if (payloadObj.SpecialtyChangeList != null)
        {
            for (int i = 0; i < payloadObj.SpecialtyChangeList.Count; i++)
            {
                var item = payloadObj.SpecialtyChangeList[i];
                if (item.SpecialtyItemChangeCount != null)
                {
                    var existPickSet = pickSetList.Find(obj => obj.RewardID == item.SpecialtyItemChangeCount.SpecialtyRef);
                    if (existPickSet != null)
                    {
                        if (rewardList.ContainsKey(existPickSet))
                        {
                            rewardList[existPickSet] += item.SpecialtyItemChangeCount.DeltaItemCount;
                        }
                        else
                        {
                            rewardList.Add(existPickSet, (int)item.SpecialtyItemChangeCount.DeltaItemCount);
                        }
                    }
                }
            }
        }

        ShowRewardEffect(rewardList);
    }

    /// <summary>
    /// Spawns the FX prefab once and hands it the grade and rewards. It opens the pick widget for
    /// the current event and shop, and makes finishing that widget destroy the effect.
    /// </summary>
    public void ShowRewardEffect(Dictionary<ThemeShopPickSet,int> rewardList)
    {
        if (pickEffectObj == null)
        {
            pickEffectObj = ResourceHelper.SpawnPrefab(E_BUNDLE_TYPE.FX, "GachaB01_SceneCamera", null);
        }
        
        pickEffectObj.GetComponent<PropStoreThemePick>().SetRewardItemList(pickGrade, rewardList);

        var widget = ManagerBase<WidgetManager>.Instance.ShowWidget("Prop Theme Pick Widget") as PropThemePickWidget;
        widget.SetThemePickID(selectedEventID, selectedShopID);
        widget.SetFinishAction(new Core.Action(() =>
            {
                DestroyEffectObj();
            }));
        widget.SetPickSceneObject(pickEffectObj);
    }

    private void DestroyEffectObj()
    { 
        // Destroys at once and clears the field, so the next ShowRewardEffect spawns a fresh
        // effect.
        DestroyImmediate(pickEffectObj);
        pickEffectObj = null;

        ManagerBase<WidgetManager>.Instance.HideWidget("Prop Theme Pick Widget");

        // Unity's null check makes a destroyed widget compare equal to null, so the refill runs
        // only while this popup still exists.
        if (this != null && gameObject != null)
        {
            FetchDataToGrids(true);
        }
    }
}
