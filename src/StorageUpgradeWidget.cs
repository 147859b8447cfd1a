/*
 * Popup for raising the capacity of either the silo or the barn, chosen by isSeed. UpdateView
 * reads the avatar's warehouse reference, looks up the current and next warehouse records, fills
 * the capacity labels and three material slots, then sets upgradable and the upgrade button.
 * Material counts and the CapacityLocked flag are read from the avatar's StuffStorage in both
 * modes. A short material can be bought with crystals per slot, and a successful purchase
 * refreshes that slot and the availability. Confirming locks the storage until the capacity
 * request answers, and closing refreshes the storage widget and advances a local chance counter
 * that can open a chance shop offer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using QuavaRix;
using QuavaRix.Blueprint;

public class StorageUpgradeWidget : PopupBaseType1
{
    /// <summary>
    /// Current and next warehouse records, reloaded on each UpdateView; the slots, the prices and
    /// the upgrade request all read nextStorageRef.
    /// </summary>
    WareHouse curStorageRef;
    WareHouse nextStorageRef;
    /// <summary>
    /// True only when every non-null material of the next warehouse is held in its required count;
    /// recomputed by UpdateAvailability.
    /// </summary>
    bool upgradable;
    StorageStuffData matStorageData;

    /// <summary>
    /// Chooses silo over barn for the title, the icons, the warehouse reference, the tooltip
    /// storage type, the network call and the chance counter key.
    /// </summary>
    public bool isSeed;

    // UIControls
    protected override void Start()
    {
        base.Start();

        var child = transform.Find("Child");
        SetupViewTransform(child);
    }

    protected override void OnUpdateView()
    {
        // Update
        UpdateView();

        // Update Title
        var _widgetTitle = transform.Find("Child/UpgradeView/Title/WidgetTitle").GetComponent<WidgetTitle>();
        _widgetTitle.SetString(isSeed ? StringUtil.GetUIString("Storage_Upgrade_Silo") : StringUtil.GetUIString("Storage_Upgrade_Barn"));
    }

    public override void Show()
    {
        // The backscreen behind this panel hides the popup when tapped, as long as this game
        // object lives.
        base.Show();

        //Screen
        ManagerBase<WidgetManager>.Instance.ShowBackscreen(GetComponent<UIPanel>(), GOAction.New(this.gameObject).OnLive(() =>
        {
            Hide();
        }), true, false);
    }

    public override void Hide()
    {
        // Removes the backscreen that Show put up.
        base.Hide();

        //Screen
        ManagerBase<WidgetManager>.Instance.HideBackscreen();
    }

    void UpdateView()
    {
        // Cleared before the records are reloaded, so a stale true cannot survive into this
        // refresh.
        upgradable = false;
        
        //My Avatar Data
        matStorageData = ManagerBase<DataManager>.Instance.GetMyAvatar().StuffStorage;

        // Reads the warehouse reference from the seed storage for the silo and from the stuff
        // storage for the barn.
        int storageRef = isSeed ? ManagerBase<DataManager>.Instance.GetMyAvatar().SeedStorage.WareHouseRef : ManagerBase<DataManager>.Instance.GetMyAvatar().StuffStorage.WareHouseRef;

        //WareHouseRef
        curStorageRef = BlueprintStorage.Instance.Tables.WareHouse[storageRef];
        // The next record is looked up by the current grade and kind, and its capacity and
        // materials drive the whole view.
        nextStorageRef = BlueprintStorage.Instance.GetNextWarehouse(isSeed, curStorageRef.Grade);

        //Update All Material Items
        UpdateAllMaterialItems();

        //Availability
        UpdateAvailability();

        // Image
        transform.Find("Child/UpgradeView/Capacity/Icon/0").gameObject.SetActive(isSeed);
        transform.Find("Child/UpgradeView/Capacity/Icon/1").gameObject.SetActive(!isSeed);
    }
    void UpdateAllMaterialItems()
    {
        // Capacity
        Transform _Capacity = transform.Find("Child/UpgradeView/Capacity");
        _Capacity.Find("From").GetComponent<UILabel>().text = curStorageRef.Capacity.ToString();
        _Capacity.Find("To").GetComponent<UILabel>().text = nextStorageRef.Capacity.ToString();

        //Material Slots
        Transform _matSlots = transform.Find("Child/UpgradeView/Req");
        _matSlots.gameObject.SetActive(true);
        // Slots named "0", "1" and "2" map to Material1..3; OnClickCrystal and OnPressMaterialItem
        // rely on the same names.
        UpdateMatrialItem(_matSlots.Find("0"), nextStorageRef.Material1);
        UpdateMatrialItem(_matSlots.Find("1"), nextStorageRef.Material2);
        UpdateMatrialItem(_matSlots.Find("2"), nextStorageRef.Material3);
        // Lets the grid lay itself out again after some slots may have been hidden.
        _matSlots.GetComponent<UIGrid>().repositionNow = true;
    }
    void UpdateAvailability()
    {
        //Upgrable Check
        upgradable = true;
        // Any material short of its count blocks the upgrade; an unused material is compared
        // against its own count, and a null one is skipped.
        if (nextStorageRef.Material1 != null && matStorageData.FindItemByRefID(nextStorageRef.Material1.ItemRef, null) < nextStorageRef.Material1.Count) { upgradable = false; }
        if (nextStorageRef.Material2 != null && matStorageData.FindItemByRefID(nextStorageRef.Material2.ItemRef, null) < nextStorageRef.Material2.Count) { upgradable = false; }
        if (nextStorageRef.Material3 != null && matStorageData.FindItemByRefID(nextStorageRef.Material3.ItemRef, null) < nextStorageRef.Material3.Count) { upgradable = false; }
        // The button needs the materials, no pending upgrade request (CapacityLocked) and an
        // expanded popup.
        transform.Find("Child/UpgradeView/UpgradeBtn").GetComponent<TButtonEnabler>().enableButton = (upgradable && !matStorageData.CapacityLocked && IsExpanded());
    }
    void UpdateMatrialItem(Transform matSlot, MaterialItem mat)
    {
        // An empty material hides its slot, so the grid shows only the materials that are actually
        // needed.
        if (mat == null || mat.ItemRef == 0)
        {
            matSlot.gameObject.SetActive(false);
            return;
        }
        matSlot.gameObject.SetActive(true);

        // 원하는 소모재 개수
        int usingItemCount = matStorageData.FindItemByRefID(mat.ItemRef, null);
        
        // 개수 비교
        bool hasEnoughItem = usingItemCount >= mat.Count;
   
        var stuff = BlueprintStorage.Instance.Tables.Stuff[mat.ItemRef];

        // tex
        matSlot.Find("Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetItemIconTextureByName(stuff.Name);

        // Label reads held/required, e.g. holding 2 of 5 gives "2/5".
        String qtys = usingItemCount.ToString() + "/" + mat.Count.ToString();
        if (!hasEnoughItem)
        {
            //Need more item. Need crystal bying item.
            qtys = "[FC321D]" + usingItemCount.ToString() + "[-]/" + mat.Count.ToString();
        }

        matSlot.Find("Qtys").GetComponent<UILabel>().effectColor = new Color(77f / 255f, 0f / 255f, 5f / 255f);
        matSlot.Find("Qtys").GetComponent<UILabel>().text = qtys;
        

        // Enough items show a check mark instead of the crystal buy button.
        if (hasEnoughItem)
        {
            matSlot.Find("Crystal/Check").gameObject.SetActive(true);
            matSlot.Find("Crystal/Crystal").gameObject.SetActive(false);
        }
        else
        {
            matSlot.Find("Crystal/Check").gameObject.SetActive(false);
            Transform _btnTrans = matSlot.Find("Crystal/Crystal");
            _btnTrans.gameObject.SetActive(true);

            _btnTrans.GetComponent<TButtonEnabler>().enableButton = true;
            // Turns the double-click button back on, which HideDoubleClickUI turns off when the
            // popup closes.
            GOHelper.GetComponent<TDoubleClickButton>(_btnTrans.gameObject).enabled = true;
            // The price covers only the missing count, e.g. 5 needed and 2 held prices 3 units;
            // OnClickCrystal later parses this label back as an int.
            _btnTrans.Find("Qtys").GetComponent<UILabel>().text = DataHelper.CalcCrystalOnItemPrice(stuff.ID, mat.Count - usingItemCount).ToString();
        }
    }
    public void OnClickCrystal(GameObject slot)
    {
        if (!IsExpanded()) return;


        MaterialItem mat = null;
        // The slot's name picks which material of the next warehouse is bought.
        if (slot.name == "0") mat = nextStorageRef.Material1;
        else if (slot.name == "1") mat = nextStorageRef.Material2;
        else if (slot.name == "2") mat = nextStorageRef.Material3;  
        
        // The purchase asks only for the shortfall, e.g. 5 needed and 2 held buys 3.
        short matCountInStorage = (short)matStorageData.FindItemByRefID(mat.ItemRef, null);
        var diffMatItem = new MaterialItem()
        {
            ItemRef = mat.ItemRef,
            Count = (short)(mat.Count - matCountInStorage),
        };

        // The price is taken from the label UpdateMatrialItem wrote, so that label must hold only
        // the number.
        int price = int.Parse(slot.transform.Find("Crystal/Crystal/Qtys").GetComponent<UILabel>().text);

        //Crystal button 비활성화    
        slot.transform.Find("Crystal/Crystal").GetComponent<TButtonEnabler>().enableButton = false;

        // The crystal button is disabled just above so a second tap sends nothing; the success
        // callback reruns UpdateMatrialItem, which re-enables it if the item is still short.
        List<MaterialItem> list = new List<MaterialItem>();
        list.Add(diffMatItem);

        // The first action refreshes the slot and the button while the popup lives; the second
        // opens the diamond shop.
        NetworkHelper.SendBarnMaterialItemBuy(list, price, GOAction.New(this.gameObject).OnLive(() =>
        {
            //Update
            UpdateMatrialItem(slot.transform, mat);
            UpdateAvailability();

        }), GOAction.New().OnAlways(() =>
        {
            ManagerBase<UIManager>.Instance.ShowDiamondShopWidget();
        }));
        
    }
    public void OnPressMaterialItem(GameObject item)
    {
        if (!IsExpanded()) return;

        int refID = 0;
        if (item.name == "0") refID = nextStorageRef.Material1.ItemRef;
        else if (item.name == "1") refID = nextStorageRef.Material2.ItemRef;
        else if (item.name == "2") refID = nextStorageRef.Material3.ItemRef;

        // A reference of 0 shows no tooltip.
        if (refID != 0)
        {
            // 벨류가 안에 있으면 도달할 때까지 닫혀서 다시 열리지 않기 대문에 임시방편으로 강제로 미리 닫아준다.
            if (ManagerBase<WidgetManager>.Instance.IsWidgetActive("Tooltip Storage Item"))
            {
                ManagerBase<WidgetManager>.Instance.HideWidget("Tooltip Storage Item");
            }
            
            // The silo's materials are shown as crop storage and the barn's as stuff storage, with
            // the count hidden.
            if(isSeed)
                (ManagerBase<WidgetManager>.Instance.ShowWidget("Tooltip Storage Item") as TooltipStorageItem).UpdateViewHideCount(refID, item.transform, StorageType.Crop, true);
            else
                (ManagerBase<WidgetManager>.Instance.ShowWidget("Tooltip Storage Item") as TooltipStorageItem).UpdateViewHideCount(refID, item.transform, StorageType.Stuff, true);
         }
    }
    public void OnReleaseMaterialItem(GameObject item)
    {
        
    }
    public void OnClickUpgradeConfirm()
    {
        if (!IsExpanded()) return;

        if (upgradable && !matStorageData.CapacityLocked)
        {
            // Locked before the request is sent, so the check above and the refreshed button both
            // refuse a repeat tap until a reply clears it.
            matStorageData.CapacityLocked = true;
            UpdateAllMaterialItems();
            //Availability
            UpdateAvailability();

            if (isSeed)
            {
                // Both callbacks of the first action clear the lock, and only the live one closes
                // the popup; the second action resets the chance counter and shows the storage
                // widget's completion view.
                NetworkHelper.SendSiloCapacityIncrease(nextStorageRef.ID, GOAction.New(gameObject).OnLive(() =>
                {
                    matStorageData.CapacityLocked = false;
                    OnClickExpandClose();
                    
                }).OnDead(() =>
                {
                    matStorageData.CapacityLocked = false;
                }), GOAction.New(gameObject).OnAlways(() =>
                {
                    // After an upgrade the silo chance counter starts again from 0.
                    ManagerBase<DataManager>.Instance.GetLocal().SetData(PlayerLocalData.Key.Chance_SiloCount, 0);
                    StorageWidget _widget = ManagerBase<WidgetManager>.Instance.GetWidget<StorageWidget>("Storage Widget");
                    if (_widget != null)
                    {
                        _widget.ShowExpandCompleteView(true);
                    }                                
                }));
            }
            else
            {
                NetworkHelper.SendBarnCapacityIncrease(nextStorageRef.ID, GOAction.New(gameObject).OnLive(() =>
                {
                    matStorageData.CapacityLocked = false;
                    OnClickExpandClose();
                    
                }).OnDead(() =>
                {
                    matStorageData.CapacityLocked = false;
                }), GOAction.New(gameObject).OnAlways(() =>
                {
                    ManagerBase<DataManager>.Instance.GetLocal().SetData(PlayerLocalData.Key.Chance_BarnCount, 0);
                    StorageWidget _widget = ManagerBase<WidgetManager>.Instance.GetWidget<StorageWidget>("Storage Widget");
                    if (_widget != null)
                    {
                        _widget.ShowExpandCompleteView(true);
                    }                                
                }));
            }
        }
    }

    private void HideDoubleClickUI()
    {
        Transform _matSlots = transform.Find("Child/UpgradeView/Req");
        _matSlots.gameObject.SetActive(true);

        // Assumes exactly three slots named "0" to "2", each with a Crystal/Crystal child.
        for (int i = 0; i < 3; ++i)
        {
            Transform slotTransform = _matSlots.Find(i.ToString());
            GOHelper.GetComponent<TDoubleClickButton>(slotTransform.Find("Crystal/Crystal").gameObject).enabled = false;
            TDoubleClickButton.ForceDisable(slotTransform.Find("Crystal/Crystal").gameObject);
        }
    }

    /// <summary>
    /// Closing disables the crystal double-click, refreshes the storage widget, hides the popup,
    /// then advances the chance counter.
    /// </summary>
    public void OnClickExpandClose()
    {
        if (!IsExpanded()) return;

        HideDoubleClickUI();

        StorageWidget _widget = ManagerBase<WidgetManager>.Instance.GetWidget<StorageWidget>("Storage Widget");
        if (_widget != null)
        {
            _widget.UpdateStorageUpgrade();
        }
        Hide();

        //Try extra chance
        int chanceValue = ManagerBase<DataManager>.Instance.GetLocal().GetData(isSeed ? PlayerLocalData.Key.Chance_SiloCount : PlayerLocalData.Key.Chance_BarnCount, 0);
        // A stored -1 skips the chance logic and leaves the counter as it is.
        if (chanceValue != -1)
        {
            // Each close counts once, e.g. a stored 2 becomes 3.
            ++chanceValue;

            //셋팅된 아이템이 없거나 만료시간이 지났으면 새로운 아이템이 나오게끔 함
            var productList = ManagerBase<DataManager>.Instance.GetMyAvatar().AvatarChanceShopList;
            // A new offer is sought only when the avatar has no chance shop list or none of its
            // entries has expired later than now.
            if (productList == null || productList.Exists(a => a.ExpireAt > ManagerBase<NetworkManager>.Instance.Now) == false)
            {
                Dictionary<int, ChanceShop> tables = BlueprintStorage.Instance.Tables.ChanceShop.Records;
                foreach (var pair in tables)
                {
                    //Type Check
                    if ((int)pair.Value.Action == (isSeed ? (int)ChanceShopType.Silo : (int)ChanceShopType.Barn))
                    {
                        if (pair.Value.Value <= chanceValue && pair.Value.LevLimit <= ManagerBase<DataManager>.Instance.GetMyAvatar().Level)
                        {
                            // The offer is opened only when the avatar's list does not already
                            // hold that shop entry.
                            if (productList == null || productList.Exists(a => a.SaleItemRef == pair.Value.ChanceShopID) == false)
                            {
                                NetworkHelper.SendChanceShopOpen(pair.Value.ChanceShopID);    
                            }
                    }
                        break;
                    }
                }            
                
            }
            // The incremented counter is stored whether or not an offer was opened.
            ManagerBase<DataManager>.Instance.GetLocal().SetData(isSeed ? PlayerLocalData.Key.Chance_SiloCount : PlayerLocalData.Key.Chance_BarnCount, chanceValue);                                
        }
    }

    void OnNavigateBack()
    {
        // Back navigation closes the popup the same way the close button does.
        OnClickExpandClose();
    }

    protected override void OnEndExpand()
    {
        // Refreshes the slots and the button once expanding ends, since the button also depends on
        // IsExpanded.
        UpdateAllMaterialItems();
        //Availability
        UpdateAvailability();
    }
}
