// The stand-in server's replies for the residents, quests and orders: a time order when the town
// asks for one, and a main quest's close (its coin and goods rewards, then the next main quest of
// the table, opened with no step done). They change the avatar kept in memory.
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
                    // The table's first order, added with two boxes of the farm's goods.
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
                            new TimeOrderBox { BoxNo = 2, ItemRef = 102, ItemCount = 2, BoxState = TimeOrderBoxState.Opened },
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
        }
        return null;
    }

    private static List<TimeOrderChangeBase> TimeOrderChange()
    {
        return new List<TimeOrderChangeBase> { new TimeOrderChangeBase { TimeOrderChangeSet = new TimeOrderChangeSet { NewTimeOrder = avatar.TimeOrder } } };
    }
}
