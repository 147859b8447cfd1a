// Stand-in replies of the town's production: livestock bought, the ranch's feeding,
// product collecting and finishing now; the trees' picking, fruiting now and cutting; the
// storages' upgrades; the factory's products (one finished now) and slots, its and a ranch's
// building finished (now); the shellfish gathered; a facility completed; a wild animal kicked; a
// specialty maker's hand lent (in the town visited), its hand cool time skipped, a helper
// accepted, who may help set, its product collected and its grade raised. They change the avatar
// and town kept in memory and answer with the changes that the client code reads
// (NetworkHelper*.cs, Jobs*.cs), from the request's values and the rows of the blueprint tables
// (Production.source.json).
using System;
using System.Collections.Generic;
using System.Linq;
using QuavaRix;
using Blueprint = QuavaRix.Blueprint;

public static partial class Replies
{
    private const int FactorySlotCrystal = 2;
    private const int AnimalCoin = 10;

    private static object AnswerProduction(ReqBase req)
    {
        switch (req)
        {
            case LivestockBuyReq buy:
            {
                // The animal bought comes into its ranch hungry, under the ranch's next number; its
                // price is the Livestock row after those of its ref kept in all ranches.
                int owned = town.RanchList.Sum(r => r.LivestockList == null ? 0 : r.LivestockList.Count(a => a.LivestockRef == buy.LivestockRef));
                Ranch ranch = town.RanchList.Find(r => r.RanchNo == buy.RanchNo);
                if (ranch.LivestockList == null)
                {
                    ranch.LivestockList = new List<RanchAnimal>();
                }
                short animalNo = 1;
                foreach (RanchAnimal kept in ranch.LivestockList)
                {
                    animalNo = (short)Math.Max(animalNo, kept.AnimalNo + 1);
                }
                RanchAnimal bought = new RanchAnimal { AnimalNo = animalNo, LivestockRef = buy.LivestockRef, Pos = ranch.Pos, ProduceAt = DateTime.MaxValue };
                ranch.LivestockList.Add(bought);
                return new LivestockBuyAck
                {
                    Result = LivestockResult.Ok,
                    MoneyChangeList = OpenLevelPrice("Livestock", buy.LivestockRef, owned),
                    LivestockChangeList = new List<LivestockChangeBase> { new LivestockChangeBase { LivestockChangeAdd = new LivestockChangeAdd { RanchNo = ranch.RanchNo, NewLivestock = bought } } },
                };
            }
            case LivestockFeedPutReq feed:
            {
                // Each hungry animal eats its feed from the barn and lays after its CoolTime; one
                // whose feed the barn lacks stays hungry.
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
                    BarnItem feedHeld = avatar.BarnInfo.BarnItemList == null ? null : avatar.BarnInfo.BarnItemList.Find(i => i.BarnItemRef == row.Feed.ItemRef);
                    if (feedHeld == null || feedHeld.BarnItemCount < row.Feed.Count)
                    {
                        continue;
                    }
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
                // Ready a minute back: the client's clock (the server time at login plus the time
                // since it came) lags this one by the login reply's way.
                RanchAnimal animal = FindLivestock(finishNow.RanchNo, finishNow.LivestockNo);
                return new LivestockProductFinishNowAck
                {
                    Result = LivestockResult.Ok,
                    LivestockChangeList = new List<LivestockChangeBase> { Produce(finishNow.RanchNo, animal, DateTime.Now.AddMinutes(-1)) },
                    MoneyChangeList = Money(0, -finishNow.CostCrystalSum, 0),
                };
            }
            case TreeFruitCollectReq pick:
            {
                // A picked tree gives its FruitQty (into the barn for a barn stuff, else the silo)
                // and bears again after its CoolTime, one harvest of its life less; fruit that the
                // storage cannot take answers OverflowStorage.
                TreeFruitCollectAck ack = new TreeFruitCollectAck
                {
                    Result = TreeResult.Success_0,
                    SiloChangeList = new List<SiloChangeBase>(),
                    BarnChangeList = new List<BarnChangeBase>(),
                    TreeChangeList = new List<TreeChangeBase>(),
                };
                foreach (int treeNo in pick.TreeNoList)
                {
                    Tree tree = FindTree(treeNo);
                    if (tree == null)
                    {
                        continue;
                    }
                    Blueprint.Tree row = tables.Tree[tree.TreeRef];
                    if (tables.Stuff[row.FruitID].Type == Blueprint.StuffType.Barn)
                    {
                        if (avatar.BarnInfo.TypeCount + row.FruitQty > avatar.BarnInfo.BarnCapacity)
                        {
                            return new TreeFruitCollectAck { Result = TreeResult.OverflowStorage };
                        }
                        ack.BarnChangeList.Add(Barn(row.FruitID, row.FruitQty));
                    }
                    else
                    {
                        if (avatar.SiloInfo.TypeCount + row.FruitQty > avatar.SiloInfo.SiloCapacity)
                        {
                            return new TreeFruitCollectAck { Result = TreeResult.OverflowStorage };
                        }
                        ack.SiloChangeList.Add(Silo(row.FruitID, row.FruitQty));
                    }
                    // The last harvest leaves the tree spent: no fruit time, none left (Jobs.MailAndFieldObjects.cs).
                    ack.TreeChangeList.Add(tree.RemainCount > 1
                        ? TreeState(tree, QuavaRix.TreeState.Growing, DateTime.Now.AddMinutes(row.CoolTime), tree.RemainCount - 1)
                        : TreeState(tree, QuavaRix.TreeState.HasFruit, tree.FruitAt, 0));
                }
                return ack;
            }
            case TreeFruitBearNowReq bearNow:
            {
                if (avatar.Money.Crystal < bearNow.CostCrystalSum)
                {
                    return new TreeFruitBearNowAck { Result = TreeResult.UnderflowCrystal };
                }
                Tree tree = FindTree(bearNow.TreeNo);
                return new TreeFruitBearNowAck
                {
                    Result = TreeResult.Success_0,
                    TreeChangeList = new List<TreeChangeBase> { TreeState(tree, QuavaRix.TreeState.HasFruit, DateTime.Now.AddMinutes(-1), tree.RemainCount) },
                    MoneyChangeList = Money(0, -bearNow.CostCrystalSum, 0),
                };
            }
            case SiloCapacityIncreaseReq silo:
            {
                // The next grade's materials leave the barn; the silo takes its capacity.
                Blueprint.WareHouse row = tables.WareHouse[silo.WareHouseRef];
                avatar.SiloInfo.SiloWareHouseRef = row.ID;
                avatar.SiloInfo.SiloCapacity = row.Capacity;
                return new SiloCapacityIncreaseAck { Result = WareHouseResult.Ok, BarnChangeList = Materials(row), WareHouseChangeList = WareHouseState(row) };
            }
            case BarnCapacityIncreaseReq barn:
            {
                Blueprint.WareHouse row = tables.WareHouse[barn.WareHouseRef];
                avatar.BarnInfo.BarnWareHouseRef = row.ID;
                avatar.BarnInfo.BarnCapacity = row.Capacity;
                return new BarnCapacityIncreaseAck { Result = BarnResult.Success, BarnChangeList = Materials(row), WareHouseChangeList = WareHouseState(row) };
            }
            case FactoryProductAddReq add:
            {
                // The recipe's materials leave storage; the product is made after the last one
                // queued, in its ProcessTime seconds.
                Factory factory = town.FactoryList.Find(f => f.FactoryNo == add.FactoryNo);
                Blueprint.FactoryRecipe recipe = tables.FactoryRecipe[add.ItemRef];
                FactoryProductAddAck ack = new FactoryProductAddAck { Result = FactoryResult.Success, SiloChangeList = new List<SiloChangeBase>(), BarnChangeList = new List<BarnChangeBase>() };
                foreach (MaterialItem material in new[] { recipe.Material1, recipe.Material2, recipe.Material3 })
                {
                    if (material == null || material.ItemRef == 0)
                    {
                        continue;
                    }
                    if (tables.Stuff[material.ItemRef].Type == Blueprint.StuffType.Barn)
                    {
                        ack.BarnChangeList.Add(Barn(material.ItemRef, -material.Count));
                    }
                    else
                    {
                        ack.SiloChangeList.Add(Silo(material.ItemRef, -material.Count));
                    }
                }
                if (factory.ProductList == null)
                {
                    factory.ProductList = new List<FactoryProduct>();
                }
                DateTime start = DateTime.Now;
                int productNo = 1;
                foreach (FactoryProduct queued in factory.ProductList)
                {
                    start = queued.FinishAt > start ? queued.FinishAt : start;
                    productNo = Math.Max(productNo, queued.ProductNo + 1);
                }
                FactoryProduct product = new FactoryProduct { ProductNo = productNo, ItemRef = add.ItemRef, FinishAt = start.AddSeconds(recipe.ProcessTime) };
                factory.ProductList.Add(product);
                ack.ProductNo = product.ProductNo;
                ack.FinishAt = product.FinishAt;
                return ack;
            }
            case FactoryCapacityUpgradeReq capacity:
            {
                // A slot costs FactorySlotCrystal crystals (nothing in the client names its price).
                if (avatar.Money.Crystal < FactorySlotCrystal)
                {
                    return new FactoryCapacityUpgradeAck { Result = FactoryResult.UnderflowCrystal };
                }
                town.FactoryList.Find(f => f.FactoryNo == capacity.FactoryNo).Capacity = capacity.Capacity;
                return new FactoryCapacityUpgradeAck { Result = FactoryResult.Success, Capacity = capacity.Capacity, MoneyChangeList = Money(0, -FactorySlotCrystal, 0) };
            }
            case FactoryProductFinishNowReq finishNow:
            {
                // The product is done now; those queued after it move up by the time skipped.
                if (avatar.Money.Crystal < finishNow.CostCrystalSum)
                {
                    return new FactoryProductFinishNowAck { Result = FactoryResult.UnderflowCrystal };
                }
                Factory factory = town.FactoryList.Find(f => f.FactoryNo == finishNow.FactoryNo);
                FactoryProduct product = factory.ProductList.Find(p => p.ProductNo == finishNow.ProductNo);
                TimeSpan skipped = DateTime.Now - product.FinishAt;
                foreach (FactoryProduct queued in factory.ProductList)
                {
                    if (queued.FinishAt > product.FinishAt)
                    {
                        queued.FinishAt += skipped;
                    }
                }
                product.FinishAt = DateTime.Now;
                return new FactoryProductFinishNowAck { Result = FactoryResult.Success, DeltaTime = skipped, MoneyChangeList = Money(0, -finishNow.CostCrystalSum, 0) };
            }
            case FactoryProductCollectReq collect:
            {
                // Each product's Quantity goes to the barn (a barn stuff) or the silo.
                Factory factory = town.FactoryList.Find(f => f.FactoryNo == collect.FactoryNo);
                FactoryProductCollectAck ack = new FactoryProductCollectAck { Result = FactoryResult.Success, SiloChangeList = new List<SiloChangeBase>(), BarnChangeList = new List<BarnChangeBase>() };
                foreach (long productNo in collect.ProductNoList)
                {
                    FactoryProduct product = factory.ProductList.Find(p => p.ProductNo == productNo);
                    if (product == null)
                    {
                        continue;
                    }
                    factory.ProductList.Remove(product);
                    int quantity = tables.FactoryRecipe[product.ItemRef].Quantity;
                    if (tables.Stuff[product.ItemRef].Type == Blueprint.StuffType.Barn)
                    {
                        ack.BarnChangeList.Add(Barn(product.ItemRef, quantity));
                    }
                    else
                    {
                        ack.SiloChangeList.Add(Silo(product.ItemRef, quantity));
                    }
                }
                return ack;
            }
            case FactoryCompleteNowReq completeNow:
            {
                if (avatar.Money.Crystal < completeNow.CostCrystalSum)
                {
                    return new FactoryCompleteNowAck { Result = FactoryResult.UnderflowCrystal };
                }
                Factory factory = town.FactoryList.Find(f => f.FactoryNo == completeNow.FactoryNo);
                factory.State = FactoryState.Normal;
                factory.BuildAt = DateTime.Now.AddMinutes(-1);
                return new FactoryCompleteNowAck
                {
                    Result = FactoryResult.Success,
                    MoneyChangeList = Money(0, -completeNow.CostCrystalSum, 0),
                    FactoryChangeList = new List<FactoryChangeBase> { new FactoryChangeBase { FactoryChangeState = new FactoryChangeState { FactoryNo = factory.FactoryNo, State = factory.State, BuildAt = factory.BuildAt } } },
                };
            }
            case FactoryCompleteReq complete:
            {
                // Its build time is over: it stands.
                Factory factory = town.FactoryList.Find(f => f.FactoryNo == complete.FactoryNo);
                factory.State = FactoryState.Normal;
                return new FactoryCompleteAck
                {
                    Result = FactoryResult.Success,
                    FactoryChangeList = new List<FactoryChangeBase> { new FactoryChangeBase { FactoryChangeState = new FactoryChangeState { FactoryNo = factory.FactoryNo, State = factory.State, BuildAt = factory.BuildAt } } },
                };
            }
            case RanchCompleteReq ranchDone:
            {
                Ranch ranch = town.RanchList.Find(r => r.RanchNo == ranchDone.RanchNo);
                ranch.State = RanchState.Normal;
                return new RanchCompleteAck
                {
                    Result = RanchResult.Success,
                    RanchChangeList = new List<RanchChangeBase> { new RanchChangeBase { RanchChangeState = new RanchChangeState { RanchNo = ranch.RanchNo, State = ranch.State, BuildAt = ranch.BuildAt } } },
                };
            }
            case ShellfishCollectReq shellfish:
            {
                // Each gathered shellfish leaves the town; its reward goes to the barn.
                ShellfishCollectAck ack = new ShellfishCollectAck { Result = ShellfishResult.Success, BarnChangeList = new List<BarnChangeBase>() };
                foreach (int slotNo in shellfish.ShellfishNoList)
                {
                    Shellfish gathered = town.ShellfishList.Find(s => s.SlotNo == slotNo);
                    if (gathered != null)
                    {
                        town.ShellfishList.Remove(gathered);
                        ack.BarnChangeList.Add(Barn(tables.Shellfish[gathered.ShellfishRef].Reward, 1));
                    }
                }
                return ack;
            }
            case FacilityCompleteReq complete:
            {
                // The materials leave the barn, the facility stands, the town gains its field points.
                Facility facility = town.FacilityList.Find(f => f.FacilityNo == complete.FacilityNo);
                Blueprint.Facility row = tables.Facility[facility.FacilityRef];
                List<BarnChangeBase> barn = new List<BarnChangeBase>();
                foreach (MaterialItem material in new[] { row.Material1, row.Material2, row.Material3 })
                {
                    if (material != null && material.ItemRef != 0)
                    {
                        barn.Add(Barn(material.ItemRef, -material.Count));
                    }
                }
                facility.State = FacilityState.Normal;
                town.FieldPoint += row.FieldPoint;
                return new FacilityCompleteAck
                {
                    Result = FacilityResult.Success,
                    BarnChangeList = barn,
                    FieldPointChangeList = new List<FieldPointChangeBase> { new FieldPointChangeBase { FieldPointChangeSet = new FieldPointChangeSet { FieldPoint = town.FieldPoint } } },
                    FacilityChangeList = new List<FacilityChangeBase> { new FacilityChangeBase { FacilityChangeState = new FacilityChangeState { FacilityNo = facility.FacilityNo, State = facility.State, BuildAt = facility.BuildAt } } },
                };
            }
            case RanchCompleteNowReq ranchNow:
            {
                if (avatar.Money.Crystal < ranchNow.CostCrystalSum)
                {
                    return new RanchCompleteNowAck { Result = RanchResult.UnderflowCrystal };
                }
                Ranch ranch = town.RanchList.Find(r => r.RanchNo == ranchNow.RanchNo);
                ranch.State = RanchState.Normal;
                ranch.BuildAt = DateTime.Now.AddMinutes(-1);
                return new RanchCompleteNowAck
                {
                    Result = RanchResult.Success,
                    MoneyChangeList = Money(0, -ranchNow.CostCrystalSum, 0),
                    RanchChangeList = new List<RanchChangeBase> { new RanchChangeBase { RanchChangeState = new RanchChangeState { RanchNo = ranch.RanchNo, State = ranch.State, BuildAt = ranch.BuildAt } } },
                };
            }
            case AnimalCollectReq animal:
            {
                // The kicked animal leaves the town and drops AnimalCoin coins (nothing in the
                // client names its reward).
                town.AnimalList.RemoveAll(a => a.AnimalNo == animal.AnimalNo);
                return new AnimalCollectAck
                {
                    Result = AnimalResult.Success,
                    MoneyChangeList = Money(AnimalCoin, 0, 0),
                    AnimalChangeList = new List<AnimalChangeBase> { new AnimalChangeBase { AnimalChangeRemove = new AnimalChangeRemove { AnimalNo = animal.AnimalNo } } },
                };
            }
            case TreeRemoveReq remove:
                town.TreeList.RemoveAll(t => remove.TreeNoList.Contains(t.TreeNo));
                return new TreeRemoveAck { Result = TreeResult.Success_0 };
            case SpecialtyMakerHandReq hand:
            {
                // A friend's maker (in the town visited) gets the avatar as its helper, waiting for
                // the owner's yes; a hand is spent (its refill time stays as it was).
                SpecialtyMaker maker = FindSpecialtyMaker(visitedTown ?? town, hand.SpecialtyMakerNo);
                maker.HanderId = avatar.AvatarId;
                maker.HanderAccept = false;
                AvatarSpecialtyMakerHandInfo handInfo = avatar.HandInfo;
                handInfo.HandCount = (short)Math.Max(0, handInfo.HandCount - 1);
                return new SpecialtyMakerHandAck { Result = SpecialtyResult.Success_0, HandInfo = handInfo, SpecialtyMakerChangeList = Hander(maker) };
            }
            case SpecialtyMakerHanderTargetReq target:
            {
                // The owner's choice of who may lend a hand (anyone, or friends only) is kept.
                SpecialtyMaker maker = FindSpecialtyMaker(town, target.SpecialtyMakerNo);
                maker.HanderTargetType = target.HanderTarget;
                return new SpecialtyMakerHanderTargetAck { Result = SpecialtyResult.Success_0, SpecialtyMakerChangeList = Hander(maker) };
            }
            case SpecialtyMakerHanderConfirmReq confirm:
            {
                // The owner's yes sets the helper to work; a no sends the helper away.
                SpecialtyMaker maker = FindSpecialtyMaker(town, confirm.SpecialtyMakerNo);
                maker.HanderAccept = confirm.HanderAccept;
                if (!confirm.HanderAccept)
                {
                    maker.HanderId = 0;
                }
                return new SpecialtyMakerHanderConfirmAck { Result = SpecialtyResult.Success_0, SpecialtyMakerChangeList = Hander(maker) };
            }
            case AvatarSpecialtyMakerHandCoolTimeSkipReq skip:
            {
                // The crystals buy the next hand now.
                AvatarSpecialtyMakerHandInfo handInfo = avatar.HandInfo;
                handInfo.HandCount++;
                handInfo.LastUpdateAt = DateTime.Now;
                return new AvatarSpecialtyMakerHandCoolTimeSkipAck { Result = SpecialtyHandResult.Success_0, HandInfo = handInfo, MoneyChangeList = Money(0, -skip.CostCrystal, 0) };
            }
            case SpecialtyMakerCollectReq collect:
            {
                // The product goes to the barn (a barn that cannot take it answers OverflowStorage)
                // and the next one is started.
                SpecialtyMaker maker = FindSpecialtyMaker(town, collect.SpecialtyMakerNo);
                Blueprint.Specialty row = tables.Specialty[maker.SpecialtyRef];
                if (avatar.BarnInfo.TypeCount + row.Stuff.Count > avatar.BarnInfo.BarnCapacity)
                {
                    return new SpecialtyMakerCollectAck { Result = SpecialtyResult.OverflowStorage };
                }
                maker.FinishAt = DateTime.Now.AddMinutes(row.ProcessTime);
                return new SpecialtyMakerCollectAck
                {
                    Result = SpecialtyResult.Success_0,
                    BarnChangeList = new List<BarnChangeBase> { Barn(row.Stuff.ItemRef, row.Stuff.Count) },
                    SpecialtyMakerChangeList = new List<SpecialtyMakerChangeBase> { new SpecialtyMakerChangeBase { SpecialtyMakerChangeProduct = new SpecialtyMakerChangeProduct { SpecialtyMakerNo = maker.SpecialtyMakerNo, ProductRef = maker.ProductRef, FinishAt = maker.FinishAt } } },
                };
            }
            case SpecialtyMakerUpgradeReq upgrade:
            {
                // The next grade's materials leave the barn and the field points rise by the
                // grades' difference; the maker is removed and added again at its new grade (no
                // change names a new grade).
                SpecialtyMaker maker = FindSpecialtyMaker(town, upgrade.SpecialtyMakerNo);
                Blueprint.Specialty current = tables.Specialty[maker.SpecialtyRef];
                Blueprint.Specialty next = null;
                foreach (Blueprint.Specialty row in tables.Specialty.Records.Values)
                {
                    if (row.GroupID == current.GroupID && row.Grade == current.Grade + 1)
                    {
                        next = row;
                    }
                }
                List<BarnChangeBase> barn = new List<BarnChangeBase>();
                foreach (MaterialItem material in new[] { next.Material1, next.Material2, next.Material3 })
                {
                    if (material != null && material.ItemRef != 0)
                    {
                        barn.Add(Barn(material.ItemRef, -material.Count));
                    }
                }
                maker.SpecialtyRef = next.ID;
                town.FieldPoint += next.FieldPoint - current.FieldPoint;
                return new SpecialtyMakerUpgradeAck
                {
                    Result = SpecialtyResult.Success_0,
                    BarnChangeList = barn,
                    FieldPointChangeList = new List<FieldPointChangeBase> { new FieldPointChangeBase { FieldPointChangeSet = new FieldPointChangeSet { FieldPoint = town.FieldPoint } } },
                    SpecialtyMakerChangeList = new List<SpecialtyMakerChangeBase>
                    {
                        new SpecialtyMakerChangeBase { SpecialtyMakerChangeRemove = new SpecialtyMakerChangeRemove { SpecialtyMakerNo = maker.SpecialtyMakerNo } },
                        new SpecialtyMakerChangeBase { SpecialtyMakerChangeAdd = new SpecialtyMakerChangeAdd { NewSpecialtyMaker = maker } },
                    },
                };
            }
        }
        return null;
    }

