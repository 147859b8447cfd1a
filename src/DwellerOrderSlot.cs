/*
 * Renders one dweller in a reusable scroll list and drives that dweller's order state. UpdateData
 * fills in the face and name, then shows the owned view when DwellerData is present and the locked
 * view when it is not. The owned view searches the town's DwellerOrders by the dweller's GroupID.
 * With no order it shows Order, with a past RewardAt it shows Reward, and with a pending one it
 * shows Skip and Timer and sets needCoroutine. The next Update turns that flag into a per-second
 * countdown. The click handlers either open the supply or detail widget with this slot's data, or
 * send a time-skip request that the main order widget's isRequestLock flag guards.
 */
using QuavaRix;
using UnityEngine;
using System.Collections;

public class DwellerOrderSlot : UIReuseScrollViewCell
{
    const string normalBar = "Bar_Inbg3";
    const string grayBar = "Bar_Inbg5";
    const string redBar = "Bar_Inbg6";    

    DwellerData dwellerData;
    QuavaRix.Blueprint.Dweller dwellerRef;
    /// <summary>
    /// The countdown is started from Update rather than from UpdateData. Update only runs while the
    /// object is active, and StartCoroutine needs an active object.
    /// </summary>
    bool needCoroutine = false;

    public override void UpdateData(IReuseCellData cellData)
    {
        DwellerCellData pCellData = cellData as DwellerCellData;
        dwellerData = pCellData.DwellerData;
        dwellerRef = pCellData.DwellerRef;

        SetNpcRef(dwellerRef);

        if (dwellerData != null)
        {
            UpdateOwnedView();
        }
        else
        {
            UpdateLockedView();
        }
    }

    void OnDisable()
    {
        // Ends the countdown when the cell is disabled. It restarts only after UpdateOwnedView
        // sets needCoroutine again.
        StopAllCoroutines();
    }

    void Update()
    {
        if(needCoroutine)
        {        
            SetTimer();
            needCoroutine = false;
        }
    }

    void SetNpcRef(QuavaRix.Blueprint.Dweller dwellerRef)
    {
        // The Npc table is indexed by the Dweller record's ID, so every dweller shown needs a
        // matching Npc row.
        var NpcRef = BlueprintStorage.Instance.Tables.Npc[dwellerRef.ID];

        UITexture texture = transform.Find("Face").GetComponent<UITexture>();
        // The icon name is the Npc name, an underscore and the grade enum's name, so name Foo with
        // grade S loads "Foo_S".
        texture.mainTexture = ResourceHelper.GetDwellerIconTexture(NpcRef.Name+"_"+dwellerRef.Grade.ToString());
        texture.uvRect = new Rect(0.157f,0.123f,0.6835f,0.7519f);        
        transform.Find("Name").GetComponent<UILabel>().text = NpcRef.L10N().ExtName;

        // The GameObject is renamed to the Npc ID.
        this.gameObject.name = NpcRef.ID.ToString();
    }

