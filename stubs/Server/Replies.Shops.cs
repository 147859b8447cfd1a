// Stand-in for the game's servers' logic: the shops' replies (the prop store's decorations and
// theme sets, buying missing coins or goods with crystals, the gacha's pick, renew and period tickets, clothes moved
// between the cloth bag and the closet, the road shop's
// sales, slots, take-backs, income and adverts, a buy in a
// visited town's, the ticket shop, the random box's opening and
// reward, the billing box's deliveries, the chance shop's offer). Prices come from the blueprint rows;
// crystals too few for a crystal price answer UnderflowCrystal, a theme piece not held
// UnderflowArtifact. Real money is never taken here.
using System;
using System.Collections.Generic;
using QuavaRix;
using Blueprint = QuavaRix.Blueprint;

public static partial class Replies
{
    private static object AnswerShops(ReqBase req)
    {
        switch (req)
        {
            case ArtifactItemBuyReq buy:
            {
                Blueprint.Artifact artifact = tables.Artifact[buy.ArtifactRef];
                return new ArtifactItemBuyAck
                {
                    Result = GenericResult.Success,
                    MoneyChangeList = Money(-artifact.PriceCoin, -artifact.PriceCrystal, -artifact.PriceHeart),
                    ArtifactChangeList = new List<ArtifactChangeBase> { Artifact(buy.ArtifactRef, 1) },
                };
            }
            case CoinBuyNowReq coinBuy:
                if (avatar.Money.Crystal < coinBuy.CostCrystal)
                {
                    return new CoinBuyNowAck { Result = MoneyResult.UnderflowCrystal };
                }
                return new CoinBuyNowAck { Result = MoneyResult.Success, MoneyChangeList = Money(coinBuy.Coin, -coinBuy.CostCrystal, 0) };
            case SiloItemBuyNowReq siloBuy:
            {
                if (avatar.Money.Crystal < siloBuy.CostCrystal)
                {
                    return new SiloItemBuyNowAck { Result = SiloResult.UnderflowCrystal };
                }
                SiloItemBuyNowAck ack = new SiloItemBuyNowAck { Result = SiloResult.Success, MoneyChangeList = Money(0, -siloBuy.CostCrystal, 0), SiloChangeList = new List<SiloChangeBase>() };
                foreach (MaterialItem item in siloBuy.ItemList)
                {
                    ack.SiloChangeList.Add(Silo(item.ItemRef, item.Count));
                }
                return ack;
            }
            case BarnItemBuyNowReq barnBuy:
            {
                if (avatar.Money.Crystal < barnBuy.CostCrystal)
                {
                    return new BarnItemBuyNowAck { Result = BarnResult.UnderflowCrystal };
                }
                BarnItemBuyNowAck ack = new BarnItemBuyNowAck { Result = BarnResult.Success, MoneyChangeList = Money(0, -barnBuy.CostCrystal, 0), BarnChangeList = new List<BarnChangeBase>() };
                foreach (MaterialItem item in barnBuy.ItemList)
                {
                    ack.BarnChangeList.Add(Barn(item.ItemRef, item.Count));
                }
                return ack;
            }
            case ThemeShopExchangeReq exchange:
            {
                // The exchange's items go, its reward comes; fewer unused items than the row's
                // ItemQty (the store's IsCompletePieceCheck count) are refused.
                Blueprint.ThemeShopExchange row = tables.ThemeShopExchange[exchange.ThemeShopExchangeRef];
                ArtifactItem held = avatar.ArtifactInfo?.ArtifactItemList?.Find(i => i.ArtifactRef == row.ItemID);
                if (held == null || held.ItemCount < row.ItemQty)
                {
                    return new ThemeShopExchangeAck { Result = ThemeShopResult.UnderflowArtifact };
                }
                return new ThemeShopExchangeAck
                {
                    Result = ThemeShopResult.Ok,
                    ArtifactChangeList = new List<ArtifactChangeBase> { Artifact(row.ItemID, -row.ItemQty), Artifact(row.RewardItemID, 1) },
                };
            }
            case ThemeShopEventBuyReq pickBuy:
            {
                // The event's ticket price of the pick is spent; the pick's RewardQty set items are
                // drawn at random from its group (a set drawn twice gives two; a specialty set's
                // maker is held, as the build menu lists it).
                Blueprint.ThemeShopPick pick = tables.ThemeShopPick[pickBuy.ThemeShopPickRef];
                ThemeShopEvent shopEvent = avatar.ThemeShopEventList.Find(e => e.ThemeShopEventRef == pickBuy.ThemeShopEventRef);
                Blueprint.ThemeShop shop = tables.ThemeShop[shopEvent.ThemeShopRef];
                int cost = pick.ID == shop.Pick1 ? shopEvent.CostTicketQtyPick1 : shopEvent.CostTicketQtyPick2;
                ThemeShopEventBuyAck ack = new ThemeShopEventBuyAck
                {
                    Result = ThemeShopResult.Ok,
                    ArtifactChangeList = new List<ArtifactChangeBase>(),
                    TicketChangeList = new List<TicketChangeBase> { Ticket(pick.CostTicketID, -cost) },
                    PickedSetItemRefList = new List<int>(),
                };
                List<Blueprint.ThemeShopPickSet> group = new List<Blueprint.ThemeShopPickSet>(tables.ThemeShopPickSet.Records.Values).FindAll(set => set.Group == pick.Group && set.RewardType != Blueprint.ThemeShopItemType.Ticket);
                for (int i = 0; i < pick.RewardQty; i++)
                {
                    Blueprint.ThemeShopPickSet set = group[Random.Shared.Next(group.Count)];
                    if (!ack.PickedSetItemRefList.Contains(set.ID))
                    {
                        ack.PickedSetItemRefList.Add(set.ID);
                    }
                    if (set.RewardType == Blueprint.ThemeShopItemType.Specialty)
                    {
                        ack.SpecialtyChangeList = ack.SpecialtyChangeList ?? new List<SpecialtyChangeBase>();
                        ack.SpecialtyChangeList.Add(Specialty(set.RewardID, 1));
                    }
                    else
                    {
                        ack.ArtifactChangeList.Add(Artifact(set.RewardID, 1));
                    }
                }
                return ack;
            }
            case GachaPickReq _:
            {
                // The pick's ticket cost (GachaCost of the next pick) is spent; the first box still on
                // the board is won and closed, and its item comes in.
                QuavaRix.Gacha gacha = avatar.Gacha;
                int cost = tables.GachaCost[gacha.PickCount + 1].TicketCount;
                TicketItem held = avatar.TicketList.Find(t => tables.Ticket[t.TicketRef] != null && tables.Ticket[t.TicketRef].Type == Blueprint.TicketType.Gacha);
                GachaBox box = gacha.BoxList.Find(b => b.BoxState == GachaBoxState.NotClosed);
                gacha.PickCount++;
                box.BoxState = GachaBoxState.Closed;
                GachaPickAck ack = new GachaPickAck
                {
                    Result = GachaPickResult.Success,
                    PickCount = gacha.PickCount,
                    BoxNo = box.BoxNo,
                    BoxState = box.BoxState,
                    TicketChangeList = new List<TicketChangeBase> { Ticket(held.TicketRef, -cost) },
                };
                switch (box.ItemType)
                {
                    case Blueprint.GachaItemType.Coin:
                        ack.MoneyChangeList = Money(box.ItemCount, 0, 0);
                        break;
                    case Blueprint.GachaItemType.Crystal:
                        ack.MoneyChangeList = Money(0, box.ItemCount, 0);
                        break;
                    case Blueprint.GachaItemType.Heart:
                        ack.MoneyChangeList = Money(0, 0, box.ItemCount);
                        break;
                    case Blueprint.GachaItemType.Ticket:
                        ack.TicketChangeList.Add(Ticket(box.ItemRef, box.ItemCount));
                        break;
                    case Blueprint.GachaItemType.Artifact:
                        ack.ArtifactChangeList = new List<ArtifactChangeBase> { Artifact(box.ItemRef, box.ItemCount) };
                        break;
                }
                return ack;
            }
            case GachaRenewReq _:
                // A new board for a day: its boxes open again, no pick made. The ack carries no board;
                // the client reads it at its next town entry (AvatarBag.Gacha).
                avatar.Gacha.PickCount = 0;
                avatar.Gacha.ExpireAt = DateTime.Now.AddDays(1);
                avatar.Gacha.BoxList.ForEach(b => b.BoxState = GachaBoxState.NotClosed);
                return new GachaRenewAck { Result = GachaResult.Success };
            case GachaPeriodTicketShopCollectReq periodCollect:
            {
                // The running turn (turns of CoolTime minutes since the purchase) is taken: its tickets come in.
                Blueprint.GachaPeriodTicketShop row = tables.GachaPeriodTicketShop[periodCollect.SaleItemRef];
                AvatarGachaPeriodTicketShop bought = avatar.AvatarGachaPeriodTicketShop;
                bought.LastRewardTurn = (short)Math.Min(row.TurnQty, Math.Ceiling((DateTime.Now - bought.StartAt).TotalMinutes / row.CoolTime));
                return new GachaPeriodTicketShopCollectAck
                {
                    Result = GachaPeriodTicketResult.Success,
                    TicketChangeList = new List<TicketChangeBase> { Ticket(row.Ticket.ItemRef, row.Ticket.Count) },
                    GachaPeriodTicketShopChangeList = new List<GachaPeriodTicketShopChangeBase> { new GachaPeriodTicketShopChangeBase { GachaPeriodTicketShopChangeSet = new GachaPeriodTicketShopChangeSet { NewTicketShop = bought } } },
                };
            }
            case ClothCabinetItemAddReq toCabinet:
                // One of the item leaves its bag for the closet.
                return new ClothCabinetItemAddAck
                {
                    Result = ClothCabinetItemAddResult.Success,
                    ClothBagChangeList = new List<ClothBagChangeBase> { ClothBagItem(toCabinet.EquipmentRef, -1) },
                    ClothCabinetChangeList = new List<ClothCabinetChangeBase> { ClothCabinetItem(toCabinet.EquipmentRef, 1) },
                };
            case ClothCabinetItemRemoveReq toBag:
                // One of the item leaves the closet for its bag.
                return new ClothCabinetItemRemoveAck
                {
                    Result = ClothCabinetItemRemoveResult.Success,
                    ClothBagChangeList = new List<ClothBagChangeBase> { ClothBagItem(toBag.EquipmentRef, 1) },
                    ClothCabinetChangeList = new List<ClothCabinetChangeBase> { ClothCabinetItem(toBag.EquipmentRef, -1) },
                };
            case RoadShopItemSellReq sell:
            {
                // The goods leave the silo or barn for the slot, for sale at the asked price.
                RoadShopItem item = new RoadShopItem { SlotNo = sell.SlotNo, StuffRef = sell.StuffItemRef, Count = sell.Count, Price = sell.Price, AdvertState = sell.AdvertState };
                RoadShop shop = town.RoadShop;
                if (shop.RoadShopItemList == null)
                {
                    shop.RoadShopItemList = new List<RoadShopItem>();
                }
                shop.RoadShopItemList.RemoveAll(i => i.SlotNo == sell.SlotNo);
                shop.RoadShopItemList.Add(item);
                RoadShopItemSellAck ack = new RoadShopItemSellAck
                {
                    Result = RoadShopResult.Ok,
                    CanAdvertAt = DateTime.Now,
                    RoadShopChangeList = new List<RoadShopChangeBase> { new RoadShopChangeBase { RoadShopChangeItemAdd = new RoadShopChangeItemAdd { NewItem = item } } },
                };
                if (tables.Stuff[sell.StuffItemRef].Type == Blueprint.StuffType.Barn)
                {
                    ack.BarnChangeList = new List<BarnChangeBase> { Barn(sell.StuffItemRef, -sell.Count) };
                }
                else
                {
                    ack.SiloChangeList = new List<SiloChangeBase> { Silo(sell.StuffItemRef, -sell.Count) };
                }
                return ack;
            }
            case RoadShopCapacityIncreaseReq _:
            {
                // A slot more, at the constants' crystal price (as RoadShopSlot shows it).
                RoadShop shop = town.RoadShop;
                int cost = Constant(Blueprint.ConstantType.RoadShopCapacityIncrementFirstCostCrystal) + (shop.Capacity - Constant(Blueprint.ConstantType.RoadShopCapacityDefault)) * Constant(Blueprint.ConstantType.RoadShopCapacityIncrementCostCrystal);
                if (avatar.Money.Crystal < cost)
                {
                    return new RoadShopCapacityIncreaseAck { Result = RoadShopResult.UnderflowCrystal };
                }
                shop.Capacity++;
                return new RoadShopCapacityIncreaseAck
                {
                    Result = RoadShopResult.Ok,
                    MoneyChangeList = Money(0, -cost, 0),
                    RoadShopChangeList = new List<RoadShopChangeBase> { new RoadShopChangeBase { RoadShopChangeCapacity = new RoadShopChangeCapacity { Capacity = shop.Capacity } } },
                };
            }
            case TicketShopItemBuyReq ticketBuy:
            {
                // The item's crystals or cost tickets are spent and its tickets come in.
                Blueprint.TicketShopItem row = tables.TicketShopItem[ticketBuy.ItemRef];
                TicketShopItemBuyAck ack = new TicketShopItemBuyAck { Result = TicketShopItemBuyResult.Success, TicketChangeList = new List<TicketChangeBase>() };
                if (row.CostCrystal > 0)
                {
                    ack.MoneyChangeList = Money(0, -row.CostCrystal, 0);
                }
                else
                {
                    ack.TicketChangeList.Add(Ticket(row.CostTicket, -row.CostTicketQty));
                }
                ack.TicketChangeList.Add(Ticket(row.Ticket.ItemRef, row.Ticket.Count));
                return ack;
            }
            case RandomBoxOpenReq boxOpen:
            {
                // The box's ticket is spent and its wait starts.
                avatar.RandomBox = new RandomBox { RandomBoxRef = boxOpen.RandomBoxRef, State = RandomBoxState.Opening, ExpireAt = DateTime.Now.AddMinutes(tables.RandomBox[boxOpen.RandomBoxRef].CoolTime) };
                return new RandomBoxOpenAck
                {
                    Result = RandomBoxOpenResult.Success,
                    TicketChangeList = new List<TicketChangeBase> { Ticket(boxOpen.RandomBoxRef, -1) },
                    RandomBoxChangeList = new List<RandomBoxChangeBase> { new RandomBoxChangeBase { RandomBoxChangeSet = new RandomBoxChangeSet { NewRandomBox = avatar.RandomBox } } },
                };
            }
            case RandomBoxCoolTimeSkipReq skip:
                // The crystals end the wait now.
                if (avatar.Money.Crystal < skip.CostCrystal)
                {
                    return new RandomBoxCoolTimeSkipAck { Result = RandomBoxCoolTimeSkipResult.UnderflowCrystal };
                }
                avatar.RandomBox.ExpireAt = DateTime.Now;
                return new RandomBoxCoolTimeSkipAck
                {
                    Result = RandomBoxCoolTimeSkipResult.Success,
                    MoneyChangeList = Money(0, -skip.CostCrystal, 0),
                    RandomBoxChangeList = new List<RandomBoxChangeBase> { new RandomBoxChangeBase { RandomBoxChangeSet = new RandomBoxChangeSet { NewRandomBox = avatar.RandomBox } } },
                };
            case RandomBoxRewardCollectReq _:
            {
                // The box gives 150 coins and a gacha ticket, and closes.
                avatar.RandomBox.State = RandomBoxState.Closed;
                return new RandomBoxRewardCollectAck
                {
                    Result = RandomBoxRewardCollectResult.Success,
                    RandomBoxReward = new RandomBoxReward { Coin = new List<int> { 150 }, TicketReward = new List<RewardItem> { new RewardItem { ItemRef = 11002, Count = 1 } } },
                    MoneyChangeList = Money(150, 0, 0),
                    TicketChangeList = new List<TicketChangeBase> { Ticket(11002, 1) },
                    RandomBoxChangeList = new List<RandomBoxChangeBase> { new RandomBoxChangeBase { RandomBoxChangeSet = new RandomBoxChangeSet { NewRandomBox = avatar.RandomBox } } },
                };
            }
            case BillingCollectReq collect:
            {
                // The box's row leaves it and its coins (the level's pack) or crystals come in.
                Billing billing = avatar.BillingBox.BillingList.Find(b => b.BillingNo == collect.BillingNo);
                avatar.BillingBox.BillingList.Remove(billing);
                Blueprint.SaleItem sale = tables.SaleItem[billing.SaleItemRef];
                Blueprint.CoinPack pack = tables.CoinPack[avatar.LevelPoint];
                return new BillingCollectAck
                {
                    Result = BillingCollectResult.Success,
                    MoneyChangeList = sale.Category == Blueprint.SaleItemCategory.Crystal ? Money(0, tables.Crystal[sale.ID].CrystalQty, 0)
                        : Money(tables.Coin[sale.ID].CoinPack == 1 ? pack.CoinPack1 : pack.CoinPack2, 0, 0),
                    BillingChangeList = new List<BillingChangeBase> { new BillingChangeBase { BillingChangeRemove = new BillingChangeRemove { BillingNo = billing.BillingNo } } },
                };
            }
            case ChanceShopOpenReq chanceOpen:
            {
                // The offer opens for an hour.
                AvatarChanceShop offer = new AvatarChanceShop { SaleItemRef = chanceOpen.SaleItemRef, ExpireAt = DateTime.Now.AddHours(1) };
                avatar.AvatarChanceShopList = new List<AvatarChanceShop> { offer };
                return new ChanceShopOpenAck
                {
                    Result = ChanceShopResult.Success,
                    ChanceShopChangeList = new List<ChanceShopChangeBase> { new ChanceShopChangeBase { ChanceShopChangeAdd = new ChanceShopChangeAdd { NewChanceShop = offer } } },
                };
            }
            case ChanceShopBuyReq chanceBuy:
            {
                // The offer's coin, heart or crystal price is spent; it gives 5 crystals and a gacha
                // ticket, and closes.
                Blueprint.SaleItem sale = avatar.PaymentEventList.Find(e => e.Category == Blueprint.SaleItemCategory.ChanceShop && e.ID == chanceBuy.SaleItemRef);
                avatar.AvatarChanceShopList.RemoveAll(o => o.SaleItemRef == chanceBuy.SaleItemRef);
                return new ChanceShopBuyAck
                {
                    Result = ChanceShopResult.Success,
                    MoneyChangeList = Money(-sale.CostCoin, 5 - sale.CostCrystal, -sale.CostHeart),
                    TicketChangeList = new List<TicketChangeBase> { Ticket(11002, 1) },
                    ChanceShopChangeList = new List<ChanceShopChangeBase> { new ChanceShopChangeBase { ChanceShopChangeRemove = new ChanceShopChangeRemove { SaleItemRef = chanceBuy.SaleItemRef } } },
                };
            }
            case RoadShopItemRemoveReq remove:
            {
                // The goods come back from the slot to the silo or barn, for the constants' crystals.
                int cost = Constant(Blueprint.ConstantType.RoadShopItemDeleteCostCrystal);
                if (avatar.Money.Crystal < cost)
                {
                    return new RoadShopItemRemoveAck { Result = RoadShopResult.UnderflowCrystal };
                }
                RoadShopItem item = town.RoadShop.RoadShopItemList.Find(i => i.SlotNo == remove.SlotNo);
                town.RoadShop.RoadShopItemList.Remove(item);
                RoadShopItemRemoveAck ack = new RoadShopItemRemoveAck { Result = RoadShopResult.Ok, MoneyChangeList = Money(0, -cost, 0), RoadShopChangeList = SlotEmptied(item.SlotNo) };
                if (tables.Stuff[item.StuffRef].Type == Blueprint.StuffType.Barn)
                {
                    ack.BarnChangeList = new List<BarnChangeBase> { Barn(item.StuffRef, item.Count) };
                }
                else
                {
                    ack.SiloChangeList = new List<SiloChangeBase> { Silo(item.StuffRef, item.Count) };
                }
                return ack;
            }
            case RoadShopItemIncomeCollectReq income:
            {
                // A sold slot's price comes in and the slot empties.
                RoadShopItem item = town.RoadShop.RoadShopItemList.Find(i => i.SlotNo == income.SlotNo);
                town.RoadShop.RoadShopItemList.Remove(item);
                return new RoadShopItemIncomeCollectAck { Result = RoadShopResult.Ok, MoneyChangeList = Money(item.Price, 0, 0), RoadShopChangeList = SlotEmptied(item.SlotNo) };
            }
            case RoadShopAdvertCoolTimeSkipReq _:
            {
                // The constants' crystals end the advert's wait now.
                int cost = Constant(Blueprint.ConstantType.RoadShopAdvertCoolTimeSkipCostCrystal);
                if (avatar.Money.Crystal < cost)
                {
                    return new RoadShopAdvertCoolTimeSkipAck { Result = RoadShopResult.UnderflowCrystal };
                }
                town.RoadShop.CanAdvertAt = DateTime.Now;
                return new RoadShopAdvertCoolTimeSkipAck { Result = RoadShopResult.Ok, MoneyChangeList = Money(0, -cost, 0), CanAdvertAt = town.RoadShop.CanAdvertAt };
            }
            case RoadShopItemAdvertReq advert:
            {
                // The slot is advertised; the next advert waits half an hour.
                town.RoadShop.RoadShopItemList.Find(i => i.SlotNo == advert.SlotNo).AdvertState = RoadShopItemAdvertState.Advert;
                town.RoadShop.CanAdvertAt = DateTime.Now.AddMinutes(30);
                return new RoadShopItemAdvertAck { Result = RoadShopResult.Ok, AdvertState = RoadShopItemAdvertState.Advert, CanAdvertAt = town.RoadShop.CanAdvertAt };
            }
            case RoadShopItemBuyReq buy:
            {
                // The visited town's slot sells to the avatar: its coins go, the goods come into
                // the silo or barn, and the slot shows sold out.
                RoadShopItem item = visitedTown.RoadShop.RoadShopItemList.Find(i => i.SlotNo == buy.SlotNo);
                item.SellingState = RoadShopItemState.SoldOut;
                item.BuyerId = avatar.AvatarId;
                item.Nickname = avatar.Nickname;
                RoadShopItemBuyAck ack = new RoadShopItemBuyAck
                {
                    Result = RoadShopResult.Ok,
                    MoneyChangeList = Money(-item.Price, 0, 0),
                    RoadShopChangeList = new List<RoadShopChangeBase> { new RoadShopChangeBase { RoadShopChangeItemSellingState = new RoadShopChangeItemSellingState { SlotNo = item.SlotNo, SellingState = item.SellingState, BuyerId = item.BuyerId, Nickname = item.Nickname } } },
                };
                if (tables.Stuff[item.StuffRef].Type == Blueprint.StuffType.Barn)
                {
                    ack.BarnChangeList = new List<BarnChangeBase> { Barn(item.StuffRef, item.Count) };
                }
                else
                {
                    ack.SiloChangeList = new List<SiloChangeBase> { Silo(item.StuffRef, item.Count) };
                }
                return ack;
            }
        }
        return null;
    }

