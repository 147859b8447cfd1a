// The stand-in server's replies for the residents, quests and orders: a time order when the town
// asks for one (its boxes' coins and exp, its close's fame and goods), a main quest's close (its coin,
// level points and goods rewards, then the next main quest of the table, opened with no step done),
// an event quest accepted, handed in, closed with its rewards or dropped, a side quest's close, an
// achievement's reward (its money and exp), a resident's order (placed,
// its wait skipped, its rewards collected), a resident's work and the work slots, its grade, the
// ticket exchange, its mission's boxes and reward; the day's stamps (free or for crystals), the
// event and comeback stamps and their rewards, the money and goal steps' rewards, a limited offer's
// buy. They change the avatar and town kept in memory.
using System;
using System.Collections.Generic;
using QuavaRix;
using Blueprint = QuavaRix.Blueprint;

public static partial class Replies
{
    private static object AnswerResidents(ReqBase req)
    {
        switch (req)
        {
            case TimeOrderAddReq _:
                {
                    // The table's first order, added with two boxes: the farm's wheat and flour.
                    int orderRef = 0;
                    foreach (int key in tables.TimeOrder.Records.Keys)
                    {
                        orderRef = orderRef == 0 ? key : Math.Min(orderRef, key);
                    }
                    avatar.TimeOrder = new TimeOrder
                    {
                        TimeOrderRef = orderRef,
                        TimeOrderState = TimeOrderState.Added,
                        ExpireAt = DateTime.Now.AddHours(5),
                        BoxList = new List<TimeOrderBox>
                        {
                            new TimeOrderBox { BoxNo = 1, ItemRef = 101, ItemCount = 2, BoxState = TimeOrderBoxState.Opened },
                            new TimeOrderBox { BoxNo = 2, ItemRef = 15001, ItemCount = 2, BoxState = TimeOrderBoxState.Opened },
                        },
                    };
                    return new TimeOrderAddAck { Result = TimeOrderResult.Success, TimeOrderChangeList = TimeOrderChange() };
                }
            case MainQuestCloseReq close:
                {
                    Blueprint.MainQuest row = tables.MainQuest[close.MainQuestRef];
                    MainQuestCloseAck ack = new MainQuestCloseAck { Result = MainQuestResult.Ok };
                    if (row != null)
                    {
                        ack.MoneyChangeList = Money(row.Coin, row.Crystal, row.Heart);
                        ack.LevelChangeList = Level(row.Exp);
                        if (row.StuffReward != null)
                        {
                            ack.SiloChangeList = new List<SiloChangeBase>();
                            foreach (RewardItem item in row.StuffReward)
                            {
                                ack.SiloChangeList.Add(Silo(item.ItemRef, item.Count));
                            }
                        }
                    }
                    Blueprint.MainQuest next = tables.MainQuest[close.MainQuestRef + 1];
                    avatar.MainQuest = next == null
                        ? new MainQuest { MainQuestRef = close.MainQuestRef, State = MainQuestState.Closed }
                        : new MainQuest { MainQuestRef = next.ID, State = MainQuestState.Opened };
                    ack.MainQuestChangeList = new List<MainQuestChangeBase> { new MainQuestChangeBase { MainQuestChangeSet = new MainQuestChangeSet { NewMainQuest = avatar.MainQuest } } };
                    return ack;
                }
            case TimeOrderAcceptReq _:
                avatar.TimeOrder.TimeOrderState = TimeOrderState.Accepted;
                return new TimeOrderAcceptAck { Result = TimeOrderResult.Success, TimeOrderChangeList = TimeOrderChange() };
            case TimeOrderSupplyReq supply:
                {
                    // The box's goods leave storage for the stuff's coins and exp per item; the box closes.
                    TimeOrderBox box = avatar.TimeOrder.BoxList.Find(b => b.BoxNo == supply.BoxNo);
                    Blueprint.Stuff stuff = tables.Stuff[box.ItemRef];
                    box.BoxState = TimeOrderBoxState.Closed;
                    TimeOrderSupplyAck ack = new TimeOrderSupplyAck { Result = TimeOrderResult.Success, LevelChangeList = Level(stuff.TimeOrderExp * box.ItemCount), MoneyChangeList = Money(stuff.TimeOrderCoin * box.ItemCount, 0, 0), TimeOrderChangeList = TimeOrderChange(), SiloChangeList = new List<SiloChangeBase>(), BarnChangeList = new List<BarnChangeBase>() };
                    Store(box.ItemRef, -box.ItemCount, ack.SiloChangeList, ack.BarnChangeList);
                    return ack;
                }
            case TimeOrderCloseReq _:
                {
                    // The order's row gives its fame and its goods.
                    Blueprint.TimeOrder row = tables.TimeOrder[avatar.TimeOrder.TimeOrderRef];
                    avatar.TimeOrder.TimeOrderState = TimeOrderState.Closed;
                    TimeOrderCloseAck ack = new TimeOrderCloseAck { Result = TimeOrderResult.Success, FameChangeList = row.Fame > 0 ? Fame(row.Fame) : null, ClothBagChangeList = new List<ClothBagChangeBase>(), FurnitureChangeList = new List<FurnitureChangeBase>(), TimeOrderChangeList = TimeOrderChange() };
                    Goods(row.EquipmentReward, row.FurnitureReward, ack.ClothBagChangeList, ack.FurnitureChangeList);
                    return ack;
                }
            case DwellerAddReq add:
                {
                    // The resident joins the town for one of its tickets.
                    Blueprint.Dweller row = tables.Dweller[add.DwellerRef];
                    Dweller dweller = new Dweller { DwellerGroupRef = row.GroupID, DwellerRef = row.ID };
                    if (town.DwellerInfo.DwellerList == null)
                    {
                        town.DwellerInfo.DwellerList = new List<Dweller>();
                    }
                    town.DwellerInfo.DwellerList.Add(dweller);
                    return new DwellerAddAck
                    {
                        Result = DwellerResult.Success,
                        TicketChangeList = new List<TicketChangeBase> { Ticket(row.TicketID, -1) },
                        DwellerChangeList = new List<DwellerChangeBase> { new DwellerChangeBase { DwellerChangeAdd = new DwellerChangeAdd { NewDweller = dweller } } },
                    };
                }
            case DwellerUpgradeReq upgrade:
                {
                    // The resident moves up to the asked grade for one of its tickets.
                    Dweller dweller = town.DwellerInfo.DwellerList.Find(d => d.DwellerGroupRef == upgrade.DwellerGroupRef);
                    dweller.DwellerRef = upgrade.DwellerRef;
                    return new DwellerUpgradeAck
                    {
                        Result = DwellerResult.Success,
                        TicketChangeList = new List<TicketChangeBase> { Ticket(tables.Dweller[upgrade.DwellerRef].TicketID, -1) },
                        DwellerChangeList = new List<DwellerChangeBase> { new DwellerChangeBase { DwellerChangeRef = new DwellerChangeRef { DwellerGroupRef = dweller.DwellerGroupRef, DwellerRef = dweller.DwellerRef } } },
                    };
                }
            case DwellerTicketExchangeReq exchange:
                {
                    // The source tickets go, one target ticket for each ratio of them.
                    int ratio = int.Parse(tables.Constant[Blueprint.ConstantType.DwellerTicketExchangeRatio].Value);
                    return new DwellerTicketExchangeAck
                    {
                        Result = DwellerResult.Success,
                        TicketChangeList = new List<TicketChangeBase> { Ticket(exchange.SourceTicketRef, -exchange.SourceTicketCount), Ticket(exchange.TargetTicketRef, exchange.SourceTicketCount / ratio) },
                    };
                }
            case AchievementRewardCollectReq collect:
                {
                    // The reward of a reached achievement comes in; at its last step it is complete.
                    Blueprint.Achievement row = tables.Achievement[collect.AchievementRef];
                    Achievement achievement = avatar.AchievementList.Find(a => a.AchivementRef == collect.AchievementRef);
                    achievement.State = AchievementState.Complete;
                    return new AchievementRewardCollectAck
                    {
                        Result = AchievementResult.Success,
                        MoneyChangeList = Money(row.Coin, row.Crystal, row.Heart),
                        LevelChangeList = Level(row.Exp),
                        AchievementChangeList = new List<AchievementChangeBase> { new AchievementChangeBase { AchievementChangeSet = new AchievementChangeSet { NewAchievement = achievement } } },
                    };
                }
            case BoardOrderItemSupplyReq supply:
                {
                    // The order's materials leave storage; the balloon takes it, its reward waits.
                    BoardOrderItem order = avatar.BoardOrderItemList.Find(o => o.SlotNo == supply.SlotNo);
                    BoardOrderItemSupplyAck ack = new BoardOrderItemSupplyAck { Result = BoardOrderResult.OK, SiloChangeList = new List<SiloChangeBase>(), BarnChangeList = new List<BarnChangeBase>() };
                    order.MaterialList.ForEach(m => Store(m.ItemRef, -m.Count, ack.SiloChangeList, ack.BarnChangeList));
                    order.State = BoardOrderItemState.WaitForCollectReward;
                    ack.BoardOrderChangeList = BoardOrderChange(order);
                    return ack;
                }
            case BoardOrderItemRefuseReq refuse:
                {
                    // A refused order gives way to another: one wheat.
                    BoardOrderItem order = avatar.BoardOrderItemList.Find(o => o.SlotNo == refuse.SlotNo);
                    order.MaterialList = new List<MaterialItem> { new MaterialItem { ItemRef = 101, Count = 1 } };
                    return new BoardOrderItemRefuseAck { Result = BoardOrderItemRefuseResult.Success, BoardOrderChangeList = BoardOrderChange(order) };
                }
            case BoardOrderItemCollectReq collect:
                {
                    // Ten coins an item delivered; a new order of one wheat takes the slot.
                    BoardOrderItem order = avatar.BoardOrderItemList.Find(o => o.SlotNo == collect.SlotNo);
                    int coin = 0;
                    order.MaterialList.ForEach(m => coin += 10 * m.Count);
                    order.State = BoardOrderItemState.New;
                    order.MaterialList = new List<MaterialItem> { new MaterialItem { ItemRef = 101, Count = 1 } };
                    return new BoardOrderItemCollectAck { Result = BoardOrderResult.OK, MoneyChangeList = Money(coin, 0, 0), BoardOrderChangeList = BoardOrderChange(order) };
                }
            case DwellerOrderSupplyReq supply:
                {
                    // The specialties leave the barn; the resident's order brings, in half an
                    // hour, one reward of its grade's list for each item ordered.
                    DwellerOrderSupplyAck ack = new DwellerOrderSupplyAck { Result = DwellerOrderResult.Success, SiloChangeList = new List<SiloChangeBase>(), BarnChangeList = new List<BarnChangeBase>() };
                    supply.ItemList.ForEach(item => Store(item, -1, ack.SiloChangeList, ack.BarnChangeList));
                    Blueprint.Dweller row = tables.Dweller[supply.DwellerGroupRef];
                    List<int> rewards = new List<int>();
                    foreach (Blueprint.DwellerOrderReward reward in tables.DwellerOrderReward.Records.Values)
                    {
                        if (reward.RewardGroup == 999 + (int)row.Grade && rewards.Count < supply.ItemList.Count)
                        {
                            rewards.Add(reward.ID);
                        }
                    }
                    DwellerOrder order = new DwellerOrder { DwellerGroupRef = supply.DwellerGroupRef, RewardAt = DateTime.Now.AddMinutes(30), RewardList = rewards };
                    town.DwellerOrderList = town.DwellerOrderList ?? new List<DwellerOrder>();
                    town.DwellerOrderList.RemoveAll(o => o.DwellerGroupRef == order.DwellerGroupRef);
                    town.DwellerOrderList.Add(order);
                    ack.DwellerOrderChangeList = DwellerOrderChange(order);
                    return ack;
                }
            case DwellerOrderTimeSkipReq skip:
                {
                    // The crystals asked pay the wait: the reward is due now.
                    DwellerOrder order = town.DwellerOrderList.Find(o => o.DwellerGroupRef == skip.DwellerGroupRef);
                    order.RewardAt = DateTime.Now;
                    return new DwellerOrderTimeSkipAck
                    {
                        Result = DwellerOrderResult.Success,
                        MoneyChangeList = Money(0, -skip.CostCrystal, 0),
                        DwellerOrderChangeList = DwellerOrderChange(order),
                    };
                }
            case DwellerOrderCollectReq collect:
                {
                    // The order's rewards come in (goods to storage, tickets to the ticket list).
                    DwellerOrder order = town.DwellerOrderList.Find(o => o.DwellerGroupRef == collect.DwellerGroupRef);
                    town.DwellerOrderList.Remove(order);
                    DwellerOrderCollectAck ack = new DwellerOrderCollectAck
                    {
                        Result = DwellerOrderResult.Success,
                        SiloChangeList = new List<SiloChangeBase>(),
                        BarnChangeList = new List<BarnChangeBase>(),
                        TicketChangeList = new List<TicketChangeBase>(),
                        DwellerOrderChangeList = new List<DwellerOrderChangeBase> { new DwellerOrderChangeBase { DwellerOrderChangeRemove = new DwellerOrderChangeRemove { DwellerGroupRef = order.DwellerGroupRef } } },
                    };
                    foreach (int rewardRef in order.RewardList)
                    {
                        Blueprint.DwellerOrderReward reward = tables.DwellerOrderReward[rewardRef];
                        if (reward.RewardItemType == Blueprint.DwellerOrderRewardType.Ticket)
                        {
                            ack.TicketChangeList.Add(Ticket(reward.RewardItemId, reward.Qty));
                        }
                        else
                        {
                            Store(reward.RewardItemId, reward.Qty, ack.SiloChangeList, ack.BarnChangeList);
                        }
                    }
                    return ack;
                }
            case DwellerActionRunReq run:
                return new DwellerActionRunAck { Result = DwellerActionResult.Success, DwellerActionChangeList = DwellerAction(run.DwellerGroupRef, DwellerActionState.Running) };
            case DwellerActionStopReq stop:
                return new DwellerActionStopAck { Result = DwellerActionResult.Success, DwellerActionChangeList = DwellerAction(stop.DwellerGroupRef, 0) };
            case DwellerActionCapacityIncreaseReq _:
                // One more work slot.
                town.DwellerInfo.DwellerActionCapacity++;
                return new DwellerActionCapacityIncreaseAck
                {
                    Result = DwellerActionResult.Success,
                    DwellerActionChangeList = new List<DwellerActionChangeBase> { new DwellerActionChangeBase { DwellerActionChangeCapacity = new DwellerActionChangeCapacity { DwellerActionCapacity = town.DwellerInfo.DwellerActionCapacity } } },
                };
            case DwellerMissionBoxSupplyReq supply:
                {
                    // The goods leave storage into the box; a full box closes.
                    DwellerMission mission = town.DwellerMissionList.Find(m => m.MissionNo == supply.MissionNo);
                    DwellerMissionBox box = mission.MissionBoxList.Find(b => b.BoxNo == supply.BoxNo);
                    box.RemainCount -= supply.Count;
                    box.BoxState = box.RemainCount <= 0 ? MissionBoxState.Closed : box.BoxState;
                    DwellerMissionBoxSupplyAck ack = new DwellerMissionBoxSupplyAck { Result = DwellerMissionResult.Success, SiloChangeList = new List<SiloChangeBase>(), BarnChangeList = new List<BarnChangeBase>() };
                    Store(box.ItemRef, -supply.Count, ack.SiloChangeList, ack.BarnChangeList);
                    ack.DwellerMissionChangeList = DwellerMissionChange(mission);
                    return ack;
                }
            case DwellerMissionCloseReq close:
                {
                    // The mission's equipment comes into the bag; the mission is done.
                    DwellerMission mission = town.DwellerMissionList.Find(m => m.MissionNo == close.MissionNo);
                    mission.State = MissionState.Closed;
                    return new DwellerMissionCloseAck
                    {
                        Result = DwellerMissionResult.Success,
                        ClothBagChangeList = new List<ClothBagChangeBase> { ClothBagItem(tables.DwellerMission[mission.MissionRef].EquipmentReward, 1) },
                        DwellerMissionChangeList = DwellerMissionChange(mission),
                    };
                }
            case EventQuestRemoveReq remove:
                // The dropped quest leaves the avatar; the client has taken it off its list already.
                avatar.EventQuestList.RemoveAll(q => q.EventQuestRef == remove.EventQuestRef);
                return new EventQuestRemoveAck { Result = EventQuestResult.Ok };
            case EventQuestAcceptReq accept:
                {
                    EventQuest quest = avatar.EventQuestList.Find(q => q.EventQuestRef == accept.EventQuestRef);
                    quest.State = EventQuestState.Opened;
                    return new EventQuestAcceptAck { Result = EventQuestResult.Ok, EventQuestChangeList = EventQuestChange(quest) };
                }
            case EventQuestNpcOrderSupplyReq supply:
                {
                    // The order's goods leave the silo or the barn and its step is done; with no
                    // second step the quest waits to be closed.
                    EventQuest quest = avatar.EventQuestList.Find(q => q.EventQuestRef == supply.EventQuestRef);
                    Blueprint.EventQuest row = tables.EventQuest[quest.EventQuestRef];
                    EventQuestNpcOrderSupplyAck ack = new EventQuestNpcOrderSupplyAck { Result = EventQuestResult.Ok, SiloChangeList = new List<SiloChangeBase>(), BarnChangeList = new List<BarnChangeBase>() };
                    Store(quest.NpcOrder.ItemRef, -quest.NpcOrder.Count, ack.SiloChangeList, ack.BarnChangeList);
                    bool first = !quest.Cond1;
                    if (first)
                    {
                        quest.Cond1 = true;
                        quest.Value1 = quest.NpcOrder.Count;
                    }
                    else
                    {
                        quest.Cond2 = true;
                        quest.Value2 = quest.NpcOrder.Count;
                    }
                    quest.State = first && row.Action2 != Blueprint.EventQuestActionType.Undefined ? EventQuestState.Opened : EventQuestState.WaitForClose;
                    ack.EventQuestChangeList = EventQuestChange(quest);
                    return ack;
                }
            case EventQuestCloseReq close:
                {
                    // The row's rewards come in; a hand-in quest's coins and exp are the order
                    // stuff's NpcOrderCoin and NpcOrderExp a piece, as its reward screen shows.
                    EventQuest quest = avatar.EventQuestList.Find(q => q.EventQuestRef == close.EventQuestRef);
                    Blueprint.EventQuest row = tables.EventQuest[close.EventQuestRef];
                    avatar.EventQuestList.Remove(quest);
                    bool order = row.Action1 == Blueprint.EventQuestActionType.NpcOrderSupply || row.Action2 == Blueprint.EventQuestActionType.NpcOrderSupply;
                    Blueprint.Stuff stuff = order ? tables.Stuff[quest.NpcOrder.ItemRef] : null;
                    int coin = !order ? row.Coin : stuff != null ? stuff.NpcOrderCoin * quest.NpcOrder.Count : 0;
                    int exp = !order ? row.Exp : stuff != null ? stuff.NpcOrderExp * quest.NpcOrder.Count : 0;
                    EventQuestCloseAck ack = new EventQuestCloseAck
                    {
                        Result = EventQuestResult.Ok,
                        LevelChangeList = Level(exp),
                        MoneyChangeList = Money(coin, row.Crystal, row.Heart),
                        FameChangeList = row.Fame > 0 ? Fame(row.Fame) : null,
                        SiloChangeList = new List<SiloChangeBase>(),
                        BarnChangeList = new List<BarnChangeBase>(),
                        ClothBagChangeList = new List<ClothBagChangeBase>(),
                        FurnitureChangeList = new List<FurnitureChangeBase>(),
                        TicketChangeList = new List<TicketChangeBase>(),
                        ArtifactChangeList = new List<ArtifactChangeBase>(),
                    };
                    row.StuffReward?.ForEach(item => Store(item.ItemRef, item.Count, ack.SiloChangeList, ack.BarnChangeList));
                    row.TicketReward?.ForEach(item => ack.TicketChangeList.Add(Ticket(item.ItemRef, item.Count)));
                    row.ArtifactReward?.ForEach(item => ack.ArtifactChangeList.Add(Artifact(item.ItemRef, item.Count)));
                    Goods(row.EquipmentReward, row.FurnitureReward, ack.ClothBagChangeList, ack.FurnitureChangeList);
                    return ack;
                }
            case SideQuestCloseReq close:
                {
                    // The row's coins and exp come in; the quest is closed.
                    Blueprint.SideQuest row = tables.SideQuest[close.SideQuestRef];
                    avatar.SideQuest.State = SideQuestState.Closed;
                    return new SideQuestCloseAck { Result = SideQuestResult.Ok, LevelChangeList = Level(row.Exp), MoneyChangeList = Money(row.Coin, row.Crystal, row.Heart) };
                }
            case MainQuestNpcTalkReq talk:
                return new MainQuestNpcTalkAck { Result = MainQuestResult.Ok, MainQuestChangeList = MainQuestStep() };
            case MainQuestFixedNpcOrderSupplyReq supply:
                {
                    // The step's goods (Param1, Param2 of them) leave the silo or the barn.
                    Blueprint.MainQuest row = tables.MainQuest[supply.MainQuestRef];
                    int step = !avatar.MainQuest.Cond1 ? 1 : !avatar.MainQuest.Cond2 ? 2 : 3;
                    int itemRef = step == 1 ? row.Action1Param1 : step == 2 ? row.Action2Param1 : row.Action3Param1;
                    int count = step == 1 ? row.Action1Param2 : step == 2 ? row.Action2Param2 : row.Action3Param2;
                    MainQuestFixedNpcOrderSupplyAck ack = new MainQuestFixedNpcOrderSupplyAck { Result = MainQuestResult.Ok, SiloChangeList = new List<SiloChangeBase>(), BarnChangeList = new List<BarnChangeBase>() };
                    Store(itemRef, -count, ack.SiloChangeList, ack.BarnChangeList);
                    ack.MainQuestChangeList = MainQuestStep();
                    return ack;
                }
            case AttendanceBasicAttendReq attend:
                {
                    // The day is stamped and its reward comes in.
                    AttendanceDay day = avatar.AttendanceBasic.DayList.Find(d => d.DayNo == attend.DayNo);
                    avatar.AvatarAttendanceBasic.LastAttendDayNo = attend.DayNo;
                    AttendanceBasicAttendAck ack = new AttendanceBasicAttendAck { Result = AttendanceBasicResult.Success, AttendanceBasicChangeList = AttendanceChange(), SiloChangeList = new List<SiloChangeBase>(), BarnChangeList = new List<BarnChangeBase>() };
                    ack.MoneyChangeList = DayReward(day.Coin, day.Crystal, day.Heart, day.Stuff, ack.SiloChangeList, ack.BarnChangeList);
                    return ack;
                }
            case AttendanceBasicExtraAttendReq extra:
                {
                    // A missed day is stamped for crystals: the first, second or third price as 3, 2 or
                    // 1 extra stamps are left.
                    AvatarAttendanceBasic mine = avatar.AvatarAttendanceBasic;
                    int cost = mine.RemainExtraCount == 3 ? Constant(Blueprint.ConstantType.AttendanceBasicExtraAttendCost1)
                        : mine.RemainExtraCount == 2 ? Constant(Blueprint.ConstantType.AttendanceBasicExtraAttendCost2)
                        : mine.RemainExtraCount == 1 ? Constant(Blueprint.ConstantType.AttendanceBasicExtraAttendCost3) : 0;
                    AttendanceDay day = avatar.AttendanceBasic.DayList.Find(d => d.DayNo == extra.DayNo);
                    mine.LastAttendDayNo = extra.DayNo;
                    mine.RemainExtraCount--;
                    AttendanceBasicExtraAttendAck ack = new AttendanceBasicExtraAttendAck { Result = AttendanceBasicResult.Success, AttendanceBasicChangeList = AttendanceChange(), SiloChangeList = new List<SiloChangeBase>(), BarnChangeList = new List<BarnChangeBase>() };
                    ack.MoneyChangeList = DayReward(day.Coin, day.Crystal - cost, day.Heart, day.Stuff, ack.SiloChangeList, ack.BarnChangeList);
                    // The crystals spent count toward the money events.
                    ack.MoneyAchieveEventChangeList = new List<MoneyAchieveEventChangeBase>();
                    foreach (AvatarMoneyAchieveEvent spent in avatar.AvatarMoneyAchieveEventList ?? new List<AvatarMoneyAchieveEvent>())
                    {
                        spent.ActionValue += cost;
                        ack.MoneyAchieveEventChangeList.Add(new MoneyAchieveEventChangeBase { MoneyAchieveEventChangeSet = new MoneyAchieveEventChangeSet { NewEvent = spent } });
                    }
                    return ack;
                }
            case AttendanceEventAttendReq attend:
                {
                    // The event's day is stamped; none is left to stamp today.
                    AttendanceDay day = avatar.AttendanceEvent.DayList.Find(d => d.DayNo == attend.DayNo);
                    avatar.AvatarAttendanceEvent.LastAttendDayNo = attend.DayNo;
                    avatar.AvatarAttendanceEvent.CanAttendDayNo = 0;
                    AttendanceEventAttendAck ack = new AttendanceEventAttendAck { Result = AttendanceEventResult.Success, AttendanceEventChangeList = AttendanceEventChange(), SiloChangeList = new List<SiloChangeBase>(), BarnChangeList = new List<BarnChangeBase>() };
                    ack.MoneyChangeList = DayReward(day.Coin, day.Crystal, day.Heart, day.Stuff, ack.SiloChangeList, ack.BarnChangeList);
                    return ack;
                }
            case AttendanceEventRewardReq _:
                {
                    // Every day stamped: the event's own reward comes in, and the event ends.
                    AttendanceEvent ev = avatar.AttendanceEvent;
                    avatar.AvatarAttendanceEvent.CompleteRewarded = true;
                    AttendanceEventRewardAck ack = new AttendanceEventRewardAck { Result = AttendanceEventResult.Success, AttendanceEventChangeList = AttendanceEventChange(), SiloChangeList = new List<SiloChangeBase>(), BarnChangeList = new List<BarnChangeBase>() };
                    ack.MoneyChangeList = DayReward(ev.Coin, ev.Crystal, ev.Heart, ev.Stuff, ack.SiloChangeList, ack.BarnChangeList);
                    return ack;
                }
            case AttendanceComebackEventAttendReq attend:
                {
                    AttendanceDay day = avatar.AttendanceComebackEvent.DayList.Find(d => d.DayNo == attend.DayNo);
                    avatar.AvatarAttendanceComebackEvent.LastAttendDayNo = attend.DayNo;
                    avatar.AvatarAttendanceComebackEvent.CanAttendDayNo = 0;
                    AttendanceComebackEventAttendAck ack = new AttendanceComebackEventAttendAck { Result = AttendanceComebackEventResult.Success, AttendanceComebackEventChangeList = ComebackChange(), SiloChangeList = new List<SiloChangeBase>(), BarnChangeList = new List<BarnChangeBase>() };
                    ack.MoneyChangeList = DayReward(day.Coin, day.Crystal, day.Heart, day.Stuff, ack.SiloChangeList, ack.BarnChangeList);
                    return ack;
                }
            case AttendanceComebackEventRewardReq _:
                {
                    AttendanceComebackEvent ev = avatar.AttendanceComebackEvent;
                    avatar.AvatarAttendanceComebackEvent.CompleteRewarded = true;
                    AttendanceComebackEventRewardAck ack = new AttendanceComebackEventRewardAck { Result = AttendanceComebackEventResult.Success, AttendanceComebackEventChangeList = ComebackChange(), SiloChangeList = new List<SiloChangeBase>(), BarnChangeList = new List<BarnChangeBase>() };
                    ack.MoneyChangeList = DayReward(ev.Coin, ev.Crystal, ev.Heart, ev.Stuff, ack.SiloChangeList, ack.BarnChangeList);
                    return ack;
                }
            case MoneyAchieveEventRewardCollectReq collect:
                {
                    // The step's reward (the event rows name none: a hundred coins a step) is taken.
                    AvatarMoneyAchieveEvent mine = avatar.AvatarMoneyAchieveEventList.Find(e => e.MoneyAchieveEventRef == collect.MoneyAchieveEventRef);
                    mine.RewardStep = collect.Step;
                    return new MoneyAchieveEventRewardCollectAck { Result = MoneyAchieveEventResult.Success, MoneyChangeList = Money(100 * collect.Step, 0, 0),
                        MoneyAchieveEventChangeList = new List<MoneyAchieveEventChangeBase> { new MoneyAchieveEventChangeBase { MoneyAchieveEventChangeSet = new MoneyAchieveEventChangeSet { NewEvent = mine } } } };
                }
            case SpecialItemEventBuyReq buy:
                {
                    // A limited offer's slot is bought for its price (the rows name no goods: two wheat a
                    // buy); a real-money slot is never paid here.
                    Blueprint.SaleItem sale = avatar.PaymentEventList.Find(s => s.Category == Blueprint.SaleItemCategory.SpecialItemEventSlot && s.ID == buy.SaleItemRef);
                    SpecialItemEvent ev = avatar.SpecialItemEventList.Find(e => e.SlotList.Exists(s => s.SaleItemRef == buy.SaleItemRef));
                    if (sale == null || sale.Payment > 0 || ev == null)
                    {
                        return new SpecialItemEventBuyAck { Result = (SpecialItemEventBuyResult)1 };
                    }
                    avatar.AvatarSpecialItemEventList ??= new List<AvatarSpecialItemEvent>();
                    AvatarSpecialItemEvent mine = avatar.AvatarSpecialItemEventList.Find(e => e.SpecialItemEventRef == ev.SpecialItemEventRef);
                    if (mine == null)
                    {
                        mine = new AvatarSpecialItemEvent { SpecialItemEventRef = ev.SpecialItemEventRef, SlotList = new List<AvatarSpecialItemEventSlot>() };
                        avatar.AvatarSpecialItemEventList.Add(mine);
                    }
                    short slotNo = ev.SlotList.Find(s => s.SaleItemRef == buy.SaleItemRef).Slot;
                    AvatarSpecialItemEventSlot bought = mine.SlotList.Find(s => s.Slot == slotNo);
                    if (bought == null)
                    {
                        bought = new AvatarSpecialItemEventSlot { Slot = slotNo };
                        mine.SlotList.Add(bought);
                    }
                    bought.BuyCount++;
                    SpecialItemEventBuyAck ack = new SpecialItemEventBuyAck { Result = SpecialItemEventBuyResult.Success, SiloChangeList = new List<SiloChangeBase>(), BarnChangeList = new List<BarnChangeBase>(),
                        SpecialItemEventChangeList = new List<SpecialItemEventChangeBase> { new SpecialItemEventChangeBase { SpecialItemEventChangeSet = new SpecialItemEventChangeSet { NewEvent = mine } } } };
                    ack.MoneyChangeList = DayReward(-sale.CostCoin, -sale.CostCrystal, -sale.CostHeart, new RewardItem { ItemRef = 101, Count = 2 }, ack.SiloChangeList, ack.BarnChangeList);
                    return ack;
                }
            case GoalAchieveEventRewardCollectReq collect:
                {
                    AvatarGoalAchieveEvent mine = avatar.AvatarGoalAchieveEventList.Find(e => e.GoalAchieveEventRef == collect.GoalAchieveEventRef);
                    mine.RewardStep = collect.Step;
                    return new GoalAchieveEventRewardCollectAck { Result = GoalAchieveEventResult.Success, MoneyChangeList = Money(100 * collect.Step, 0, 0),
                        GoalAchieveEventChangeList = new List<GoalAchieveEventChangeBase> { new GoalAchieveEventChangeBase { GoalAchieveEventChangeSet = new GoalAchieveEventChangeSet { NewEvent = mine } } } };
                }
        }
        return null;
    }

