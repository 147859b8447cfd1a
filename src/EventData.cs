/*
 * Wraps one pay event's blueprint info and the avatar's progress for it, and derives what callers
 * read: whether a new badge shows (IsNew) and when the event expires (ExpireAt). The constructor
 * stores the four inputs and calls UpdateData, which dispatches on EventType. Simple types are
 * computed inline; the others go to an Update*NewIcon method. Those methods build a key from the
 * event type name and a ref ID and look it up in local storage for a confirmation time. They raise
 * the badge when that time is missing or stale, or stamp it instead when isUpdate is true. Most
 * then clear the badge when isComplete reports the event finished.
 */
using System;
using System.Text;
using QuavaRix;

public class EventData
{
    /// <summary>
    /// Every path through UpdateData and the Update*NewIcon methods assigns this flag again, so no
    /// earlier result carries over.
    /// </summary>
    private bool isNew = false;

    public EventData(PayEventType eventType, int eventId, object eventInfo, object avatarEventInfo)
    {
        EventType       = eventType;
        EventId         = eventId;
        EventInfo       = eventInfo;
        AvatarEventInfo = avatarEventInfo;

        // UpdateData runs here, so IsNew and ExpireAt hold values as soon as the object exists.
        UpdateData();
    }

    public PayEventType EventType { get; protected set; }
    public int          EventId { get; protected set; }
    public object       EventInfo { get; protected set; }
    public object       AvatarEventInfo { get; protected set; }

    public DateTime ExpireAt { get; set; }

    public void UpdateData()
    {
        switch (EventType)
        {
            case PayEventType.AttendanceEvent:
            {
                AttendanceEvent eventInfo       = EventInfo as AttendanceEvent;
                AvatarAttendanceEvent avatarEventInfo = AvatarEventInfo as AvatarAttendanceEvent;
                // && binds tighter than ||. The badge shows when an attendable day has not yet
                // been attended, or when the last day of DayList is attended but the completion
                // reward is unclaimed. Example: DayList of 7, LastAttendDayNo 7, CanAttendDayNo 7,
                // CompleteRewarded false gives true.
                isNew = avatarEventInfo.CanAttendDayNo > avatarEventInfo.LastAttendDayNo || (eventInfo.DayList.Count == avatarEventInfo.LastAttendDayNo) && !avatarEventInfo.CompleteRewarded;
                ExpireAt = eventInfo.EndAt;
                break;
            }
            case PayEventType.AttendanceComebackEvent:
            {
                AttendanceComebackEvent eventInfo       = EventInfo as AttendanceComebackEvent;
                AvatarAttendanceComebackEvent avatarEventInfo = AvatarEventInfo as AvatarAttendanceComebackEvent;
                isNew = avatarEventInfo.CanAttendDayNo > avatarEventInfo.LastAttendDayNo || (eventInfo.DayList.Count == avatarEventInfo.LastAttendDayNo) && !avatarEventInfo.CompleteRewarded;
                ExpireAt = eventInfo.EndAt;
                break;
            }
            case PayEventType.Attendance:
            {
                AttendanceBasic eventInfo       = EventInfo as AttendanceBasic;
                AvatarAttendanceBasic avatarEventInfo = AvatarEventInfo as AvatarAttendanceBasic;
                // Basic attendance shows the badge whenever the attendable day differs from the
                // last attended one; there is no completion-reward clause.
                isNew = avatarEventInfo.CanAttendDayNo != avatarEventInfo.LastAttendDayNo;
                // Expiry is the first day of the month after eventInfo.Month, in the network
                // clock's current year. Month 3 gives 1 April, and Month 12 rolls into 1 January
                // of the next year. A Month outside 1 to 12 makes the DateTime constructor throw.
                ExpireAt = new DateTime(ManagerBase<NetworkManager>.Instance.Now.Year, (int)(eventInfo.Month), 1).AddMonths(1);
                break;
            }
            case PayEventType.PaymentFirstEvent:
            {
                UpdatePaymentFirstNewIcon();
                break;
            }
            case PayEventType.LuxuryItemEvent:
            case PayEventType.SpecialItemEvent:
            {
                UpdateSpecialItemNewIcon();
                break;
            }
            case PayEventType.MoneyAchieveEvent:
            {
                UpdateMoneyAchiveNewIcon();
                break;
            }
            case PayEventType.CafeEvent:
            {
                BannerEvent eventInfo = EventInfo   as BannerEvent;
                // Banner-type cafe events never show a badge and only take their end time.
                isNew = false;
                ExpireAt = eventInfo.EndAt;
                break;
            }
            case PayEventType.GoalItemEvent:
            {
                UpdateGoalItemNewIcon();
                break;

            }
            case PayEventType.GoalAchieveEvent:
            {
                UpdateGoalAchiveNewIcon();
                break;

            }
            case PayEventType.GachaPeriodTicketShop:
            {
                UpdateGachaPeriodTicketNewIcon();
                break;
            }
            default:
            {
                // Unlisted event types never expire and never show a badge.
                this.ExpireAt   = DateTime.MaxValue;
                isNew = false;
                break;
            }
        }
    }