    /// <summary>The road shop's change that empties a slot.</summary>
    private static List<RoadShopChangeBase> SlotEmptied(short slotNo)
    {
        return new List<RoadShopChangeBase> { new RoadShopChangeBase { RoadShopChangeItemRemove = new RoadShopChangeItemRemove { SlotNo = slotNo } } };
    }

    private static int Constant(Blueprint.ConstantType key)
    {
        return int.Parse(tables.Constant[key].Value);
    }

    /// <summary>Adds delta of an item to the bag of its socket's type.</summary>
    private static ClothBagChangeBase ClothBagItem(int equipmentRef, int delta)
    {
        Blueprint.Socket socket = tables.Equipment[equipmentRef].Socket;
        ClothBagType type = socket == Blueprint.Socket.HeadAcc ? ClothBagType.HeadAcc : socket == Blueprint.Socket.BodyAcc ? ClothBagType.BodyAcc : ClothBagType.Body;
        ClothBag bag = avatar.ClothBagList.Find(b => b.ClothBagType == type);
        if (bag.ItemList == null)
        {
            bag.ItemList = new List<ClothBagItem>();
        }
        ClothBagItem item = bag.ItemList.Find(i => i.EquipmentRef == equipmentRef);
        if (item == null)
        {
            item = new ClothBagItem { EquipmentRef = equipmentRef };
            bag.ItemList.Add(item);
        }
        item.ItemCount = (short)Math.Max(0, item.ItemCount + delta);
        if (item.ItemCount == 0)
        {
            bag.ItemList.Remove(item);
        }
        return new ClothBagChangeBase { ClothBagChangeItemCount = new ClothBagChangeItemCount { EquipmentRef = equipmentRef, DeltaItemCount = (short)delta } };
    }

