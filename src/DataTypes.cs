/*
 * Holds the client-side state of the player's town and events: live event entries, event quests,
 * facilities, factories with their products, farms, furniture, and the tile grid with its
 * positions and rectangles. Most types keep ID and placement values with private setters, filled
 * through Set and SetPos. Those methods look up the matching blueprint record by reference ID in
 * BlueprintStorage. Time checks compare against NetworkManager.Instance.Now rather than local
 * time. Factory products are not stored on FactoryData itself: each factory reads and writes its
 * FactoryProductData through DataManager by FactoryID, so that ID must be set before any product
 * method is used.
 */
using QuavaRix;
using QuavaRix.Blueprint;
using System;
using System.Collections.Generic;
using System.Linq;
using Pathfinding;
using UnityEngine;
using Blueprint = QuavaRix.Blueprint;

/// <summary>
/// The list of pay and reward events the player can see now, rebuilt from the avatar's data by
/// ResetEventData.
/// </summary>
public class AvatarEventData
{
    public AvatarEventData()
    {
        EventList = new List<EventData>();
    }

    public long RibbonEventId
    {
        get;
        set;
    }

    /// <summary>
    /// Only ResetEventData refills this list, clearing it first. Callers read it but cannot replace
    /// it.
    /// </summary>
    public List<EventData> EventList
    {
        get;
        private set;
    }

    public DateTime EventResetTime
    {
        get;
        set;
    }

    public long EventResetTimerID
    {
        get;
        set;
    }

