/*
 * Shows an upgrade preview for one specialty maker and sends the upgrade request. UpdateView looks
 * up the maker by specialtyMakerNo, reads the avatar's material storage and finds the next grade.
 * UpdateAllMaterialItems then fills the current-versus-next grade, time, point and reward labels
 * and up to three material slots, and UpdateAvailability decides whether the upgrade button is
 * enabled. A slot that is short of materials offers a crystal purchase for the missing amount. The
 * storage's CapacityLocked flag is also read outside this class, and it stays set while an upgrade
 * request is pending.
 */
using System.Collections.Generic;

using UnityEngine;

using QuavaRix;
using QuavaRix.Blueprint;

public class SpecialtyUpgradeWidget : PopupBaseType1
{
    /// <summary>
    /// Identifies the maker to look up; SpecialtyWidget.OnClickUpgrade assigns it in its
    /// state-change callback.
    /// </summary>
    public int specialtyMakerNo;

    private Specialty currentRef;
    private Specialty nextRef;
    /// <summary>
    /// True only when a next grade exists and every non-null material requirement is covered by the
    /// stored quantity; UpdateAvailability recomputes it.
    /// </summary>
    private bool upgradable;

    private SpecialtyMakerData specialtyData;
    private StorageStuffData matStorageData;

    protected override void Start()
    {
        base.Start();
        SetupViewTransform(transform.Find("Child"));
    }

    protected override void OnUpdateView()
    {
        UpdateView();
    }

    private void UpdateView()
    {
        upgradable = false;

        specialtyData = DataManager.Instance.GetSpecialtyMaker(specialtyMakerNo);
        matStorageData = DataManager.Instance.GetMyAvatar().StuffStorage;

        currentRef = specialtyData.SpecialtyMakerRef;
        // nextRef is null when the maker is at its top grade; UpdateAllMaterialItems then returns
        // early, and UpdateAvailability leaves the upgrade disabled.
        nextRef = BlueprintStorage.Instance.GetNextSpecialty(currentRef.GroupID, currentRef.Grade);

        UpdateAllMaterialItems();
        UpdateAvailability();
    }

    private void UpdateAllMaterialItems()
    {
        if (currentRef == null || nextRef == null)
            return;

        var upgradeView = transform.Find("Child/UpgradeView/Level");
        upgradeView.Find("Star1/Label").GetComponent<UILabel>().text = currentRef.Grade.ToString();
        upgradeView.Find("Star2/Label").GetComponent<UILabel>().text = nextRef.Grade.ToString();

        var timeView = transform.Find("Child/UpgradeView/Time");
        // ProcessTime is in minutes, so a value of 90 becomes a 1h30m TimeSpan before it is
        // formatted.
        System.TimeSpan currentTime = System.TimeSpan.FromMinutes(currentRef.ProcessTime);
        System.TimeSpan nextTime = System.TimeSpan.FromMinutes(nextRef.ProcessTime);
        timeView.Find("From").GetComponent<UILabel>().text = StringUtil.GetFullTimeSpanString(currentTime);
        timeView.Find("To").GetComponent<UILabel>().text = StringUtil.GetFullTimeSpanString(nextTime);

        var pointView = transform.Find("Child/UpgradeView/Point");
        pointView.Find("From").GetComponent<UILabel>().text = currentRef.FieldPoint.ToNumberString();
        pointView.Find("To").GetComponent<UILabel>().text = nextRef.FieldPoint.ToNumberString();

        var roseView = transform.Find("Child/UpgradeView/Rose");
        // The reward icon comes from the current grade's item; only the counts differ between From
        // and To.
        roseView.Find("Icon").GetComponent<UITexture>().mainTexture =
            ResourceHelper.GetTicketIconTextureById(currentRef.OwnerReward.ItemRef);
        roseView.Find("From").GetComponent<UILabel>().text = currentRef.OwnerReward.Count.ToNumberString();
        roseView.Find("To").GetComponent<UILabel>().text = nextRef.OwnerReward.Count.ToNumberString();

        var reqView = transform.Find("Child/UpgradeView/Req");
        reqView.gameObject.SetActive(true);
        // Slots named "0", "1" and "2" map to Material1 to Material3; UpdateMatrialItem hides a
        // slot whose material is null or has item ref 0.
        UpdateMatrialItem(reqView.Find("0"), nextRef.Material1);
        UpdateMatrialItem(reqView.Find("1"), nextRef.Material2);
        UpdateMatrialItem(reqView.Find("2"), nextRef.Material3);
        // Repositioning the grid closes the gaps left by hidden slots.
        reqView.GetComponent<UIGrid>().repositionNow = true;
    }