    public bool IsNew()
    {
        return isNew;
    }

    /// <summary>
    /// With isUpdate false the method computes the badge; with true it records a confirmation
    /// instead, which leaves the badge off.
    /// </summary>
    public void UpdatePaymentFirstNewIcon(bool isUpdate = false)
    {
        PaymentFirstEvent eventInfo = EventInfo as PaymentFirstEvent;

        isNew = false;

        // The storage key is the enum name followed by the ref ID; for example, PaymentFirstEvent
        // with ref 3 gives "PaymentFirstEvent3".
        var sb = new StringBuilder();
        sb.Append(EventType.ToString());
        sb.Append(eventInfo.PaymentFirstEventRef.ToString());

        var confimTime = ManagerBase<DataManager>.Instance.GetLocal().GetEventConfirmTime(sb.ToString());

        // MinValue is treated as never confirmed. Unlike the daily checks elsewhere, once any time
        // is stored this check never raises the badge again.
        if (confimTime == DateTime.MinValue)
        {
            if (isUpdate == true)
            {
                ManagerBase<DataManager>.Instance.GetLocal().SetEventConfirmTime(sb.ToString(), DateTime.Now);
                isNew = false;
            }
            else
            {
                isNew = true;
            }
        }

        ExpireAt = eventInfo.EndAt;

        // When isComplete reports the event finished (here, the local avatar's PaymentFirst flag),
        // the badge is cleared.
        if (isComplete())
        {
            isNew = false;
        }
    }

    public void UpdateSpecialItemNewIcon(bool isUpdate = false)
    {
        SpecialItemEvent eventInfo = EventInfo as SpecialItemEvent;

        isNew = false;

        var sb = new StringBuilder();
        sb.Append(EventType.ToString());
        sb.Append(eventInfo.SpecialItemEventRef.ToString());

        var confimTime = ManagerBase<DataManager>.Instance.GetLocal().GetEventConfirmTime(sb.ToString());

        // Only the day-of-month number is compared with the local clock, so a stamp made on the
        // 3rd counts as current on any later 3rd as well. Any other day raises the badge again.
        if (confimTime == DateTime.MinValue || confimTime.Day != DateTime.Now.Day)
        {
            if (isUpdate == true)
            {
                ManagerBase<DataManager>.Instance.GetLocal().SetEventConfirmTime(sb.ToString(), DateTime.Now);
                isNew = false;
            }
            else
            {
                isNew = true;
            }
        }

        ExpireAt = eventInfo.EndAt;

        if (isComplete())
        {
            isNew = false;
        }
    }

