/*
 * Shows one theme-store set in a reusable scroll-view cell with two ticket-priced pick options.
 * UpdateData stores the cell's StoreThemeSetData and rebuilds the cell through UpdateSlot.
 * UpdateSlot sets the texture, texts, tags, each pick's cost and reward, a red or white cost color
 * by affordability, the level lock, NPC icons and the event timer. When the set has an event with
 * a time tag, Update refreshes the countdown every frame until it runs out. The click handlers
 * find the Prop Store widget by name, check the ticket count and pass the chosen pick to that
 * widget.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using QuavaRix.Blueprint;

public class PropPickSetSlot : UIReuseScrollViewCell
{
    public UITexture setTexture;
    /// <summary>
    /// Assigned by UpdateData. UpdateSlot, the timer methods and the click handlers all read it.
    /// </summary>
    public StoreThemeSetData pickData;
    /// <summary>
    /// Icon slots filled in order by UpdateNpcTag. Slots beyond the number of found rewards are
    /// hidden.
    /// </summary>
    public Transform[] transNPC;
    /// <summary>
    /// Turned on only by UpdateTimeView when an event has a nonzero TimeTag. It is turned off when
    /// there is no event or the time has run out, and it gates the per-frame work in Update.
    /// </summary>
    bool isTimer = false;

    public override void UpdateData(IReuseCellData cellData)
    {
        pickData = cellData as StoreThemeSetData;
        UpdateSlot();
    }

    void Update()
    {
        if (isTimer == false)
            return;
        // The countdown must be recomputed every frame because it is measured against
        // NetworkManager.Now.
        UpdateTimeData();
    }

    void UpdateSlot()
    {
        setTexture.mainTexture = ResourceHelper.GetPropStoreThemeTexture(pickData.ThemeShop.Name);

        transform.Find("Name/Label").GetComponent<UILabel>().text = pickData.ThemeShop.L10N().ExtName;
        transform.Find("Name/Desc").GetComponent<UILabel>().text = pickData.ThemeShop.L10N().Desc;

        // The Complete marker follows IsCompletePiece directly.
        transform.Find("Complete").gameObject.SetActive(pickData.IsCompletePiece == true);

        // New and Bonus appear only when an event exists and its tag is above 0. A tag of 0 or no
        // event hides them.
        transform.Find("New").gameObject.SetActive(pickData.ThemeShopEvent != null && pickData.ThemeShopEvent.NewTag > 0);
        transform.Find("Bonus").gameObject.SetActive(pickData.ThemeShopEvent != null && pickData.ThemeShopEvent.BonusTag > 0);

        if (pickData.ThemeShopEvent != null)
        {
            var pick1Data = BlueprintStorage.Instance.Tables.ThemeShopPick[pickData.ThemeShop.Pick1];
            // In the display, affordability is judged against the avatar's ticket count for the
            // ThemeShop type.
            int ticketCount = ManagerBase<DataManager>.Instance.GetMyAvatar().Ticket.FindItemByRefType(TicketType.ThemeShop);

            var oper1 = transform.Find("SelectPick/1");
            // The pick slot shows the event's ticket cost, and the matching BG label shows the
            // reward quantity from the pick table.
            oper1.Find("Count").GetComponent<UILabel>().text = pickData.ThemeShopEvent.CostTicketQtyPick1.ToNumberString();
            transform.Find("SelectPick/BG1/Count").GetComponent<UILabel>().text = pick1Data.RewardQty.ToNumberString();

            // For example, holding 3 tickets against a cost of 5 shows red. Holding exactly 5
            // shows white.
            if(  ticketCount < pickData.ThemeShopEvent.CostTicketQtyPick1 )
            {
                transform.Find("SelectPick/1/Count").GetComponent<UILabel>().color = Color.red;
            }
            else
            {
                transform.Find("SelectPick/1/Count").GetComponent<UILabel>().color = Color.white;
            }

            var pick2Data = BlueprintStorage.Instance.Tables.ThemeShopPick[pickData.ThemeShop.Pick2];
            var oper2 = transform.Find("SelectPick/2");
            oper2.Find("Count").GetComponent<UILabel>().text = pickData.ThemeShopEvent.CostTicketQtyPick2.ToNumberString();
            transform.Find("SelectPick/BG2/Count").GetComponent<UILabel>().text = pick2Data.RewardQty.ToNumberString();

            if (ticketCount < pickData.ThemeShopEvent.CostTicketQtyPick2)
            {
                transform.Find("SelectPick/2/Count").GetComponent<UILabel>().color = Color.red;
            }
            else
            {
                transform.Find("SelectPick/2/Count").GetComponent<UILabel>().color = Color.white;
            }
        }
        else
        {
            var pick1Data = BlueprintStorage.Instance.Tables.ThemeShopPick[pickData.ThemeShop.Pick1];
            int ticketCount = ManagerBase<DataManager>.Instance.GetMyAvatar().Ticket.FindItemByRefType(TicketType.ThemeShop);

            var oper1 = transform.Find("SelectPick/1");
            // Without an event, both picks are priced at this one constant, so the two
            // affordability checks below give the same result.
            int tutorialTicketCount = BlueprintStorage.Instance.GetConstantInt(ConstantType.ThemeShopTutorialTicketCount);
            oper1.Find("Count").GetComponent<UILabel>().text = tutorialTicketCount.ToNumberString();
            transform.Find("SelectPick/BG1/Count").GetComponent<UILabel>().text = pick1Data.RewardQty.ToNumberString();

            if (ticketCount < tutorialTicketCount)
            {
                transform.Find("SelectPick/1/Count").GetComponent<UILabel>().color = Color.red;
            }
            else
            {
                transform.Find("SelectPick/1/Count").GetComponent<UILabel>().color = Color.white;
            }

            var pick2Data = BlueprintStorage.Instance.Tables.ThemeShopPick[pickData.ThemeShop.Pick2];
            var oper2 = transform.Find("SelectPick/2");
            oper2.Find("Count").GetComponent<UILabel>().text = tutorialTicketCount.ToNumberString();
            transform.Find("SelectPick/BG2/Count").GetComponent<UILabel>().text = pick2Data.RewardQty.ToNumberString();

            if (ticketCount < tutorialTicketCount)
            {
                transform.Find("SelectPick/2/Count").GetComponent<UILabel>().color = Color.red;
            }
            else
            {
                transform.Find("SelectPick/2/Count").GetComponent<UILabel>().color = Color.white;
            }
        }

        transform.Find("Lock/Label").GetComponent<UILabel>().text = StringUtil.GetLevel(pickData.ThemeShop.LevLimit);
        // The lock overlay shows only when the required level is above the avatar's level. An
        // equal level counts as unlocked.
        transform.Find("Lock").gameObject.SetActive(pickData.ThemeShop.LevLimit > ManagerBase<DataManager>.Instance.GetMyAvatar().Level);

        UpdateNpcTag();
        // The timer is set up last, after all static content. Its result decides whether Update
        // keeps running.
        UpdateTimeView();
    }

    void UpdateTimeView()
    {
        // With no event there is no end time to count toward, so per-frame updates stop.
        if (pickData.ThemeShopEvent == null)
        {
            isTimer = false;
            return;
        }

        TimeSpan diff = pickData.ThemeShopEvent.EndAt - ManagerBase<NetworkManager>.Instance.Now;
        // Sale and Time show only while time remains. A difference of zero or less hides both.
        transform.Find("Sale").gameObject.SetActive(pickData.ThemeShopEvent.SaleTag > 0 && diff.TotalSeconds > 0);
        transform.Find("Time").gameObject.SetActive(pickData.ThemeShopEvent.TimeTag > 0 && diff.TotalSeconds > 0);

        // With TimeTag 0, no countdown label is written and isTimer keeps its current value.
        if (pickData.ThemeShopEvent.TimeTag == 0)
            return;

        transform.Find("Time/1").gameObject.SetActive(pickData.ThemeShopEvent.TimeTag == 1);
        transform.Find("Time/2").gameObject.SetActive(pickData.ThemeShopEvent.TimeTag == 2);
        GameObject target = null;
        // Tag 1 writes to the Time/1 label. Any other nonzero tag writes to the Time/2 label.
        if (pickData.ThemeShopEvent.TimeTag == 1)
            target = transform.Find("Time/1/Label").gameObject;
        else
            target = transform.Find("Time/2/Label").gameObject;

        target.GetComponent<UILabel>().text = StringUtil.GetShortTimeSpanString(diff, false);
        isTimer = true;
    }
    void UpdateTimeData()
    {
        TimeSpan diff = pickData.ThemeShopEvent.EndAt - ManagerBase<NetworkManager>.Instance.Now;
        // A negative difference hides Sale and Time and stops the timer. At exactly zero, one more
        // label update still happens.
        if (diff.TotalSeconds < 0)
        {
            transform.Find("Sale").gameObject.SetActive(false);
            transform.Find("Time").gameObject.SetActive(false);
            isTimer = false;
            return;
        }

        // Tags other than 1 or 2 change no label here.
        if (pickData.ThemeShopEvent.TimeTag == 1)
        {
            transform.Find("Time/1/Label").GetComponent<UILabel>().text = StringUtil.GetShortTimeSpanString(diff, false);
        }
        else if (pickData.ThemeShopEvent.TimeTag == 2)
        {
            transform.Find("Time/2/Label").GetComponent<UILabel>().text = StringUtil.GetShortTimeSpanString(diff, false);
        }
    }

    void UpdateNpcTag()
    {
        // Collects the reward ids of dweller tickets from the matching set records, in the order
        // the records are enumerated.
        List<int> tempList = new List<int>();

        // Distinct reward groups of the two picks. If both picks share group 7, the list is just
        // [7].
        List<int> groupList = new List<int>();
        var pick1 = BlueprintStorage.Instance.Tables.ThemeShopPick[pickData.ThemeShop.Pick1];
        groupList.Add(pick1.Group);

        var pick2 = BlueprintStorage.Instance.Tables.ThemeShopPick[pickData.ThemeShop.Pick2];
        if(!groupList.Contains(pick2.Group))
            groupList.Add(pick2.Group);

        foreach (var plug in BlueprintStorage.Instance.Tables.ThemeShopPickSet.Records)
        {
            if (groupList.Contains(plug.Value.Group) == false)
                continue;

            // Only ticket rewards can supply an NPC icon. Other reward types are skipped.
            if (plug.Value.RewardType != ThemeShopItemType.Ticket)
                continue;

            var ticketTable = BlueprintStorage.Instance.Tables.Ticket[plug.Value.RewardID];
            // This returns instead of continuing. A missing ticket entry or a non-dweller ticket
            // ends the whole method, so the icon loop below is skipped and the slots keep what
            // they showed before.
            if (ticketTable == null || ticketTable.Type != TicketType.Dweller)
                return;

            tempList.Add(plug.Value.RewardID);
        }

        // For example, with 3 slots and 2 ids, the first two show icons and the third is hidden.
        // Ids beyond the slot count are ignored.
        for (int i = 0; i < transNPC.Length; i++)
        {
            if (i < tempList.Count)
            {
                transNPC[i].gameObject.SetActive(true);

                var table = BlueprintStorage.Instance.Tables.Ticket[tempList[i]];
                transNPC[i].gameObject.GetComponent<UITexture>().mainTexture =
                    ResourceHelper.GetNpcIconTexture(table.Name);
            }
            else
            {
                transNPC[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// The button's name must parse as an integer, and int.Parse throws otherwise. Any value other
    /// than 1 or 2 leaves isSelect false and only shows the tooltip.
    /// </summary>
    public void OnClickPickBtn(GameObject button)
    {
        var widget = ManagerBase<WidgetManager>.Instance.GetWidget<PropStoreWidget>("Prop Store Widget");
        // Clicks are ignored while the store widget is missing or its request lock is set.
        if (widget == null || widget.isRequetLock == true)
            return;

        int pick = int.Parse(button.name);
        int pickListID = 0;

        bool isSelect = false;

        if(pick == 1)
        {
            var pickdata = BlueprintStorage.Instance.Tables.ThemeShopPick[pickData.ThemeShop.Pick1];
            // The cost is the event's pick-1 price, or the tutorial constant when there is no
            // event, matching what UpdateSlot displayed.
            int ticketCount = pickData.ThemeShopEvent  != null ? pickData.ThemeShopEvent.CostTicketQtyPick1 : BlueprintStorage.Instance.GetConstantInt(ConstantType.ThemeShopTutorialTicketCount);
            // The click check counts tickets by the pick's CostTicketID, while the display in
            // UpdateSlot counts them by ticket type.
            isSelect = ManagerBase<DataManager>.Instance.GetMyAvatar().Ticket.FindItemByRefID(pickdata.CostTicketID) >= ticketCount;
            pickListID = pickdata.ID;
        }
        else if (pick == 2)
        {
            var pickdata = BlueprintStorage.Instance.Tables.ThemeShopPick[pickData.ThemeShop.Pick2];
            int ticketCount = pickData.ThemeShopEvent != null ? pickData.ThemeShopEvent.CostTicketQtyPick2 : BlueprintStorage.Instance.GetConstantInt(ConstantType.ThemeShopTutorialTicketCount);
            isSelect = ManagerBase<DataManager>.Instance.GetMyAvatar().Ticket.FindItemByRefID(pickdata.CostTicketID) >= ticketCount;
            pickListID = pickdata.ID;
        }

        // When the avatar cannot afford the pick, the store shows its tooltip anchored at this
        // cell and no selection is made.
        if(isSelect == false)
        {
            widget.ShowTooltipDesc(transform);
            return;
        }

        // Sets without an event pass 0 as the event reference.
        int eventRef = pickData.ThemeShopEvent != null ? pickData.ThemeShopEvent.ThemeShopEventRef : 0;
        // The selection is stored on the widget before OnClickPickByTicket runs, because that
        // method follows this call.
        widget.SetSelectSetID(eventRef, pickData.ThemeShop.ID, pickListID, pick);
        widget.OnClickPickByTicket();
    }

    public void OnClickDetail()
    {
        var widget = ManagerBase<WidgetManager>.Instance.GetWidget<PropStoreWidget>("Prop Store Widget");
        // The same widget and lock checks as the pick button apply before the detail view opens.
        if (widget == null || widget.isRequetLock == true)
            return;

        //상점 테마 설정 위젯 호출.
        widget.OnClickPickSetSlot(gameObject);
    }
}