    // A stamped day's (or a finished event's) reward: its money, and its goods into the silo or the barn.
    private static List<AvatarMoneyChangeBase> DayReward(int coin, int crystal, int heart, RewardItem stuff, List<SiloChangeBase> silo, List<BarnChangeBase> barn)
    {
        if (stuff != null && stuff.ItemRef != 0)
        {
            Store(stuff.ItemRef, stuff.Count, silo, barn);
        }
        return Money(coin, crystal, heart);
    }

    private static List<AttendanceBasicChangeBase> AttendanceChange()
    {
        return new List<AttendanceBasicChangeBase> { new AttendanceBasicChangeBase { AttendanceBasicChangeSet = new AttendanceBasicChangeSet { NewAttendance = avatar.AvatarAttendanceBasic } } };
    }

    private static List<AttendanceEventChangeBase> AttendanceEventChange()
    {
        return new List<AttendanceEventChangeBase> { new AttendanceEventChangeBase { AttendanceEventChangeSet = new AttendanceEventChangeSet { NewAttendance = avatar.AvatarAttendanceEvent } } };
    }

    private static List<AttendanceComebackEventChangeBase> ComebackChange()
    {
        return new List<AttendanceComebackEventChangeBase> { new AttendanceComebackEventChangeBase { AttendanceComebackEventChangeSet = new AttendanceComebackEventChangeSet { NewAttendance = avatar.AvatarAttendanceComebackEvent } } };
    }

