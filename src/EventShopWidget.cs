/*
 * Popup that lists shop slots in a grid. The slots come either from the ticket-shop blueprint
 * records of the current ShopType or from the avatar's open season event, chosen by seasonEvent
 * each time the view is updated. Both layouts destroy the previous slot objects, instantiate
 * slotPrefab per entry and hand the data to EventShopSlot. They then show up to four ticket
 * balance indicators for the distinct tickets used as prices. The season layout also runs a
 * once-per-second countdown, coordinated through StopAllCoroutines and isResetExpiredTime, which
 * hides the remaining-time panel when the event ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using QuavaRix;
using QuavaRix.Blueprint;

public class EventShopWidget : PopupBaseType1
{
    public GameObject slotPrefab;
    public UIGrid slotGrid;
    public UIGrid eventItemGrid;

    /// <summary>
    /// 상점 종류
    /// </summary>
    public TicketShopType ShopType { get; set; }

    /// <summary>
    /// Seasonl 상점 여부
    /// </summary>
    public bool seasonEvent = false;

    /// <summary>
    /// Read by CheckExpireTime after each wait; when true, the countdown exits. The coroutine
    /// clears it synchronously on start, so setting it just before StartCoroutine does not stop the
    /// new countdown.
    /// </summary>
    private bool isResetExpiredTime = false;
    public Transform remainTime;

    protected override void Start()
    {
        base.Start();
        SetupViewTransform(transform.Find("Child"));
    }

    protected override void OnUpdateView()
    {
        ResetLayout();
    }

    private void ResetLayout()
    {
        if (this.seasonEvent == true)
        {
            LayoutSeasonEvent();
        }
        else
        {
            LayoutTicketShop();
        }
    }

    private void LayoutTicketShop()
    {
        // The remaining-time panel applies only to season events.
        remainTime.gameObject.SetActive(false);
        WidgetTitle widgetTitle = viewTransform.Find("Title/WidgetTitle").GetComponent<WidgetTitle>();
        widgetTitle.SetString(StringUtil.GetUIString("Title_TicketShop_" + ShopType.ToString()));

        List<int> ticketList = new List<int>();

        List<Transform> childGameObjects = new List<Transform>();

        foreach (Transform child in slotGrid.transform)
        {
            childGameObjects.Add(child);
        }

        for (int i = 0; i < childGameObjects.Count; i++)
        {
            // Unparenting first matters because Destroy is deferred to the end of the frame;
            // without it, slotGrid.Reposition below would still lay out the old slots.
            childGameObjects[i].parent = null;
            Destroy(childGameObjects[i].gameObject);
            childGameObjects[i] = null;
        }

        foreach (KeyValuePair<int, TicketShopItem> itemSlot in BlueprintStorage.Instance.Tables.TicketShopItem.Records)
        {
            if (ShopType != itemSlot.Value.ShopType)
            {
                continue;
            }

            GameObject slot = NGUITools.AddChild(slotGrid.gameObject, slotPrefab);

            slot.name = itemSlot.Value.ID.ToString();
            slot.GetComponent<EventShopSlot>().UpdateItemSlot(itemSlot.Value);

            // Collects distinct price tickets in record order for the indicator row.
            if (itemSlot.Value.CostTicket > 0 && ticketList.Contains(itemSlot.Value.CostTicket) == false)
            {
                ticketList.Add(itemSlot.Value.CostTicket);
            }
        }

        slotGrid.Reposition();

        TicketData ticketData = DataManager.Instance.GetMyAvatar().Ticket;

        // Indicators Ticket1..Ticket4 take the collected refs in order and hide once the list runs
        // out, so refs beyond the fourth get no indicator. For example, refs [5, 7] fill Ticket1
        // and Ticket2 and hide Ticket3 and Ticket4.
        for (int i = 1; i <= 4; ++i)
        {
            Transform child = eventItemGrid.transform.Find("Ticket" + i.ToString());
            child.gameObject.SetActive(ticketList.Count == 0 ? false : true);

            if (child.gameObject.activeSelf == true)
            {
                int itemRef = ticketList[0];
                ticketList.Remove(itemRef);

                child.Find("Number").GetComponent<UILabel>().text = (ticketData == null ? 0 : ticketData.FindItemByRefID(itemRef)).ToString();
                child.Find("Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetTicketIconTextureByTicketRef(BlueprintStorage.Instance.Tables.Ticket[itemRef]);
            }
        }
    }

    private void LayoutSeasonEvent()
    {
        SeasonShopEvent currentEvent = DataManager.Instance.GetMyAvatar().FindOpendSeasonEvent();

        // With no open event, the grid, title and timer are left as they were.
        if (currentEvent == null)
        {
            return;
        }

        // Stops a countdown from an earlier layout before starting one for this event's end time.
        StopAllCoroutines();
        isResetExpiredTime = true;

        remainTime.gameObject.SetActive(true);
        UILabel label_time = remainTime.Find("Label").GetComponent<UILabel>();
        StartCoroutine(CheckExpireTime(label_time, currentEvent.EndAt));

        WidgetTitle widgetTitle = viewTransform.Find("Title/WidgetTitle").GetComponent<WidgetTitle>();
        widgetTitle.SetString(StringUtil.GetUIString("Title_TicketShop_Season"));

        List<int> ticketList = new List<int>();

        List<Transform> childGameObjects = new List<Transform>();

        foreach (Transform child in slotGrid.transform)
        {
            childGameObjects.Add(child);
        }

        for (int i = 0; i < childGameObjects.Count; i++)
        {
            childGameObjects[i].parent = null;
            Destroy(childGameObjects[i].gameObject);
            childGameObjects[i] = null;
        }

        foreach (SeasonShopEventSlot itemSlot in currentEvent.SlotList)
        {
            GameObject slot = NGUITools.AddChild(slotGrid.gameObject, slotPrefab);

            slot.name = itemSlot.SeasonShopEventSlotRef.ToString();
            slot.GetComponent<EventShopSlot>().UpdateSeasonSlot(itemSlot);

            // A ticket ref of 0 is skipped here, where the ticket-shop layout filters with
            // CostTicket > 0.
            if (itemSlot.CostTicket != null && itemSlot.CostTicket.ItemRef != 0
                    && ticketList.Contains(itemSlot.CostTicket.ItemRef) == false)
            {
                ticketList.Add(itemSlot.CostTicket.ItemRef);
            }
        }

        slotGrid.Reposition();

        TicketData ticketData = DataManager.Instance.GetMyAvatar().Ticket;

        for (int i = 1; i <= 4; ++i)
        {
            Transform child = eventItemGrid.transform.Find("Ticket" + i.ToString());
            child.gameObject.SetActive(ticketList.Count == 0 ? false : true);

            if (child.gameObject.activeSelf == true)
            {
                int itemRef = ticketList[0];
                ticketList.Remove(itemRef);

                child.Find("Number").GetComponent<UILabel>().text = (ticketData == null ? 0 : ticketData.FindItemByRefID(itemRef)).ToString();
                child.Find("Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetTicketIconTextureByTicketRef(BlueprintStorage.Instance.Tables.Ticket[itemRef]);
            }
        }
    }

    private IEnumerator CheckExpireTime(UILabel label, System.DateTime time)
    {
        isResetExpiredTime = false;

        while (true)
        {
            label.text = StringUtil.GetStringRemainTime(time, false);

            // The label is written before the first wait, so it shows a value immediately and then
            // refreshes once per second.
            yield return new WaitForSeconds(1.0f);

            if (isResetExpiredTime == true)
            {
                yield break;
            }

            if (NetworkManager.Instance.Now > time)
            {
                remainTime.gameObject.SetActive(false);

                yield break;
            }
        }
    }

    public void OnClickClose()
    {
        if (IsExpanded() == false)
        {
            return;
        }

        // Stops the countdown so it no longer writes to the label after the popup returns to the
        // basic state.
        StopAllCoroutines();
        isResetExpiredTime = true;

        UIManager.Instance.ChangeToBasicState();
    }

    void OnNavigateBack()
    {
        OnClickClose();
    }

    public void UpdateView()
    {
        ResetLayout();
    }
}