    public void UpdateGoalItemNewIcon(bool isUpdate = false)
    {
        // Progress for this event comes from the local avatar's AvatarGoalItemEventList, matched
        // by SaleItemRef, not from AvatarEventInfo; a null list leaves avatarEventInfo null.
        MyAvatarData avatarData = ManagerBase<DataManager>.Instance.GetMyAvatar();

        GoalItemEvent eventInfo = EventInfo as GoalItemEvent;
        AvatarGoalItemEvent avatarEventInfo = null;
        isNew = false;

        if ((avatarData.AvatarGoalItemEventList != null))
        {
            avatarEventInfo = avatarData.AvatarGoalItemEventList.Find(obj => obj.SaleItemRef == eventInfo.SaleItemRef);
        }

        var sb = new StringBuilder();
        sb.Append(EventType.ToString());
        sb.Append(eventInfo.SaleItemRef.ToString());

        var confimTime = ManagerBase<DataManager>.Instance.GetLocal().GetEventConfirmTime(sb.ToString());

        if (confimTime == DateTime.MinValue || confimTime.Day != DateTime.Now.Day)
        {
            if (isUpdate == true)
            {
                ManagerBase<DataManager>.Instance.GetLocal().SetEventConfirmTime(sb.ToString(), DateTime.Now);
                isNew = false;
            }
            else
            {
                isNew = true;
            }
        }

        if ((avatarData.AvatarGoalItemEventList != null) && (avatarEventInfo != null))
        {
            // Only the step right after RewardStep counts. Example: RewardStep 2, step 3 with
            // GoalValue 10 and ActionValue 12 gives 1.2, which is at least 1, so the badge shows
            // even if today's confirmation was already stamped.
            foreach (var val in eventInfo.StepList)
            {
                bool isComplete = avatarEventInfo.RewardStep >= val.Step;
                bool isNext = avatarEventInfo.RewardStep + 1 == val.Step;

                if (isComplete == false && isNext == true && ((float)avatarEventInfo.ActionValue / (float)val.GoalValue) >= 1)
                {
                    isNew = true;
                    break;
                }
            }

            // When progress is found, expiry is the reward deadline; otherwise it is the event
            // end.
            ExpireAt = eventInfo.RewardExpireAt;
        }
        else
        {
            ExpireAt = eventInfo.EndAt;
        }

        // isComplete judges completion from AvatarEventInfo, not from the list entry found above.
        if (isComplete() && isNew == true)
        {
            isNew = false;
        }
    }

    public void UpdateGoalAchiveNewIcon(bool isUpdate = false)
    {
        GoalAchieveEvent eventInfo = EventInfo as GoalAchieveEvent;
        AvatarGoalAchieveEvent avatarData = AvatarEventInfo as AvatarGoalAchieveEvent;
        isNew = false;

        // Without avatar progress the badge stays off, and only ExpireAt is set below.
        if (avatarData != null)
        {
            var sb = new StringBuilder();
            sb.Append(EventType.ToString());

            // Appending "Repeat" keeps keys of repeating and one-off events apart, for example
            // "GoalAchieveEventRepeat12" versus "GoalAchieveEvent12".
            if (eventInfo.Repeat)
            {
                sb.Append("Repeat");
            }

            sb.Append(eventInfo.GoalAchieveEventRef.ToString());

            var confimTime = ManagerBase<DataManager>.Instance.GetLocal().GetEventConfirmTime(sb.ToString());

            if (eventInfo.Repeat == true)
            {
                // For repeating events the stored stamp is the cycle's ExpireAt, not a wall-clock
                // time. The badge returns whenever avatarData.ExpireAt differs from that stamp,
                // which happens when a new cycle starts.
                if (confimTime == DateTime.MinValue || confimTime != avatarData.ExpireAt)
                {
                    if (isUpdate == true)
                    {
                        // Stamping ExpireAt keeps the comparison above equal until the avatar's
                        // cycle deadline changes.
                        ManagerBase<DataManager>.Instance.GetLocal().SetEventConfirmTime(sb.ToString(), avatarData.ExpireAt);
                        isNew = false;
                    }
                    else
                    {
                        isNew = true;
                    }
                }
            }
            else
            {
                if (confimTime == DateTime.MinValue || confimTime.Day != DateTime.Now.Day)
                {
                    if (isUpdate == true)
                    {
                        ManagerBase<DataManager>.Instance.GetLocal().SetEventConfirmTime(sb.ToString(), DateTime.Now);
                        isNew = false;
                    }
                    else
                    {
                        isNew = true;
                    }
                }
            }

            // A reward ready on step RewardStep + 1 forces the badge on, even in an isUpdate call
            // that just stamped it. Example: RewardStep 1, step 2 with GoalValue 500 and
            // ActionValue 600 gives a badge.
            var findStepData = eventInfo.StepList.Find(a => a.Step == (avatarData.RewardStep + 1));

            if (findStepData != null)
            {
                if (findStepData.GoalValue <= avatarData.ActionValue)
                {
                    isNew = true;
                }
            }
        }
        
        // ExpireAt is refreshed only when isUpdate is false, so a stamping call keeps the previous
        // expiry.
        if (isUpdate == false)
        {
            if (eventInfo.Repeat == true && (avatarData != null))
            {
                ExpireAt = avatarData.ExpireAt;
            }
            else
            {
                this.ExpireAt = eventInfo.EndAt;
            }
        }

        if (isComplete() && isNew == true)
        {
            isNew = false;
        }
    }

