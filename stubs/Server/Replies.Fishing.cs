// Stand-in replies of fishing (see Replies.cs): a cast spends the float and puts a fish of the
// water's habitat into the keep net (newest first, as the client keeps it) and the town's fish
// book; a fillet puts fillets into the barn and takes the fish out of the net; a kept fish moves
// from the net into the aquarium's tank of its habitat (a full tank says so), and a release takes
// it out; a fish book grade's reward gives its crystals; the pond contest takes the player in and
// gives its paper; in the pond the carp bites, and a landed one joins the contest record (the
// players ranked by the weight of their fish); the raft comes now for crystals, takes the items of
// a box, asks for help (a friend's asking box is filled for ten coins, a helped box is taken in),
// and leaves with its coins; a dragon boat is added for its coins with the crates of its order
// (BoatOrder, by the avatar's level) and its crates take their items (from the barn or the silo), the
// last one sending it off for the order's minutes (or crystals) to bring a reward drawn from
// BoatOrderReward, its next order drawn when the reward is taken; a crate asks for help, a
// friend's crate that asks is filled for its order's helper rewards (fame, hearts, a ticket), and
// a helped crate is taken in for its order's owner fame; the aquarium's fish make an hour's
// coins, told with each fish kept or released and paid once; a fish feed in a friend's aquarium
// spends one and pays ten coins; a closed contest's reward (in the town where the player stands)
// gives its fame and ten level points a fish. The keep net is kept here; the town visit sends its
// newest fish (AvatarBag.FishKeepnet).
using System;
using System.Collections.Generic;
using System.Linq;
using QuavaRix;
using Blueprint = QuavaRix.Blueprint;

public static partial class Replies
{
    private const int FishFilletRef = 14201;
    // Blueprint/Const.txt's MaxFeedCount.
    private const int MaxFeedCount = 5;
    private static List<FishKeepnet> keepnet;
    private static bool aquariumRewardCollected;

