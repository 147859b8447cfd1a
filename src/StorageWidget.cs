/*
 * Drives a popup that lists the player's seed, stuff and ticket holdings in a reusable grid, with
 * one tab per category, and doubles as a quantity picker for a package flow when isPackageMode is
 * set. Start picks the first tab and reads the per-package item cap. OnUpdateView lays out the tab
 * strip for the current mode and calls ActivateTab, which records the tab and rebuilds the grid
 * through UpdateItemView. UpdateItemView refreshes the usage labels from the avatar data, shows
 * the warehouse upgrade entry when a next grade exists, and adds one StorageCellData per held
 * entry. The expand-complete overlay runs a slide-and-scale tween and a timed coroutine, with
 * isEffectPlay blocking re-entry meanwhile.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using QuavaRix;
using QuavaRix.Blueprint;
using Core;

public class StorageWidget : PopupBaseType1
{
    /// <summary>
    /// Tab indices match the child names under tabs and packageTabs, because OnClickTab parses the
    /// clicked object's name into one of these values; the ticket tab uses 4, so the indices are
    /// not contiguous.
    /// </summary>
    const int TabIndexSeed = 0;
    const int TabIndexStuff = 1;
    const int TabIndexTicket = 4;

    /// <summary>
    /// Tab shown now; ActivateTab writes it, and OnEndShrink saves it to UIManager so the next open
    /// outside package mode restores it.
    /// </summary>
    int currentTabIndex = TabIndexSeed;
    public Transform tabs;
    public Transform packageTabs;
    public Transform expandView;
    public Transform expandComplete;

    public Transform hideTabView;
    public Transform packageSelectItem;

    public UIReuseGrid uiGrid;
    public UILabel seedStorageUsage;
    public UILabel stuffStorageUsage;
    public UILabel storageUsage;
    public UILabel seedPackageUsage;
    public UILabel stuffPackageUsage;
    private StorageStuffData seedStorage;
    private StorageStuffData stuffStorage;
    private TicketData ticketData;
    private UIReuseScrollView scrollView;

    /// <summary>
    /// Cell chosen in package mode; its UsedCount is the quantity handed to the package widget, and
    /// its StorageType picks the starting tab in Start.
    /// </summary>
    public StorageCellData packageSlotData;
    private bool isSellLock = false;
    public bool isPackageMode = false;
    /// <summary>
    /// When set outside package mode, the tab strip is hidden and a single Seed or Stuff header for
    /// the current tab is shown, with its own usage label and title.
    /// </summary>
    public bool hideTab = false;
    /// <summary>
    /// One-shot flag: OnUpdateView opens the upgrade view once and then clears it, so later
    /// refreshes don't reopen it.
    /// </summary>
    public bool startAsExpandView = false;
    /// <summary>
    /// Upper bound on UsedCount for one package, read from the blueprint constants in Start and
    /// used by UpdatePackageItem and the plus handler.
    /// </summary>
    private int packageItemMaxCount;
    private AnimationCurve heightCurve;
    private AnimationCurve scaleCurve;
    /// <summary>
    /// True while ExpandCompleteEffect runs; it blocks opening the upgrade view and dismissing the
    /// overlay early.
    /// </summary>
    private bool isEffectPlay = false;

    protected override void Start()
    {
        base.Start();

        // Package mode ignores the remembered tab: a stuff cell opens on the stuff tab, and
        // anything else, including no cell at all, opens on the seed tab.
        if (isPackageMode)
        {
            if (packageSlotData != null && packageSlotData.StorageType == StorageType.Stuff)
            {
                currentTabIndex = TabIndexStuff;
            }
            else
            {
                currentTabIndex = TabIndexSeed;
            }
        }
        else
        {
            currentTabIndex = ManagerBase<UIManager>.Instance.GetTabIndex(UITabs.Storage);
        }

        packageItemMaxCount = BlueprintStorage.Instance.GetConstantInt(ConstantType.PackageItemCountMax);

        SetupViewTransform(transform.Find("Child"));
    }

    protected override void OnUpdateView()
    {
        Debug.Log("currentTabIndex 0: "+ currentTabIndex);
        // Marks the current tab as on and rebuilds the grid before the mode-specific layout below
        // is applied.
        ActivateTab(currentTabIndex);
        UpdateTitle();

        if (isPackageMode)
        {
            // Package mode gives the item panel a fixed rectangle and swaps the normal tab strip
            // for the package tabs and the selected-item panel.
            viewTransform.Find("Panel").GetComponent<UIPanel>().SetRect(-160, -50, 700, 450);
            packageTabs.gameObject.SetActive(true);
            tabs.gameObject.SetActive(false);
            hideTabView.gameObject.SetActive(false);
            packageSelectItem.gameObject.SetActive(true);

            // With no chosen cell, the panel shows its description placeholder instead of the item
            // controls.
            if (packageSlotData != null)
            {
                UpdatePackageItem(packageSlotData);
            }
            else 
            {
                packageSelectItem.Find("Item").gameObject.SetActive(false);
                packageSelectItem.Find("Desc").gameObject.SetActive(true);
            }
        }
        else if (hideTab) 
        {
            packageTabs.gameObject.SetActive(false);
            tabs.gameObject.SetActive(false);
            hideTabView.gameObject.SetActive(true);
            // Only the header for the current tab is shown, so the ticket tab shows neither.
            hideTabView.Find("Seed").gameObject.SetActive(currentTabIndex == TabIndexSeed);
            hideTabView.Find("Stuff").gameObject.SetActive(currentTabIndex == TabIndexStuff);
        }
        else
        {
            packageTabs.gameObject.SetActive(false);
            hideTabView.gameObject.SetActive(false);
            tabs.gameObject.SetActive(true);
        }

        UpdateItemView();

        if (startAsExpandView == true)
        {
            ShowExpandUpgradeView();
            startAsExpandView = false;
        }
    }

    /// <summary>
    /// Sets the popup title. With hidden tabs it names the single storage, silo for seeds and barn
    /// for stuff, and leaves the title unchanged on any other tab; otherwise it uses the generic
    /// title.
    /// </summary>
    private void UpdateTitle()
    {
        // Title
        WidgetTitle widgetTitle = viewTransform.Find("Title/WidgetTitle").GetComponent<WidgetTitle>();

        if (hideTab)
        {
            if (currentTabIndex == TabIndexSeed)
            {
                widgetTitle.SetString(StringUtil.GetUIString("Title_Silo"));
            }
            else if (currentTabIndex == TabIndexStuff)
            {
                widgetTitle.SetString(StringUtil.GetUIString("Title_Barn"));
            }
        }
        else
        {
            widgetTitle.SetString(StringUtil.GetUIString("Title_Asset"));
        }
    }

    /// <summary>
    /// Persists the current tab when the popup finishes shrinking, in every mode.
    /// </summary>
    protected override void OnEndShrink()
    {
        // 창이 닫히는 시점으로 변경
        ManagerBase<UIManager>.Instance.SetTabIndex(UITabs.Storage, currentTabIndex);
    }

    /// <summary>
    /// Switches a tab's On/Off children to the off state; the tab is found by its name, which is
    /// its index as text, under whichever strip the mode uses.
    /// </summary>
    private void DeactivateTab(int tabIndex)
    {
        if (isPackageMode)
        {
            var tab = packageTabs.Find(tabIndex.ToString());
            tab.Find("On").gameObject.SetActive(false);
            tab.Find("Off").gameObject.SetActive(true);
        }
        else
        {
            var tab = tabs.Find(tabIndex.ToString());
            tab.Find("On").gameObject.SetActive(false);
            tab.Find("Off").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Turns the tab on, makes it current, rebuilds the grid and hides any expand-complete overlay.
    /// It does not turn the previous tab off, which is why ChangeTab calls DeactivateTab first.
    /// </summary>
    private void ActivateTab(int tabIndex)
    {
        if (isPackageMode)
        {
            var tab = packageTabs.Find(tabIndex.ToString());
            tab.Find("On").gameObject.SetActive(true);
            tab.Find("Off").gameObject.SetActive(false);
        }
        else
        {
            var tab = tabs.Find(tabIndex.ToString());
            tab.Find("On").gameObject.SetActive(true);
            tab.Find("Off").gameObject.SetActive(false);
        }

        currentTabIndex = tabIndex;
        UpdateItemView();
        ShowExpandCompleteView(false);
    }

    /// <summary>
    /// Caches the seed, stuff and ticket storages for the Refresh*Slots methods and writes "count /
    /// capacity" labels. For example, 50 of 50 seeds has reached capacity, so the count is wrapped
    /// in an NGUI colour tag closed by [-] and the capacity stays plain.
    /// </summary>
    private void UpdateStorageUsage()
    {
        MyAvatarData myAvatarData = ManagerBase<AvatarManager>.Instance.GetMyAvatar();
        seedStorage = myAvatarData.SeedStorage;
        stuffStorage = myAvatarData.StuffStorage;
        ticketData = myAvatarData.Ticket;

        var strSeedAmount = string.Format("{0} / {1}", seedStorage.TotalCount, seedStorage.Capacity);
        if (seedStorage.TotalCount >= seedStorage.Capacity)
        {
            // The inner Format builds the template, and its doubled braces survive as {0} and {1}
            // for the outer Format to fill.
            strSeedAmount = string.Format(string.Format("[{0}]{{0}}[-] / {{1}}", "FC321D"),
                                seedStorage.TotalCount, seedStorage.Capacity);
        }
        seedStorageUsage.effectColor = new Color(77f / 255f, 0.0f, 5f / 255f, 1f);
        seedStorageUsage.text = strSeedAmount;

        var strStuffAmount = string.Format("{0} / {1}", stuffStorage.TotalCount, stuffStorage.Capacity);
        if (stuffStorage.TotalCount >= stuffStorage.Capacity)
        {
            strStuffAmount = string.Format(string.Format("[{0}]{{0}}[-] / {{1}}", "FC321D"),
                                stuffStorage.TotalCount, stuffStorage.Capacity);
        }
        stuffStorageUsage.effectColor = new Color(77f / 255f, 0.0f, 5f / 255f, 1f);
        stuffStorageUsage.text = strStuffAmount;

        // The package-mode and single-storage labels copy the text and colour just set instead of
        // formatting them again.
        if(isPackageMode)
        {
            seedPackageUsage.text = seedStorageUsage.text;
            seedPackageUsage.color = seedStorageUsage.color;
            stuffPackageUsage.text = stuffStorageUsage.text;
            stuffPackageUsage.color = stuffStorageUsage.color;
        }

        if (hideTab)
        {
            if (currentTabIndex == TabIndexSeed)
            {
                storageUsage.text = seedStorageUsage.text;
                storageUsage.color = seedStorageUsage.color;
            } 
            else if (currentTabIndex == TabIndexStuff)
            {
                storageUsage.text = stuffStorageUsage.text;
                storageUsage.color = stuffStorageUsage.color;
            }
        }
    }

    /// <summary>
    /// Rebuilds the visible list: it refreshes usage, hides any tooltip, decides whether the
    /// upgrade entry shows, then clears the grid and refills it for the current tab.
    /// </summary>
    private void UpdateItemView()
    {
        UpdateStorageUsage();

        HideTooltip();

        if (isPackageMode)
        {
            transform.Find("Child/Expand").gameObject.SetActive(false);
        }
        else if (currentTabIndex == TabIndexSeed)
        {
            int warehouseRef = ManagerBase<DataManager>.Instance.GetMyAvatar().SeedStorage.WareHouseRef;

            WareHouse warehouse = null;

            // A zero WareHouseRef skips the table lookup and leaves warehouse null, so the Expand
            // entry stays hidden; it is also hidden when GetNextWarehouse returns null for the
            // current grade.
            if (warehouseRef != 0)
            {
                var grade = BlueprintStorage.Instance.Tables.WareHouse[warehouseRef].Grade;
                warehouse = BlueprintStorage.Instance.GetNextWarehouse(true, grade);
            }

            if (warehouse != null)
            {
                transform.Find("Child/Expand/Icon/Silo").gameObject.SetActive(true);
                transform.Find("Child/Expand/Icon/Barn").gameObject.SetActive(false);
                var avatarData = ManagerBase<DataManager>.Instance.GetMyAvatar();

                // The New badge shows only when stuff storage holds all three materials in their
                // required counts; the seed-side upgrade also checks stuff storage.
                bool isEnableUpgradeWarehouse = (warehouse != null &&
                                                avatarData.StuffStorage.HasItem(warehouse.Material1.ItemRef, warehouse.Material1.Count) &&
                                                avatarData.StuffStorage.HasItem(warehouse.Material2.ItemRef, warehouse.Material2.Count) &&
                                                avatarData.StuffStorage.HasItem(warehouse.Material3.ItemRef, warehouse.Material3.Count));

                transform.Find("Child/Expand/New").gameObject.SetActive(isEnableUpgradeWarehouse);
            }

            transform.Find("Child/Expand").gameObject.SetActive(warehouse != null);
        }
        else if (currentTabIndex == TabIndexStuff)
        {
            int warehouseRef = ManagerBase<DataManager>.Instance.GetMyAvatar().StuffStorage.WareHouseRef;

            WareHouse warehouse = null;

            if (warehouseRef != 0)
            {
                var grade = BlueprintStorage.Instance.Tables.WareHouse[warehouseRef].Grade;
                warehouse = BlueprintStorage.Instance.GetNextWarehouse(false, grade);
            }

            if (warehouse != null)
            {
                transform.Find("Child/Expand/Icon/Silo").gameObject.SetActive(false);
                transform.Find("Child/Expand/Icon/Barn").gameObject.SetActive(true);
                var avatarData = ManagerBase<DataManager>.Instance.GetMyAvatar();
                bool isEnableUpgradeWarehouse = (warehouse != null &&
                                                avatarData.StuffStorage.HasItem(warehouse.Material1.ItemRef, warehouse.Material1.Count) &&
                                                avatarData.StuffStorage.HasItem(warehouse.Material2.ItemRef, warehouse.Material2.Count) &&
                                                avatarData.StuffStorage.HasItem(warehouse.Material3.ItemRef, warehouse.Material3.Count));

                transform.Find("Child/Expand/New").gameObject.SetActive(isEnableUpgradeWarehouse);
            }

            transform.Find("Child/Expand").gameObject.SetActive(warehouse != null);
        }
        else
        {
            transform.Find("Child/Expand").gameObject.SetActive(false);
        }

        // The grid is reset and cleared before refilling; an index other than the three tabs adds
        // nothing, so the grid stays empty.
        uiGrid.ResetPosition();
        uiGrid.ClearItem(false);

        switch (currentTabIndex)
        {
            case TabIndexSeed:
                RefreshSeedSlots();
                break;

            case TabIndexStuff:
                RefreshStuffSlots();
                break;

            case TabIndexTicket:
                RefreshTicketsSlots();
                break;
        }

        // disable spring
        uiGrid.transform.parent.GetComponent<UIReuseScrollView>().DisableSpring();

        uiGrid.UpdateAll();
    }

    /// <summary>
    /// Shows the empty-silo message when there are no seeds, then adds one cell per entry in
    /// enumeration order. It reads seedStorage, so UpdateStorageUsage must run first.
    /// </summary>
    private void RefreshSeedSlots()
    {
        transform.Find("Child/Title/Help").GetComponent<TFaqLink>().faqGroupID = 19;

        var emptySigh = uiGrid.transform.parent.Find("Empty");
        if (seedStorage.Items.Count == 0)
        {
            emptySigh.gameObject.SetActive(true);
            emptySigh.GetComponent<UILabel>().text = StringUtil.GetUIString("Storage_EmptySilo");
        }
        else
        {
            emptySigh.gameObject.SetActive(false);
        }

        var index = 0;
        foreach (var item in seedStorage.Items)
        {
            // Seed cells are tagged StorageType.Crop and carry the package-mode flag.
            uiGrid.AddItem(new StorageCellData(index, item.Key, 0, item.Value.StuffRef.Name, 0, item.Value.Count, StorageType.Crop, isPackageMode), false);
            index++;
        }
    }

    /// <summary>
    /// Same flow as the seed list, over stuffStorage, with the empty-barn message and
    /// StorageType.Stuff cells.
    /// </summary>
    private void RefreshStuffSlots()
    {
        transform.Find("Child/Title/Help").GetComponent<TFaqLink>().faqGroupID = 19;
        var emptySigh = uiGrid.transform.parent.Find("Empty");
        if (stuffStorage.Items.Count == 0)
        {
            emptySigh.gameObject.SetActive(true);
            emptySigh.GetComponent<UILabel>().text = StringUtil.GetUIString("Storage_EmptyBarn");
        }
        else
        {
            emptySigh.gameObject.SetActive(false);
        }

        var index = 0;
        foreach (var item in stuffStorage.Items)
        {
            uiGrid.AddItem(new StorageCellData(index, item.Key, 0, item.Value.StuffRef.Name, 0, item.Value.Count, StorageType.Stuff, isPackageMode), false);
            index++;
        }
    }

    private void RefreshTicketsSlots()
    {
        transform.Find("Child/Title/Help").GetComponent<TFaqLink>().faqGroupID = 19;
        var emptySigh = uiGrid.transform.parent.Find("Empty");
        if (ticketData.Items.Count == 0)
        {
            emptySigh.gameObject.SetActive(true);
            emptySigh.GetComponent<UILabel>().text = StringUtil.GetUIString("Storage_EmptyTicket");
        }
        else
        {
            emptySigh.gameObject.SetActive(false);
        }

        var index = 0;
        foreach (var item in ticketData.Items)
        {
            // Ticket cells pass false for the package-mode flag whatever the mode.
            uiGrid.AddItem(new StorageCellData(index, item.Key, 0, item.Value.TicketRef.Name, 0, item.Value.Count, StorageType.Ticket, false), false);
            index++;
        }
    }

    /// <summary>
    /// Shows the chosen cell in the selection panel and sets its starting quantity. A UsedCount of
    /// 0 or less becomes TotalCount capped at packageItemMaxCount: with a cap of 10, 25 owned gives
    /// 10 and 4 owned gives 4. A positive UsedCount is kept.
    /// </summary>
    public void UpdatePackageItem(StorageCellData data)
    {
        packageSlotData = data;

        packageSelectItem.Find("Desc").gameObject.SetActive(false);
        packageSelectItem.Find("Item").gameObject.SetActive(true);

        UILabel lblUsedCount = packageSelectItem.Find("Item/ItemBG/Count").GetComponent<UILabel>();
        UIButton btnPlus = packageSelectItem.Find("Item/ItemBG/Button-Plus").GetComponent<UIButton>();
        UIButton btnMinus = packageSelectItem.Find("Item/ItemBG/Button-Minus").GetComponent<UIButton>();
        UILabel lblName = packageSelectItem.Find("Item/ItemBG/Label").GetComponent<UILabel>();

        UITexture itemIcon = packageSelectItem.Find("Item/ItemBG/Icon").GetComponent<UITexture>();

        var stuffRef = BlueprintStorage.Instance.Tables.Stuff[data.RefID];
        // If the stuff record is missing, the name, count and icon keep their old values, although
        // the panel has already switched to its item view.
        if (stuffRef == null) 
        {
            return;
        }
        lblName.text = stuffRef.L10N().ExtName;

        if (data.UsedCount <= 0)
        {
            if(data.TotalCount > packageItemMaxCount)
            {
                lblUsedCount.text = packageItemMaxCount.ToNumberString();
                packageSlotData.UsedCount = packageItemMaxCount;
            }
            else
            {
                lblUsedCount.text = data.TotalCount.ToNumberString();
                packageSlotData.UsedCount = data.TotalCount;
            }
        }
        else 
        {
            lblUsedCount.text = data.UsedCount.ToNumberString();
        }

        // Plus is disabled and minus enabled whatever the count; Select needs a positive count, so
        // 0 owned leaves it disabled.
        btnPlus.isEnabled = false;
        btnMinus.isEnabled = true;
        packageSelectItem.Find("Item/Button-Select").GetComponent<UIButton>().isEnabled = packageSlotData.UsedCount > 0;

        itemIcon.mainTexture = ResourceHelper.GetItemIconTextureByName(data.TextureName);
    }

    /// <summary>
    /// Raises UsedCount by one while it is below both the owned total and the cap, then disables
    /// plus once either limit is reached. For example, with a total of 3, a cap of 10 and 2 used,
    /// the count goes to 3 and plus turns off.
    /// </summary>
    public void OnClickPlusPackageItem()
    {
        if (packageSlotData == null)
        {
            return;
        }

        UILabel lblUsedCount = packageSelectItem.Find("Item/ItemBG/Count").GetComponent<UILabel>();
        UIButton btnPlus = packageSelectItem.Find("Item/ItemBG/Button-Plus").GetComponent<UIButton>();
        UIButton btnMinus = packageSelectItem.Find("Item/ItemBG/Button-Minus").GetComponent<UIButton>();
        UIButton btnSelect = packageSelectItem.Find("Item/Button-Select").GetComponent<UIButton>();

        if (packageSlotData.TotalCount > packageSlotData.UsedCount && packageItemMaxCount > packageSlotData.UsedCount)
        {
            packageSlotData.UsedCount++;
            lblUsedCount.text = packageSlotData.UsedCount.ToNumberString();
            btnMinus.isEnabled = true;
        }

        if (packageSlotData.TotalCount == packageSlotData.UsedCount || packageItemMaxCount == packageSlotData.UsedCount)
        {
            btnPlus.isEnabled = false;
        }

        if (packageSlotData.UsedCount > 0)
        {
            btnSelect.isEnabled = true;
        }
    }

    /// <summary>
    /// Lowers UsedCount by one, down to zero. Any decrement re-enables plus, and at zero both
    /// Select and minus are disabled.
    /// </summary>
    public void OnClickMinusPackageItem()
    {
        if (packageSlotData == null)
        {
            return;
        }

        UILabel lblUsedCount = packageSelectItem.Find("Item/ItemBG/Count").GetComponent<UILabel>();
        UIButton btnPlus = packageSelectItem.Find("Item/ItemBG/Button-Plus").GetComponent<UIButton>();
        UIButton btnMinus = packageSelectItem.Find("Item/ItemBG/Button-Minus").GetComponent<UIButton>();
        UIButton btnSelect = packageSelectItem.Find("Item/Button-Select").GetComponent<UIButton>();

        if (packageSlotData.UsedCount > 0)
        {
            packageSlotData.UsedCount--;
            lblUsedCount.text = packageSlotData.UsedCount.ToNumberString();
            btnPlus.isEnabled = true;
        }

        if (packageSlotData.UsedCount == 0)
        {
            btnSelect.isEnabled = false;
            btnMinus.isEnabled = false;
        }
    }

    /// <summary>
    /// When DataHelper.IsEmptyCropAfterSupply returns true for this id and count, a crop-seed
    /// confirmation runs first and SendPackage is called from its OnAlways callback; otherwise the
    /// package is sent at once.
    /// </summary>
    public void OnClickSendPackage()
    {
        ShowExpandCompleteView(false);

        if (DataHelper.IsEmptyCropAfterSupply(packageSlotData.RefID, packageSlotData.UsedCount))
        {
            ManagerBase<WidgetManager>.Instance.CropSeedConfirm(null, new List<int>() {packageSlotData.RefID}, GOAction.New()
            .OnAlways(() =>
            {
                SendPackage();
            }), null);
        }
        else
        {
            SendPackage();
        }
    }

    /// <summary>
    /// Hands the chosen cell and its UsedCount to the package widget if it exists, then hides this
    /// popup.
    /// </summary>
    private void SendPackage() 
    {
        PackageWidget packageWidget = ManagerBase<WidgetManager>.Instance.GetWidget<PackageWidget>("Package Widget");

        if(packageWidget != null)
        {
            packageWidget.EnableView(packageSlotData);
        }
        
        ManagerBase<WidgetManager>.Instance.HideWidget("Storage Widget");
    }

    public void UpdateStorageUpgrade()
    {
        UpdateItemView();
    }

    /// <summary>
    /// In package mode, closing passes null to the package widget, so it receives no selection, and
    /// hides only this popup; otherwise the whole UI returns to its basic state.
    /// </summary>
    public void OnClickClose()
    {
        ShowExpandCompleteView(false);

        if (isPackageMode) 
        {
            PackageWidget packageWidget = ManagerBase<WidgetManager>.Instance.GetWidget<PackageWidget>("Package Widget");

            if (packageWidget != null)
            {
                packageWidget.EnableView(null);
            }

            ManagerBase<WidgetManager>.Instance.HideWidget("Storage Widget");
        }
        else 
        {
            ManagerBase<UIManager>.Instance.ChangeToBasicState();
        }
    }

    void OnNavigateBack()
    {
        OnClickClose();
    }

    public void OnClickTab(GameObject tab)
    {
        // The clicked tab's GameObject name must be its integer index, because int.Parse throws on
        // any other name.
        int tabIndex = int.Parse(tab.name);
        ChangeTab(tabIndex);
    }

    public void ChangeTab(int index) 
    {
        // Reselecting the current tab returns early, so the grid is not rebuilt.
        if (currentTabIndex == index)
        {
            return;
        }

        DeactivateTab(currentTabIndex);
        ActivateTab(index);
    }

    public void ShowTooltip(Transform slot, int refId, StorageType type)
    {
        // An open storage-item tooltip is hidden before a new one is shown at the given slot.
        if (ManagerBase<WidgetManager>.Instance.IsWidgetActive("Tooltip Storage Item"))
        {
            ManagerBase<WidgetManager>.Instance.HideWidget("Tooltip Storage Item");
        }

        TooltipStorageItem widget = ManagerBase<WidgetManager>.Instance.ShowWidget("Tooltip Storage Item") as TooltipStorageItem;

        widget.UpdateViewHideCount(refId, slot.transform, type, true);
    }

    public void HideTooltip()
    {
        ManagerBase<WidgetManager>.Instance.HideWidget("Tooltip Storage Item");
    }

    /// <summary>
    /// Opens the upgrade panel for the silo on the seed tab or the barn on the stuff tab; other
    /// tabs open nothing.
    /// </summary>
    private void ShowExpandUpgradeView()
    {
        if (currentTabIndex == TabIndexSeed)
        {
            expandView.GetComponent<StorageUpgradeWidget>().isSeed = true;
            expandView.GetComponent<StorageUpgradeWidget>().Show();
        }
        else if (currentTabIndex == TabIndexStuff)
        {
            expandView.GetComponent<StorageUpgradeWidget>().isSeed = false;
            expandView.GetComponent<StorageUpgradeWidget>().Show();
        }
    }

    public void OnClickExpandUpgradeView(GameObject sender)
    {
        // Ignored while the upgrade panel is already expanded or the completion effect is playing.
        if (expandView.GetComponent<StorageUpgradeWidget>().IsExpanded()) 
        {
            return;
        }

        if (isEffectPlay)
        {
            return;
        }

        HideTooltip();
        ShowExpandUpgradeView();
    }

    private void ShowDiamondShop()
    {
        ManagerBase<UIManager>.Instance.ShowDiamondShopWidget();
    }

    #region expand complete
	/// <summary>
	/// Shows or hides the upgrade-complete overlay. Hiding removes the backscreen and turns off the
	/// frame and text for the next run. Showing picks the art for the current tab, adds a
	/// backscreen whose callback hides the overlay, slides the child down while scaling it to one
	/// over 0.95 s, and starts the timed effect.
	/// </summary>
	public void ShowExpandCompleteView(bool show)
	{
		Transform child = expandComplete.Find("Child");

		expandComplete.gameObject.SetActive(show);

        if (!show)
        {
            ManagerBase<WidgetManager>.Instance.HideBackscreen();

            child.Find("BackFrame").gameObject.SetActive(false);
            child.Find("Text").gameObject.SetActive(false);
        }
        else 
        {
            child.Find("Texture").gameObject.SetActive(currentTabIndex == TabIndexStuff);
            child.Find("Texture2").gameObject.SetActive(currentTabIndex == TabIndexSeed);

            ManagerBase<WidgetManager>.Instance.ShowBackscreen(expandComplete.GetComponent<UIPanel>(), GOAction.New(this.gameObject)
				.OnLive(() =>
				{
					ShowExpandCompleteView(false);
				}));

            heightCurve = (Resources.Load("AnimCurves/PopupExpandSlideV", typeof(TAnimationCurve)) as TAnimationCurve).curve;
            scaleCurve = (Resources.Load("AnimCurves/PopupExpandScale", typeof(TAnimationCurve)) as TAnimationCurve).curve;

            float heightRangeExpand = ManagerBase<WidgetManager>.Instance.GetHeight();

            // The starting y is height × (curve(0) + 1); the tween then drives v from 1 to 0, so
            // the child settles at y = 0.
            child.localPosition = new Vector3(0f, heightRangeExpand * (heightCurve.Evaluate(0f) + 1f), 0f);

            float _scale = scaleCurve.Evaluate(0f);
            Vector3 _scaleV = new Vector3(_scale, _scale, _scale);
            child.localScale = _scaleV;

			LeanTween.value(child.gameObject, (float v) =>
			{
				child.localPosition = new Vector3(0f, v * heightRangeExpand, 0f);
			}, 1f, 0f, 0.95f).setEase(heightCurve);
			LeanTween.scale(child.gameObject, Vector3.one, 0.95f).setEase(scaleCurve);
            StartCoroutine(ExpandCompleteEffect());
        }
	}

    /// <summary>
    /// Shows the capacity figures after 1 s and hides the overlay 2 s later; isEffectPlay stays
    /// true for the whole 3 s.
    /// </summary>
    IEnumerator ExpandCompleteEffect()
    {
        isEffectPlay = true;
        yield return new WaitForSeconds(1f);
        ShowExpandComplteInfo();
        yield return new WaitForSeconds(2f);
        ShowExpandCompleteView(false);
        isEffectPlay = false;
    }

    /// <summary>
    /// Looks up the capacity of the current grade and of the grade below it among warehouse records
    /// of the same type as the player's. At grade 3, before is grade 2's capacity and after is
    /// grade 3's; a missing grade leaves 0. Any tab other than seed reads the stuff storage.
    /// </summary>
    void ShowExpandComplteInfo()
    {
        short before = 0;
        short after = 0;
        int warehouseRef = 0;
        if (currentTabIndex == StorageWidget.TabIndexSeed)
        {
            warehouseRef = ManagerBase<DataManager>.Instance.GetMyAvatar().SeedStorage.WareHouseRef;
        }
        else 
        {
            warehouseRef = ManagerBase<DataManager>.Instance.GetMyAvatar().StuffStorage.WareHouseRef;
        }

        var warehouseRecord = BlueprintStorage.Instance.Tables.WareHouse[warehouseRef];
        var grade = warehouseRecord.Grade;

        foreach (KeyValuePair<int, WareHouse> kvp in BlueprintStorage.Instance.Tables.WareHouse.Records)
        {
            if (warehouseRecord.Type != kvp.Value.Type)
            {
                continue;
            }

            if (kvp.Value.Grade == (grade - 1))
            {
                before = kvp.Value.Capacity;
            }

            if (kvp.Value.Grade == grade)
            {
                after = kvp.Value.Capacity;
            }
        }

        Transform child = expandComplete.Find("Child");
        child.Find("BackFrame").gameObject.SetActive(true);
        child.Find("Text").gameObject.SetActive(true);
        child.Find("Text/Before").GetComponent<UILabel>().text = before.ToString();
        child.Find("Text/After").GetComponent<UILabel>().text = after.ToString();
    }

    public void OnClickExpandComplete()
    {
        // The overlay can be dismissed by a tap only after the effect has finished.
        if (isEffectPlay)
        {
            return;
        }

        ShowExpandCompleteView(false);
        isEffectPlay = false;
    }
    #endregion
}