    /// <summary>
    /// Rebuilds EventList from scratch in a fixed order of kinds: attendance, comeback attendance,
    /// monthly attendance, first payment, special items, money achievement, banners, goal items,
    /// goal achievement, and gacha ticket shop. For most kinds an event is kept only while Now lies
    /// strictly between StartAt and EndAt, so at either boundary it is dropped. The method also
    /// resets expired repeat progress inside the avatar's own records, so calling it changes that
    /// data and is not only a read.
    /// </summary>
    public void ResetEventData()
    {
        var myAvatar = DataManager.Instance.GetMyAvatar();
        EventList.Clear();

        var attendanceEvent = myAvatar.AttendanceEvent;
        if (attendanceEvent != null)
        {
            if ((NetworkManager.Instance.Now < attendanceEvent.EndAt) && (NetworkManager.Instance.Now > attendanceEvent.StartAt))
            {
                var avatarEvent     = new EventData(PayEventType.AttendanceEvent, attendanceEvent.AttendanceEventRef, attendanceEvent, myAvatar.AvatarAttendanceEvent);
                EventList.Add(avatarEvent);
            }
        }

        // The comeback event is listed only when the avatar also has comeback progress, unlike the
        // plain attendance event, which is listed even with null progress.
        var attedanceComebackEvent = myAvatar.AttendanceComebackEvent;
        if (attedanceComebackEvent != null)
        {
            if ((NetworkManager.Instance.Now < attedanceComebackEvent.EndAt) && (NetworkManager.Instance.Now > attedanceComebackEvent.StartAt))
            {
                if (myAvatar.AvatarAttendanceComebackEvent != null)
                {
                    var avatarEvent = new EventData(PayEventType.AttendanceComebackEvent, attedanceComebackEvent.AttendanceComebackEventRef, attedanceComebackEvent, myAvatar.AvatarAttendanceComebackEvent);
                    EventList.Add(avatarEvent);
                }
            }
        }

        var attendance = myAvatar.Attendance;
        if (attendance != null)
        {
            // Only the month number is compared, not the year, and there is no start or end window
            // for this kind.
            if (attendance.Month == NetworkManager.Instance.Now.Month)
            {
                var avatarEvent     = new EventData(PayEventType.Attendance, 0, attendance, myAvatar.AvatarAttendance);
                EventList.Add(avatarEvent);
            }
        }

        var paymentFirstEvent = myAvatar.PaymentFirstEvent;
        if (null != paymentFirstEvent)
        {
            if ((NetworkManager.Instance.Now < paymentFirstEvent.EndAt) && (NetworkManager.Instance.Now > paymentFirstEvent.StartAt))
            {
                var avatarEvent     = new EventData(PayEventType.PaymentFirstEvent, paymentFirstEvent.PaymentFirstEventRef, paymentFirstEvent, myAvatar.PaymentFirst);
                EventList.Add(avatarEvent);
            }
        }

        if (null != myAvatar.SpecialItemEventList)
        {
            foreach (var data in myAvatar.SpecialItemEventList)
            {
                // 각종 유효성 테스트
                if ((NetworkManager.Instance.Now >= data.EndAt)     || (NetworkManager.Instance.Now <= data.StartAt))   continue;
                // An event with no slots is skipped even inside its time window. userData stays
                // null when the player has no record for it yet.
                if ((null == data.SlotList) || (0 == data.SlotList.Count))                                      continue;

                // 해당 이벤트의 유저 데이터
                var userData    = (null != myAvatar.AvatarSpecialItemEventList) ? myAvatar.AvatarSpecialItemEventList.Find(a => a.SpecialItemEventRef == data.SpecialItemEventRef) : null;
                // Every type other than Basic is listed as a luxury item event.
                var eventType   = (data.EventType == SpecialItemEventType.Basic) ? PayEventType.SpecialItemEvent : PayEventType.LuxuryItemEvent;
                var avatarEvent = new EventData(eventType, data.SpecialItemEventRef, data, userData);
                EventList.Add(avatarEvent);
            }
        }

        // 재화 달성 이벤트
        if ((null != myAvatar.MoneyAchieveEventList) && (0 < myAvatar.MoneyAchieveEventList.Count))
        {
            foreach (var data in myAvatar.MoneyAchieveEventList)
            {
                if ((null == data.StepList) || (0 == data.StepList.Count))  continue;
                if ((NetworkManager.Instance.Now >= data.EndAt)             || (NetworkManager.Instance.Now <= data.StartAt))   continue;
                var userData = (null != myAvatar.AvatarMoneyAchieveEventList) ? myAvatar.AvatarMoneyAchieveEventList.Find(a => a.MoneyAchieveEventRef == data.MoneyAchieveEventRef) : null;

                {
                    // 시간이 흘렀으면 초기화 해준다.
                    if (data.Repeat && (null != userData) && (NetworkManager.Instance.Now > userData.ExpireAt))
                    {
                        // Both counters are cleared on the shared user record, so the event
                        // restarts from step 0. Non-repeating events keep their progress after
                        // ExpireAt.
                        userData.ActionValue  = 0;
                        userData.RewardStep = 0;
                    }
                }
                var avatarEvent = new EventData(PayEventType.MoneyAchieveEvent, data.MoneyAchieveEventRef, data, userData);
                EventList.Add(avatarEvent);
            }
        }

        if (null != myAvatar.BannerEventList)
        {
            foreach (var data in myAvatar.BannerEventList)
            {
                if ((NetworkManager.Instance.Now >= data.EndAt)     || (NetworkManager.Instance.Now <= data.StartAt))   continue;
                // Banner events carry no user data, so their EventData gets null.
                var avatarEvent = new EventData(PayEventType.CafeEvent, data.BannerEventRef, data, null);
                EventList.Add(avatarEvent);
            }
        }

        // 목표 상품
        if ((null != myAvatar.GoalItemEventList) && (0 < myAvatar.GoalItemEventList.Count))
        {
            foreach (var data in myAvatar.GoalItemEventList)
            {
                // Events above the player's level are hidden. For example, with LevLimit 10, a
                // level 9 avatar does not see the event.
                if (data.LevLimit > myAvatar.Level) continue;
                if ((null == data.StepList) || (0 == data.StepList.Count))  continue;

                var canUse = false;
                // A player who has bought the item keeps the event until RewardExpireAt, even
                // after EndAt. A player who has not bought it needs the normal window.
                if ((null != myAvatar.AvatarGoalItemEventList) && (myAvatar.AvatarGoalItemEventList.Exists(a => a.SaleItemRef == data.SaleItemRef)))
                {
                    // 구입 경험이 있다.
                    if (NetworkManager.Instance.Now < data.RewardExpireAt)  canUse = true;
                }
                else
                {
                    // 구입 경험이 없다.
                    if ((NetworkManager.Instance.Now >= data.EndAt) || (NetworkManager.Instance.Now <= data.StartAt))   continue;
                    canUse = true;
                }

                if (canUse)
                {
                    var userData    = (null != myAvatar.AvatarGoalItemEventList) ? myAvatar.AvatarGoalItemEventList.Find(a => a.SaleItemRef == data.SaleItemRef) : null;
                    var avatarEvent = new EventData(PayEventType.GoalItemEvent, data.SaleItemRef, data, userData);
                    EventList.Add(avatarEvent);
                }
            }
        }

        // 목표 달성
        if ((null != myAvatar.GoalAchieveEventList) && (0 < myAvatar.GoalAchieveEventList.Count))
        {
            foreach (var data in myAvatar.GoalAchieveEventList)
            {
                // Same level, step and time filters as goal items, but with no purchase branch.
                // The expired-repeat reset then works as for money achievement.
                if (data.LevLimit > myAvatar.Level) continue;
                if ((null == data.StepList) || (0 == data.StepList.Count))  continue;

                if ((NetworkManager.Instance.Now >= data.EndAt) || (NetworkManager.Instance.Now <= data.StartAt))   continue;
                {
                    var userData = (null != myAvatar.AvatarGoalAchieveEventList) ? myAvatar.AvatarGoalAchieveEventList.Find(a => a.GoalAchieveEventRef == data.GoalAchieveEventRef) : null;
                    // 시간이 흘렀으면 초기화 해준다.
                    if (data.Repeat && (null != userData) && (NetworkManager.Instance.Now > userData.ExpireAt))
                    {
                        userData.ActionValue  = 0;
                        userData.RewardStep = 0;
                    }
                    var avatarEvent = new EventData(PayEventType.GoalAchieveEvent, data.GoalAchieveEventRef, data, userData);
                    EventList.Add(avatarEvent);
                }
            }
        }

        // 가챠 교환소
        if (DataManager.Instance.GetMyAvatar().Level >= BlueprintStorage.Instance.GetActionPermitLevel(QuavaRix.Blueprint.PermitActionType.Gacha) &&
            BlueprintStorage.Instance.Tables.GachaPeriodTicketShop.Records != null)
        {
            // Only the first record the table enumerates is used, and the loop breaks at once. If
            // the table is empty, data stays null and nothing is added.
            Blueprint.GachaPeriodTicketShop data = null;
            foreach (var iter in BlueprintStorage.Instance.Tables.GachaPeriodTicketShop.Records)
            {
                data = iter.Value;
                break;
            }

            if (data != null)
            {
                var shopData = myAvatar.AvatarGachaPeriodTicketShop;
                var avatarEvent = new EventData(PayEventType.GachaPeriodTicketShop, data.GachaPeriodTicketShopID, data, shopData);
                EventList.Add(avatarEvent);
            }
        }

        // 전체 이벤트 데이터 변화를 알려준다.
        UIManager.Instance.AddEventPopup();
    }
}