    private static object AnswerFishing(ReqBase req)
    {
        if (keepnet == null)
        {
            keepnet = new List<FishKeepnet>();
            if (avatar.FishKeepnet != null)
            {
                keepnet.Add(avatar.FishKeepnet);
            }
        }
        switch (req)
        {
            case FishingReq fishing:
            {
                // The first fish of the habitat, its grade the float's, its size from both.
                Blueprint.Fish fish = null;
                foreach (Blueprint.Fish row in tables.Fish.Records.Values)
                {
                    if (row.Habitat == fishing.Habitat && (fish == null || row.ID < fish.ID))
                    {
                        fish = row;
                    }
                }
                Blueprint.FishingFloat fishingFloat = tables.FishingFloat[fishing.FishingFloatRef];
                if (fish == null || fishingFloat == null)
                {
                    return new FishingAck { Result = FishResult.OverflowStorage };
                }
                short grade = (short)Math.Clamp(fishingFloat.Grade, 1, 3);
                FishKeepnet caught = new FishKeepnet { FishRef = fish.ID, FishGrade = grade, FishSize = 1000 * (fish.FishRarity + grade) };
                keepnet.Insert(0, caught);
                avatar.FishKeepnet = caught;
                return new FishingAck
                {
                    Result = FishResult.Success,
                    BarnChangeList = new List<BarnChangeBase> { Barn(fishing.FishingFloatRef, -1) },
                    FishKeepnetChangeList = new List<FishKeepnetChangeBase> { new FishKeepnetChangeBase { FishKeepnetChangeAdd = new FishKeepnetChangeAdd { NewFish = caught } } },
                    FishBookChangeList = new List<FishBookChangeBase> { new FishBookChangeBase { FishBookChangeItem = new FishBookChangeItem { NewItem = BookRecord(caught) } } },
                };
            }
            case FishFilletReq fillet:
            {
                // As many fillets as the fish's grade, into the barn while it has room.
                int index = keepnet.FindIndex(f => f.FishRef == fillet.FishRef && f.FishGrade == fillet.Grade && f.FishSize == fillet.FishSize);
                if (avatar.BarnInfo.TypeCount + fillet.Grade > avatar.BarnInfo.BarnCapacity)
                {
                    return new FishFilletAck { Result = FishResult.OverflowStorage };
                }
                FishFilletAck ack = new FishFilletAck { Result = FishResult.Success, BarnChangeList = new List<BarnChangeBase> { Barn(FishFilletRef, fillet.Grade) } };
                if (index >= 0)
                {
                    ack.FishKeepnetChangeList = new List<FishKeepnetChangeBase> { KeepnetRemove(index) };
                }
                return ack;
            }
            case AquariumFishAddReq add:
            {
                // The fish goes from the keep net into its habitat's tank while the tank has room.
                Blueprint.Fish fish = tables.Fish[add.FishRef];
                Blueprint.Aquarium aquarium = tables.Aquarium[town.Aquarium.AquariumRef];
                if (town.Aquarium.FishList == null)
                {
                    town.Aquarium.FishList = new List<Fish>();
                }
                int held = town.Aquarium.FishList.FindAll(f => f.Habitat == fish.Habitat).Count;
                if (held >= (fish.Habitat == Blueprint.FishHabitat.Sea ? aquarium.SeaFishTank : aquarium.RiverFishTank))
                {
                    return new AquariumFishAddAck { Result = fish.Habitat == Blueprint.FishHabitat.Sea ? AquariumResult.OverflowSeaFishTank : AquariumResult.OverflowRiverFishTank };
                }
                int fishNo = 1;
                foreach (Fish f in town.Aquarium.FishList)
                {
                    fishNo = Math.Max(fishNo, f.FishNo + 1);
                }
                Fish kept = new Fish { FishNo = fishNo, FishRef = add.FishRef, Grade = add.FishGrade, FishSize = add.FishSize, Habitat = fish.Habitat };
                town.Aquarium.FishList.Add(kept);
                AquariumFishAddAck ack = new AquariumFishAddAck
                {
                    Result = AquariumResult.Success,
                    AquariumChangeList = new List<AquariumChangeBase> { new AquariumChangeBase { AquariumChangeFishAdd = new AquariumChangeFishAdd { NewFish = kept } } },
                    FishRewardInfo = FishReward(),
                };
                int index = keepnet.FindIndex(f => f.FishRef == add.FishRef && f.FishGrade == add.FishGrade && f.FishSize == add.FishSize);
                if (index >= 0)
                {
                    ack.FishKeepnetChangeList = new List<FishKeepnetChangeBase> { KeepnetRemove(index) };
                }
                return ack;
            }
            case FishBookItemRewardCollectReq collect:
            {
                // The crystals of the fish's grade; the book marks the grade's reward as taken.
                FishBookItem item = town.FishBook.FishBookItemList.Find(i => i.FishRef == collect.ItemRef);
                int crystal = 0;
                foreach (Blueprint.FishGrade grade in tables.FishGrade.Records.Values)
                {
                    if (grade.FishID == collect.ItemRef && grade.Grade == collect.Grade)
                    {
                        crystal = grade.CrystalReward;
                    }
                }
                switch (collect.Grade)
                {
                    case 1: item.RewardGrade1 = true; break;
                    case 2: item.RewardGrade2 = true; break;
                    default: item.RewardGrade3 = true; break;
                }
                return new FishBookItemRewardCollectAck
                {
                    Result = FishBookResult.Ok,
                    MoneyChangeList = Money(0, crystal, 0),
                    FishBookChangeList = new List<FishBookChangeBase> { new FishBookChangeBase { FishBookChangeItem = new FishBookChangeItem { NewItem = item } } },
                };
            }
            case PondFishingContestJoinReq _:
            {
                // The player enters the contest with no fish yet, ranked by weight.
                PondFishingContest contest = town.PondFishingContest;
                if (contest == null || contest.WillCloseAt <= DateTime.Now)
                {
                    return new PondFishingContestJoinAck { Result = PondFishingContestResult.NotOpened };
                }
                if (contest.PlayerList.Find(p => p.PlayerId == avatarID) == null)
                {
                    contest.PlayerList.Add(new PondFishingPlayer { PlayerId = avatarID, Nickname = avatar.Nickname, FishSizeList = new List<int>(), RewardFame = 0, Rewarded = false });
                    RankContest(contest);
                }
                return new PondFishingContestJoinAck { Result = PondFishingContestResult.Ok, PondFishingContestChangeList = ContestChange() };
            }
            case PondFishingContestRewardInfoReq _:
            {
                // The closed contest of the town the player is in: the player's rank, its fame
                // (as the data gives it) and ten level points a fish landed, until collected.
                PondFishingPlayer me = ContestPlayer();
                if (me == null || me.Rewarded)
                {
                    return new PondFishingContestRewardInfoAck { Result = PondFishingContestResult.Ok };
                }
                return new PondFishingContestRewardInfoAck
                {
                    Result = PondFishingContestResult.Ok,
                    Reward = new AvatarPondFishingContestReward { Rank = me.Rank, RewardFame = me.RewardFame, RewardExp = 10 * me.FishSizeList.Count },
                };
            }
            case PondFishingContestRewardCollectReq _:
            {
                // The level points onto the avatar's, the fame onto its points.
                PondFishingPlayer me = ContestPlayer();
                me.Rewarded = true;
                return new PondFishingContestRewardCollectAck
                {
                    Result = PondFishingContestResult.Ok,
                    LevelChangeList = Level(10 * me.FishSizeList.Count),
                    FameChangeList = Fame(me.RewardFame),
                };
            }
            case PondFishingContestPaperReq _:
                // Two papers, good for an hour.
                return new PondFishingContestPaperAck
                {
                    Result = PondFishingContestPaperResult.Success,
                    PaperItemList = new List<PondFishingPaperItem> { new PondFishingPaperItem(), new PondFishingPaperItem() },
                    PaperExpireAt = DateTime.Now.AddHours(1),
                };
            case RaftOpenNowReq openNow:
                if (avatar.Money.Crystal < openNow.CostCrystal)
                {
                    return new RaftOpenNowAck { Result = RaftResult.UnderflowCrystal };
                }
                town.Raft.WillOpenAt = DateTime.Now;
                return new RaftOpenNowAck { Result = RaftResult.Success, RaftChangeList = RaftChange(), MoneyChangeList = Money(0, -openNow.CostCrystal, 0) };
            case RaftBoxSupplyReq supply:
            {
                // The box's column (the last digit of its number) takes its items from the barn or
                // the silo; the box is closed.
                RaftColumn column = town.Raft.Columns.Find(c => c.ColumnNo == supply.BoxNo % 10);
                town.Raft.Boxes.Find(b => b.BoxNo == supply.BoxNo).BoxState = RaftBoxState.Closed;
                RaftBoxSupplyAck ack = new RaftBoxSupplyAck { Result = RaftResult.Success, RaftChangeList = RaftChange(), BarnChangeList = new List<BarnChangeBase>(), SiloChangeList = new List<SiloChangeBase>() };
                Store(column.ItemRef, -column.ItemCount, ack.SiloChangeList, ack.BarnChangeList);
                return ack;
            }
            case RaftBoxNeedHelpReq needHelp:
                town.Raft.Boxes.Find(b => b.BoxNo == needHelp.BoxNo).HelpState = RaftBoxHelpState.NeedHelp;
                return new RaftBoxNeedHelpAck { Result = RaftResult.Success, RaftChangeList = RaftChange() };
            case RaftBoxSupplyHelpReq help:
            {
                // A resident's box (the town visited last) takes the helper's items and is closed
                // with the helper's id; the helper earns ten coins.
                Raft raft = visitedTown.Raft;
                RaftColumn column = raft.Columns.Find(c => c.ColumnNo == help.BoxNo % 10);
                RaftBox box = raft.Boxes.Find(b => b.BoxNo == help.BoxNo);
                box.BoxState = RaftBoxState.Closed;
                box.HelperId = avatarID;
                RaftBoxSupplyHelpAck ack = new RaftBoxSupplyHelpAck
                {
                    Result = RaftResult.Success,
                    MoneyChangeList = Money(10, 0, 0),
                    BarnChangeList = new List<BarnChangeBase>(),
                    SiloChangeList = new List<SiloChangeBase>(),
                    RaftChangeList = new List<RaftChangeBase> { new RaftChangeBase { RaftChangeSet = new RaftChangeSet { NewRaft = raft } } },
                };
                Store(column.ItemRef, -column.ItemCount, ack.SiloChangeList, ack.BarnChangeList);
                return ack;
            }
            case RaftBoxHelpCloseReq helpClose:
                // The owner takes in the helper's items: the box is closed.
                town.Raft.Boxes.Find(b => b.BoxNo == helpClose.BoxNo).BoxState = RaftBoxState.Closed;
                return new RaftBoxHelpCloseAck { Result = RaftResult.Success, RaftChangeList = RaftChange() };
            case RaftCloseReq close:
                // The raft leaves with the coins; the next comes in a day with its boxes open.
                town.Raft.WillOpenAt = DateTime.Now.AddDays(1);
                foreach (RaftBox box in town.Raft.Boxes)
                {
                    box.BoxState = RaftBoxState.Open;
                    box.HelpState = RaftBoxHelpState.Active;
                    box.HelperId = 0;
                }
                return new RaftCloseAck { Result = RaftResult.Success, RaftChangeList = RaftChange(), MoneyChangeList = Money(close.RewardCoin, 0, 0) };
            case BoatAddReq add:
            {
                // A new boat for its coins, with the crates of its order.
                Blueprint.Boat row = tables.Boat[add.BoatRef];
                if (avatar.Money.Coin < row.PriceCoin)
                {
                    return new BoatAddAck { Result = BoatResult.UnderflowMoney };
                }
                Boat boat = new Boat { BoatRef = add.BoatRef, BoatState = (BoatState)1, BoxList = OrderBoxes(Order(town)) };
                // A town with no boats yet (a new player's) has no list: it starts as an empty one.
                town.BoatList ??= new List<Boat>();
                town.BoatList.Add(boat);
                return new BoatAddAck { Result = BoatResult.OK, MoneyChangeList = Money(-row.PriceCoin, 0, 0), BoatChangeList = BoatChange(boat) };
            }
            case BoatBoxSupplyReq supply:
            {
                // The crate takes its items from the barn or the silo and is closed.
                Boat boat = town.BoatList.Find(b => b.BoatRef == supply.BoatRef);
                BoatBox box = boat.BoxList.Find(b => b.BoxNo == supply.BoxNo);
                box.BoxState = BoatBoxState.Closed;
                SailWhenFilled(boat);
                BoatBoxSupplyAck ack = new BoatBoxSupplyAck { Result = BoatResult.OK, BarnChangeList = new List<BarnChangeBase>(), SiloChangeList = new List<SiloChangeBase>(), BoatChangeList = BoatChange(boat) };
                Store(box.ItemRef, -box.ItemCount, ack.SiloChangeList, ack.BarnChangeList);
                return ack;
            }
            case BoatBoxNeedHelpReq needHelp:
            {
                // The crate asks the visitors' help.
                Boat boat = town.BoatList.Find(b => b.BoatRef == needHelp.BoatRef);
                boat.BoxList.Find(b => b.BoxNo == needHelp.BoxNo).HelpState = BoatBoxHelpState.NeedHelp;
                return new BoatBoxNeedHelpAck { Result = BoatResult.OK, BoatChangeList = BoatChange(boat) };
            }
            case BoatBoxHelpCloseReq helpClose:
            {
                // The owner takes in the helper's items: the crate is closed, the order's owner fame.
                Boat boat = town.BoatList.Find(b => b.BoatRef == helpClose.BoatRef);
                boat.BoxList.Find(b => b.BoxNo == helpClose.BoxNo).BoxState = BoatBoxState.Closed;
                SailWhenFilled(boat);
                return new BoatBoxHelpCloseAck
                {
                    Result = BoatResult.OK,
                    FameChangeList = Fame(Order(town).OwnerFame),
                    BoatChangeList = BoatChange(boat),
                };
            }
            case BoatBoxSupplyHelpReq help:
            {
                // A resident's crate (the town visited last) takes the helper's items and is
                // closed with the helper's id; the helper earns the order's fame, hearts and ticket.
                Boat boat = visitedTown.BoatList.Find(b => b.BoatRef == help.BoatRef);
                BoatBox box = boat.BoxList.Find(b => b.BoxNo == help.BoxNo);
                box.BoxState = BoatBoxState.Closed;
                box.HelperId = avatarID;
                Blueprint.BoatOrder order = Order(visitedTown);
                BoatBoxSupplyHelpAck ack = new BoatBoxSupplyHelpAck
                {
                    Result = BoatResult.OK,
                    MoneyChangeList = Money(0, 0, order.HelperRewardHeart),
                    FameChangeList = Fame(order.HelperFame),
                    TicketChangeList = new List<TicketChangeBase> { Ticket(order.HelperRewardTicket.ItemRef, order.HelperRewardTicket.Count) },
                    BarnChangeList = new List<BarnChangeBase>(),
                    SiloChangeList = new List<SiloChangeBase>(),
                    BoatChangeList = BoatChange(boat),
                };
                Store(box.ItemRef, -box.ItemCount, ack.SiloChangeList, ack.BarnChangeList);
                return ack;
            }
            case BoatRewardCoolTimeSkipReq skip:
            {
                // The boat is back now, for its crystals.
                if (avatar.Money.Crystal < skip.CostCrystal)
                {
                    return new BoatRewardCoolTimeSkipAck { Result = BoatResult.UnderflowMoney };
                }
                Boat boat = town.BoatList.Find(b => b.BoatRef == skip.BoatRef);
                boat.RewardAt = DateTime.Now;
                return new BoatRewardCoolTimeSkipAck { Result = BoatResult.OK, MoneyChangeList = Money(0, -skip.CostCrystal, 0), BoatChangeList = BoatChange(boat) };
            }
            case BoatRewardCollectReq collect:
            {
                // Its rewards into the barn; the boat asks a new order drawn from its row.
                Boat boat = town.BoatList.Find(b => b.BoatRef == collect.BoatRef);
                BoatRewardCollectAck ack = new BoatRewardCollectAck { Result = BoatResult.OK, BarnChangeList = new List<BarnChangeBase>() };
                foreach (RewardItem item in boat.RewardList)
                {
                    ack.BarnChangeList.Add(Barn(item.ItemRef, item.Count));
                }
                boat.BoatState = (BoatState)1;
                boat.RewardList = new List<RewardItem>();
                boat.BoxList = OrderBoxes(Order(town));
                ack.BoatChangeList = BoatChange(boat);
                return ack;
            }
            case PondFishingPlayBeginReq _:
                // The carp bites, one and a half kilos.
                return new PondFishingPlayBeginAck { Result = PondFishingContestResult.Ok, FishRef = 14101, FishSize = 1500 };
            case PondFishingPlayEndReq end:
            {
                // A landed fish joins the player's contest record; the players are ranked again.
                PondFishingPlayer me = town.PondFishingContest.PlayerList.Find(p => p.PlayerId == avatarID);
                if (end.PlayResult == PondFishingPlayResult.Catch && me != null)
                {
                    me.FishSizeList.Add(end.FishSize);
                    RankContest(town.PondFishingContest);
                }
                return new PondFishingPlayEndAck { Result = PondFishingContestResult.Ok, PondFishingContestChangeList = ContestChange() };
            }
            case AquariumFishRemoveReq remove:
                town.Aquarium.FishList.RemoveAll(f => f.FishNo == remove.FishNo);
                return new AquariumFishRemoveAck
                {
                    Result = AquariumResult.Success,
                    AquariumChangeList = new List<AquariumChangeBase> { new AquariumChangeBase { AquariumChangeFishRemove = new AquariumChangeFishRemove { FishNo = remove.FishNo } } },
                    FishRewardInfo = FishReward(),
                };
            case AquariumFishRewardCollectReq collect:
                aquariumRewardCollected = true;
                return new AquariumFishRewardCollectAck { Result = AquariumResult.Success, FishRewardInfo = FishReward(), MoneyChangeList = Money(collect.Reward, 0, 0) };
            case AquariumFishFeedReq feed:
            {
                // One of the feeder's feeds (the refill's clock starts when the count was full),
                // ten coins for it, and the tank marked as fed by the player.
                AquariumFishFeedInfo info = avatar.AquariumFishFeedInfo;
                if (info.AquariumFishFeedCount >= MaxFeedCount)
                {
                    info.AquariumFishFeedLastUpdateAt = DateTime.Now;
                }
                info.AquariumFishFeedCount--;
                return new AquariumFishFeedAck
                {
                    Result = AquariumResult.Success,
                    AquariumFishFeedInfo = info,
                    AquariumChangeList = new List<AquariumChangeBase> { new AquariumChangeBase { AquariumChangeFishTankState = new AquariumChangeFishTankState { Habitat = feed.Habitat, HelperId = avatarID } } },
                    MoneyChangeList = Money(10, 0, 0),
                };
            }
        }
        return null;
    }