    // The main quest's first step not done is done (a step with no action in the table too).
    private static List<MainQuestChangeBase> MainQuestStep()
    {
        MainQuest quest = avatar.MainQuest;
        Blueprint.MainQuest row = tables.MainQuest[quest.MainQuestRef];
        if (!quest.Cond1)
        {
            quest.Cond1 = true;
            quest.Value1 = row.Action1Param2;
        }
        else if (!quest.Cond2)
        {
            quest.Cond2 = true;
            quest.Value2 = row.Action2Param2;
        }
        else
        {
            quest.Cond3 = true;
            quest.Value3 = row.Action3Param2;
        }
        quest.Cond2 |= row.Action2 == Blueprint.MainQuestActionType.Undefined;
        quest.Cond3 |= quest.Cond2 && row.Action3 == Blueprint.MainQuestActionType.Undefined;
        // A hand-in step that comes next counts the goods held.
        if (quest.Cond1 && !quest.Cond2 && row.Action2 == Blueprint.MainQuestActionType.FixedNpcOrderSupply)
        {
            quest.Value2 = Math.Min(Held(row.Action2Param1), row.Action2Param2);
        }
        return new List<MainQuestChangeBase> { new MainQuestChangeBase { MainQuestChangeSet = new MainQuestChangeSet { NewMainQuest = quest } } };
    }