/// <summary>
/// Pairs the asset and non-asset arguments of one event log entry. The private parameterless
/// constructor forces both to be passed, through the constructor or New. Both properties are then
/// fixed for the object's life.
/// </summary>
public class EventLogArgs
{
    private EventLogArgs()
    {
    }

    public EventLogArgs(AssetArgs assetArgs, NonAssetArgs nassetArgs)
    {
        Asset = assetArgs;
        NonAsset = nassetArgs;
    }

    public AssetArgs Asset
    {
        get;
        private set;
    }

    public NonAssetArgs NonAsset
    {
        get;
        private set;
    }

    public static EventLogArgs New(AssetArgs assetArgs, NonAssetArgs nassetArgs)
    {
        return new EventLogArgs(assetArgs, nassetArgs);
    }
}

/// <summary>
/// A quest driven by an EventQuest blueprint. Rewards come from QuestRef, except coin and exp for
/// NPC order supply quests, which are priced from npcOrder. state tracks the open and close cycle,
/// and value1 and value2 hold progress for actions 1 and 2.
/// </summary>
public class EventQuestData : QuestData
{
    public EventQuestState state;
    public DateTime addAt;
    public NpcOrder npcOrder;
    public int value1;
    public int value2;

    public QuavaRix.Blueprint.EventQuest QuestRef { get; set; }

    /// <summary>
    /// When either action is an NPC order supply, coin is the ordered stuff's NpcOrderCoin times
    /// the ordered count, for example 12 × 5 = 60. A stuff lookup that yields null gives 0. The int
    /// result is cast to short.
    /// </summary>
    public override short Coin
    {
        get
        {
            if (QuestRef.Action1 == EventQuestActionType.NpcOrderSupply || QuestRef.Action2 == EventQuestActionType.NpcOrderSupply)
            {
                int Coin = 0;
                Blueprint.Stuff stuff = BlueprintStorage.Instance.Tables.Stuff[npcOrder.ItemRef];
                if (stuff != null)
                {
                    Coin = BlueprintStorage.Instance.Tables.Stuff[npcOrder.ItemRef].NpcOrderCoin * npcOrder.Count;
                }
                return (short)Coin;
            }
            else
            {
                return QuestRef.Coin;
            }
        }
    }

    public override short Crystal
    {
        get
        {
            return QuestRef.Crystal;
        }
    }

    /// <summary>
    /// Same rule as Coin, with NpcOrderExp: for example, an exp of 8 per item and 3 items gives 24.
    /// Otherwise the blueprint's fixed Exp is used.
    /// </summary>
    public override short Exp
    {
        get
        {
            if (QuestRef.Action1 == EventQuestActionType.NpcOrderSupply || QuestRef.Action2 == EventQuestActionType.NpcOrderSupply)
            {
                int Exp = 0;
                Blueprint.Stuff stuff = BlueprintStorage.Instance.Tables.Stuff[npcOrder.ItemRef];
                if (stuff != null)
                {
                    Exp = BlueprintStorage.Instance.Tables.Stuff[npcOrder.ItemRef].NpcOrderExp * npcOrder.Count;
                }
                return (short)Exp;
            }
            else
            {
                return QuestRef.Exp;
            }
        }
    }

    public override int Fame
    {
        get
        {
            return QuestRef.Fame;
        }
    }

    public override short Heart
    {
        get
        {
            return QuestRef.Heart;
        }
    }

    public override int OpenNpcID
    {
        get
        {
            return QuestRef.OpenNpcID;
        }
    }

    public override List<RewardItem> FurnitureReward
    {
        get
        {
            return QuestRef.FurnitureReward;
        }
    }

    public override List<RewardItem> EquipmentReward
    {
        get
        {
            return QuestRef.EquipmentReward;
        }
    }

    public override List<RewardItem> StuffReward
    {
        get
        {
            return QuestRef.StuffReward;
        }
    }

    public override List<RewardItem> ArtifactReward
    {
        get
        {
            return QuestRef.ArtifactReward;
        }
    }

    public override List<RewardItem> TicketReward
    {
        get
        {
            return QuestRef.TicketReward;
        }
    }

