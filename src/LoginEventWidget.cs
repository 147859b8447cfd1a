/*
 * Runs a tabbed popup of in-game events and offers. It turns the avatar's event list into PayEvent
 * records, grouped by category number and sorted, then shows category buttons, per-category
 * sub-tabs and one detail view for the selected event. The selection is held in currentCategory,
 * currentTab and currentPayEvent. ResetTabViewEx reads that selection, swaps the visible view,
 * loads its banner image and hands off to a layout builder for the event type. Layout builders
 * destroy and recreate reward slots, start one-second countdown coroutines and clear
 * isRequestLock; click handlers set that lock before sending a request, so each rebuild reopens
 * input. After avatar data changes, ChangeState must run its steps in order: merge the data,
 * repair the selection, rebuild the tabs, then redraw the view.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;

using QuavaRix;
using Blueprint = QuavaRix.Blueprint;
using ConstantType = QuavaRix.Blueprint.ConstantType;
using SaleItemCategory = QuavaRix.Blueprint.SaleItemCategory;

/// <summary>
/// Start, Hide, IsExpanded, currentState and OnUpdateState come from PopupBaseType1.
/// ScrollToRewardable waits on currentState, and OnClickClose acts only when IsExpanded reports
/// true.
/// </summary>
public class LoginEventWidget : PopupBaseType1
{
    /// <summary>
    /// One selectable tab. ResetPayEventDataEx builds a new one from an EventData entry on every
    /// refresh and merges it into payEventDic. The layout builders and click handlers then read it
    /// through currentPayEvent.
    /// </summary>
    private class PayEvent
    {
        /// <summary>
        /// Key of the event within its type. Lookups match it together with eventData.EventType.
        /// Basic attendance uses 0, and goal item events use their sale item reference.
        /// </summary>
        public int eventID;
        /// <summary>
        /// Banner image cached after its first download in ResetTabViewEx, so returning to the tab
        /// reuses it. A refresh that replaces this PayEvent object starts again with no texture.
        /// </summary>
        public Texture2D texture;
        public string imageUrl;
        public short eventCategory;
        /// <summary>
        /// Child of eventView shown for this event. Several event types point at the same child, so
        /// each layout builder clears and refills the parts it uses.
        /// </summary>
        public Transform view;
        public string title;
        public string linkUrl;
        /// <summary>
        /// Ascending order key for tabs within one category. The sort comparers subtract two
        /// shorts; both widen to int first, so the difference cannot overflow.
        /// </summary>
        public short sort;
        /// <summary>
        /// The source entry from the avatar's event list. It supplies EventType for dispatch,
        /// EventInfo for purchases, and the IsNew and isComplete checks.
        /// </summary>
        public EventData eventData;
    }

    /// <summary>
    /// Category numbers line up with the category buttons. SetCategoryActiveEx treats child i of
    /// the categories grid as category i + 1, so Event is the first button and Payment the fourth.
    /// </summary>
    public enum PayEventCategory
    {
        Event = 1,
        Package = 2,
        Period = 3,
        Payment = 4,
    }

    public GameObject tabPrefab;
    public GameObject slotPrefab;
    public GameObject moneyAccumulationSlotPrefab;
    public GameObject specialItemSlotPrefab;
    public UIGrid categories;
    public UIGrid tabs;
    public Transform descView;
    public Transform fillAttendView;
    public Transform eventView;
    public UILabel labelAttendMonthRemain;

    /// <summary>
    /// Key into payEventDic. It starts at 1, the first category button.
    /// </summary>
    private int currentCategory = 1;
    /// <summary>
    /// Index into the sorted list of the current category. Sub-tab objects are named with this
    /// index as two digits so OnClickTab can parse it back.
    /// </summary>
    private int currentTab = 0;
    /// <summary>
    /// Set by the reward, attend and supply handlers before they send a request. Every layout
    /// builder that shows claimable slots clears it again, so repeated taps before the next rebuild
    /// are ignored.
    /// </summary>
    private bool isRequestLock = false;
    /// <summary>
    /// Exit signal polled by the countdown coroutines after each one-second wait. Every countdown
    /// clears it when it starts, so raising it stops only loops that are already running.
    /// </summary>
    private bool isResetExpiredTime = false;
    public bool isFirstTry = false;
    private bool isForce = false;
    private List<PayEvent> payEvents = new List<PayEvent>();
    /// <summary>
    /// Server time taken at the start of each countdown tick. CheckExpireMonth compares its month
    /// with the server time after the wait.
    /// </summary>
    private DateTime cachedTime;
    /// <summary>
    /// Maps a category number to its sorted event list. ChangePayEventData removes a key once its
    /// list becomes empty, and SetForceActivateTab clears the whole map before a rebuild.
    /// </summary>
    private Dictionary<short, List<PayEvent>> payEventDic = new Dictionary<short, List<PayEvent>>();

    /// <summary>
    /// Blocking indicator shown while a store purchase runs. OnUpdateState stops it once no
    /// purchase is in progress, and OnNavigateBack refuses to close the popup while it plays.
    /// </summary>
    public TWaitPanel iapWaitPanel;

    /// <summary>
    /// First slot whose step equals the avatar's RewardStep + 1, found while building a step list.
    /// ScrollToRewardable scrolls the list to it.
    /// </summary>
    private Transform canRewardSlot;
    /// <summary>
    /// True only while a tab or category switch, or a repaired selection, is being drawn. Step-list
    /// and item layouts reset their scroll position only when it is set, so plain data refreshes
    /// keep the user's scroll.
    /// </summary>
    private bool isChangeData = false;
    private PayEvent currentPayEvent;

    /// <summary>
    /// Hands the Child transform to the base popup. WaitingStart and WaitingEnd also look up their
    /// wait panel under Child.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        base.SetupViewTransform(transform.Find("Child"));
    }

    /// <summary>
    /// Reloads events after avatar data changes and keeps the selection valid. CheckCurrentTab
    /// needs the merged dictionary, RefreshSubTab needs the category that CheckCurrentTab may have
    /// picked, and ResetTabViewEx draws the event finally chosen. CheckCurrentTab sets isChangeData
    /// when it moves the selection, so the redraw resets scroll positions; the flag is cleared at
    /// the end.
    /// </summary>
    public void ChangeState()
    {
        // Merges rather than rebuilds: known events are replaced, completed ones removed and new
        // ones appended.
        ResetPayEventDataEx();
        // 카테고리 전환
        CheckCurrentTab();

        // 서브텝 갱신
        RefreshSubTab();

        // 이벤트 뷰 갱신
        ResetTabViewEx();
        isChangeData = false;
    }

    /// <summary>
    /// Repairs the selection after a merge. With no events left it returns to the basic UI state.
    /// If the current category still exists but its event is gone, it selects the first tab of that
    /// category, or, when that list is empty, the first non-empty category in dictionary
    /// enumeration order. If the category key itself is missing, it applies the same category
    /// fallback directly.
    /// </summary>
    private void CheckCurrentTab()
    {
        //현제 이탭이 없을 경우.
        if (payEventDic == null || payEventDic.Count == 0)
        {
            // Nothing is left to show, so the UI manager switches back to its basic state.
            ManagerBase<UIManager>.Instance.ChangeToBasicState();
            return;
        }

        if (true == payEventDic.ContainsKey((short)currentCategory))
        {
            //현재 데이터가 없을 경우.
            if (false == IsExistEvent(currentPayEvent.eventData.EventType, currentPayEvent.eventID))
            {
                var payEventList = payEventDic[(short)currentCategory];
                if (payEventList.Count > 0)
                {
                    // Falls back to the first tab of the same category and flags the change so the
                    // redraw resets scrolling.
                    currentTab = 0;
                    currentPayEvent = GetPayEventFromIndex(currentTab);
                    isChangeData = true;
                }
                else
                {
                    foreach (var payEvent in payEventDic)
                    {
                        if (payEvent.Value.Count > 0)
                        {
                            // currentCategory must change before GetPayEventFromIndex runs,
                            // because that method reads it to pick the list.
                            currentCategory = payEvent.Key;
                            currentTab = 0;
                            currentPayEvent = GetPayEventFromIndex(currentTab);
                            // The category buttons are redrawn because the highlighted category
                            // changed.
                            SetCategoryActiveEx();
                            isChangeData = true;
                            break;
                        }
                    }
                }
            }
        }
        else//카테고리가 없을경우.
        {
            // The current category was removed, for example after its last event completed, so the
            // first category that still has events is taken.
            foreach (var payEvent in payEventDic)
            {
                if (payEvent.Value.Count > 0)
                {
                    currentCategory = payEvent.Key;
                    currentTab = 0;
                    currentPayEvent = GetPayEventFromIndex(currentTab);
                    SetCategoryActiveEx();
                    isChangeData = true;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Countdown for the monthly attendance board. Every second it writes the remaining-days text
    /// into labelAttendMonthRemain. It exits when isResetExpiredTime is raised, and hides the popup
    /// when the server month differs between two ticks, for example a tick at 23:59:59 on the last
    /// day followed by one at 00:00:00.
    /// </summary>
    IEnumerator CheckExpireMonth()
    {
        // StartCoroutine runs this body synchronously up to the first yield, so the flag is
        // already cleared when the caller continues.
        isResetExpiredTime = false;

        while (true)
        {
            cachedTime = ManagerBase<NetworkManager>.Instance.Now;

            labelAttendMonthRemain.text = StringUtil.GetDaysInMonth();
            yield return new WaitForSeconds(1f);
            if (isResetExpiredTime == true)
                yield break;
            if (cachedTime.Month != ManagerBase<NetworkManager>.Instance.Now.Month)
            {
                Hide();
                yield break;
            }
        }
    }

    /// <summary>
    /// Builds the monthly attendance board: the progress count, the paid catch-up panel, one slot
    /// per day of the month table, and an initial scroll towards the day that can be claimed. It
    /// returns early when the avatar has no attendance table.
    /// </summary>
    void ResetAttendanceLayOut(Transform view)
    {
        var attendance = ManagerBase<DataManager>.Instance.GetMyAvatar().Attendance;
        var avatarAttendance = ManagerBase<DataManager>.Instance.GetMyAvatar().AvatarAttendance;
        if (attendance == null)
            return;
        if (view == null)
            view = payEvents.Find((obj) => { return obj.eventData.EventType == PayEventType.Attendance; }).view;

        // Each rebuild reopens input for OnClickRewardSlot and OnClickSupply.
        isRequestLock = false;

        // remain attend month's countdown
        var obj = view.Find("Desc/RemainTime");

        // The per-view countdown is hidden here; the month countdown writes into
        // labelAttendMonthRemain instead.
        if (obj != null)
            obj.gameObject.SetActive(false);

        // StopAllCoroutines in ResetTabViewEx runs before this, so only one month countdown is
        // active at a time.
        StartCoroutine(CheckExpireMonth());

        // Progress is shown as last attended day over days in the table, for example 9/30.
        descView.Find("Count").GetComponent<UILabel>().text = avatarAttendance.LastAttendDayNo.ToString() + "/" + attendance.DayList.Count.ToString();

        // Days that can still be caught up: the smaller of CanExtraAttendDayNo and today's day,
        // minus the last attended day. For example CanExtraAttendDayNo 15, today the 12th and last
        // attended 9 gives 12 - 9 = 3. A result of 0 or less hides the badge.
        int unCheckCount = Mathf.Min((int)avatarAttendance.CanExtraAttendDayNo, ManagerBase<NetworkManager>.Instance.Now.Day) - avatarAttendance.LastAttendDayNo;
        if (unCheckCount > 0)
        {
            fillAttendView.Find("UnCheckDay").gameObject.SetActive(true);
            fillAttendView.Find("UnCheckDay/Count").GetComponent<UILabel>().text = unCheckCount.ToString();
        }
        else
        {
            fillAttendView.Find("UnCheckDay").gameObject.SetActive(false);
        }


        // The paid catch-up panel appears only when extra attends are allowed, the avatar is
        // behind today's date, every free attend is used (LastAttendDayNo >= CanAttendDayNo), and
        // the table is not finished.
        if (avatarAttendance.CanExtraAttendDayNo > 0)
        {
            if (avatarAttendance.LastAttendDayNo < ManagerBase<NetworkManager>.Instance.Now.Day &&
                avatarAttendance.LastAttendDayNo >= avatarAttendance.CanAttendDayNo &&
                avatarAttendance.LastAttendDayNo < attendance.DayList.Count)
            {
                fillAttendView.gameObject.SetActive(true);

                // remain extra count
                fillAttendView.Find("Count").GetComponent<UILabel>().text = (avatarAttendance.RemainExtraCount > 0 ? avatarAttendance.RemainExtraCount.ToString() : "0");

                // The crystal price depends on how many extra attends remain: 3 uses the first
                // cost constant, 2 the second and 1 the third. Any other count leaves the price at
                // 0. OnClickSupply repeats the same lookup before sending.
                int needCrystal = 0;
                if (avatarAttendance.RemainExtraCount == 3)
                    needCrystal = BlueprintStorage.Instance.GetConstantInt(ConstantType.AttendanceBasicExtraAttendCost1);
                else if (avatarAttendance.RemainExtraCount == 2)
                    needCrystal = BlueprintStorage.Instance.GetConstantInt(ConstantType.AttendanceBasicExtraAttendCost2);
                else if (avatarAttendance.RemainExtraCount == 1)
                    needCrystal = BlueprintStorage.Instance.GetConstantInt(ConstantType.AttendanceBasicExtraAttendCost3);

                // need crystal
                fillAttendView.Find("Button/Count").GetComponent<UILabel>().text = needCrystal.ToString();

                // button working
                fillAttendView.Find("Button").GetComponent<TButtonEnabler>().enableButton = avatarAttendance.RemainExtraCount > 0 && (ManagerBase<DataManager>.Instance.GetMyAvatar().Money.Crystal >= needCrystal);
                // The price turns red when the avatar has fewer crystals than needed, which
                // matches the disabled button above.
                fillAttendView.Find("Button/Count").GetComponent<UILabel>().color = (ManagerBase<DataManager>.Instance.GetMyAvatar().Money.Crystal < needCrystal ? Color.red : Color.white);
            }
            else
            {
                fillAttendView.gameObject.SetActive(false);
            }
        }
        else
        {
            fillAttendView.gameObject.SetActive(false);
        }

        // clear child
        var grid = view.Find("Panel/Slots").GetComponent<UIGrid>();


        // Children are collected first because destroying them while iterating the Transform
        // enumerator would change the collection. Detaching removes them from the grid at once,
        // since Destroy only takes effect at the end of the frame, so Reposition below sees only
        // the new slots.
        var objectList = new List<Transform>();
        foreach (Transform child in grid.transform)
            objectList.Add(child);
        for (int i = 0; i < objectList.Count; ++i)
        {
            objectList[i].parent = null;
            GameObject.Destroy(objectList[i].gameObject);
            objectList[i] = null;
        }

        // set UI
        UIScrollView scrollView = view.Find("Panel").GetComponent<UIScrollView>();
        // Drags that start on the background move the slot list.
        view.Find("BG").GetComponent<UIDragScrollView>().scrollView = scrollView;

        // add attend reward slots
        if (avatarAttendance != null && attendance != null)
        {
            for (short i = 0; i < attendance.DayList.Count; i++)
            {
                // Slot names are zero-padded indices, for example 07, so ordering by name matches
                // day order.
                var child = NGUITools.AddChild(grid.gameObject, slotPrefab);
                child.name = i.ToString("D2");

                var day = attendance.DayList[i];
                // Every slot shares OnClickRewardSlot. The final flag is true when the avatar
                // still has a free attend, that is when CanAttendDayNo differs from
                // LastAttendDayNo.
                child.GetComponent<LoginEventSlot>().UpdateSlot(day.DayNo, day.Coin, day.Crystal, day.Heart, day.Equipment, day.Stuff, day.Furniture, day.Artifact, day.Ticket, scrollView, new EventDelegate(this, "OnClickRewardSlot"),
                    avatarAttendance.LastAttendDayNo, null == avatarAttendance ? false : avatarAttendance.CanAttendDayNo != avatarAttendance.LastAttendDayNo);
            }
        }

        // Repositioning here lays out the new slots before the scroll offset below is computed
        // from grid sizes.
        grid.Reposition();

        // scroll to attend remain day
        if (avatarAttendance.CanAttendDayNo > grid.maxPerLine * 2)
        {
            // The list scrolls only when the claimable day lies beyond the first two rows. With
            // maxPerLine 7 and CanAttendDayNo 20, remainDay is 20 - 14 = 6, ceil(6 / 7) = 1 row,
            // so the list scrolls by one cellHeight.
            scrollView.ResetPosition();
            int remainDay = avatarAttendance.CanAttendDayNo - grid.maxPerLine * 2;
            float remainStep = Mathf.Ceil((float)remainDay / grid.maxPerLine);
            float remainScrollSize = grid.cellHeight * remainStep;
            // Clip offset and panel position move by the same amount in opposite directions, which
            // is how the scroll view represents a drag of remainScrollSize.
            scrollView.panel.clipOffset = new Vector2(0, -remainScrollSize);
            scrollView.transform.localPosition = new Vector2(0, remainScrollSize);
        }
    }

    /// <summary>
    /// Shared countdown. Every second it writes the remaining time into obj's Label child, hiding
    /// obj while the formatted string is empty. Once server time passes the deadline it hides the
    /// whole popup, whether the deadline is an expiry or a refresh time. Several can run at once,
    /// for example expiry and daily refresh; all stop on StopAllCoroutines or at the next tick
    /// after isResetExpiredTime is raised.
    /// </summary>
    IEnumerator CheckExpireTime(Transform obj, DateTime time)
    {
        isResetExpiredTime = false;

        var labelTime = obj.Find("Label").GetComponent<UILabel>();
        while (true)
        {
            cachedTime = ManagerBase<NetworkManager>.Instance.Now;

            string strTime = StringUtil.GetStringRemainTime(time, true);
            if (string.IsNullOrEmpty(strTime))
            {
                obj.gameObject.SetActive(false);
            }
            else
            {
                obj.gameObject.SetActive(true);
                labelTime.text = strTime;
            }
            // The exit checks come after the wait, so a stopped countdown still had its last label
            // update drawn.
            yield return new WaitForSeconds(1f);

            if (isResetExpiredTime == true)
                yield break;
            if (ManagerBase<NetworkManager>.Instance.Now > time)
            {
                Hide();
                yield break;
            }
        }
    }

    /// <summary>
    /// Builds a fixed-length attendance event: an end-time countdown, day slots split across two
    /// grids, and one completion slot for the event-wide reward. It returns early when the avatar
    /// has no such event.
    /// </summary>
    void ResetAttendanceEventLayOut(Transform view)
    {
        var attendanceEvent = ManagerBase<DataManager>.Instance.GetMyAvatar().AttendanceEvent;
        var avatarAttendanceEvent = ManagerBase<DataManager>.Instance.GetMyAvatar().AvatarAttendanceEvent;

        if (attendanceEvent == null)
            return;
        if (view == null)
            view = payEvents.Find((obj) => { return obj.eventData.EventType == PayEventType.AttendanceEvent; }).view;

        isRequestLock = false;

        // remain attend month's countdown
        var obj = view.Find("Desc/RemainTime");
        // The popup closes when this event's EndAt passes.
        StartCoroutine(CheckExpireTime(obj, attendanceEvent.EndAt));

        // clear child
        var grid = view.Find("Slots").GetComponent<UIGrid>();
        // Both grids are cleared before refilling because days can move between them when the day
        // count changes.
        var grid2 = view.Find("Slots2").GetComponent<UIGrid>();
        var objectList = new List<Transform>();
        foreach (Transform child in grid.transform)
            objectList.Add(child);
        foreach (Transform child in grid2.transform)
            objectList.Add(child);
        for (int i = 0; i < objectList.Count; ++i)
        {
            objectList[i].parent = null;
            GameObject.Destroy(objectList[i].gameObject);
            objectList[i] = null;
        }

        // add attend reward slots
        if (attendanceEvent != null)
        {
            int mid = Mathf.CeilToInt((attendanceEvent.DayList.Count / 2));
            for (short i = 0; i < attendanceEvent.DayList.Count; i++)
            {
                // Slots with an index up to mid go to the first grid and the rest to the second.
                UIGrid tempGrid = i <= mid ? grid : grid2;

                var child = NGUITools.AddChild(tempGrid.gameObject, slotPrefab);
                // Slots are scaled down to fit two rows inside this view.
                child.transform.localScale = new Vector3(0.85f, 0.85f, 0f);
                child.name = i.ToString("D2");

                var day = attendanceEvent.DayList[i];
                // A day is claimable only when it is the day CanAttendDayNo points at. The slot
                // calls OnClickLoginEventRewardSlot, which uses the event type to choose the
                // request.
                child.GetComponent<LoginEventSlot>().UpdateSlot(day.DayNo, day.Coin, day.Crystal, day.Heart, day.Equipment, day.Stuff, day.Furniture, day.Artifact, day.Ticket, null, new EventDelegate(this, "OnClickLoginEventRewardSlot"),
                    avatarAttendanceEvent.LastAttendDayNo, avatarAttendanceEvent.CanAttendDayNo == attendanceEvent.DayList[i].DayNo, 0, true);
            }

            var specialItemSlot = view.Find("SpecialItem/SpecialItem");
            // Reuses the completion slot if an earlier build created it under SpecialItem,
            // otherwise instantiates it. Renaming it SpecialItem is what lets the Find succeed on
            // the next build, so it is not duplicated.
            var specialItemSlotObj = (specialItemSlot == null) ? NGUITools.AddChild(view.Find("SpecialItem").gameObject, slotPrefab) : specialItemSlot.gameObject;
            specialItemSlotObj.name = "SpecialItem";

            var specialItemDay = attendanceEvent;
            // The completion reward can be claimed only when the last attended day equals the
            // number of days and the reward has not been collected yet.
            bool specialItemSlotRewardable = attendanceEvent.DayList.Count == avatarAttendanceEvent.LastAttendDayNo && !avatarAttendanceEvent.CompleteRewarded; // achievement status
            // -1 is passed as the day number of this slot. The state argument is 0 once the reward
            // is collected, -2 when every day is attended but the reward is not collected, and -3
            // while days remain.
            specialItemSlotObj.GetComponent<LoginEventSlot>().UpdateSlot(-1, specialItemDay.Coin, specialItemDay.Crystal, specialItemDay.Heart, specialItemDay.Equipment, specialItemDay.Stuff, specialItemDay.Furniture, specialItemDay.Artifact, specialItemDay.Ticket, null, new EventDelegate(this, "OnClickLoginEventFinishRewardSlot"),
                    avatarAttendanceEvent.CompleteRewarded ? 0 : ((attendanceEvent.DayList.Count == avatarAttendanceEvent.LastAttendDayNo) ? -2 : -3), specialItemSlotRewardable, attendanceEvent.DayList.Count, true);
        }

        grid.Reposition();
        grid2.Reposition();
    }

    /// <summary>
    /// Same build as the attendance event, applied to the comeback data and without an end-time
    /// countdown. It shares the AttendanceEvent view, so the same grids and completion slot are
    /// reused.
    /// </summary>
    void ResetAttendanceComebackEventLayOut(Transform view)
    {
        var attendanceEvent = ManagerBase<DataManager>.Instance.GetMyAvatar().AttendanceComebackEvent;
        var avatarAttendanceEvent = ManagerBase<DataManager>.Instance.GetMyAvatar().AvatarAttendanceComebackEvent;

        if (attendanceEvent == null)
            return;
        if (view == null)
            view = payEvents.Find((obj) => { return obj.eventData.EventType == PayEventType.AttendanceComebackEvent; }).view;

        isRequestLock = false;

        // clear child
        var grid = view.Find("Slots").GetComponent<UIGrid>();
        var grid2 = view.Find("Slots2").GetComponent<UIGrid>();
        var objectList = new List<Transform>();
        foreach (Transform child in grid.transform)
            objectList.Add(child);
        foreach (Transform child in grid2.transform)
            objectList.Add(child);
        for (int i = 0; i < objectList.Count; ++i)
        {
            objectList[i].parent = null;
            GameObject.Destroy(objectList[i].gameObject);
            objectList[i] = null;
        }

        // add attend reward slots
        if (attendanceEvent != null)
        {
            int mid = Mathf.CeilToInt((attendanceEvent.DayList.Count / 2));
            for (short i = 0; i < attendanceEvent.DayList.Count; i++)
            {
                UIGrid tempGrid = i <= mid ? grid : grid2;

                var child = NGUITools.AddChild(tempGrid.gameObject, slotPrefab);
                child.transform.localScale = new Vector3(0.85f, 0.85f, 0f);
                child.name = i.ToString("D2");

                var day = attendanceEvent.DayList[i];
                // The claimable day is matched against day.DayNo of each table entry.
                child.GetComponent<LoginEventSlot>().UpdateSlot(day.DayNo, day.Coin, day.Crystal, day.Heart, day.Equipment, day.Stuff, day.Furniture, day.Artifact, day.Ticket, null, new EventDelegate(this, "OnClickLoginEventRewardSlot"),
                    avatarAttendanceEvent.LastAttendDayNo, avatarAttendanceEvent.CanAttendDayNo == day.DayNo, 0, true);
            }

            var specialItemSlot = view.Find("SpecialItem/SpecialItem");
            var specialItemSlotObj = (specialItemSlot == null) ? NGUITools.AddChild(view.Find("SpecialItem").gameObject, slotPrefab) : specialItemSlot.gameObject;
            specialItemSlotObj.name = "SpecialItem";

            var specialItemDay = attendanceEvent;
            bool specialItemSlotRewardable = attendanceEvent.DayList.Count == avatarAttendanceEvent.LastAttendDayNo && !avatarAttendanceEvent.CompleteRewarded; // achievement status
            specialItemSlotObj.GetComponent<LoginEventSlot>().UpdateSlot(-1, specialItemDay.Coin, specialItemDay.Crystal, specialItemDay.Heart, specialItemDay.Equipment, specialItemDay.Stuff, specialItemDay.Furniture, specialItemDay.Artifact, specialItemDay.Ticket, null, new EventDelegate(this, "OnClickLoginEventFinishRewardSlot"),
                    avatarAttendanceEvent.CompleteRewarded ? 0 : ((attendanceEvent.DayList.Count == avatarAttendanceEvent.LastAttendDayNo) ? -2 : -3), specialItemSlotRewardable, attendanceEvent.DayList.Count, true);
        }

        grid.Reposition();
        grid2.Reposition();
    }

    /// <summary>
    /// The first-payment button stays enabled with the BTN_Payment string until the avatar has paid
    /// once; after that it is disabled and shows BTN_Paid.
    /// </summary>
    private void ResetPaymentFirstEventLayout(Transform view)
    {
        var avatar = ManagerBase<DataManager>.Instance.GetMyAvatar();

        bool paymentFirst = avatar.PaymentFirst;

        // button working
        view.Find("Button").GetComponent<TButtonEnabler>().enableButton = !paymentFirst;
        view.Find("Button/Label").GetComponent<TLocalizedString>().stringID = (!paymentFirst) ? "BTN_Payment" : "BTN_Paid";
    }

    /// <summary>
    /// Lists every slot of the selected special item event under its end-time countdown. The event
    /// is found by currentPayEvent.eventID in the avatar's list, so this only works while such an
    /// event is selected.
    /// </summary>
    void ResetSpecialItemEventLayOut(Transform view)
    {
        // clear child
        var grid = view.Find("ScrollView/Slots").GetComponent<UIGrid>();
        var scrollView = view.Find("ScrollView").GetComponent<UIScrollView>();

        // Only a selection change resets the scroll; refreshes keep the position.
        if (isChangeData)
        {
            scrollView.ResetPosition();
        }

        view.Find("BG").GetComponent<UIDragScrollView>().scrollView = scrollView;

        var objectList = new List<Transform>();
        foreach (Transform child in grid.transform)
            objectList.Add(child);
        for (int i = 0; i < objectList.Count; ++i)
        {
            objectList[i].parent = null;
            GameObject.Destroy(objectList[i].gameObject);
            objectList[i] = null;
        }

        // The scroll view's Desc/RemainTime child, not the view's own Desc, holds the countdown
        // for this layout.
        var specialItemEvent = ManagerBase<DataManager>.Instance.GetMyAvatar().SpecialItemEventList.Find((obj) => { return obj.SpecialItemEventRef == currentPayEvent.eventID; });

        var obj = scrollView.transform.Find("Desc/RemainTime");
        StartCoroutine(CheckExpireTime(obj, specialItemEvent.EndAt));

        for (int i = 0; i < specialItemEvent.SlotList.Count; i++)
        {
            var child = NGUITools.AddChild(grid.gameObject, specialItemSlotPrefab);
            child.name = i.ToString("D2");

            // Each slot receives the event reference along with its slot data.
            child.GetComponent<LimitedItemSlot>().UpdateSlot(specialItemEvent.SlotList[i], scrollView, specialItemEvent.SpecialItemEventRef);
        }
        grid.Reposition();
    }

    /// <summary>
    /// Single-offer variant of the special item event: only SlotList[0] is shown. The purchase
    /// count comes from the avatar's matching entry, and the price and currency icon come from the
    /// sale item. The countdown runs only while purchases remain, and the method returns early when
    /// the event has no slots.
    /// </summary>
    void ResetLuxuryItemEventLayOut(Transform view)
    {
        var avatarSpecialItemEventList = ManagerBase<DataManager>.Instance.GetMyAvatar().AvatarSpecialItemEventList;
        var specialItemEvent = ManagerBase<DataManager>.Instance.GetMyAvatar().SpecialItemEventList.Find((obj) => { return obj.SpecialItemEventRef == currentPayEvent.eventID; });

        if (specialItemEvent.SlotList == null || specialItemEvent.SlotList.Count == 0)
        {
            return;
        }

        // With no avatar record the avatar counts as having bought 0.
        short avatarBuyCount = 0;
        if (avatarSpecialItemEventList != null)
        {
            //유저 구매 개수
            var avatarSpecialItemEvent = avatarSpecialItemEventList.Find((a) => { return a.SpecialItemEventRef == currentPayEvent.eventID; });

            if (avatarSpecialItemEvent != null)
            {
                avatarBuyCount = avatarSpecialItemEvent.SlotList[0].BuyCount;
            }
        }

        string price = null;
        string costKind = null;

        // Sold out once the avatar's buy count reaches the limit. For example, PurchaseCount 3
        // with 3 bought is over; with 2 bought, one purchase remains.
        bool isOver = specialItemEvent.SlotList[0].PurchaseCount <= avatarBuyCount;

        // remain time
        var remainTimeObj = view.Find("Desc/RemainTime");
        remainTimeObj.gameObject.SetActive(!isOver);
        if (!isOver)
        {
            StartCoroutine(CheckExpireTime(remainTimeObj, specialItemEvent.EndAt));

            // Payment > 0 marks a store product priced by GetPriceString. Otherwise the first
            // positive cost, checked in the order coin, heart, crystal, sets both the number and
            // the icon name. If none is positive, price stays null and the icon stays hidden.
            var saleItem = ManagerBase<DataManager>.Instance.GetMyAvatar().PaymentEventList.Find((a) => { return (a.Category == SaleItemCategory.SpecialItemEventSlot) && (a.ID == specialItemEvent.SlotList[0].SaleItemRef); });

            if (saleItem != null)
            {
                if (saleItem.Payment > 0)
                {
                    price = ManagerBase<DataManager>.Instance.GetPriceString(saleItem.Payment);
                }
                else
                {
                    if (saleItem.CostCoin > 0)
                    {
                        price = saleItem.CostCoin.ToNumberString();
                        costKind = "Coin";
                    }
                    else if (saleItem.CostHeart > 0)
                    {
                        price = saleItem.CostHeart.ToNumberString();
                        costKind = "Heart";
                    }
                    else if (saleItem.CostCrystal > 0)
                    {
                        price = saleItem.CostCrystal.ToNumberString();
                        costKind = "Crystal";
                    }
                }
            }
        }
        else
        {
            // A sold-out offer shows the BTN_Paid string in place of a price.
            price = StringUtil.GetUIString("BTN_Paid");
        }

        // remain count
        view.Find("Desc/Label").GetComponent<UILabel>().text = specialItemEvent.SlotList[0].PurchaseCount > 1 ? StringUtil.GetUIString("Event_BuyCount", avatarBuyCount.ToString(), specialItemEvent.SlotList[0].PurchaseCount.ToString()) : System.String.Empty;

        // button working
        view.Find("Button").GetComponent<TButtonEnabler>().enableButton = !isOver;
        view.Find("Button/Label").GetComponent<UILabel>().text = price;
        // The currency icon appears only for in-game currency prices on an offer that is not sold
        // out.
        view.Find("Button/Icon").gameObject.SetActive(!isOver && !String.IsNullOrEmpty(costKind));

        if (view.Find("Button/Icon").gameObject.activeSelf)
        {
            // The icon texture is looked up by the same name stored in costKind.
            view.Find("Button/Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetItemIconTextureByName(costKind);
        }
    }

    /// <summary>
    /// Gacha period ticket offer. While the avatar may buy a ticket it shows the buy button with
    /// its price; otherwise it shows the days left on the current ticket. The table row is keyed by
    /// currentPayEvent.eventID, and the method returns when that row is null.
    /// </summary>
    void ResetGachaPeriodTicketShopLayOut(Transform view)
    {
        var playerData = ManagerBase<DataManager>.Instance.GetMyAvatar();

        var gachaEvent = BlueprintStorage.Instance.Tables.GachaPeriodTicketShop[currentPayEvent.eventID];

        if (gachaEvent == null)
        {
            return;
        }

        string price = null;
        string costKind = null;

        // The button and the remaining-time label are mutually exclusive.
        bool isActive = playerData.CanBuyGachaPeriodTicket();

        view.Find("Button").gameObject.SetActive(isActive);
        view.Find("RemainTime").gameObject.SetActive(!isActive);

        if (isActive)
        {
            // The price follows the same order as the luxury offer: store payment first, then
            // coin, heart and crystal.
            var saleItem = ManagerBase<DataManager>.Instance.GetMyAvatar().PaymentEventList.Find((a) => { return (a.Category == SaleItemCategory.GachaPeriodTicketShop) && (a.ID == gachaEvent.GachaPeriodTicketShopID); });

            if (saleItem != null)
            {
                if (saleItem.Payment > 0)
                {
                    price = ManagerBase<DataManager>.Instance.GetPriceString(saleItem.Payment);
                }
                else
                {
                    if (saleItem.CostCoin > 0)
                    {
                        price = saleItem.CostCoin.ToNumberString();
                        costKind = "Coin";
                    }
                    else if (saleItem.CostHeart > 0)
                    {
                        price = saleItem.CostHeart.ToNumberString();
                        costKind = "Heart";
                    }
                    else if (saleItem.CostCrystal > 0)
                    {
                        price = saleItem.CostCrystal.ToNumberString();
                        costKind = "Crystal";
                    }
                }
            }

            // button working
            view.Find("Button").GetComponent<TButtonEnabler>().enableButton = isActive;
            view.Find("Button/Label").GetComponent<UILabel>().text = price;
            view.Find("Button/Icon").gameObject.SetActive(isActive && !String.IsNullOrEmpty(costKind));
        }
        else
        {
            // Formats the remaining days into the Event_TicketDate string.
            view.Find("RemainTime/Label").GetComponent<UILabel>().text = StringUtil.GetUIString("Event_TicketDate", playerData.GetGachaPeriodRemainDays().ToString());
        }

        // The icon texture is assigned only when the icon is active, using the name held in
        // costKind.
        if (view.Find("Button/Icon").gameObject.activeSelf)
        {
            view.Find("Button/Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetItemIconTextureByName(costKind);
        }
    }

    /// <summary>
    /// Builds the step list for a money achievement event. It shows expiry and optional daily
    /// refresh countdowns, creates one slot per step wired to OnClickMoneyAchieve, and scrolls to
    /// the next claimable step. A null view is accepted only while the current event is of this
    /// type, whose own view is then used.
    /// </summary>
    void ResetMoneyAchieveEventLayOut(Transform view)
    {
        if (view == null)
        {
            switch (currentPayEvent.eventData.EventType)
            {
                case PayEventType.MoneyAchieveEvent:
                    view = currentPayEvent.view;
                    break;
                default:
                    return;
            }
        }

        isRequestLock = false;

        // Cleared before scanning so a slot from the previously shown list is never scrolled to.
        canRewardSlot = null;

        // clear child
        var grid = view.Find("ScrollView/Slots").GetComponent<UIGrid>();
        var scrollView = view.Find("ScrollView").GetComponent<UIScrollView>();

        if (isChangeData)
        {
            scrollView.ResetPosition();
        }

        view.Find("BG").GetComponent<UIDragScrollView>().scrollView = scrollView;

        var objectList = new List<Transform>();
        foreach (Transform child in grid.transform)
            objectList.Add(child);
        for (int i = 0; i < objectList.Count; ++i)
        {
            objectList[i].parent = null;
            GameObject.Destroy(objectList[i].gameObject);
            objectList[i] = null;
        }

        // The event definition and the avatar's progress are separate lists matched by the same
        // reference. The progress list may be null, in which case no step counts as reached.
        var accumulationEvent = ManagerBase<DataManager>.Instance.GetMyAvatar().MoneyAchieveEventList.Find((obj) => { return obj.MoneyAchieveEventRef == currentPayEvent.eventID; });
        AvatarMoneyAchieveEvent avatarAccumulationEvent = null;
        if (ManagerBase<DataManager>.Instance.GetMyAvatar().AvatarMoneyAchieveEventList != null)
        {
            avatarAccumulationEvent = ManagerBase<DataManager>.Instance.GetMyAvatar().AvatarMoneyAchieveEventList.Find((obj) => { return obj.MoneyAchieveEventRef == currentPayEvent.eventID; });
        }

        // expire time
        var obj = scrollView.transform.Find("Desc/RemainTime");
        StartCoroutine(CheckExpireTime(obj, accumulationEvent.EndAt));

        // refresh time
        var refreshTimeObj = scrollView.transform.Find("Desc/RefreshTime");
        // Repeating events show the next daily refresh. The loop steps from StartAt in whole days
        // until it reaches or passes now. For example, StartAt on day 1 at 10:00 with now on day 3
        // at 15:00 gives day 4 at 10:00. If that is at or after EndAt, no refresh is shown.
        if (accumulationEvent.Repeat == true)
        {
            refreshTimeObj.gameObject.SetActive(true);
            DateTime refreshTime = accumulationEvent.StartAt;
            for (; refreshTime < ManagerBase<NetworkManager>.Instance.Now; refreshTime = refreshTime.AddDays(1))
            {
                ;
            }

            if (refreshTime >= accumulationEvent.EndAt)
            {
                refreshTimeObj.gameObject.SetActive(false);
            }
            else
                StartCoroutine(CheckExpireTime(refreshTimeObj, refreshTime));
        }
        else
        {
            refreshTimeObj.gameObject.SetActive(false);
        }

        // add attend reward slots
        foreach (var step in accumulationEvent.StepList)
        {
            var emptySlot = NGUITools.AddChild(grid.gameObject, moneyAccumulationSlotPrefab);
            emptySlot.name = step.Step.ToString("D2");

            // Copied into locals that the click lambda below captures together with its own slot
            // object.
            int refId = accumulationEvent.MoneyAchieveEventRef;
            short stepNo = step.Step;

            // Only the step right after the last rewarded one is claimable. With RewardStep 2,
            // steps 1 and 2 are passed as already rewarded, step 3 as claimable, and later steps
            // as neither.
            bool canReward = (avatarAccumulationEvent == null) ? false : (avatarAccumulationEvent.RewardStep + 1 == step.Step);

            if (canRewardSlot == null && canReward)
            {
                canRewardSlot = emptySlot.transform;
            }

            // Progress is the avatar's ActionValue, or 0 without a record.
            emptySlot.GetComponent<MoneyAccumulationSlot>().UpdateSlot(accumulationEvent, step, scrollView, () => { OnClickMoneyAchieve(emptySlot, refId, stepNo); }, avatarAccumulationEvent == null ? 0 : avatarAccumulationEvent.ActionValue,
                avatarAccumulationEvent == null ? false : avatarAccumulationEvent.RewardStep >= step.Step,
                avatarAccumulationEvent == null ? false : (avatarAccumulationEvent.RewardStep + 1 == step.Step));
        }
        grid.Reposition();

        // This view is shared with the goal item layout, which shows the button, so it is hidden
        // here explicitly.
        var payButton = view.Find("ScrollView/Desc/Button");
        payButton.gameObject.SetActive(false);

        if (canRewardSlot != null)
        {
            StartCoroutine(ScrollToRewardable(grid));
        }
    }

    /// <summary>
    /// Waits frame by frame until the popup reports Expanded, then tweens the list so the claimable
    /// slot is in view. scrollToY is clamped to 0 so slots above the list origin cause no scroll.
    /// For example, with the slot at y = -300 and the list at 0, the list moves to y = 300 while
    /// the clip offset tweens from 0 to -300 over 0.4 seconds.
    /// </summary>
    IEnumerator ScrollToRewardable(UIGrid slotGrid)
    {
        while (currentState != WidgetState.Expanded)
            yield return null;
        // Checked again after waiting because a rebuild during the wait may have cleared it.
        if (canRewardSlot != null)
        {
            UIScrollView slotGridScrollView = slotGrid.transform.parent.GetComponent<UIScrollView>();
            float scrollFromY = slotGridScrollView.transform.localPosition.y;
            float scrollToY = Mathf.Min((float)canRewardSlot.localPosition.y, 0);
            UIPanel panel = slotGridScrollView.GetComponent<UIPanel>();
            if (scrollToY != 0)
            {
                LeanTween.moveLocalY(slotGridScrollView.gameObject, -scrollToY, 0.4f).setEase(LeanTweenType.easeInCubic);
                // Clip offset and panel position must change together or the visible window drifts
                // from the content.
                LeanTween.value(panel.gameObject, (float v) =>
                {
                    panel.clipOffset = new Vector2(0, v);
                }, -scrollFromY, scrollToY, 0.4f).setEase(LeanTweenType.easeInCubic);

            }
        }
    }

    /// <summary>
    /// Goal item event: a purchasable package whose steps unlock rewards. Step slots are built as
    /// in the money achievement layout. The countdown target and the buy button then depend on
    /// whether the avatar has bought it, which is taken as an avatar record existing. A null view
    /// is accepted only for the current event of this type.
    /// </summary>
    void ResetGoalItemEventLayOut(Transform view)
    {
        if (view == null)
        {
            switch (currentPayEvent.eventData.EventType)
            {
                case PayEventType.GoalItemEvent:
                    view = currentPayEvent.view;
                    break;
                default:
                    return;
            }
        }

        isRequestLock = false;

        canRewardSlot = null;

        // clear child
        var grid = view.Find("ScrollView/Slots").GetComponent<UIGrid>();
        var scrollView = view.Find("ScrollView").GetComponent<UIScrollView>();
        if (isChangeData)
        {
            scrollView.ResetPosition();
        }
        view.Find("BG").GetComponent<UIDragScrollView>().scrollView = scrollView;

        var objectList = new List<Transform>();
        foreach (Transform child in grid.transform)
            objectList.Add(child);
        for (int i = 0; i < objectList.Count; ++i)
        {
            objectList[i].parent = null;
            GameObject.Destroy(objectList[i].gameObject);
            objectList[i] = null;
        }

        // Both lists are keyed by SaleItemRef, which is also this event's eventID.
        var goalItemEvent = ManagerBase<DataManager>.Instance.GetMyAvatar().GoalItemEventList.Find((obj) => { return obj.SaleItemRef == currentPayEvent.eventID; });
        AvatarGoalItemEvent avatarGoalItemEvent = null;

        if (ManagerBase<DataManager>.Instance.GetMyAvatar().AvatarGoalItemEventList != null)
        {
            avatarGoalItemEvent = ManagerBase<DataManager>.Instance.GetMyAvatar().AvatarGoalItemEventList.Find((obj) => { return obj.SaleItemRef == currentPayEvent.eventID; });
        }

        // add attend reward slots
        foreach (var step in goalItemEvent.StepList)
        {
            var emptySlot = NGUITools.AddChild(grid.gameObject, moneyAccumulationSlotPrefab);
            emptySlot.name = step.Step.ToString("D2");

            int refId = goalItemEvent.SaleItemRef;
            short stepNo = step.Step;

            bool canReward = (avatarGoalItemEvent == null) ? false : (avatarGoalItemEvent.RewardStep + 1 == step.Step);

            if (canRewardSlot == null && canReward)
            {
                canRewardSlot = emptySlot.transform;
            }

            emptySlot.GetComponent<MoneyAccumulationSlot>().UpdateSlot(goalItemEvent, step, scrollView, () => { OnClickGoalItem(emptySlot, refId, stepNo); }, avatarGoalItemEvent == null ? 0 : avatarGoalItemEvent.ActionValue,
                avatarGoalItemEvent == null ? false : avatarGoalItemEvent.RewardStep >= step.Step,
                avatarGoalItemEvent == null ? false : (avatarGoalItemEvent.RewardStep + 1 == step.Step));
        }
        grid.Reposition();

        if (canRewardSlot != null)
        {
            StartCoroutine(ScrollToRewardable(grid));
        }

        // expire time
        string price = null;
        string costKind = null;

        // An avatar record exists only after purchase, so its presence counts as bought.
        bool isBuy = (avatarGoalItemEvent != null);

        // The CheckExpireTime started next clears this flag synchronously when it starts.
        isResetExpiredTime = true;

        var remainTimeObj = scrollView.transform.Find("Desc/RemainTime");
        // After purchase the countdown targets the reward claim deadline instead of the sale end.
        if (isBuy)
        {
            // 구매완료 상태 표시.
            StartCoroutine(CheckExpireTime(remainTimeObj, goalItemEvent.RewardExpireAt));
        }
        else
        {
            StartCoroutine(CheckExpireTime(remainTimeObj, goalItemEvent.EndAt));
        }

        // refresh time
        var refreshTimeObj = scrollView.transform.Find("Desc/RefreshTime");
        if (goalItemEvent.Repeat == true)
        {
            refreshTimeObj.gameObject.SetActive(true);
            DateTime refreshTime = goalItemEvent.StartAt;
            for (; refreshTime < ManagerBase<NetworkManager>.Instance.Now; refreshTime = refreshTime.AddDays(1))
            {
                ;
            }

            if (refreshTime >= goalItemEvent.EndAt)
            {
                refreshTimeObj.gameObject.SetActive(false);
            }
            else
                StartCoroutine(CheckExpireTime(refreshTimeObj, refreshTime));
        }
        else
        {
            refreshTimeObj.gameObject.SetActive(false);
        }

        // The sale item is looked up even when bought, because the icon block below reads its
        // ticket cost.
        var saleItem = ManagerBase<DataManager>.Instance.GetMyAvatar().PaymentEventList.Find((a) => { return (a.Category == SaleItemCategory.GoalItemEvent) && (a.ID == goalItemEvent.SaleItemRef); });

        if (!isBuy)
        {
            if (saleItem != null)
            {
                if (saleItem.Payment > 0)
                {
                    price = ManagerBase<DataManager>.Instance.GetPriceString(saleItem.Payment);
                }
                else
                {
                    if (saleItem.CostCoin > 0)
                    {
                        price = saleItem.CostCoin.ToNumberString();
                        costKind = "Coin";
                    }
                    else if (saleItem.CostHeart > 0)
                    {
                        price = saleItem.CostHeart.ToNumberString();
                        costKind = "Heart";
                    }
                    else if (saleItem.CostCrystal > 0)
                    {
                        price = saleItem.CostCrystal.ToNumberString();
                        costKind = "Crystal";
                    }
                    else if (saleItem.CostTicket != null)
                    {
                        // Ticket-priced items show the required ticket count; the icon below
                        // becomes that ticket's own icon.
                        price = saleItem.CostTicket.Count.ToNumberString();
                        costKind = "Ticket";
                    }
                }
            }
        }
        else
        {
            // A bought package shows BTN_Paid and a disabled button.
            price = StringUtil.GetUIString("BTN_Paid");
        }

        //보유량 체크.
        var stateObj = view.Find("ScrollView/Desc/Button");
        // The shared view's button is hidden by the money and achieve layouts, so it must be
        // switched on here.
        stateObj.gameObject.SetActive(true);

        // button working
        stateObj.GetComponent<TButtonEnabler>().enableButton = !isBuy;
        stateObj.Find("Label").GetComponent<UILabel>().text = price;
        stateObj.Find("Icon").gameObject.SetActive(!isBuy && !String.IsNullOrEmpty(costKind));
        // The icon is active only for an unbought item priced in in-game currency or tickets.
        if (stateObj.Find("Icon").gameObject.activeSelf)
        {
            if (saleItem.CostTicket != null)
            {
                // The button is disabled when the avatar holds fewer of the ticket than
                // CostTicket.Count, for example 2 held against 3 required.
                if (ManagerBase<DataManager>.Instance.GetMyAvatar().Ticket.FindItemByRefID(saleItem.CostTicket.ItemRef) < saleItem.CostTicket.Count)
                {
                    stateObj.GetComponent<TButtonEnabler>().enableButton = false;
                }

                stateObj.Find("Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetTicketIconTextureById(saleItem.CostTicket.ItemRef);// 필요 티켓의 아이콘으로 교체.
            }
            else
                stateObj.Find("Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetItemIconTextureByName(costKind);
        }
    }


    /// <summary>
    /// Goal achievement event: the same step list, countdowns and auto-scroll as the money
    /// achievement layout, with clicks sent to OnClickGoalAchieve and no purchase button. A null
    /// view is accepted only for the current event of this type.
    /// </summary>
    void ResetGoalAchieveEventLayOut(Transform view)
    {
        if (view == null)
        {
            switch (currentPayEvent.eventData.EventType)
            {
                case PayEventType.GoalAchieveEvent:
                    view = currentPayEvent.view;
                    break;
                default:
                    return;
            }
        }

        isRequestLock = false;

        canRewardSlot = null;

        // clear child
        var grid = view.Find("ScrollView/Slots").GetComponent<UIGrid>();
        var scrollView = view.Find("ScrollView").GetComponent<UIScrollView>();
        if (isChangeData)
        {
            scrollView.ResetPosition();
        }
        view.Find("BG").GetComponent<UIDragScrollView>().scrollView = scrollView;

        var objectList = new List<Transform>();
        foreach (Transform child in grid.transform)
            objectList.Add(child);
        for (int i = 0; i < objectList.Count; ++i)
        {
            objectList[i].parent = null;
            GameObject.Destroy(objectList[i].gameObject);
            objectList[i] = null;
        }

        var goalAchieveEvent = ManagerBase<DataManager>.Instance.GetMyAvatar().GoalAchieveEventList.Find((obj) => { return obj.GoalAchieveEventRef == currentPayEvent.eventID; });
        AvatarGoalAchieveEvent avatarGoalAchieveEvent = null;
        if (ManagerBase<DataManager>.Instance.GetMyAvatar().AvatarGoalAchieveEventList != null)
        {
            avatarGoalAchieveEvent = ManagerBase<DataManager>.Instance.GetMyAvatar().AvatarGoalAchieveEventList.Find((obj) => { return obj.GoalAchieveEventRef == currentPayEvent.eventID; });
        }

        // expire time
        var obj = scrollView.transform.Find("Desc/RemainTime");
        StartCoroutine(CheckExpireTime(obj, goalAchieveEvent.EndAt));

        var refreshTimeObj = scrollView.transform.Find("Desc/RefreshTime");
        if (goalAchieveEvent.Repeat == true)
        {
            refreshTimeObj.gameObject.SetActive(true);
            DateTime refreshTime = goalAchieveEvent.StartAt;
            for (; refreshTime < ManagerBase<NetworkManager>.Instance.Now; refreshTime = refreshTime.AddDays(1))
            {
                ;
            }

            if (refreshTime >= goalAchieveEvent.EndAt)
            {
                refreshTimeObj.gameObject.SetActive(false);
            }
            else
                StartCoroutine(CheckExpireTime(refreshTimeObj, refreshTime));
        }
        else
        {
            refreshTimeObj.gameObject.SetActive(false);
        }

        // add attend reward slots
        foreach (var step in goalAchieveEvent.StepList)
        {
            var emptySlot = NGUITools.AddChild(grid.gameObject, moneyAccumulationSlotPrefab);
            emptySlot.name = step.Step.ToString("D2");

            int goalAchieveEventRef = goalAchieveEvent.GoalAchieveEventRef;
            short stepNo = step.Step;

            // Only the step after RewardStep is claimable, as in the money achievement layout.
            bool canReward = (avatarGoalAchieveEvent == null) ? false : (avatarGoalAchieveEvent.RewardStep + 1 == step.Step);

            if (canRewardSlot == null && canReward)
            {
                canRewardSlot = emptySlot.transform;
            }

            emptySlot.GetComponent<MoneyAccumulationSlot>().UpdateSlot(goalAchieveEvent, step, scrollView, () => { OnClickGoalAchieve(emptySlot, goalAchieveEventRef, stepNo); }, avatarGoalAchieveEvent == null ? 0 : avatarGoalAchieveEvent.ActionValue,
                avatarGoalAchieveEvent == null ? false : avatarGoalAchieveEvent.RewardStep >= step.Step,
                avatarGoalAchieveEvent == null ? false : (avatarGoalAchieveEvent.RewardStep + 1 == step.Step));
        }
        grid.Reposition();

        // The button in the shared view is hidden because this event is not bought.
        var payButton = view.Find("ScrollView/Desc");
        payButton.Find("Button").gameObject.SetActive(false);

        if (canRewardSlot != null)
        {
            StartCoroutine(ScrollToRewardable(grid));
        }
    }

    /// <summary>
    /// The banner wait panel under Child covers the image while it downloads; it is separate from
    /// iapWaitPanel.
    /// </summary>
    void WaitingStart()
    {
        var panel = transform.Find("Child/WaitPanel").GetComponent<TWaitPanel>();

        panel.Play();
    }

    void WaitingEnd()
    {
        var panel = transform.Find("Child/WaitPanel").GetComponent<TWaitPanel>();

        panel.Stop();
    }

    /// <summary>
    /// Ignores a finished download for a tab index that is no longer selected, so a slow download
    /// from an earlier tab does not stop the spinner of the current one.
    /// </summary>
    void WaitingEnd(int tab)
    {
        if (tab != currentTab) return;
        WaitingEnd();
    }

    /// <summary>
    /// Stops the purchase indicator once no store purchase is in progress, so it never stays up
    /// after a purchase ends outside this widget.
    /// </summary>
    protected override void OnUpdateState()
    {
        base.OnUpdateState();

        // for safe
        if (iapWaitPanel.IsPlaying() == true)
        {
            if (CylarixHubMain.Instance.InProgressIAP() == false)
            {
                iapWaitPanel.Stop();
            }
        }
    }

    /// <summary>
    /// Claims one day of the monthly board. It does nothing while a request is pending or when the
    /// slot is not rewardable, and sends the month, the day and the slot's screen position.
    /// </summary>
    private void OnClickRewardSlot(GameObject slot)
    {
        if (isRequestLock)
            return;
        var attendance = ManagerBase<DataManager>.Instance.GetMyAvatar().Attendance;

        var loginEventSlot = slot.GetComponent<LoginEventSlot>();
        if (loginEventSlot.rewardable == false) return;

        isRequestLock = true;

        // send request attend event
        NetworkHelper.SendAttendanceBasicAttend(attendance.Month, loginEventSlot.dayNo, GUIUtil.UIWorldToUIScreenPoint(loginEventSlot.transform.position));
    }


    /// <summary>
    /// Claims one day of an attendance or comeback event. The event type of the current selection
    /// decides which request is sent, since both types share the view and slot callback.
    /// </summary>
    private void OnClickLoginEventRewardSlot(GameObject slot)
    {
        if (isRequestLock)
            return;

        var loginEventSlot = slot.GetComponent<LoginEventSlot>();
        if (loginEventSlot.rewardable == false) return;

        isRequestLock = true;

        if (currentPayEvent.eventData.EventType == PayEventType.AttendanceEvent)
        {
            NetworkHelper.SendAttendanceEventAttend(GUIUtil.UIWorldToUIScreenPoint(slot.transform.position), currentPayEvent.eventID, loginEventSlot.dayNo);
        }
        else
        {
            NetworkHelper.SendAttendanceComebackEventAttend(GUIUtil.UIWorldToUIScreenPoint(slot.transform.position), currentPayEvent.eventID, loginEventSlot.dayNo);
        }
    }

    /// <summary>
    /// Claims the completion reward of the current attendance or comeback event, chosen by event
    /// type as in the day handler.
    /// </summary>
    private void OnClickLoginEventFinishRewardSlot(GameObject slot)
    {
        if (isRequestLock)
            return;

        var loginEventSlot = slot.GetComponent<LoginEventSlot>();
        if (loginEventSlot.rewardable == false) return;

        isRequestLock = true;

        if (currentPayEvent.eventData.EventType == PayEventType.AttendanceEvent)
        {
            NetworkHelper.SendAttendanceEventReward(GUIUtil.UIWorldToUIScreenPoint(slot.transform.position), currentPayEvent.eventID);
        }
        else
        {
            NetworkHelper.SendAttendanceComebackEventReward(GUIUtil.UIWorldToUIScreenPoint(slot.transform.position), currentPayEvent.eventID);
        }

    }

    /// <summary>
    /// Claims one step of a money achievement event. The reference and step come from the slot's
    /// click lambda, and the slot's screen position is sent with the request.
    /// </summary>
    public void OnClickMoneyAchieve(GameObject view, int moneyAccumulationRef, short stepNo)
    {
        if (isRequestLock)
            return;

        isRequestLock = true;

        //조건 클리어(보상 버튼 활성화된 상태) 체크.
        var accumulationEvent = ManagerBase<DataManager>.Instance.GetMyAvatar().MoneyAchieveEventList.Find((obj) => { return obj.MoneyAchieveEventRef == moneyAccumulationRef; });

        if (accumulationEvent != null)
        {
            NetworkHelper.SendMoneyAchieveEventRewardCollect(moneyAccumulationRef, stepNo, GUIUtil.UIWorldToUIScreenPoint(view.transform.position));
        }
    }

    /// <summary>
    /// Claims one goal item step, keyed by the package's sale item reference.
    /// </summary>
    public void OnClickGoalItem(GameObject view, int SaleItemRef, short stepNo)
    {
        if (isRequestLock)
            return;

        isRequestLock = true;

        NetworkHelper.SendGoalItemEventRewardCollect(SaleItemRef, stepNo, GUIUtil.UIWorldToUIScreenPoint(view.transform.position));
    }

    /// <summary>
    /// Claims one goal achievement step.
    /// </summary>
    public void OnClickGoalAchieve(GameObject view, int goalAchieveEventRef, short stepNo)
    {
        if (isRequestLock)
            return;

        isRequestLock = true;

        NetworkHelper.SendGoalAchieveEventRewardCollect(goalAchieveEventRef, stepNo, GUIUtil.UIWorldToUIScreenPoint(view.transform.position));
    }

    /// <summary>
    /// Buy handler for the special and luxury item offers. It reads the event from
    /// currentPayEvent.eventData.EventInfo and buys the sale item of SlotList[0]. It does nothing
    /// while a store purchase is in progress, or when the event or its slots are missing.
    /// </summary>
    public void OnClickGetItem()
    {
        var specialItemEvent = currentPayEvent.eventData.EventInfo as SpecialItemEvent;
        if (specialItemEvent == null || specialItemEvent.SlotList == null)
        {
            return;
        }

        if (CylarixHubMain.Instance.InProgressIAP() == true)
        {
            return;
        }

        var saleItem = ManagerBase<DataManager>.Instance.GetMyAvatar().PaymentEventList.Find((a) => { return (a.Category == SaleItemCategory.SpecialItemEventSlot) && (a.ID == specialItemEvent.SlotList[0].SaleItemRef); });

        if (saleItem != null)
        {
            if (saleItem.Payment > 0)
            {
                // A store payment needs payments enabled for the avatar; otherwise an alert is
                // shown at the widget's position.
                if (!ManagerBase<DataManager>.Instance.GetMyAvatar().IsPaymentEnabled())
                {
                    ManagerBase<WidgetManager>.Instance.Alert(GUIUtil.UIWorldToUIScreenPoint(transform.position), AlertMessageType.Info, "alert_payment_disabled");
                    return;
                }
                var payment = BlueprintStorage.Instance.Tables.Payment[saleItem.Payment];

                if (payment != null)
                {
                    // Shown before any store call; OnUpdateState stops it once InProgressIAP
                    // reports false.
                    iapWaitPanel.Play();

                    // App Store and Google Play builds start a store purchase by product code,
                    // passing the sale item ID. Any other build records the payment with the
                    // server directly, bracketed by BeginIAPTransaction and FinishIAPTransaction,
                    // the latter called from the server callback.
                    switch (GameConfig.Build.MarketType)
                    {
                        case MarketType.AppleAppStore:
                            CylarixHubMain.Instance.PurchaseProduct(payment.AppleProductCode, saleItem.ID);
                            break;
                        case MarketType.GooglePlayStore:
                            CylarixHubMain.Instance.PurchaseProduct(payment.GoogleProductCode, saleItem.ID);
                            break;
                        default:
                            CylarixHubMain.Instance.BeginIAPTransaction();

                            var paymentInfo = new PaymentInfo
                            {
                                PaymentRef = payment.ID
                            };

                            NetworkHelper.SendSaleItemPaymentCollect(saleItem.ID, String.Empty, paymentInfo, (result, logArgs) =>
                            {
                                CylarixHubMain.Instance.FinishIAPTransaction();
                            });
                            break;
                    }

                }
                else
                {
                    DCon.LogError("payment is null : " + saleItem.ID);
                }

            }
            else
            {
                // Costs are checked in the same order as the price label: coin, then heart, then
                // crystal. A shortfall opens the matching shop or shows an alert instead of
                // sending the buy request.
                if (saleItem.CostCoin > 0)
                {
                    if (ManagerBase<DataManager>.Instance.GetMyAvatar().Money.Coin < saleItem.CostCoin)
                    {
                        ManagerBase<UIManager>.Instance.ShowCoinShopWidget();
                    }
                    else
                    {
                        NetworkHelper.SendSpecialItemEventBuy(saleItem.ID);
                    }
                }
                else if (saleItem.CostHeart > 0)
                {
                    if (ManagerBase<DataManager>.Instance.GetMyAvatar().Money.Heart < saleItem.CostHeart)
                    {
                        ManagerBase<WidgetManager>.Instance.Alert(AlertMessageType.Prohibition, "Alert_NotEnoughHeart");
                    }
                    else
                    {
                        NetworkHelper.SendSpecialItemEventBuy(saleItem.ID);
                    }
                }
                else if (saleItem.CostCrystal > 0)
                {
                    if (ManagerBase<DataManager>.Instance.GetMyAvatar().Money.Crystal < saleItem.CostCrystal)
                    {
                        ManagerBase<UIManager>.Instance.ShowDiamondShopWidget();
                    }
                    else
                    {
                        NetworkHelper.SendSpecialItemEventBuy(saleItem.ID);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Buy handler for the gacha period ticket offer. The store payment path is the same as in
    /// OnClickGetItem, keyed by the table row of currentPayEvent.eventID.
    /// </summary>
    public void OnClickGetGachaTicketItem()
    {
        var gachaEvent = BlueprintStorage.Instance.Tables.GachaPeriodTicketShop[currentPayEvent.eventID];
        if (gachaEvent == null)
        {
            return;
        }

        if (CylarixHubMain.Instance.InProgressIAP() == true)
        {
            return;
        }

        var saleItem = ManagerBase<DataManager>.Instance.GetMyAvatar().PaymentEventList.Find((a) => { return (a.Category == SaleItemCategory.GachaPeriodTicketShop) && (a.ID == gachaEvent.GachaPeriodTicketShopID); });

        if (saleItem != null)
        {
            if (saleItem.Payment > 0)
            {
                if (!ManagerBase<DataManager>.Instance.GetMyAvatar().IsPaymentEnabled())
                {
                    ManagerBase<WidgetManager>.Instance.Alert(GUIUtil.UIWorldToUIScreenPoint(transform.position), AlertMessageType.Info, "alert_payment_disabled");
                    return;
                }
                var payment = BlueprintStorage.Instance.Tables.Payment[saleItem.Payment];

                if (payment != null)
                {
                    iapWaitPanel.Play();

                    switch (GameConfig.Build.MarketType)
                    {
                        case MarketType.AppleAppStore:
                            CylarixHubMain.Instance.PurchaseProduct(payment.AppleProductCode, saleItem.ID);
                            break;
                        case MarketType.GooglePlayStore:
                            CylarixHubMain.Instance.PurchaseProduct(payment.GoogleProductCode, saleItem.ID);
                            break;
                        default:
                            CylarixHubMain.Instance.BeginIAPTransaction();

                            var paymentInfo = new PaymentInfo
                            {
                                PaymentRef = payment.ID
                            };

                            NetworkHelper.SendSaleItemPaymentCollect(saleItem.ID, String.Empty, paymentInfo, (result, logArgs) =>
                            {
                                CylarixHubMain.Instance.FinishIAPTransaction();
                            });
                            break;
                    }

                }
                else
                {
                    DCon.LogError("payment is null : " + saleItem.ID);
                }

            }
            else
            {
                if (saleItem.CostCoin > 0)
                {
                    if (ManagerBase<DataManager>.Instance.GetMyAvatar().Money.Coin < saleItem.CostCoin)
                    {
                        ManagerBase<UIManager>.Instance.ShowCoinShopWidget();
                    }
                }
                else if (saleItem.CostHeart > 0)
                {
                    if (ManagerBase<DataManager>.Instance.GetMyAvatar().Money.Heart < saleItem.CostHeart)
                    {
                        ManagerBase<WidgetManager>.Instance.Alert(AlertMessageType.Prohibition, "Alert_NotEnoughHeart");
                    }
                }
                else if (saleItem.CostCrystal > 0)
                {
                    if (ManagerBase<DataManager>.Instance.GetMyAvatar().Money.Crystal < saleItem.CostCrystal)
                    {
                        ManagerBase<UIManager>.Instance.ShowDiamondShopWidget();
                    }
                }
            }
        }
    }

    public void OnClickGoCrystalShop()
    {
        ManagerBase<UIManager>.Instance.ShowDiamondShopWidget();
    }

    /// <summary>
    /// Closes only when fully expanded. Coroutines are stopped and the countdown flag raised before
    /// leaving, and the main HUD is told to refresh its new-event icon.
    /// </summary>
    public void OnClickClose()
    {
        if (!IsExpanded()) return;

        StopAllCoroutines();
        isResetExpiredTime = true;

        //MainHUDWidget display event/package dirty setting
        MainHUDWidget.SetDirtyNewIcon();

        ManagerBase<UIManager>.Instance.ChangeToBasicState();
    }

    /// <summary>
    /// Back navigation is ignored while a store purchase is running.
    /// </summary>
    void OnNavigateBack()
    {
        if (iapWaitPanel.IsPlaying())
        {
            return;
        }

        OnClickClose();
    }

    /// <summary>
    /// Buys the next missing attendance day. It finds the table day right after LastAttendDayNo.
    /// When all free attends are used, it checks the crystal price against the avatar's balance
    /// before sending, and shows UnderflowCrystal if the avatar cannot pay.
    /// </summary>
    public void OnClickSupply(GameObject button)
    {
        var attendance = ManagerBase<DataManager>.Instance.GetMyAvatar().Attendance;
        var avatarAttendance = ManagerBase<DataManager>.Instance.GetMyAvatar().AvatarAttendance;

        if (isRequestLock)
            return;

        foreach (var day in attendance.DayList)
        {
            // For example, with day 9 as the last attended, day 10 is requested.
            if (day.DayNo == avatarAttendance.LastAttendDayNo + 1)
            {
                if (avatarAttendance.LastAttendDayNo >= avatarAttendance.CanAttendDayNo)
                {
                    // double check
                    int needCrystal = 0;
                    if (avatarAttendance.RemainExtraCount == 3)
                        needCrystal = BlueprintStorage.Instance.GetConstantInt(ConstantType.AttendanceBasicExtraAttendCost1);
                    else if (avatarAttendance.RemainExtraCount == 2)
                        needCrystal = BlueprintStorage.Instance.GetConstantInt(ConstantType.AttendanceBasicExtraAttendCost2);
                    else if (avatarAttendance.RemainExtraCount == 1)
                        needCrystal = BlueprintStorage.Instance.GetConstantInt(ConstantType.AttendanceBasicExtraAttendCost3);

                    if (ManagerBase<DataManager>.Instance.GetMyAvatar().Money.Crystal < needCrystal)
                    {
                        JobHelper.Push(Jobs.WarningMessage("UnderflowCrystal", null));
                        return;
                    }
                }

                NetworkHelper.SendAttendanceBasicExtraAttend(attendance.Month, day.DayNo, GUIUtil.UIWorldToUIScreenPoint(button.transform.position));
                break;
            }
        }

        isRequestLock = true;
    }

    /// <summary>
    /// Opens the linked page for a web link event, but only when the event has a banner URL.
    /// </summary>
    public void OnClickWebLink(GameObject button)
    {
        if (currentPayEvent.eventData.EventType == PayEventType.CafeEvent && !string.IsNullOrEmpty(currentPayEvent.imageUrl))
        {
            UnityEngine.Application.OpenURL(currentPayEvent.linkUrl);
        }
    }

    /// <summary>
    /// Buy handler for the goal item package. For this event type eventID equals the package's sale
    /// item reference (see ResetPayEventDataEx), so it is the ID sent to the store and to
    /// SendSaleItemPaymentCollect. In-game currency costs are checked in the order coin, heart,
    /// crystal, then ticket.
    /// </summary>
    public void OnClickGoalItemPayButton(GameObject button)
    {
        if (currentPayEvent.eventData.EventType == PayEventType.GoalItemEvent)
        {
            var goalItemEvent = ManagerBase<DataManager>.Instance.GetMyAvatar().GoalItemEventList.Find((obj) => { return obj.SaleItemRef == currentPayEvent.eventID; });
            var saleItem = ManagerBase<DataManager>.Instance.GetMyAvatar().PaymentEventList.Find((a) => { return (a.Category == SaleItemCategory.GoalItemEvent) && (a.ID == goalItemEvent.SaleItemRef); });

            if (saleItem != null)
            {
                if (saleItem.Payment > 0)
                {
                    if (!ManagerBase<DataManager>.Instance.GetMyAvatar().IsPaymentEnabled())
                    {
                        ManagerBase<WidgetManager>.Instance.Alert(GUIUtil.UIWorldToUIScreenPoint(button.transform.position), AlertMessageType.Info, "alert_payment_disabled");
                        return;
                    }
                    var payment = BlueprintStorage.Instance.Tables.Payment[saleItem.Payment];

                    if (payment != null)
                    {
                        iapWaitPanel.Play();

                        switch (GameConfig.Build.MarketType)
                        {
                            case MarketType.AppleAppStore:
                                CylarixHubMain.Instance.PurchaseProduct(payment.AppleProductCode, currentPayEvent.eventID);
                                break;
                            case MarketType.GooglePlayStore:
                                CylarixHubMain.Instance.PurchaseProduct(payment.GoogleProductCode, currentPayEvent.eventID);
                                break;
                            default:
                                CylarixHubMain.Instance.BeginIAPTransaction();

                                var paymentInfo = new PaymentInfo
                                {
                                    PaymentRef = payment.ID
                                };

                                NetworkHelper.SendSaleItemPaymentCollect(currentPayEvent.eventID, String.Empty, paymentInfo, (result, logArgs) =>
                                {
                                    CylarixHubMain.Instance.FinishIAPTransaction();
                                });
                                break;
                        }

                    }
                    else
                    {
                        DCon.LogError("payment is null : " + saleItem.Payment);
                    }

                }
                else
                {
                    if (saleItem.CostCoin > 0)
                    {
                        if (ManagerBase<DataManager>.Instance.GetMyAvatar().Money.Coin < saleItem.CostCoin)
                        {
                            ManagerBase<UIManager>.Instance.ShowCoinShopWidget();
                        }
                        else
                        {
                            NetworkHelper.SendGoalItemEventBuy(goalItemEvent.SaleItemRef, null, false);
                        }
                    }
                    else if (saleItem.CostHeart > 0)
                    {
                        if (ManagerBase<DataManager>.Instance.GetMyAvatar().Money.Heart < saleItem.CostHeart)
                        {
                            ManagerBase<WidgetManager>.Instance.Alert(AlertMessageType.Prohibition, "Alert_NotEnoughHeart");
                        }
                        else
                        {
                            NetworkHelper.SendGoalItemEventBuy(goalItemEvent.SaleItemRef, null, false);
                        }
                    }
                    else if (saleItem.CostCrystal > 0)
                    {
                        if (ManagerBase<DataManager>.Instance.GetMyAvatar().Money.Crystal < saleItem.CostCrystal)
                        {
                            ManagerBase<UIManager>.Instance.ShowDiamondShopWidget();
                        }
                        else
                        {
                            NetworkHelper.SendGoalItemEventBuy(goalItemEvent.SaleItemRef, null, false);
                        }
                    }
                    else if (saleItem.CostTicket.Count > 0)
                    {
                        // A ticket purchase is sent only when the avatar holds at least
                        // CostTicket.Count of that ticket.
                        if (ManagerBase<DataManager>.Instance.GetMyAvatar().Ticket.FindItemByRefID(saleItem.CostTicket.ItemRef) >= saleItem.CostTicket.Count)
                        {
                            NetworkHelper.SendGoalItemEventBuy(goalItemEvent.SaleItemRef, null, false);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Switches sub-tab within the current category. Tapping the already selected tab does nothing.
    /// </summary>
    public void OnClickTab(GameObject tab)
    {
        if (tab != null)
        {
            int index = 0;
            // Tab names are the two-digit indices set in RefreshSubTab, so 03 parses to 3.
            int.TryParse(tab.name, out index);
            if (currentTab == index)
                return;

            currentTab = index;
            currentPayEvent = GetPayEventFromIndex(currentTab);
            // Stops a banner spinner left over from the previous tab before drawing the new one.
            WaitingEnd();

            // The flag is raised only for this redraw so the new view starts scrolled to the top.
            isChangeData = true;
            SetTabActiveEx();
            ResetTabViewEx();
            isChangeData = false;
        }
    }

    /// <summary>
    /// Switches category and selects its first tab, then redraws the category buttons, sub-tabs and
    /// view in that order.
    /// </summary>
    public void OnClickCategory(GameObject tab)
    {
        if (tab != null)
        {
            int index = currentCategory;
            Int32.TryParse(tab.name, out index);
            if (currentCategory == index)
                return;

            currentCategory = index;
            currentTab = 0;
            currentPayEvent = GetPayEventFromIndex(currentTab);
            WaitingEnd();

            isChangeData = true;
            SetCategoryActiveEx();
            RefreshSubTab();
            ResetTabViewEx();
            isChangeData = false;
        }
    }

    /// <summary>
    /// Opens the popup on a given event. It regenerates the avatar's event data and rebuilds
    /// payEventDic from scratch. It then selects the event of forceTab with eventId, or the first
    /// of that type when eventId is 0. With no events it returns to the basic state and marks the
    /// HUD view dirty.
    /// </summary>
    public void SetForceActivateTab(PayEventType forceTab, bool force, long eventId = 0)
    {
        //강제로 보여줄 이벤트 타입을 받는다.
        this.isForce = force;

        // remake event data
        ManagerBase<DataManager>.Instance.GetMyAvatar().EventData.ResetEventData();

        payEventDic.Clear();

        if (isForce == true)
        {
            ResetPayEventDataEx();
            if (payEventDic == null || payEventDic.Count <= 0)
            {
                ManagerBase<UIManager>.Instance.ChangeToBasicState();
                MainHUDWidget.SetDirtyView();
            }
            else
            {
                // With no match, GetPayEventFromTypeAndID falls back to the first event found.
                currentPayEvent = GetPayEventFromTypeAndID(forceTab, eventId);
                // Derives currentCategory and currentTab from the chosen event before the view is
                // drawn.
                InitCurrentTabs();
                ResetTabViewEx();
            }

            isChangeData = false;
            isForce = false;
        }
    }

    /// <summary>
    /// Merges one event into its category list. Identity is EventType plus eventID. A new,
    /// incomplete event is appended. A known, complete event is removed, and the key is dropped
    /// when the list empties. A known, incomplete event replaces the old entry in place. A complete
    /// event with no entry is ignored. The list is re-sorted by sort after each merge.
    /// </summary>
    private void ChangePayEventData(short categoryKey, PayEvent data)
    {
        if (payEventDic.ContainsKey(categoryKey))
        {
            var payEventList = payEventDic[categoryKey];

            if (payEventList == null)
            {
                payEventList = new List<PayEvent>();
            }

            //동일 이벤트 있는지 체크
            PayEvent capturedData = payEventList.Find((obj) => { return obj.eventData.EventType == data.eventData.EventType && obj.eventID == data.eventID; });

            //신규 추가일 경우, 삭제상태가 아닌경우만 추가.
            if (capturedData == null && data.eventData.isComplete() == false)
            {
                payEventList.Add(data);
            }
            //기존 객체일 경우,
            else
            {
                //삭제 연산일 경우.
                if (data.eventData.isComplete() == true)
                {
                    payEventList.Remove(capturedData);

                    if (payEventList.Count <= 0)
                    {
                        payEventDic.Remove(categoryKey);
                    }
                }
                //갱신 연산일 경우,
                else
                {
                    int index = payEventList.IndexOf(capturedData);
                    // Replacing the object drops its cached banner texture, so the next view of
                    // the tab downloads it again.
                    payEventList[index] = data;
                }
            }

            // Sorted by sort ascending, for example sorts 5, 1, 3 give tab order 1, 3, 5.
            payEventList.Sort((obj1, obj2) => { return (obj1.sort - obj2.sort); });
        }
        else
        {
            // add new event
            if (data.eventData.isComplete() == false)
            {
                List<PayEvent> list = new List<PayEvent>();
                list.Add(data);
                payEventDic.Add(categoryKey, list);

                list.Sort((obj1, obj2) => { return (obj1.sort - obj2.sort); });
            }
        }
    }

    private void ResetPayEventDataEx()
    {
        var avatarData = ManagerBase<DataManager>.Instance.GetMyAvatar();

        foreach (var payEvent in avatarData.EventData.EventList)
        {
            switch (payEvent.EventType)
            {
                case PayEventType.AttendanceEvent:
                    var attendanceEvent = payEvent.EventInfo as QuavaRix.AttendanceEvent;

                    // AttendanceEvent and AttendanceComebackEvent share the AttendanceEvent view;
                    // ResetTabViewEx picks the builder from the type in eventData.
                    PayEvent attendanceEventData = new PayEvent()
                    {
                        eventID = attendanceEvent.AttendanceEventRef,
                        imageUrl = attendanceEvent.ImageUrl,
                        eventCategory = attendanceEvent.EventCategory,
                        view = eventView.Find("AttendanceEvent"),
                        sort = attendanceEvent.EventSort,
                        eventData = payEvent
                    };

                    ChangePayEventData(attendanceEvent.EventCategory, attendanceEventData);

                    break;

                case PayEventType.AttendanceComebackEvent:
                    var attendanceComebackEvent = payEvent.EventInfo as QuavaRix.AttendanceComebackEvent;

                    PayEvent attendanceComebackEventData = new PayEvent()
                    {
                        eventID = attendanceComebackEvent.AttendanceComebackEventRef,
                        imageUrl = attendanceComebackEvent.ImageUrl,
                        eventData = payEvent,
                        eventCategory = attendanceComebackEvent.EventCategory,
                        view = eventView.Find("AttendanceEvent"),
                        sort = attendanceComebackEvent.EventSort
                    };

                    ChangePayEventData(attendanceComebackEvent.EventCategory, attendanceComebackEventData);
                    break;

                case PayEventType.Attendance:
                    var basicAttendance = payEvent.EventInfo as QuavaRix.AttendanceBasic;

                    // Basic attendance has no ID and no banner, so ResetTabViewEx skips the image
                    // download for it.
                    PayEvent basicAttendanceData = new PayEvent()
                    {
                        eventID = 0,
                        imageUrl = null,
                        eventData = payEvent,
                        eventCategory = basicAttendance.EventCategory,
                        view = eventView.Find("Attendance"),
                        sort = basicAttendance.EventSort
                    };

                    ChangePayEventData(basicAttendance.EventCategory, basicAttendanceData);
                    break;

                case PayEventType.PaymentFirstEvent:
                    var firstEvent = payEvent.EventInfo as QuavaRix.PaymentFirstEvent;

                    PayEvent firstEventData = new PayEvent()
                    {
                        eventID = firstEvent.PaymentFirstEventRef,
                        imageUrl = firstEvent.ImageUrl,
                        eventData = payEvent,
                        eventCategory = firstEvent.EventCategory,
                        view = eventView.Find("PaymentFirstEvent"),
                        sort = firstEvent.EventSort
                    };

                    ChangePayEventData(firstEvent.EventCategory, firstEventData);
                    break;

                case PayEventType.SpecialItemEvent:
                    var specialEvent = payEvent.EventInfo as QuavaRix.SpecialItemEvent;

                    // Special and luxury offers read the same SpecialItemEvent data but use
                    // different views and builders.
                    PayEvent specialEventData = new PayEvent()
                    {
                        eventID = specialEvent.SpecialItemEventRef,
                        imageUrl = specialEvent.ImageUrl,
                        eventData = payEvent,
                        eventCategory = specialEvent.EventCategory,
                        view = eventView.Find("SpecialItemEvent"),
                        title = specialEvent.Title,
                        sort = specialEvent.EventSort
                    };

                    ChangePayEventData(specialEvent.EventCategory, specialEventData);
                    break;

                case PayEventType.LuxuryItemEvent:
                    var luxuryEvent = payEvent.EventInfo as QuavaRix.SpecialItemEvent;

                    PayEvent luxuryEventData = new PayEvent()
                    {
                        eventID = luxuryEvent.SpecialItemEventRef,
                        imageUrl = luxuryEvent.ImageUrl,
                        eventData = payEvent,
                        eventCategory = luxuryEvent.EventCategory,
                        view = eventView.Find("LuxuryItemEvent"),
                        title = luxuryEvent.Title,
                        sort = luxuryEvent.EventSort
                    };

                    ChangePayEventData(luxuryEvent.EventCategory, luxuryEventData);
                    break;

                case PayEventType.MoneyAchieveEvent:
                    var moneyAchieveEvent = payEvent.EventInfo as QuavaRix.MoneyAchieveEvent;

                    // The tab title comes from the Repeat flag: a daily or an overall spending
                    // label.
                    PayEvent moneyAchieveEventData = new PayEvent()
                    {
                        eventID = moneyAchieveEvent.MoneyAchieveEventRef,
                        imageUrl = moneyAchieveEvent.ImageUrl,
                        eventData = payEvent,
                        eventCategory = moneyAchieveEvent.EventCategory,
                        view = eventView.Find("MoneyAchieveEvent"),
                        sort = moneyAchieveEvent.EventSort,
                        title = StringUtil.GetUIString(moneyAchieveEvent.Repeat ? "Event_Money_Outgoing_Daily" : "Event_Money_Outgoing_All")
                    };

                    ChangePayEventData(moneyAchieveEvent.EventCategory, moneyAchieveEventData);
                    break;

                case PayEventType.CafeEvent:
                    var bannerEvent = payEvent.EventInfo as QuavaRix.BannerEvent;

                    // Web link events keep both the banner URL and the link opened by
                    // OnClickWebLink.
                    PayEvent bannerEventData = new PayEvent()
                    {
                        eventID = bannerEvent.BannerEventRef,
                        imageUrl = bannerEvent.ImageUrl,
                        eventData = payEvent,
                        eventCategory = bannerEvent.EventCategory,
                        view = eventView.Find("WebLink"),
                        title = bannerEvent.Title,
                        linkUrl = bannerEvent.LinkUrl,
                        sort = bannerEvent.EventSort
                    };

                    ChangePayEventData(bannerEvent.EventCategory, bannerEventData);
                    break;

                case PayEventType.GoalItemEvent:
                    var goalItemEvent = payEvent.EventInfo as QuavaRix.GoalItemEvent;

                    // Goal item events are keyed by their sale item reference and share the
                    // MoneyAchieveEvent view with the achievement types.
                    PayEvent goalItemEventData = new PayEvent()
                    {
                        eventID = goalItemEvent.SaleItemRef,
                        imageUrl = goalItemEvent.ImageUrl,
                        eventData = payEvent,
                        eventCategory = goalItemEvent.EventCategory,
                        view = eventView.Find("MoneyAchieveEvent"),
                        sort = goalItemEvent.EventSort,
                        title = goalItemEvent.Title
                    };

                    ChangePayEventData(goalItemEvent.EventCategory, goalItemEventData);

                    break;

                case PayEventType.GoalAchieveEvent:
                    var goalAchieveEvent = payEvent.EventInfo as QuavaRix.GoalAchieveEvent;

                    // Goal achievement data names its category and order fields Category and Sort,
                    // unlike the EventCategory and EventSort of the other types.
                    PayEvent goalAchieveEventData = new PayEvent()
                    {
                        eventID = goalAchieveEvent.GoalAchieveEventRef,
                        imageUrl = goalAchieveEvent.ImageUrl,
                        eventData = payEvent,
                        eventCategory = goalAchieveEvent.Category,
                        view = eventView.Find("MoneyAchieveEvent"),
                        sort = goalAchieveEvent.Sort,
                        title = goalAchieveEvent.Title
                    };

                    ChangePayEventData(goalAchieveEvent.Category, goalAchieveEventData);

                    break;

                case PayEventType.GachaPeriodTicketShop:
                    // The ticket offer is listed only once the avatar reaches the gacha permit
                    // level.
                    if (ManagerBase<DataManager>.Instance.GetMyAvatar().Level >= BlueprintStorage.Instance.GetActionPermitLevel(QuavaRix.Blueprint.PermitActionType.Gacha))
                    {
                        var gachaTicketEvent = payEvent.EventInfo as Blueprint.GachaPeriodTicketShop;

                        // Image and title come from the localized row returned by L10N.
                        PayEvent gachaTicketEventData = new PayEvent()
                        {
                            eventID = gachaTicketEvent.GachaPeriodTicketShopID,
                            imageUrl = gachaTicketEvent.L10N().ImageUrl1,
                            eventData = payEvent,
                            eventCategory = gachaTicketEvent.EventCategory,
                            view = eventView.Find("GachaPeriodTicketShop"),
                            sort = gachaTicketEvent.EventSort,
                            title = gachaTicketEvent.L10N().Title
                        };

                        ChangePayEventData(gachaTicketEvent.EventCategory, gachaTicketEventData);
                    }
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Reports whether any category still holds an event with this type and ID; CheckCurrentTab
    /// uses it to detect that the selection disappeared.
    /// </summary>
    private bool IsExistEvent(PayEventType type, long eventID)
    {
        foreach (var payEvent in payEventDic)
        {
            PayEvent capturedData = payEvent.Value.Find((obj) => { return obj.eventData.EventType == type && obj.eventID == eventID; });
            if (capturedData != null)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 해당 PayEventType, eventID 에 해당하는 이벤트 정보를 반환한다.
    /// </summary>
    /// <remarks>
    /// eventID 가 0 이 아닐경우 해당 아이디에 해당하는 이벤트만 반환한다. ( GachaPeriodShop, GoalItemEvent )
    /// eventID 가 0 일 경우 PayEventType 의 첫번째 데이터만 반환한다. ( AttendanceEvent )
    /// </remarks>
    /// <param name="type"> PayEventType </param>
    /// <param name="eventID"> 전투지원 ItemEvent, GoalItem, GoalAchieve, GachaTicket Event </param>
    /// <returns> 해당하는 이벤트 객체 </returns>
    private PayEvent GetPayEventFromTypeAndID(PayEventType type, long eventID)
    {
        // Searches categories in dictionary enumeration order and returns the first match. With no
        // match it falls back to GetDefaultPayEvent, which may also switch the UI to its basic
        // state.
        foreach (var payEvent in payEventDic)
        {
            if (eventID == 0)
            {
                PayEvent capturedData = payEvent.Value.Find((obj) => { return obj.eventData.EventType == type; });
                if (capturedData != null)
                {
                    return capturedData;
                }
            }
            else
            {
                PayEvent capturedData = payEvent.Value.Find((obj) => { return obj.eventData.EventType == type && obj.eventID == eventID; });
                if (capturedData != null)
                {
                    return capturedData;
                }
            }
        }

        return GetDefaultPayEvent();
    }

    /// <summary>
    /// Matches by ID alone across all types, and returns null when nothing matches.
    /// </summary>
    private PayEvent GetPayEventFromID(long eventID)
    {
        foreach (var payEvent in payEventDic)
        {
            PayEvent capturedData = payEvent.Value.Find((obj) => { return obj.eventID == eventID; });
            if (capturedData != null)
            {
                return capturedData;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the entry at index in the current category, or null when the category is missing or
    /// the index is out of range; for example, index 3 in a list of 3 gives null.
    /// </summary>
    private PayEvent GetPayEventFromIndex(int index)
    {
        if (payEventDic != null && payEventDic.ContainsKey((short)currentCategory))
        {
            var currentTabList = payEventDic[((short)currentCategory)];
            if (currentTabList.Count > index)
            {
                return currentTabList[index];
            }
        }

        return null;
    }

    /// <summary>
    /// Takes element 0 of the first non-empty list in enumeration order. With every list empty it
    /// leaves the popup for the basic state, marks the HUD view dirty and returns null.
    /// </summary>
    private PayEvent GetDefaultPayEvent()
    {
        foreach (var payEvent in payEventDic)
        {
            if (payEvent.Value != null && payEvent.Value.Count > 0)
            {
                return payEvent.Value[0];
            }
        }

        // 조건에 맞는 이벤트가 없으면, 기본 화면으로 넘어감.
        ManagerBase<UIManager>.Instance.ChangeToBasicState();
        MainHUDWidget.SetDirtyView();
        return null;
    }

    /// <summary>
    /// Resolves the selection with fallbacks: the current tab of the current category, then that
    /// category's first event, then the first event of any category.
    /// </summary>
    PayEvent GetCurrentPayEvent()
    {
        PayEvent currentPayEvent = null;

        if (payEventDic != null && payEventDic.ContainsKey(((short)currentCategory)))
        {
            var currentTabList = payEventDic[((short)currentCategory)];
            if (currentTabList.Count > currentTab)
            {
                currentPayEvent = currentTabList[currentTab];
                return currentPayEvent;
            }
        }

        if (currentPayEvent == null)
        {
            currentPayEvent = GetCurrentCategoryBasePayEvent();
        }

        if (currentPayEvent == null)
        {
            currentPayEvent = GetDefaultPayEvent();
        }

        return currentPayEvent;
    }

    /// <summary>
    /// Returns the first, lowest-sort event of the current category, or null when it has none.
    /// </summary>
    PayEvent GetCurrentCategoryBasePayEvent()
    {
        if (payEventDic != null && payEventDic.ContainsKey(((short)currentCategory)))
        {
            var categoryList = payEventDic[(short)currentCategory];
            if (categoryList != null && categoryList.Count > 0)
            {
                return categoryList[0];
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the live list stored in the dictionary, not a copy, or null for an unknown category.
    /// </summary>
    List<PayEvent> GetPayEventList(short categoryID)
    {
        if (payEventDic != null && payEventDic.ContainsKey(categoryID))
        {
            return payEventDic[categoryID];
        }

        return null;
    }

    /// <summary>
    /// Derives currentTab and currentCategory from currentPayEvent by its position in its category
    /// list, for example the third entry gives tab 2. It then redraws the category buttons and
    /// sub-tabs. If the ID is not found, both keep their old values but the buttons are still
    /// redrawn.
    /// </summary>
    void InitCurrentTabs()
    {



        int tabIndex = 0;
        if (payEventDic != null && payEventDic.ContainsKey(currentPayEvent.eventCategory))
        {
            var categoryList = payEventDic[currentPayEvent.eventCategory];
            foreach (var payevent in categoryList)
            {
                if (payevent.eventID == (int)currentPayEvent.eventID)
                {
                    currentTab = tabIndex;
                    currentCategory = currentPayEvent.eventCategory;
                    break;
                }
                tabIndex += 1;
            }

            SetCategoryActiveEx();
            RefreshSubTab();
        }
    }

    /// <summary>
    /// Highlights the button of currentCategory. Other buttons are hidden when their category has
    /// no events; otherwise they show a badge counting the events whose IsNew is true. Button i
    /// stands for category i + 1.
    /// </summary>
    void SetCategoryActiveEx()
    {
        for (int i = 0; i < categories.transform.childCount; i++)
        {
            var tab = categories.transform.GetChild(i);
            int category = i + 1;
            bool isActive = (i + 1) == currentCategory;

            tab.Find("On").gameObject.SetActive(isActive);
            tab.Find("Off").gameObject.SetActive(!isActive);

            if (isActive == false)
            {
                // Counted only for unselected buttons, so the selected category never shows a
                // badge.
                int newCount = 0;
                var eventList = GetPayEventList((short)category);
                if (eventList == null || eventList.Count <= 0)
                {
                    tab.gameObject.SetActive(false);
                }
                else
                {
                    tab.gameObject.SetActive(true);
                    foreach (var payEvent in GetPayEventList((short)category))
                    {
                        //이벤트 타입중 하나만 체크해도 됨
                        if (payEvent.eventCategory == category)
                        {
                            if (payEvent.eventData.IsNew() == true)
                                newCount += 1;
                        }
                    }

                    if (newCount > 0)
                    {
                        tab.Find("Off/NewIcon").gameObject.SetActive(true);
                        tab.Find("Off/NewIcon/Count").GetComponent<UILabel>().text = newCount.ToNumberString();
                    }
                    else
                    {
                        tab.Find("Off/NewIcon").gameObject.SetActive(false);
                    }
                }
            }
        }

        categories.Reposition();
    }

    /// <summary>
    /// Rebuilds the sub-tabs for the current category. It hides every tab, reuses existing tab
    /// objects in order, creates more from tabPrefab when the list is longer, then names and labels
    /// each one. SetTabActiveEx at the end shows exactly as many tabs as there are events.
    /// </summary>
    void RefreshSubTab()
    {
        // set tab active
        var list = GetPayEventList((short)currentCategory);

        // disable all tab
        for (int i = 0; i < tabs.transform.childCount; i++)
        {
            tabs.transform.GetChild(i).gameObject.SetActive(false);
        }

        // generate tabs
        for (int i = 0; i < list.Count; i++)
        {
            Transform tab = null;
            var payEvent = list[i];

            if (i < tabs.transform.childCount)
            {
                tab = tabs.transform.GetChild(i);
            }
            else
            {
                // New tabs are wired once at creation; reused tabs keep their earlier click
                // binding.
                tab = NGUITools.AddChild(tabs.gameObject, tabPrefab).transform;

                var tabEventTrigger = tab.Find("Off").GetComponent<UIEventTrigger>();
                var tabClickEvent = new EventDelegate(this, "OnClickTab");
                // Binds the tab's own GameObject as the handler argument so OnClickTab can read
                // its name.
                tabClickEvent.parameters[0] = new EventDelegate.Parameter { obj = tab.gameObject, field = "gameObject" };
                EventDelegate.Set(tabEventTrigger.onClick, tabClickEvent);

                // Drags on a tab scroll the tab strip, which is the parent of the tabs grid.
                tabEventTrigger.transform.GetComponent<UIDragScrollView>().scrollView = tabs.transform.parent.GetComponent<UIScrollView>();
            }

            tab.name = i.ToString("D2");
            // A missing title falls back to a localized string named after the event type, for
            // example Event_Attendance, and is cached on the PayEvent.
            if (string.IsNullOrEmpty(payEvent.title))
                payEvent.title = StringUtil.GetUIString("Event_" + payEvent.eventData.EventType.ToString());
            tab.Find("On/Label").GetComponent<UILabel>().text = payEvent.title;
            tab.Find("Off/Label").GetComponent<UILabel>().text = payEvent.title;
        }

        //Tab Reposition
        tabs.Reposition();

        // set tab
        SetTabActiveEx();
    }

    /// <summary>
    /// Shows one tab per event in the current category and highlights currentTab. The selected tab
    /// shows its New marker, then calls the event type's icon update with true. Other tabs show
    /// their New marker on the Off side.
    /// </summary>
    void SetTabActiveEx()
    {
        var eventLists = GetPayEventList((short)currentCategory);

        for (int i = 0; i < tabs.transform.childCount; i++)
        {
            var tab = tabs.transform.GetChild(i);

            if (eventLists.Count > i)
            {
                tab.gameObject.SetActive(true);

                bool isActive = i == currentTab;
                tab.Find("On").gameObject.SetActive(isActive);
                tab.Find("Off").gameObject.SetActive(!isActive);

                if (isActive)
                {
                    // The New marker is read before the icon update runs for the selected event.
                    tab.Find("On/New").gameObject.SetActive(eventLists[i].eventData.IsNew());
                    //이벤트 상태 체크
                    if (eventLists[i].eventData.EventType == PayEventType.GoalAchieveEvent)
                    {
                        eventLists[i].eventData.UpdateGoalAchiveNewIcon(true);
                    }
                    else if (eventLists[i].eventData.EventType == PayEventType.GoalItemEvent)
                    {
                        eventLists[i].eventData.UpdateGoalItemNewIcon(true);
                    }
                    else if (eventLists[i].eventData.EventType == PayEventType.SpecialItemEvent
                        || eventLists[i].eventData.EventType == PayEventType.LuxuryItemEvent)
                    {
                        eventLists[i].eventData.UpdateSpecialItemNewIcon(true);
                    }
                    else if (eventLists[i].eventData.EventType == PayEventType.PaymentFirstEvent)
                    {
                        eventLists[i].eventData.UpdatePaymentFirstNewIcon(true);
                    }
                    else if (eventLists[i].eventData.EventType == PayEventType.GachaPeriodTicketShop)
                    {
                        eventLists[i].eventData.UpdateGachaPeriodTicketNewIcon(true);
                    }
                    else if (eventLists[i].eventData.EventType == PayEventType.MoneyAchieveEvent)
                    {
                        eventLists[i].eventData.UpdateMoneyAchiveNewIcon(true);
                    }
                }
                else
                {
                    tab.Find("Off/New").gameObject.SetActive(eventLists[i].eventData.IsNew());
                }
            }
            else
            {
                tab.gameObject.SetActive(false);
            }
        }
        tabs.Reposition();
    }

    /// <summary>
    /// Draws the selected event. It shows only currentPayEvent.view among the children of
    /// eventView, applies the banner (cached or downloaded), stops every running coroutine, and
    /// calls the layout builder for the event type. It does nothing when no event is selected.
    /// </summary>
    private void ResetTabViewEx()
    {
        if (currentPayEvent != null)
        {
            foreach (Transform child in eventView)
            {
                child.gameObject.SetActive(child == currentPayEvent.view);
            }

            if (!string.IsNullOrEmpty(currentPayEvent.imageUrl))
            {
                string imageName = "Desc/Image";
                // These four types place their banner inside the scroll view, so the path gains
                // the ScrollView prefix.
                if (currentPayEvent.eventData.EventType == PayEventType.SpecialItemEvent
                    || currentPayEvent.eventData.EventType == PayEventType.MoneyAchieveEvent
                    || currentPayEvent.eventData.EventType == PayEventType.GoalItemEvent
                    || currentPayEvent.eventData.EventType == PayEventType.GoalAchieveEvent)
                {
                    imageName = "ScrollView/" + imageName;
                }

                UITexture texture = currentPayEvent.view.Find(imageName).GetComponent<UITexture>();
                if (currentPayEvent.texture == null)
                {
                    // The old image is cleared first so a previous tab's banner is not shown while
                    // downloading.
                    texture.mainTexture = null;
                    WaitingStart();
                    // Tab index and event are captured so the callback caches the texture on the
                    // event that asked for it and stops the spinner only if that tab is still
                    // selected.
                    int tab = currentTab;
                    PayEvent requestedPayEvent = currentPayEvent;
                    GameManager.Tools.imageDownloader.Download(currentPayEvent.imageUrl, GOAction<Texture2D>.New(texture.gameObject).OnLive((a) =>
                    {
                        if (a != null)
                        {
                            texture.mainTexture = a;
                            requestedPayEvent.texture = a;
                        }
                        WaitingEnd(tab);
                    }), true);
                }
                else
                {
                    texture.mainTexture = currentPayEvent.texture;
                }
            }


            // Stops countdowns and scroll tweens from the previous view before the builder starts
            // new ones; without this, an old deadline could still hide the popup.
            StopAllCoroutines();
            isResetExpiredTime = true;
            switch (currentPayEvent.eventData.EventType)
            {
                case PayEventType.Attendance:
                    ResetAttendanceLayOut(currentPayEvent.view);
                    break;
                case PayEventType.AttendanceEvent:
                    ResetAttendanceEventLayOut(currentPayEvent.view);
                    break;
                case PayEventType.MoneyAchieveEvent:
                    ResetMoneyAchieveEventLayOut(currentPayEvent.view);
                    break;
                case PayEventType.SpecialItemEvent:
                    ResetSpecialItemEventLayOut(currentPayEvent.view);
                    break;
                case PayEventType.LuxuryItemEvent:
                    ResetLuxuryItemEventLayOut(currentPayEvent.view);
                    break;
                case PayEventType.PaymentFirstEvent:
                    ResetPaymentFirstEventLayout(currentPayEvent.view);
                    break;
                case PayEventType.GoalItemEvent:
                    ResetGoalItemEventLayOut(currentPayEvent.view);
                    break;
                case PayEventType.GoalAchieveEvent:
                    ResetGoalAchieveEventLayOut(currentPayEvent.view);
                    break;
                case PayEventType.AttendanceComebackEvent:
                    ResetAttendanceComebackEventLayOut(currentPayEvent.view);
                    break;
                case PayEventType.GachaPeriodTicketShop:
                    ResetGachaPeriodTicketShopLayOut(currentPayEvent.view);
                    break;
            }
        }
    }
}
