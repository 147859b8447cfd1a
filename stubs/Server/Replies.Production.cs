// Stand-in replies of the town's production (issue 12): the ranch's feeding, product collecting
// and finishing now. They change the avatar and town kept in memory and answer with the changes
// that the client code reads (NetworkHelper.9.cs), from the request's values and the Livestock
// rows of the blueprint tables.
using System;
using System.Collections.Generic;
using QuavaRix;
using Blueprint = QuavaRix.Blueprint;

public static partial class Replies
{
    private static object AnswerProduction(ReqBase req)
    {
        switch (req)
        {
            case LivestockFeedPutReq feed:
            {
                // Each hungry animal eats its feed from the barn and lays after its CoolTime.
                LivestockFeedPutAck ack = new LivestockFeedPutAck
                {
                    Result = LivestockResult.Ok,
                    LivestockChangeList = new List<LivestockChangeBase>(),
                    BarnChangeList = new List<BarnChangeBase>(),
                };
                foreach (RanchLiveStock target in feed.RanchLiveStockList)
                {
                    RanchAnimal animal = FindLivestock(target.RanchNo, target.LivestockNo);
                    if (animal == null)
                    {
                        continue;
                    }
                    Blueprint.Livestock row = tables.Livestock[animal.LivestockRef];
                    ack.BarnChangeList.Add(Barn(row.Feed.ItemRef, -row.Feed.Count));
                    ack.LivestockChangeList.Add(Produce(target.RanchNo, animal, DateTime.Now.AddMinutes(row.CoolTime)));
                }
                return ack;
            }
            case LivestockProductCollectReq collect:
            {
                // Each ready product goes to the barn and the animal is hungry again; a barn that
                // cannot take them all answers OverflowStorage.
                List<RanchAnimal> animals = new List<RanchAnimal>();
                int count = 0;
                foreach (RanchLiveStock target in collect.RanchLiveStockList)
                {
                    RanchAnimal animal = FindLivestock(target.RanchNo, target.LivestockNo);
                    if (animal != null)
                    {
                        animals.Add(animal);
                        count += tables.Livestock[animal.LivestockRef].Product.Count;
                    }
                }
                if (avatar.BarnInfo.TypeCount + count > avatar.BarnInfo.BarnCapacity)
                {
                    return new LivestockProductCollectAck { Result = LivestockResult.OverflowStorage };
                }
                LivestockProductCollectAck ack = new LivestockProductCollectAck
                {
                    Result = LivestockResult.Ok,
                    LivestockChangeList = new List<LivestockChangeBase>(),
                    BarnChangeList = new List<BarnChangeBase>(),
                };
                for (int i = 0; i < animals.Count; i++)
                {
                    Blueprint.Livestock row = tables.Livestock[animals[i].LivestockRef];
                    ack.BarnChangeList.Add(Barn(row.Product.ItemRef, row.Product.Count));
                    ack.LivestockChangeList.Add(Produce(collect.RanchLiveStockList[i].RanchNo, animals[i], DateTime.MaxValue));
                }
                return ack;
            }
            case LivestockProductFinishNowReq finishNow:
            {
                if (avatar.Money.Crystal < finishNow.CostCrystalSum)
                {
                    return new LivestockProductFinishNowAck { Result = LivestockResult.UnderflowCrystal };
                }
                RanchAnimal animal = FindLivestock(finishNow.RanchNo, finishNow.LivestockNo);
                return new LivestockProductFinishNowAck
                {
                    Result = LivestockResult.Ok,
                    LivestockChangeList = new List<LivestockChangeBase> { Produce(finishNow.RanchNo, animal, DateTime.Now) },
                    MoneyChangeList = Money(0, -finishNow.CostCrystalSum, 0),
                };
            }
        }
        return null;
    }

    /// <summary>An animal of a ranch of the town kept in memory; null when there is none.</summary>
    private static RanchAnimal FindLivestock(int ranchNo, short animalNo)
    {
        Ranch ranch = town.RanchList == null ? null : town.RanchList.Find(r => r.RanchNo == ranchNo);
        return ranch == null || ranch.LivestockList == null ? null : ranch.LivestockList.Find(a => a.AnimalNo == animalNo);
    }

    /// <summary>Sets when an animal has its product (MaxValue: hungry); the change that says so.</summary>
    private static LivestockChangeBase Produce(int ranchNo, RanchAnimal animal, DateTime produceAt)
    {
        animal.ProduceAt = produceAt;
        return new LivestockChangeBase { LivestockChangeProduce = new LivestockChangeProduce { RanchNo = ranchNo, AnimalNo = animal.AnimalNo, ProduceAt = produceAt } };
    }
}