    /// <summary>Adds delta of an item to the closet.</summary>
    private static ClothCabinetChangeBase ClothCabinetItem(int equipmentRef, int delta)
    {
        if (avatar.ClothCabinetItemList == null)
        {
            avatar.ClothCabinetItemList = new List<ClothCabinetItem>();
        }
        ClothCabinetItem item = avatar.ClothCabinetItemList.Find(i => i.EquipmentRef == equipmentRef);
        if (item == null)
        {
            item = new ClothCabinetItem { EquipmentRef = equipmentRef };
            avatar.ClothCabinetItemList.Add(item);
        }
        item.ItemCount = (short)Math.Max(0, item.ItemCount + delta);
        if (item.ItemCount == 0)
        {
            avatar.ClothCabinetItemList.Remove(item);
        }
        return new ClothCabinetChangeBase { ClothCabinetChangeItemCount = new ClothCabinetChangeItemCount { EquipmentRef = equipmentRef, NewItemCount = item.ItemCount, DeltaItemCount = (short)delta } };
    }

    /// <summary>Adds delta of an unused decoration to the avatar's artifacts.</summary>
    private static ArtifactChangeBase Artifact(int artifactRef, int delta)
    {
        if (avatar.ArtifactInfo == null)
        {
            avatar.ArtifactInfo = new ArtifactInfo();
        }
        if (avatar.ArtifactInfo.ArtifactItemList == null)
        {
            avatar.ArtifactInfo.ArtifactItemList = new List<ArtifactItem>();
        }
        ArtifactItem item = avatar.ArtifactInfo.ArtifactItemList.Find(i => i.ArtifactRef == artifactRef);
        if (item == null)
        {
            item = new ArtifactItem { ArtifactRef = artifactRef };
            avatar.ArtifactInfo.ArtifactItemList.Add(item);
        }
        item.ItemCount = Math.Max(0, item.ItemCount + delta);
        return new ArtifactChangeBase { ArtifactItemChangeCount = new ArtifactItemChangeCount { ArtifactRef = artifactRef, DeltaItemCount = delta } };
    }

    /// <summary>Adds delta of a ticket to the avatar's tickets.</summary>
    private static TicketChangeBase Ticket(int ticketRef, int delta)
    {
        if (avatar.TicketList == null)
        {
            avatar.TicketList = new List<TicketItem>();
        }
        TicketItem item = avatar.TicketList.Find(i => i.TicketRef == ticketRef);
        if (item == null)
        {
            item = new TicketItem { TicketRef = ticketRef };
            avatar.TicketList.Add(item);
        }
        item.Count = Math.Max(0, item.Count + delta);
        return new TicketChangeBase { TicketItemChangeCount = new TicketItemChangeCount { TicketRef = ticketRef, DeltaCount = delta } };
    }
}