    /// <summary>The coins the aquarium's fish have made: an hour of each fish's grade, up to the
    /// aquarium's limit, none once collected.</summary>
    private static AquariumChangeFishReward FishReward()
    {
        int coins = 0;
        foreach (Fish fish in town.Aquarium.FishList)
        {
            foreach (Blueprint.FishGrade grade in tables.FishGrade.Records.Values)
            {
                if (grade.FishID == fish.FishRef && grade.Grade == fish.Grade)
                {
                    coins += (int)(grade.CoinPerTime * 60);
                }
            }
        }
        coins = Math.Min(coins, tables.Aquarium[town.Aquarium.AquariumRef].CoinLimit);
        return new AquariumChangeFishReward { Reward = aquariumRewardCollected ? 0 : coins, RewardAt = DateTime.Now };
    }

    /// <summary>The player in the contest of the town visited last (or the own town's), or null.</summary>
    private static PondFishingPlayer ContestPlayer()
    {
        PondFishingContest contest = (visitedTown ?? town).PondFishingContest;
        return contest == null ? null : contest.PlayerList.Find(p => p.PlayerId == avatarID);
    }

    /// <summary>Ranks the contest's players by the weight of their fish, the heaviest first (equal
    /// weights share a rank).</summary>
    private static void RankContest(PondFishingContest contest)
    {
        foreach (PondFishingPlayer player in contest.PlayerList)
        {
            player.Rank = (short)(1 + contest.PlayerList.Count(p => p.FishSizeList.Sum() > player.FishSizeList.Sum()));
        }
    }