    // A resident set to work (Running) or back home (0).
    private static List<DwellerActionChangeBase> DwellerAction(int groupRef, DwellerActionState state)
    {
        town.DwellerInfo.DwellerList.Find(d => d.DwellerGroupRef == groupRef).ActionState = state;
        return new List<DwellerActionChangeBase> { new DwellerActionChangeBase { DwellerActionChangeState = new DwellerActionChangeState { DwellerGroupRef = groupRef, ActionState = state } } };
    }

    private static List<DwellerOrderChangeBase> DwellerOrderChange(DwellerOrder order)
    {
        return new List<DwellerOrderChangeBase> { new DwellerOrderChangeBase { DwellerOrderChangeSet = new DwellerOrderChangeSet { NewOrder = order } } };
    }

    private static List<DwellerMissionChangeBase> DwellerMissionChange(DwellerMission mission)
    {
        return new List<DwellerMissionChangeBase> { new DwellerMissionChangeBase { DwellerMissionChangeState = new DwellerMissionChangeState { MissionNo = mission.MissionNo, State = mission.State, MissionBoxList = mission.MissionBoxList } } };
    }

    // Adds delta of an item to the silo or the barn, as the stuff's type says, with its change.
    private static void Store(int itemRef, int delta, List<SiloChangeBase> silo, List<BarnChangeBase> barn)
    {
        if (tables.Stuff[itemRef].Type == Blueprint.StuffType.Barn)
        {
            barn.Add(Barn(itemRef, delta));
        }
        else
        {
            silo.Add(Silo(itemRef, delta));
        }
    }