    // check all cost requirenments are satisfied
    private void UpdateAvailability()
    {
        // Each check below runs only while the upgrade is still possible, so one shortfall in any
        // material turns it off; for example, needing 5 while holding 3 gives false.
        upgradable = nextRef != null;

        if (upgradable && nextRef.Material1 != null && matStorageData.FindItemByRefID(nextRef.Material1.ItemRef) < nextRef.Material1.Count)
            upgradable = false;
        if (upgradable && nextRef.Material2 != null && matStorageData.FindItemByRefID(nextRef.Material2.ItemRef) < nextRef.Material2.Count)
            upgradable = false;
        if (upgradable && nextRef.Material3 != null && matStorageData.FindItemByRefID(nextRef.Material3.ItemRef) < nextRef.Material3.Count)
            upgradable = false;

        // The button also needs the storage not to be locked by a pending upgrade and the popup to
        // be fully expanded; OnEndExpand re-runs this so the expansion state is picked up.
        transform.Find("Child/UpgradeView/UpgradeBtn").GetComponent<TButtonEnabler>().enableButton =
            upgradable && !matStorageData.CapacityLocked && IsExpanded();
    }

    private void UpdateMatrialItem(Transform matSlot, MaterialItem mat)
    {
        if (mat == null || mat.ItemRef == 0)
        {
            matSlot.gameObject.SetActive(false);
            return;
        }
        matSlot.gameObject.SetActive(true);
        int hasQty = matStorageData.FindItemByRefID(mat.ItemRef);
        // Owning at least the required count marks the slot as satisfied; an exact match counts.
        bool bUsable = (hasQty >= mat.Count);

        Stuff itemRef = BlueprintStorage.Instance.Tables.Stuff[mat.ItemRef];
        matSlot.Find("Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetItemIconTextureByName(itemRef.Name);
        string qtystr = hasQty.ToString() + "/" + mat.Count.ToString();
        if (!bUsable)
            qtystr = "[FC321D]" + hasQty.ToString() + "[-]/" + mat.Count.ToString();
        matSlot.Find("Qtys").GetComponent<UILabel>().effectColor = new Color(77f / 255, 0f, 5f / 255, 1);
        matSlot.Find("Qtys").GetComponent<UILabel>().text = qtystr;

        // A satisfied slot shows the check mark; otherwise it shows the crystal button, priced for
        // the shortfall.
        if (bUsable)
        {
            matSlot.Find("Crystal/Check").gameObject.SetActive(true);
            matSlot.Find("Crystal/Crystal").gameObject.SetActive(false);
        }
        else
        {
            matSlot.Find("Crystal/Check").gameObject.SetActive(false);
            Transform crystalSlot = matSlot.Find("Crystal/Crystal");
            crystalSlot.gameObject.SetActive(true);
            crystalSlot.GetComponent<TButtonEnabler>().enableButton = true;
            GOHelper.GetComponent<TDoubleClickButton>(crystalSlot.gameObject).enabled = true;

            // Only the missing amount is priced: needing 5 and holding 3 charges for 2.
            int priceForCrystal = DataHelper.CalcCrystalOnItemPrice(
                itemRef.ID,
                mat.Count - hasQty
            );
            crystalSlot.Find("Qtys").GetComponent<UILabel>().text = priceForCrystal.ToString();
        }

    }

    public void OnClickCrystal(GameObject slot)
    {
        if (!IsExpanded())
            return;

        MaterialItem mat = null;
        // These names match the Req children "0" to "2" that UpdateAllMaterialItems fills.
        if (slot.name == "0")
        {
            mat = nextRef.Material1;
        }
        else if (slot.name == "1")
        {
            mat = nextRef.Material2;
        }
        else if (slot.name == "2")
        {
            mat = nextRef.Material3;
        }

        // calculate the quantity to buy
        var hasQty = (short)matStorageData.FindItemByRefID(mat.ItemRef);
        // Buys the shortfall, not the full requirement; holding 3 of 5 requests 2.
        var reqItem = new MaterialItem
        {
            ItemRef = mat.ItemRef,
            Count = (short)(mat.Count - hasQty)
        };
        // The cost is parsed back from the label that UpdateMatrialItem wrote, so the amount sent
        // equals the price shown.
        int cost = int.Parse(slot.transform.Find("Crystal/Crystal/Qtys").GetComponent<UILabel>().text);

        // The button stays disabled while the purchase is out; on success, UpdateMatrialItem
        // either hides it because enough is now held or enables it again.
        slot.transform.Find("Crystal/Crystal").GetComponent<TButtonEnabler>().enableButton = false;

        List<MaterialItem> reqItems = new List<MaterialItem>();
        reqItems.Add(reqItem);
        NetworkHelper.SendBarnMaterialItemBuy(reqItems, cost, GOAction.New(gameObject).OnLive(delegate
        {
            UpdateMatrialItem(slot.transform, mat);
            // Recomputed because this purchase may have covered the last missing material.
            UpdateAvailability();
        }), GOAction.New().OnAlways(delegate
        {
            // This second action, passed with the request, opens the diamond shop.
            UIManager.Instance.ShowDiamondShopWidget();
        }));
    }

    public void OnPressMaterialItem(GameObject item)
    {
        if (!IsExpanded())
            return;

        int itemRef = 0;
        if (item.name == "0")
        {
            itemRef = nextRef.Material1.ItemRef;
        }
        else if (item.name == "1")
        {
            itemRef = nextRef.Material2.ItemRef;
        }
        else if (item.name == "2")
        {
            itemRef = nextRef.Material3.ItemRef;
        }

        if (itemRef != 0)
        {
            // Any open tooltip is hidden first, so the new one is anchored to this slot.
            if (WidgetManager.Instance.IsWidgetActive("Tooltip Storage Item"))
                WidgetManager.Instance.HideWidget("Tooltip Storage Item");

            (WidgetManager.Instance.ShowWidget("Tooltip Storage Item") as TooltipStorageItem)
                .UpdateViewHideCount(itemRef, item.transform, StorageType.Stuff, true);
        }
    }

    public void OnReleaseMaterialItem(GameObject item)
    {
    }

    public void OnClickUpgradeConfirm()
    {
        if (!IsExpanded())
            return;

        if (upgradable && !matStorageData.CapacityLocked)
        {
            // upgrade specialty
            // lock widget controls until changed
            matStorageData.CapacityLocked = true;
            // With the lock set, UpdateAvailability disables the button at once, and the guard
            // above blocks a second confirm until a response arrives.
            UpdateAllMaterialItems();
            UpdateAvailability();

            NetworkHelper.SendSpecialtyMakerUpgrade(
                specialtyMakerNo,
                GOAction.New(gameObject).OnLive(delegate
                {
                    // On success the lock is released and the popup closes.
                    matStorageData.CapacityLocked = false;
                    OnClickExpandClose();
                }).OnDead(delegate
                {
                    // The OnDead branch also releases the shared storage lock, so the flag is
                    // cleared on that path too.
                    matStorageData.CapacityLocked = false;
                }),
                GOAction.New(gameObject).OnAlways(delegate {})
            );
        }
    }

    private void HideDoubleClickUI()
    {
        var reqView = transform.Find("Child/UpgradeView/Req");
        reqView.gameObject.SetActive(true);

        // Turns off the crystal double-click buttons of all three material slots before the popup
        // closes.
        for (int ii = 0; ii < 3; ii++)
        {
            Transform matSlot = reqView.Find(ii.ToString());
            GOHelper.GetComponent<TDoubleClickButton>(matSlot.Find("Crystal/Crystal").gameObject).enabled = false;
            TDoubleClickButton.ForceDisable(matSlot.Find("Crystal/Crystal").gameObject);
        }
    }

    public void OnClickExpandClose()
    {
        if (!IsExpanded())
            return;

        HideDoubleClickUI();

        // conpensate for another effective widget
        var storage = WidgetManager.Instance.GetWidget<StorageWidget>("Storage Widget");
        if (storage != null)
            storage.UpdateStorageUpgrade();

        UIManager.Instance.ChangeToBasicState();
    }

    void OnNavigateBack()
    {
        OnClickExpandClose();
    }

    protected override void OnEndExpand()
    {
        // UpdateAvailability checks IsExpanded, so both refreshes are run again once expansion has
        // finished.
        UpdateAllMaterialItems();
        UpdateAvailability();
    }
}