    void UpdateOwnedView()
    {
        transform.Find("Owned").gameObject.SetActive(true);
        transform.Find("Locked").gameObject.SetActive(false);
        transform.Find("Face/Off").gameObject.SetActive(false);
        transform.Find("Face").GetComponent<UITexture>().material = Resources.Load<Material>("Materials/DwellerListOn");
        // Exactly one of the S, A and B badges is active, chosen by the grade of the owned
        // DwellerData's own reference.
        transform.Find("Owned/S").gameObject.SetActive(dwellerData.DwellerRef.Grade == QuavaRix.Blueprint.DwellerGradeType.S);
        transform.Find("Owned/A").gameObject.SetActive(dwellerData.DwellerRef.Grade == QuavaRix.Blueprint.DwellerGradeType.A);
        transform.Find("Owned/B").gameObject.SetActive(dwellerData.DwellerRef.Grade == QuavaRix.Blueprint.DwellerGradeType.B);

        // Find returns null when the town has no order for this group. That null case is the one
        // that shows the Order button.
        var dwellerOrderData = ManagerBase<DataManager>.Instance.GetTown().DwellerOrders.Find(obj => obj.DwellerGroupRef == dwellerData.DwellerRef.GroupID);
        transform.Find("Order").gameObject.SetActive(dwellerOrderData == null);
        // When RewardAt equals Now the slot shows Reward and no timer, because Skip and Timer
        // require RewardAt to be strictly later.
        transform.Find("Reward").gameObject.SetActive(dwellerOrderData != null && dwellerOrderData.RewardAt <= ManagerBase<NetworkManager>.Instance.Now);
        transform.Find("Skip").gameObject.SetActive(dwellerOrderData != null && dwellerOrderData.RewardAt > ManagerBase<NetworkManager>.Instance.Now);
        transform.Find("Timer").gameObject.SetActive(dwellerOrderData != null && dwellerOrderData.RewardAt > ManagerBase<NetworkManager>.Instance.Now);
        if(dwellerOrderData != null && dwellerOrderData.RewardAt > ManagerBase<NetworkManager>.Instance.Now)
        {
            needCoroutine = true;
        }
    }

    void UpdateLockedView()
    {
        // A reused cell may have been counting down for an owned dweller, so the coroutine and the
        // pending flag are both cleared here.
        StopAllCoroutines();
        needCoroutine = false;
        transform.Find("Locked").gameObject.SetActive(true);
        transform.Find("Owned").gameObject.SetActive(false);
        transform.Find("Face/Off").gameObject.SetActive(false);
        transform.Find("Face").GetComponent<UITexture>().material = Resources.Load<Material>("Materials/DwellerListOff");
        transform.Find("Order").gameObject.SetActive(false);
        transform.Find("Skip").gameObject.SetActive(false);
        transform.Find("Reward").gameObject.SetActive(false);
        transform.Find("Timer").gameObject.SetActive(false);
    }

    public void OnClickSlot()
    {
        
    }

    void SetTimer()
    {
        StopAllCoroutines();
        StartCoroutine(UpdateRewardTime());        
    }
    
    IEnumerator UpdateRewardTime()
    {
        // The order is looked up once when the countdown starts. If it is gone, the coroutine ends
        // without touching the label.
        var data = ManagerBase<DataManager>.Instance.GetTown().DwellerOrders.Find(obj => obj.DwellerGroupRef == dwellerData.DwellerRef.GroupID);
        if (data == null) yield break;
        UILabel timeLabel = transform.Find("Timer/Label").GetComponent<UILabel>();
        while (true)
        {
            var spanTime = (data.RewardAt - ManagerBase<NetworkManager>.Instance.Now);
            // When time runs out, UpdateOwnedView switches the slot to Reward. It does not set
            // needCoroutine again because RewardAt is no longer after Now.
            if (spanTime <= System.TimeSpan.Zero)
            {
                UpdateOwnedView();
                yield break;
            }
            timeLabel.text = StringUtil.GetShortTimeSpanString(spanTime);
            // The skip price is recomputed every second from RewardAt, so the Skip label follows
            // the remaining time.
            var skipCrystalCount = DataHelper.CalcCrystalOnSkipDwellerOrderTime(data.RewardAt);
            transform.Find("Skip/Qty").GetComponent<UILabel>().text = skipCrystalCount.ToNumberString();

            yield return new WaitForSeconds(1);
        }
    }

    public void OnClickOrder()
    {
        // Ignores the click while the supply widget is already open, so it is never shown twice.
        if(ManagerBase<WidgetManager>.Instance.IsWidgetActive("Dweller Order Supply Widget"))
        {
            return;
        }

        // The widget's fields are assigned after ShowWidget returns.
        var DwellerOrderSupplyWidget = (ManagerBase<WidgetManager>.Instance.ShowWidget("Dweller Order Supply Widget") as DwellerOrderSupplyWidget);
        DwellerOrderSupplyWidget.dwellerRefId = dwellerRef.ID;
        DwellerOrderSupplyWidget.dwellerData = dwellerData;
        DwellerOrderSupplyWidget.viewMode = DwellerOrderWidgetMode.ORDERMODE;
    }