    private static SpecialtyMaker FindSpecialtyMaker(TownBag at, int specialtyMakerNo)
    {
        return at.SpecialtyMakerList.Find(m => m.SpecialtyMakerNo == specialtyMakerNo);
    }

    private static List<SpecialtyMakerChangeBase> Hander(SpecialtyMaker maker)
    {
        return new List<SpecialtyMakerChangeBase> { new SpecialtyMakerChangeBase { SpecialtyMakerChangeHander = new SpecialtyMakerChangeHander { SpecialtyMakerNo = maker.SpecialtyMakerNo, HanderId = maker.HanderId, HanderAccept = maker.HanderAccept, HanderTargetType = maker.HanderTargetType } } };
    }

    /// <summary>A storage grade's materials taken from the barn.</summary>
    private static List<BarnChangeBase> Materials(Blueprint.WareHouse row)
    {
        List<BarnChangeBase> changes = new List<BarnChangeBase>();
        foreach (MaterialItem material in new[] { row.Material1, row.Material2, row.Material3 })
        {
            if (material != null && material.ItemRef != 0)
            {
                changes.Add(Barn(material.ItemRef, -material.Count));
            }
        }
        return changes;
    }

    private static List<WareHouseChangeBase> WareHouseState(Blueprint.WareHouse row)
    {
        return new List<WareHouseChangeBase> { new WareHouseChangeBase { WareHouseChangeState = new WareHouseChangeState { WareHouseRef = row.ID, BuildAt = DateTime.Now } } };
    }

    private static Tree FindTree(int treeNo)
    {
        return town.TreeList == null ? null : town.TreeList.Find(t => t.TreeNo == treeNo);
    }

    /// <summary>Sets a tree's fruit state in the town kept; the change that says so.</summary>
    private static TreeChangeBase TreeState(Tree tree, QuavaRix.TreeState state, DateTime fruitAt, int remainCount)
    {
        tree.State = state;
        tree.FruitAt = fruitAt;
        tree.RemainCount = remainCount;
        return new TreeChangeBase { TreeChangeState = new TreeChangeState { TreeNo = tree.TreeNo, State = state, FruitAt = fruitAt, RemainCount = remainCount } };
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