    /// <summary>The order of a town's boats: the last BoatOrder row at or below its avatar's level
    /// (a visited town's, its resident's).</summary>
    private static Blueprint.BoatOrder Order(TownBag owner)
    {
        int level = owner == town ? avatar.LevelPoint : owner.Resident.LevelPoint;
        return tables.BoatOrder.Records.Values.Where(o => o.Lv <= level).MaxBy(o => o.Lv);
    }

    /// <summary>The crates of a boat's order: MaxItemQty goods, no good twice, each asked as many as
    /// are worth the order's value (between ValueMin and ValueMax, in the goods' Price), of those
    /// held in that number (InvenCheckPml in a thousand orders) or of any, and of those that the
    /// town's built factories make (their types' recipes) in FactoryCheckPml in a thousand; a check
    /// that leaves no goods is not made, so that the order has crates.</summary>
    private static List<BoatBox> OrderBoxes(Blueprint.BoatOrder order)
    {
        int value = Random.Shared.Next(order.ValueMin, order.ValueMax + 1);
        bool held = Random.Shared.Next(1000) < order.InvenCheckPml;
        bool made = Random.Shared.Next(1000) < order.FactoryCheckPml;
        List<Blueprint.FactoryType> factories = (town.FactoryList ?? new List<Factory>()).Where(f => f.State != FactoryState.WaitForBuild).Select(f => tables.Factory[f.FactoryRef].Type).ToList();
        List<Blueprint.Stuff> goods = tables.Stuff.Records.Values.Where(s => s.Price > 0).ToList();
        List<Blueprint.Stuff> passed = goods.Where(s => !held || Held(s.ID) >= Math.Max(1, value / s.Price)).ToList();
        goods = passed.Count > 0 ? passed : goods;
        passed = goods.Where(s => !made || (tables.FactoryRecipe[s.ID] != null && factories.Contains(tables.FactoryRecipe[s.ID].Type))).ToList();
        goods = passed.Count > 0 ? passed : goods;
        List<BoatBox> boxes = new List<BoatBox>();
        for (short no = 1; no <= order.MaxItemQty && goods.Count > 0; no++)
        {
            Blueprint.Stuff good = goods[Random.Shared.Next(goods.Count)];
            goods.Remove(good);
            boxes.Add(new BoatBox { BoxNo = no, BoxState = BoatBoxState.Open, HelpState = (BoatBoxHelpState)1, HelperId = 0, ItemRef = good.ID, ItemCount = Math.Max(1, value / good.Price) });
        }
        return boxes;
    }