    public void OnClickRewrad()
    {
        var mainWidget = ManagerBase<WidgetManager>.Instance.GetWidget<DwellerOrderWidget>("Dweller Order Widget");
        // Reward and skip clicks are dropped while the main widget has a request in flight or
        // cannot be found.
        if (null == mainWidget || mainWidget.isRequestLock) return;

        if(ManagerBase<WidgetManager>.Instance.IsWidgetActive("Dweller Order Supply Widget"))
        {
            return;
        }

        var DwellerOrderSupplyWidget = (ManagerBase<WidgetManager>.Instance.ShowWidget("Dweller Order Supply Widget") as DwellerOrderSupplyWidget);
        DwellerOrderSupplyWidget.dwellerRefId = dwellerRef.ID;
        DwellerOrderSupplyWidget.dwellerData = dwellerData;
        DwellerOrderSupplyWidget.viewMode = DwellerOrderWidgetMode.REWARDMODE;
    }

    public void OnClickSkipTime()
    {
        var mainWidget = ManagerBase<WidgetManager>.Instance.GetWidget<DwellerOrderWidget>("Dweller Order Widget");
        if (null == mainWidget || mainWidget.isRequestLock) return;

        var dwellerOrderData = ManagerBase<DataManager>.Instance.GetTown().DwellerOrders.Find(obj => obj.DwellerGroupRef == dwellerData.DwellerRef.GroupID);
        if (dwellerOrderData == null)
        {
            return;
        }

        var skipCrystalCount = DataHelper.CalcCrystalOnSkipDwellerOrderTime(dwellerOrderData.RewardAt);
        // If the player cannot afford the skip, the diamond shop opens and no request is sent.
        if (skipCrystalCount > ManagerBase<DataManager>.Instance.GetMyAvatar().Money.Crystal)
        {            
            ManagerBase<WidgetManager>.Instance.ShowWidget("Diamond Shop Widget");                              
            return;
        }

        // The slot switches to Reward before the server replies. The countdown is stopped first so
        // it cannot overwrite the Timer and Skip state.
        StopAllCoroutines();
        transform.Find("Reward").gameObject.SetActive(true);
        transform.Find("Skip").gameObject.SetActive(false);
        transform.Find("Timer").gameObject.SetActive(false);
        // When the reply arrives, the main widget rebuilds its order view.
        NetworkHelper.SendDwellerOrderTimeSkip(dwellerData.DwellerRef.GroupID, skipCrystalCount, GOAction.New(mainWidget.gameObject).OnLive(() =>
        {
            mainWidget.ResetDwellerOrderView();
        }));

        // The lock is set once the request has been sent, and every handler that checks
        // isRequestLock then ignores clicks.
        mainWidget.isRequestLock = true;
    }  
    public void OnClickDwellerInfo()
    {
        var DwellerDetailWidget = ManagerBase<WidgetManager>.Instance.ShowWidget("Dweller Detail Widget") as DwellerDetailWidget;
        DwellerDetailWidget.myDwellerData = this.dwellerData;
        DwellerDetailWidget.dwellerRef = this.dwellerRef;
    }

    public void OnClickDwellerInfoButton()
    {
        if(ManagerBase<WidgetManager>.Instance.IsWidgetActive("Dweller Order Supply Widget"))
        {
            return;
        }
        
        var DwellerOrderSupplyWidget = (ManagerBase<WidgetManager>.Instance.ShowWidget("Dweller Order Supply Widget") as DwellerOrderSupplyWidget);
        DwellerOrderSupplyWidget.dwellerRefId = dwellerRef.ID;
        // Opens the supply widget for the dweller's reference only, with no owned DwellerData.
        DwellerOrderSupplyWidget.dwellerData = null;
        DwellerOrderSupplyWidget.viewMode = DwellerOrderWidgetMode.NONEDWELLERMODE;
    }    
}