    /// <summary>
    /// Records which action is current and both success counts. GetTalkString picks its action line
    /// from this, and GetActionSuccessCount returns these counts.
    /// </summary>
    public void SetCurrentAction(int currentAction, int value1, int value2)
    {
        currentActionId = currentAction;
        this.value1 = value1;
        this.value2 = value2;
    }

    /// <summary>
    /// The state moves from Add (openable) to Opened, then to WaitForClose (closable), and SetClose
    /// marks it Closed. Each check matches exactly one state.
    /// </summary>
    public override bool IsClosable()
    {
        return state == EventQuestState.WaitForClose;
    }

    public override bool IsOpenable()
    {
        return state == EventQuestState.Add;
    }

    public override bool IsOpened()
    {
        return state == EventQuestState.Opened;
    }

    /// <summary>
    /// Only action numbers 1 and 2 are known. Any other number returns false.
    /// </summary>
    public override bool IsItemSupply(int actionId)
    {
        switch (actionId)
        {
            case 1:
                if (QuestRef.Action1 == EventQuestActionType.NpcOrderSupply)
                    return true;
                break;
            case 2:
                if (QuestRef.Action2 == EventQuestActionType.NpcOrderSupply)
                    return true;
                break;
        }
        return false;
    }

    public bool IsDynamicItemSupply(int actionId)
    {
        switch (actionId)
        {
            case 1:
                if (QuestRef.Action1 == EventQuestActionType.NpcOrderSupply)
                    return true;
                break;
            case 2:
                if (QuestRef.Action2 == EventQuestActionType.NpcOrderSupply)
                    return true;
                break;
        }
        return false;
    }

    /// <summary>
    /// npcId is always the quest's OpenNpcID. For a supply action, item and count come from
    /// npcOrder. Otherwise they come from the blueprint's two action parameters. An action number
    /// other than 1 or 2 leaves an empty string and zeros.
    /// </summary>
    public override void GetActionData(int actionNo, out string strAction, out int refId, out int count, out int npcId)
    {
        strAction = string.Empty;
        refId = 0;
        count = 0;
        npcId = OpenNpcID;

        switch (actionNo)
        {
            case 1:
                strAction = QuestRef.Action1.ToString();
                if (QuestRef.Action1 == EventQuestActionType.NpcOrderSupply)
                {
                    refId = npcOrder.ItemRef;
                    count = npcOrder.Count;
                }
                else
                {
                    refId = QuestRef.Action1Param1;
                    count = QuestRef.Action1Param2;
                }
                break;
            case 2:
                strAction = QuestRef.Action2.ToString();
                if (QuestRef.Action2 == EventQuestActionType.NpcOrderSupply)
                {
                    refId = npcOrder.ItemRef;
                    count = npcOrder.Count;
                }
                else
                {
                    refId = QuestRef.Action2Param1;
                    count = QuestRef.Action2Param2;
                }
                break;
        }
    }

    /// <summary>
    /// Returns the progress stored by SetCurrentAction, or 0 for any other action number.
    /// </summary>
    public override int GetActionSuccessCount(int actionNo)
    {
        switch (actionNo)
        {
            case 1:
                return value1;
            case 2:
                return value2;
            default:
                return 0;
        }
    }

    public override void SetClose()
    {
        state = EventQuestState.Closed;
    }

    /// <summary>
    /// Looks up localized strings by the inherited refId. NpcTalk and ItemSupplyNotEnough share the
    /// current action's line, while ItemSupplyClose uses its close line. Null is returned for any
    /// other state, or when currentActionId is neither 1 nor 2.
    /// </summary>
    public override string GetTalkString(QuestTalkState talkState)
    {
        Blueprint.L10N.EventQuestString questStrings = BlueprintStorage.Instance.Tables.L10N.EventQuestString[refId];
        switch (talkState)
        {
            case QuestTalkState.Open:
                return questStrings.Open;
            case QuestTalkState.NpcTalk:
            case QuestTalkState.ItemSupplyNotEnough:
                switch (currentActionId)
                {
                    case 1:
                        return questStrings.Action1;
                    case 2:
                        return questStrings.Action2;
                }
                break;
            case QuestTalkState.ItemSupplyClose:
                switch (currentActionId)
                {
                    case 1:
                        return questStrings.Action1Close;
                    case 2:
                        return questStrings.Action2Close;
                }
                break;
        }

        return null;
    }
}
/// <summary>
/// A placed facility: its blueprint, tile position, facing, build state and lock flag. The build
/// timer is read against server time.
/// </summary>
public class FacilityData : ILockable
{
    public FacilityData()
    {
    }

    public long FacilityID
    {
        get;
        private set;
    }

    public Blueprint.Facility FacilityRef
    {
        get;
        private set;
    }

    public GridPos GridPos
    {
        get;
        private set;
    }

    public Direction Direction
    {
        get;
        private set;
    }

    public DateTime BuildAt
    {
        get;
        private set;
    }

    public FacilityState FacilityState
    {
        get;
        private set;
    }

    public FacilityBuildState BuildState
    {
        get; set;
    }