    /// <summary>A boat of the town whose crates are all filled (closed) sails for its order's
    /// minutes and brings a reward drawn from the BoatOrderReward rows by their RandomRatio.</summary>
    private static void SailWhenFilled(Boat boat)
    {
        if (!boat.BoxList.TrueForAll(b => b.BoxState == BoatBoxState.Closed))
        {
            return;
        }
        Blueprint.BoatOrder order = Order(town);
        boat.BoatState = BoatState.SupplyDone;
        boat.RewardAt = DateTime.Now.AddMinutes(Random.Shared.Next(order.BoatRewardCoolTimeMinuteMin, order.BoatRewardCoolTimeMinuteMax + 1));
        int draw = Random.Shared.Next(tables.BoatOrderReward.Records.Values.Sum(r => r.RandomRatio));
        Blueprint.BoatOrderReward reward = tables.BoatOrderReward.Records.Values.First(r => (draw -= r.RandomRatio) < 0);
        boat.RewardList = new List<RewardItem> { new RewardItem { ItemRef = reward.RewardItemId, Count = reward.Qty } };
    }

    /// <summary>A boat of the town as it stands, as its change.</summary>
    private static List<BoatChangeBase> BoatChange(Boat boat)
    {
        return new List<BoatChangeBase> { new BoatChangeBase { BoatChangeSet = new BoatChangeSet { NewBoat = boat } } };
    }