    public void UpdateGachaPeriodTicketNewIcon(bool isUpdate = false)
    {
        QuavaRix.Blueprint.GachaPeriodTicketShop eventInfo = EventInfo as QuavaRix.Blueprint.GachaPeriodTicketShop;

        // The badge depends only on the local avatar's CanBuyGachaPeriodTicket and a daily
        // confirmation, and this event type never expires.
        MyAvatarData avatarData = ManagerBase<DataManager>.Instance.GetMyAvatar();

        isNew = false;
        ExpireAt = DateTime.MaxValue;

        var sb = new StringBuilder();
        sb.Append(EventType.ToString());
        sb.Append(eventInfo.GachaPeriodTicketShopID.ToString());

        if (avatarData.CanBuyGachaPeriodTicket() == true)
        {
            var confimTime = ManagerBase<DataManager>.Instance.GetLocal().GetEventConfirmTime(sb.ToString());

            if (confimTime == DateTime.MinValue || confimTime.Day != DateTime.Now.Day)
            {
                if (isUpdate == true)
                {
                    ManagerBase<DataManager>.Instance.GetLocal().SetEventConfirmTime(sb.ToString(), DateTime.Now);
                    isNew = false;
                }
                else
                {
                    isNew = true;
                }
            }
        }
        else
        {
            isNew = false;
        }
    }

    public void UpdateMoneyAchiveNewIcon(bool isUpdate = false)
    {
        // Follows the same flow as the goal achievement method, on money achievement data: a
        // repeat-cycle or daily confirmation check, after which a claimable next step forces the
        // badge.
        MoneyAchieveEvent eventInfo = EventInfo as MoneyAchieveEvent;
        AvatarMoneyAchieveEvent avatarData = AvatarEventInfo as AvatarMoneyAchieveEvent;
        isNew = false;

        if (avatarData != null)
        {
            var sb = new StringBuilder();
            sb.Append(EventType.ToString());

            if (eventInfo.Repeat)
            {
                sb.Append("Repeat");
            }

            sb.Append(eventInfo.MoneyAchieveEventRef.ToString());

            var confimTime = ManagerBase<DataManager>.Instance.GetLocal().GetEventConfirmTime(sb.ToString());

            if (eventInfo.Repeat == true)
            {
                if (confimTime == DateTime.MinValue || confimTime != avatarData.ExpireAt)
                {
                    if (isUpdate == true)
                    {
                        ManagerBase<DataManager>.Instance.GetLocal().SetEventConfirmTime(sb.ToString(), avatarData.ExpireAt);
                        isNew = false;
                    }
                    else
                    {
                        isNew = true;
                    }
                }
            }
            else
            {
                if (confimTime == DateTime.MinValue || confimTime.Day != DateTime.Now.Day)
                {
                    if (isUpdate == true)
                    {
                        ManagerBase<DataManager>.Instance.GetLocal().SetEventConfirmTime(sb.ToString(), DateTime.Now);
                        isNew = false;
                    }
                    else
                    {
                        isNew = true;
                    }
                }
            }

            var findStepData = eventInfo.StepList.Find(a => a.Step == (avatarData.RewardStep + 1));

            if (findStepData != null)
            {
                if (findStepData.GoalValue <= avatarData.ActionValue)
                {
                    isNew = true;
                }
            }
        }

        if (isUpdate == false)
        {
            if (eventInfo.Repeat == true && (avatarData != null))
            {
                ExpireAt = avatarData.ExpireAt;
            }
            else
            {
                ExpireAt = eventInfo.EndAt;
            }
        }

        if (isComplete() && isNew == true)
        {
            isNew = false;
        }
    }