    private static List<BoardOrderChangeBase> BoardOrderChange(BoardOrderItem order)
    {
        return new List<BoardOrderChangeBase> { new BoardOrderChangeBase { BoardOrderChangeItem = new BoardOrderChangeItem { NewItem = order } } };
    }

    // How many of an item the silo and the barn hold.
    private static int Held(int itemRef)
    {
        SiloItem silo = avatar.SiloInfo.SiloItemList?.Find(i => i.SiloItemRef == itemRef);
        BarnItem barn = avatar.BarnInfo.BarnItemList?.Find(i => i.BarnItemRef == itemRef);
        return (silo != null ? silo.SiloItemCount : 0) + (barn != null ? barn.BarnItemCount : 0);
    }

    private static List<EventQuestChangeBase> EventQuestChange(EventQuest quest)
    {
        return new List<EventQuestChangeBase> { new EventQuestChangeBase { EventQuestChangeSet = new EventQuestChangeSet { NewEventQuest = quest } } };
    }

    // A quest's or an order's goods rewards: clothes into their bags, furniture into storage.
    private static void Goods(List<RewardItem> equipment, List<RewardItem> furniture, List<ClothBagChangeBase> bags, List<FurnitureChangeBase> stored)
    {
        equipment?.ForEach(item => bags.Add(ClothBagItem(item.ItemRef, item.Count)));
        furniture?.ForEach(item => FurnitureChange(item.ItemRef, item.Count, stored));
    }

    private static List<TimeOrderChangeBase> TimeOrderChange()
    {
        return new List<TimeOrderChangeBase> { new TimeOrderChangeBase { TimeOrderChangeSet = new TimeOrderChangeSet { NewTimeOrder = avatar.TimeOrder } } };
    }
}