    /// <summary>The town's raft as it stands, as its change.</summary>
    private static List<RaftChangeBase> RaftChange()
    {
        return new List<RaftChangeBase> { new RaftChangeBase { RaftChangeSet = new RaftChangeSet { NewRaft = town.Raft } } };
    }

    /// <summary>The town's contest as it stands, as its change.</summary>
    private static List<PondFishingContestChangeBase> ContestChange()
    {
        return new List<PondFishingContestChangeBase> { new PondFishingContestChangeBase { PondFishingContestChangeSet = new PondFishingContestChangeSet { NewContest = town.PondFishingContest } } };
    }

    /// <summary>Takes the fish at that place out of the keep net; the change that says so.</summary>
    private static FishKeepnetChangeBase KeepnetRemove(int index)
    {
        keepnet.RemoveAt(index);
        avatar.FishKeepnet = keepnet.Count > 0 ? keepnet[0] : null;
        return new FishKeepnetChangeBase { FishKeepnetChangeRemove = new FishKeepnetChangeRemove { Index = (short)index } };
    }

    /// <summary>The town's fish book with the catch: the fish's page, its grade's record size raised.</summary>
    private static FishBookItem BookRecord(FishKeepnet caught)
    {
        if (town.FishBook == null)
        {
            town.FishBook = new FishBook();
        }
        if (town.FishBook.FishBookItemList == null)
        {
            town.FishBook.FishBookItemList = new List<FishBookItem>();
        }
        FishBookItem item = town.FishBook.FishBookItemList.Find(i => i.FishRef == caught.FishRef);
        if (item == null)
        {
            item = new FishBookItem { FishRef = caught.FishRef, SizeGrade1 = 0, SizeGrade2 = 0, SizeGrade3 = 0, RewardGrade1 = false, RewardGrade2 = false, RewardGrade3 = false };
            town.FishBook.FishBookItemList.Add(item);
        }
        switch (caught.FishGrade)
        {
            case 1: item.SizeGrade1 = Math.Max(item.SizeGrade1, caught.FishSize); break;
            case 2: item.SizeGrade2 = Math.Max(item.SizeGrade2, caught.FishSize); break;
            default: item.SizeGrade3 = Math.Max(item.SizeGrade3, caught.FishSize); break;
        }
        return item;
    }
}