    public bool Locked
    {
        get;
        private set;
    }

    public void Set(long facilityID, int refID)
    {
        FacilityID = facilityID;
        FacilityRef = BlueprintStorage.Instance.Tables.Facility[refID];
    }

    /// <summary>
    /// The GrPos coordinates are cast to int here, while FactoryData and FarmData convert with
    /// ToGridPos.
    /// </summary>
    public void SetPos(GrPos pos, Direction direction)
    {
        GridPos = new GridPos((int)pos.X, (int)pos.Y);
        Direction = direction;
    }

    public void SetState(FacilityState state, DateTime buildAt)
    {
        FacilityState = state;
        BuildAt = buildAt;
    }

    /// <summary>
    /// Both checks require WaitForBuild and split on BuildAt. Before it, the facility is still
    /// building. At or after it, the build is done but not yet confirmed. At exactly Now,
    /// IsWaitForBuildComplete is the one that is true.
    /// </summary>
    public bool IsWaitForBuild()
    {
        return ((FacilityState == FacilityState.WaitForBuild) && (BuildAt > NetworkManager.Instance.Now));
    }

    public bool IsWaitForBuildComplete()
    {
        return ((FacilityState == FacilityState.WaitForBuild) && (BuildAt <= NetworkManager.Instance.Now));
    }

    public void Lock(bool locked)
    {
        Locked = locked;
    }

    public bool IsLocked()
    {
        return Locked;
    }
}
/// <summary>
/// A placed factory. Its product queue lives in DataManager under FactoryID, so Set must run before
/// any product method, or they address the wrong queue.
/// </summary>
public class FactoryData : ILockable
{
    public FactoryData()
    {
    }

    public long FactoryID
    {
        get;
        private set;
    }

    public Blueprint.Factory FactoryRef
    {
        get;
        private set;
    }

    public GridPos GridPos
    {
        get;
        private set;
    }

    public Direction Direction
    {
        get;
        private set;
    }

    public DateTime BuildAt
    {
        get;
        private set;
    }

    public short Capacity
    {
        get;
        private set;
    }

    public FactoryState FactoryState
    {
        get;
        private set;
    }

    public FactoryBuildState BuildState
    {
        get; set;
    }

    public bool Locked
    {
        get;
        private set;
    }

    public void Set(long factoryID, int factoryRefID)
    {
        FactoryID = factoryID;
        FactoryRef = BlueprintStorage.Instance.Tables.Factory[factoryRefID];
    }

    public void SetPos(GrPos pos, Direction direction)
    {
        GridPos = pos.ToGridPos();
        Direction = direction;
    }

    public void SetState(FactoryState state, DateTime buildAt)
    {
        FactoryState = state;
        BuildAt = buildAt;
    }

    public bool IsWaitForBuild()
    {
        return ((FactoryState == FactoryState.WaitForBuild) && (BuildAt > NetworkManager.Instance.Now));
    }

    public bool IsWaitForBuildComplete()
    {
        return ((FactoryState == FactoryState.WaitForBuild) && (BuildAt <= NetworkManager.Instance.Now));
    }

    /// <summary>
    /// A null list is ignored. Otherwise the stored queue is replaced by the given list object,
    /// which is created through TryAddFactoryProduct if missing.
    /// </summary>
    public void SetProductList(List<FactoryProduct> products)
    {
        if (products == null)
            return;

        FactoryProductData productData = DataManager.Instance.TryAddFactoryProduct(FactoryID);
        productData.Products = products;
    }

    /// <summary>
    /// The given grade is stored directly as the capacity value.
    /// </summary>
    public void SetCapacity(short grade)
    {
        Capacity = grade;
    }

    public void AddProductItem(long productId, int productRef, short count, DateTime finishAt, FactoryProductState state)
    {
        FactoryProductData productData = DataManager.Instance.TryAddFactoryProduct(FactoryID);

        // The long product ID is cast to int to fit ProductNo, and Remove and ChangeProductState
        // match on that number.
        productData.Products.Add(new FactoryProduct
        {
            ProductNo = (int)productId,
            ItemRef = productRef,
            FinishAt = finishAt,
            State = state,
        });
    }

    public void CollectProduct(List<long> productIdList)
    {
        for (int i = 0; i < productIdList.Count; ++i)
        {
            DataManager.Instance.GetFactoryProduct(FactoryID).Remove(productIdList[i]);
        }
    }

    /// <summary>
    /// Moves every unfinished product, meaning FinishAt at or after Now, by deltaTime, so a
    /// negative span brings them forward. Products already finished are left alone. Returns true
    /// only if the named product was among the moved ones and now ends at or before Now. For
    /// example, a product due in 30 minutes with a delta of -30 minutes returns true.
    /// </summary>
    public bool ProductTimeSkip(long productId, TimeSpan deltaTime)
    {
        List<FactoryProduct> products = DataManager.Instance.GetFactoryProduct(FactoryID).Products;

        bool isComplete = false;
        if (products != null)
        {
            for (int i = 0; i < products.Count; ++i)
            {
                if (products[i].FinishAt < NetworkManager.Instance.Now)
                    continue;

                products[i].FinishAt += deltaTime;

                if (products[i].ProductNo == productId)
                {
                    //  이제 요녀석이 만료되었나 체크하자.
                    if (products[i].FinishAt <= NetworkManager.Instance.Now)
                        isComplete = true;
                    else
                        isComplete = false;
                }
            }
        }

        return isComplete;
    }