    /// <summary>
    /// Reports whether the avatar has finished the event; the Update methods use it to clear the
    /// badge.
    /// </summary>
    public bool isComplete()
    {
        switch (EventType)
        {
            case PayEventType.AttendanceEvent:
            {
                AvatarAttendanceEvent avatarData = AvatarEventInfo as AvatarAttendanceEvent;
                return avatarData.CompleteRewarded;
            }
            case PayEventType.AttendanceComebackEvent:
            {
                AvatarAttendanceComebackEvent avatarData = AvatarEventInfo as AvatarAttendanceComebackEvent;
                return avatarData.CompleteRewarded;
            }
            case PayEventType.Attendance:
            {
                AttendanceBasic eventInfo       = EventInfo as AttendanceBasic;
                AvatarAttendanceBasic avatarData = AvatarEventInfo as AvatarAttendanceBasic;

                // Basic attendance is complete once the last attended day equals the length of
                // DayList, for example 28 of 28.
                return avatarData.LastAttendDayNo == eventInfo.DayList.Count;
            }
            case PayEventType.PaymentFirstEvent:
            {
                MyAvatarData avatarData = ManagerBase<DataManager>.Instance.GetMyAvatar();
                return avatarData.PaymentFirst;
            }
            case PayEventType.LuxuryItemEvent:
            case PayEventType.SpecialItemEvent:
            {
                SpecialItemEvent eventInfo = EventInfo as SpecialItemEvent;
                AvatarSpecialItemEvent avatarData = AvatarEventInfo as AvatarSpecialItemEvent;

                // Without avatar slot data nothing counts as bought, so the event is incomplete.
                if (avatarData == null || avatarData.SlotList == null)
                {
                    return false;
                }

                bool completed = true;

                // Every blueprint slot needs a matching avatar slot whose BuyCount is at least
                // PurchaseCount, so an empty event SlotList counts as complete. Example: slots
                // needing 1 and 3 purchases with counts 1 and 2 make the event incomplete.
                foreach (var slot in eventInfo.SlotList)
                {
                    var findSlot = avatarData.SlotList.Find(a => a.Slot == slot.Slot);

                    if (findSlot == null || slot.PurchaseCount > findSlot.BuyCount)
                    {
                        completed = false;
                    }
                }

                return completed;
            }
            case PayEventType.MoneyAchieveEvent:
            {
                MoneyAchieveEvent eventInfo = EventInfo as MoneyAchieveEvent;
                AvatarMoneyAchieveEvent avatarData = AvatarEventInfo as AvatarMoneyAchieveEvent;

                // Achievement-style events are complete only when a reward has been claimed, the
                // event does not repeat, network Now has reached EndAt, and no step lies above
                // RewardStep. Example: steps 1 to 3 with RewardStep 3 after EndAt give true;
                // RewardStep 2 gives false.
                if (avatarData == null || avatarData.RewardStep == 0)
                {
                    return false;
                }

                if (eventInfo.Repeat == true)
                {
                    return false;
                }

                if (ManagerBase<NetworkManager>.Instance.Now < eventInfo.EndAt)
                {
                    return false;
                }

                return eventInfo.StepList.Exists(a=>a.Step > avatarData.RewardStep) == false;
            }
            case PayEventType.GoalItemEvent:
            {
                // The same four checks as the money achievement case, applied to goal item data.
                GoalItemEvent eventInfo = EventInfo as GoalItemEvent;
                AvatarGoalItemEvent avatarData = AvatarEventInfo as AvatarGoalItemEvent;

                if (avatarData == null || avatarData.RewardStep == 0)
                {
                    return false;
                }

                if (eventInfo.Repeat == true)
                {
                    return false;
                }

                if (ManagerBase<NetworkManager>.Instance.Now < eventInfo.EndAt)
                {
                    return false;
                }

                return eventInfo.StepList.Exists(a=>a.Step > avatarData.RewardStep) == false;
            }
            case PayEventType.GoalAchieveEvent:
            {
                GoalAchieveEvent eventInfo = EventInfo as GoalAchieveEvent;
                AvatarGoalAchieveEvent avatarData = AvatarEventInfo as AvatarGoalAchieveEvent;

                if (avatarData == null || avatarData.RewardStep == 0)
                {
                    return false;
                }

                if (eventInfo.Repeat == true)
                {
                    return false;
                }

                if (ManagerBase<NetworkManager>.Instance.Now < eventInfo.EndAt)
                {
                    return false;
                }

                return eventInfo.StepList.Exists(a => a.Step > avatarData.RewardStep) == false;
            }
        }

        // Cafe, gacha ticket and any other unlisted types never count as complete.
        return false;
    }
}