    /// <summary>
    /// The named product is marked finished by setting FinishAt to DateTime.MinValue. Every other
    /// unfinished product is shifted by deltaTime, and finished ones stay untouched.
    /// </summary>
    public void ProductFinishNow(long productId, TimeSpan deltaTime)
    {
        List<FactoryProduct> products = DataManager.Instance.GetFactoryProduct(FactoryID).Products;

        if (products != null)
        {
            for (int i = 0; i < products.Count; ++i)
            {
                if (products[i].FinishAt < NetworkManager.Instance.Now)
                    continue;

                if (products[i].ProductNo == productId)
                {
                    products[i].FinishAt = DateTime.MinValue;
                }
                else
                {
                    products[i].FinishAt += deltaTime;
                }
            }
        }
    }

    /// <summary>
    /// True when any product ends after Now. A missing or empty queue counts as idle.
    /// </summary>
    public bool IsProcessing()
    {
        FactoryProductData factoryProductData = DataManager.Instance.GetFactoryProduct(FactoryID);

        if (factoryProductData == null || factoryProductData.Products.Count == 0)
            return false;

        List<FactoryProduct> products = factoryProductData.Products;
        foreach (FactoryProduct product in products)
        {
            if (product.FinishAt > NetworkManager.Instance.Now)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Uses a strict FinishAt &lt; Now. A product ending exactly at Now counts neither as complete
    /// here nor as processing in IsProcessing.
    /// </summary>
    public bool HasCompleteProduct()
    {
        FactoryProductData factoryProductData = DataManager.Instance.GetFactoryProduct(FactoryID);

        if (factoryProductData == null || factoryProductData.Products.Count == 0)
            return false;

        List<FactoryProduct> products = factoryProductData.Products;
        foreach (FactoryProduct product in products)
        {
            if (product.FinishAt < NetworkManager.Instance.Now)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Same test as above, limited to products of one item reference.
    /// </summary>
    public bool HasCompleteProduct(int itemRef)
    {
        FactoryProductData factoryProductData = DataManager.Instance.GetFactoryProduct(FactoryID);

        if (factoryProductData == null || factoryProductData.Products.Count == 0)
            return false;

        List<FactoryProduct> products = factoryProductData.Products;
        foreach (FactoryProduct product in products)
        {
            if (product.FinishAt < NetworkManager.Instance.Now &&
                product.ItemRef == itemRef)
            {
                return true;
            }
        }

        return false;
    }

    public void Lock(bool locked)
    {
        Locked = locked;
    }

    public bool IsLocked()
    {
        return Locked;
    }
}
/// <summary>
/// The product queue of one factory, kept by DataManager. The constructor starts both lists empty,
/// so Products is non-null unless a caller assigns null.
/// </summary>
public class FactoryProductData
{
    public FactoryProductData()
    {
        Locks = new List<long>();
        Products = new List<FactoryProduct>();
    }

    public List<long> Locks
    {
        get;
        private set;
    }

    public List<FactoryProduct> Products
    {
        get;
        set;
    }

    /// <summary>
    /// Removes only the first product with a matching number. It does nothing on an empty queue or
    /// when no product matches.
    /// </summary>
    public void Remove(long productID)
    {
        if (Products == null || Products.Count == 0)
            return;

        int index = Products.FindIndex(obj => obj.ProductNo == productID);

        if (index != -1)
            Products.RemoveAt(index);
    }

    /// <summary>
    /// Does nothing when no product has this number.
    /// </summary>
    public void ChangeProductState(long productID, DateTime finishAt, FactoryProductState state)
    {
        FactoryProduct product = Products.Find(obj => obj.ProductNo == productID);

        if (product != null)
        {
            product.FinishAt = finishAt;
            product.State = state;
        }
    }
}
/// <summary>
/// A farm plot with its planted crop, its grow-finish time and an optional helper ID.
/// </summary>
public class FarmData
{
    public FarmData()
    {
    }

    public long FarmID
    {
        get;
        private set;
    }

    public Blueprint.Farm FarmRef
    {
        get;
        private set;
    }

    public GridPos GridPos
    {
        get;
        private set;
    }

    public Direction Direction
    {
        get;
        private set;
    }

    public long HelperId
    {
        get;
        private set;
    }

    public Crop CropRef
    {
        get;
        private set;
    }

    public DateTime GrowAt
    {
        get;
        private set;
    }
	
    public void Set(long farmID, int farmRefID)
    {
        FarmID = farmID;
        FarmRef = BlueprintStorage.Instance.Tables.Farm[farmRefID];
    }

    public void SetPos(GrPos pos, Direction direction)
    {
        GridPos = pos.ToGridPos();
        Direction = direction;
    }

    public void SetCrop(int cropRefID, DateTime growAt)
    {
        CropRef = BlueprintStorage.Instance.Tables.Crop[cropRefID];
        GrowAt = growAt;
    }

    public bool HasCrop()
    {
        return (CropRef != null) ? true : false;
    }

    /// <summary>
    /// Compares time only and does not check HasCrop. An unset GrowAt is DateTime.MinValue, so an
    /// empty farm also returns true.
    /// </summary>
    public bool CanHavest()
    {
        return (NetworkManager.Instance.Now >= GrowAt) ? true : false;
    }

    public void SetHelper(long helperId)
    {
        HelperId = helperId;
    }
}
/// <summary>
/// A placed furniture item. Its height on the grid comes either from the 3D position or is zero.
/// </summary>
public class FurnitureData
{
    public FurnitureData()
    {
    }

    public InstanceID FurnitureID
    {
        get;
        private set;
    }

    public Blueprint.Furniture FurnitureRef
    {
        get;
        private set;
    }

    public GridPos GridPos
    {
        get;
        private set;
    }

    public Direction Direction
    {
        get;
        private set;
    }

    public float PlaceHeight
    {
        get;
        private set;
    }

    /// <summary>
    /// Height of the object itself, taken from the blueprint area's Z, or 0 before Set has given a
    /// blueprint.
    /// </summary>
    public float ObjHeight
    {
        get
        {
            if (FurnitureRef != null)
                return FurnitureRef.Area.Z;
            else
                return 0;
        }
    }

    public void Set(InstanceID furnitureID, int furnitureRefID)
    {
        FurnitureID = furnitureID;
        FurnitureRef = BlueprintStorage.Instance.Tables.Furniture[furnitureRefID];
    }

    /// <summary>
    /// Z is turned into a height with ToHeightFloat. The GridPos overload below instead puts the
    /// furniture on the floor at height 0.
    /// </summary>
    public void SetPos(GrPos3 pos, Direction direction)
    {
        GridPos = new GridPos((int)pos.X, (int)pos.Y);
        Direction = direction;
        PlaceHeight = pos.Z.ToHeightFloat();
    }

    public void SetPos(GridPos girdPos, Direction direction)
    {
        GridPos = girdPos;
        Direction = direction;
        PlaceHeight = 0.0f;
    }
}
/// <summary>
/// Per-session state. The fishing paper is created with the object, so it starts non-null.
/// </summary>
public class GameSessionData
{
    public GameSessionData()
    {
        FishingPaper = new PondFishingPaperData();
    }

    public PondFishingPaperData FishingPaper
    {
        get;
        set;
    }
}

/// <summary>
/// One tile of the town grid. It packs tile attributes, per-edge flags and occupant flags into bit
/// fields, and stores its coordinates as short.
/// </summary>
public class Grid
{
    short x;
    short y;
    GridAttributes gridAttr;

    /// <summary>
    /// Edge flags share one uint. Blocked directions use the bits at shift 0 and wall-mountable
    /// ones the bits at shift 4, which keeps them apart only while the Direction value fits in four
    /// bits.
    /// </summary>
    const int ShiftForBlocked = 0;
    const int ShiftForWallMountable = 4;
    uint edgeAttr;
    GridOccupants occupant;


    public Grid(int gridX, int gridY, GridAttributes attr)
    {
        x = (short)gridX;
        y = (short)gridY;
        gridAttr = attr;
    }

    public Grid(int gridX, int gridY)
    {
        x = (short)gridX;
        y = (short)gridY;
        gridAttr = GridAttributes.None;
    }


    public int GridX
    {
        get { return x; }
    }

    public int GridY
    {
        get { return y; }
    }

    /// <summary>
    /// Only the bits inside MatMask, so other attribute flags do not affect the material reading.
    /// </summary>
    public GridAttributes MatrialAttribute
    {
        get { return (gridAttr & GridAttributes.MatMask); }
    }


    /// <summary>
    /// Attributes are OR-ed in and can never be cleared through this class.
    /// </summary>
    public void SetGridAttribute(GridAttributes attr)
    {
        gridAttr |= attr;
    }

    public bool TestGridAttribute(GridAttributes attr)
    {
        return (gridAttr & attr) != 0;
    }

    /// <summary>
    /// For example, a Direction value of 2 with Blocked sets value 2, and with WallMountable sets
    /// value 32. Passing both flags sets both bits.
    /// </summary>
    public void SetEdgeAttribute(Direction dir, EdgeAttributes attr)
    {
        if ((attr & EdgeAttributes.Blocked) != 0)
            edgeAttr |= (uint)dir << (ShiftForBlocked);
        if ((attr & EdgeAttributes.WallMountable) != 0)
            edgeAttr |= (uint)dir << (ShiftForWallMountable);
    }

    /// <summary>
    /// Builds the same bit pattern and returns true if any requested bit is set. Asking for Blocked
    /// and WallMountable together is therefore true when either one holds.
    /// </summary>
    public bool TestEdgeAttribute(Direction dir, EdgeAttributes attr)
    {
        uint test = 0;
        if ((attr & EdgeAttributes.Blocked) != 0)
            test |= (uint)dir << ShiftForBlocked;
        if ((attr & EdgeAttributes.WallMountable) != 0)
            test |= (uint)dir << ShiftForWallMountable;

        return (edgeAttr & test) != 0;
    }


    public bool HasOccupant()
    {
        return occupant != GridOccupants.None;
    }

    /// <summary>
    /// Occupant flags combine, so several kinds can sit on one tile. UnsetOccupant clears only the
    /// given kinds.
    /// </summary>
    public void SetOccupant(GridOccupants occu)
    {
        occupant |= occu;
    }

    public void UnsetOccupant(GridOccupants occu)
    {
        occupant &= ~occu;
    }

    public bool TestOccupant(GridOccupants occu)
    {
        return (occupant & occu) != 0;
    }

    /// <summary>
    /// A tile must carry the Walkable attribute and must have no PathObstacle occupant. Other
    /// occupants do not block walking.
    /// </summary>
    public bool IsWalkable()
    {
        return TestGridAttribute(GridAttributes.Walkable) && !TestOccupant(GridOccupants.PathObstacle);
    }
}

/// <summary>
/// An integer tile coordinate. Being a struct, it is copied on assignment, so Rotate changes only
/// the copy it is called on.
/// </summary>
public struct GridPos
{
    public int gridX;
    public int gridY;

    public GridPos(int gridx, int gridy)
    {
        gridX = gridx;
        gridY = gridy;
    }

    /// <summary>
    /// Rounds each logical coordinate to the nearest tile, so (2.6, 1.4) becomes (3, 1).
    /// </summary>
    public GridPos(Vector2 logic_pos)
    {
        gridX = Mathf.RoundToInt(logic_pos.x);
        gridY = Mathf.RoundToInt(logic_pos.y);
    }

    /// <summary>
    /// Straight-line distance in tiles: (0,0) to (3,4) gives 5.
    /// </summary>
    public float Distance(GridPos pos)
    {
        return Mathf.Sqrt((gridX - pos.gridX) * (gridX - pos.gridX) + (gridY - pos.gridY) * (gridY - pos.gridY));
    }

    public bool Equals(GridPos p)
    {
        return p.gridX == this.gridX && p.gridY == this.gridY;
    }

    /// <summary>
    /// Hashes the position passed in, not this one: x plus y shifted left 16 bits, so (3,2) gives 3
    /// + 131072 = 131075.
    /// </summary>
    public int GetHashCode(GridPos p)
    {
        return p.gridX + (p.gridY << 16);
    }

    /// <summary>
    /// Rotates about the origin, counterclockwise for a positive angle, then rounds back to tiles.
    /// (1,0) rotated by π/2 becomes (0,1), because the cosine rounds away.
    /// </summary>
    public void Rotate(float radAngle)
    {
        float rotatedGridX = (gridX * Mathf.Cos(radAngle)) - (gridY * Mathf.Sin(radAngle));
        float rotatedGridY = (gridX * Mathf.Sin(radAngle)) + (gridY * Mathf.Cos(radAngle));


        gridX = Mathf.RoundToInt(rotatedGridX);
        gridY = Mathf.RoundToInt(rotatedGridY);
    }
}

/// <summary>
/// A tile rectangle with inclusive bounds on both axes.
/// </summary>
public struct GridRect
{
    public int xMin;
    public int xMax;
    public int yMin;
    public int yMax;

    public GridRect(int xMin, int xMax, int yMin, int yMax)
    {
        this.xMin = xMin;
        this.xMax = xMax;
        this.yMin = yMin;
        this.yMax = yMax;
    }

    /// <summary>
    /// Inclusive width, so xMin 2 and xMax 4 give 3 tiles.
    /// </summary>
    public int sizeX
    {
        get { return Mathf.Abs(xMax - xMin + 1); }
    }

    public int sizeY
    {
        get { return Mathf.Abs(yMax - yMin + 1); }
    }

    /// <summary>
    /// True when the given rectangle lies inside this one, edges included. For example, this (0..5,
    /// 0..5) holds (1..3, 2..5), but not (1..6, 0..0).
    /// </summary>
    public bool IsInRect(GridRect rect)
    {

        if (xMin > rect.xMin)
            return false;

        if (xMax < rect.xMax)
            return false;

        if (yMin > rect.yMin)
            return false;

        if (yMax < rect.yMax)
            return false;

        return true;
    }

    /// <summary>
    /// Inclusive overlap test, so rectangles that only share an edge row or column count as
    /// intersecting.
    /// </summary>
    public bool IsIntersect(GridRect rect)
    {
        return (rect.xMin <= xMax) && (xMin <= rect.xMax) && (rect.yMin <= yMax) && (yMin <= rect.yMax);
    }

    /// <summary>
    /// The point may sit on the border. Fractional coordinates are compared as they are, without
    /// rounding to tiles.
    /// </summary>
    public bool IsInRectPos(Vector2 pos)
    {

        if (xMin > pos.x)
            return false;

        if (xMax < pos.x)
            return false;

        if (yMin > pos.y)
            return false;

        if (yMax < pos.y)
            return false;

        return true;
    }
}
