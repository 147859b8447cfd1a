/*
 * Sends fame-ranking, fame-hall, road-shop, skill and laboratory requests to the server through
 * NetworkManager.SendToTS and handles each typed ack in a callback. Each callback checks the ack's
 * Result. On success it queues jobs on JobHelper that apply the server's change lists to local
 * data, assets or UI, then logs an event through EventLogManager. On failure it queues a warning
 * built from the result name, or sends specific results such as storage overflow or crystal or
 * money underflow to dedicated handlers. State changes and UI work are pushed as jobs rather than
 * run inside the callback, so they execute in the order they were queued.
 */
using UnityEngine;
using Core;
using QuavaRix;

public static partial class NetworkHelper
{
	/// <summary>
	/// Fetches the fame ranking record. Only the success branch runs nextFun, so on failure the
	/// caller's continuation is never invoked and the caller must not wait on it to unlock UI.
	/// </summary>
	public static void SendFameRankingRecord(GOAction nextFun)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new FameRankingRecordReq()).Ack<FameRankingRecordAck>((_, context) => {
			if (_.Result == CommonResult.Ok) {
				var assetArgs = AssetArgs.New().Set(_.FameChangeList);
				// The boolean overload of PushIf skips the asset job when the fame change list
				// produced nothing to apply.
				JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.ApplyAssets(assetArgs));
				// The assignment is wrapped in a job so it runs after the asset job above rather
				// than at the moment the ack arrives.
				JobHelper.Push(() => ManagerBase<DataManager>.Instance.GetRankingListData().fameRankingData = _.FameRanking);
				// Queued last so nextFun sees the ranking data already stored by the previous job.
				JobHelper.Push(() => nextFun.Do());
			} else {
				JobHelper.Push(Jobs.WarningMessage(_.Result.ToString(), _));
			}
		});
	}

	/// <summary>
	/// Only avatarId goes into the request. On success the returned Ranker is handed to ackHandler;
	/// on failure only a warning is queued and the handler is not called.
	/// </summary>
	public static void SendFameRankingRanker(long avatarId, int rank, GOAction<FameRankingRanker> ackHandler = null)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new FameRankingRankerReq() {
			AvatarId = avatarId
		}).Ack<FameRankingRankerAck>((_, context) => {
			if (_.Result == CommonResult.Ok) {
				JobHelper.PushIf(ackHandler, () => ackHandler.Do(_.Ranker));
			} else {
				JobHelper.Push(Jobs.WarningMessage(_.Result.ToString(), _));
			}
		});
	}

	/// <summary>
	/// Requests one hall of fame entry, identified by hallNo. nextFun runs only on success.
	/// </summary>
	public static void SendFameHallRecord(short hallNo, GOAction nextFun)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new FameHallRecordReq() {
			HallNo = hallNo
		}).Ack<FameHallRecordAck>((_, context) => {
			if (_.Result == CommonResult.Ok) {
				// The data is stored under the hallNo argument captured from the call, not a value
				// read from the ack.
				JobHelper.Push(() => ManagerBase<DataManager>.Instance.GetRankingListData().SetFameHallData(hallNo, _.Hall));
				JobHelper.Push(() => nextFun.Do());
			} else {
				JobHelper.Push(Jobs.WarningMessage(_.Result.ToString(), _));
			}
		});
	}

	/// <summary>
	/// Adds a comment to a fame hall turn. On success the local comment text is logged; the
	/// server's reply is not read for it.
	/// </summary>
	public static void SendFameHallComment(long turnID, short hallNo, string comment, GOAction nextFun)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new FameHallCommentAddReq() {
			TurnId = turnID,
			HallNo = hallNo,
			Text = comment
		}).Ack<FameHallCommentAddAck>((a, context) => {
			if (a.Result == CommonResult.Ok) {
				JobHelper.Push(() => ManagerBase<EventLogManager>.Instance.OnFameHallCommentAdd(comment));
			} else {
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
			// Outside the if, so the caller's continuation runs after either the event log or the
			// warning.
			JobHelper.Push(() => nextFun.Do());
		});
	}

	/// <summary>
	/// Reloads fame hall comments and hands them to the open ranking widget. nextFun is optional
	/// and runs whatever the result.
	/// </summary>
	public static void SendFameHallRefreshComment(long turnID, short hallNo, GOAction nextFun)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new FameHallCommentReq() {
			TurnId = turnID,
			HallNo = hallNo
		}).Ack<FameHallCommentAck>((_, context) => {
			if (_.Result == CommonResult.Ok) {
				JobHelper.Push(() => {
					// The lookup happens when the job runs. If the widget has closed by then, it
					// is null and the returned comments are dropped.
					var rankingWidget = ManagerBase<WidgetManager>.Instance.GetWidget<RankingWidget>("Ranking Widget");
					if (rankingWidget != null) {
		    			rankingWidget.ChangeFameHallCommentData(_.Comment);        
		    		}
				});
			} else {
				JobHelper.Push(Jobs.WarningMessage(_.Result.ToString(), _));
			}
			JobHelper.PushIf(nextFun, () => nextFun.Do());
		});
	}

	/// <summary>
	/// Lists an item for coin sale in a road shop slot. On success it applies the new advert
	/// cooldown, the shop and bingo changes, storage changes and main quest progress, then logs the
	/// sale. No continuation is called on either branch.
	/// </summary>
	public static void SendRoadShopItemSell(short slotNo, int storageItemRefId, int priceCoin, short count, RoadShopItemAdvertState adState)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new RoadShopItemSellReq() {
			SlotNo = slotNo,
			StuffItemRef = storageItemRefId,
			Price = priceCoin,
			Count = count,
			AdvertState = adState
		}).Ack<RoadShopItemSellAck>((a, context) => {
			if (a.Result == RoadShopResult.Ok) {
				// Pushed unconditionally on success because the ack always carries the next time
				// an advert is allowed, whatever adState was sent.
				JobHelper.Push(Jobs.ApplyMyRoadShopCanAdAt(a.CanAdvertAt));
				JobHelper.PushIf(a.RoadShopChangeList, Jobs.ApplyRoadShopChange(a.RoadShopChangeList));
				JobHelper.PushIf(a.BingoChangeList, Jobs.ApplyBingoChange(a.BingoChangeList));
				// Set is chained to merge silo and barn changes into one AssetArgs. The same
				// object is reused for the event log so the log records exactly what was applied.
				var assetArgs = AssetArgs.New().Set(a.SiloChangeList).Set(a.BarnChangeList);
				JobHelper.Push(Jobs.ApplyAssets(assetArgs));
				var nassetArgs = NonAssetArgs.New().Set(a.MainQuestChangeList);
				JobHelper.Push(Jobs.ApplyNonAssets(nassetArgs));
				// priceCoin and slotNo come from the call's arguments, not from the ack.
				JobHelper.Push(() => ManagerBase<EventLogManager>.Instance.OnRoadShopItemSell(priceCoin, slotNo, EventLogArgs.New(assetArgs, nassetArgs)));
			} else {
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
		});
	}

	/// <summary>
	/// Lists an item for trade against another item offered to a trader. nickname is not sent; it
	/// is used only to format the success alert.
	/// </summary>
	public static void SendRoadShopItemSellTrade(short slotNo, int storageItemRefId, short count, long traderId, int tradeItemRef, short tradeItemCount, string nickname)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new RoadShopItemTradeSellReq() {
			SlotNo = slotNo,
			StuffItemRef = storageItemRefId,
			Count = count,
			TraderId = traderId,
			TradeItemRef = tradeItemRef,
			TradeItemCount = tradeItemCount
		}).Ack<RoadShopItemTradeSellAck>((a, context) => {
			if (a.Result == RoadShopResult.Ok) {
				// Assets and quest progress are applied before the shop and bingo changes here,
				// which is the reverse of the coin sale path.
				var assetArgs = AssetArgs.New().Set(a.SiloChangeList).Set(a.BarnChangeList);
				JobHelper.Push(Jobs.ApplyAssets(assetArgs));
				var nassetArgs = NonAssetArgs.New().Set(a.MainQuestChangeList);
				JobHelper.Push(Jobs.ApplyNonAssets(nassetArgs));
				JobHelper.PushIf(a.RoadShopChangeList, Jobs.ApplyRoadShopChange(a.RoadShopChangeList));
				JobHelper.PushIf(a.BingoChangeList, Jobs.ApplyBingoChange(a.BingoChangeList));
				// Formats the UI string for the "Trade_RegistSuccess" key with the trader's
				// nickname.
				JobHelper.Push(() =>ManagerBase<WidgetManager>.Instance.AlertWithString(AlertMessageType.Info, StringUtil.GetUIString("Trade_RegistSuccess", nickname)));
				JobHelper.Push(() => ManagerBase<EventLogManager>.Instance.OnRoadShopItemTradeSell(traderId, tradeItemRef, tradeItemCount, slotNo, EventLogArgs.New(assetArgs, nassetArgs)));
			} else {
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
		});
	}

	/// <summary>
	/// Buys from an NPC town road shop slot. Each known failure result gets its own reaction, and
	/// nextFun is queued after every branch.
	/// </summary>
	public static void SendNpcRoadShopItemBuy(short shopItemSlotNo, Vector2 position, Action underflowMoneyHandler, QuavaRix.Blueprint.StuffType stuffType, Action nextFun)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new NpcTownRoadShopItemBuyReq() {
			SlotNo = shopItemSlotNo
		}).Ack<NpcTownRoadShopItemBuyAck>((a, context) => {
            if (a.Result == NpcTownRoadShopResult.Ok) {
        		JobHelper.PushIf(a.BingoChangeList, Jobs.ApplyBingoChange(a.BingoChangeList));
        		JobHelper.PushIf(a.NpcTownRoadShopChangeList, Jobs.ApplyNpcRoadShopChange(a.NpcTownRoadShopChangeList));
        		JobHelper.PushIf(a.MoneyAchieveEventChangeList, Jobs.ApplyMoneyAchieveEventChanges(a.MoneyAchieveEventChangeList));
                // Merges eight change lists into one AssetArgs so a single job applies every
                // currency and item the purchase touched.
                var assetArgs = AssetArgs.New().Set(a.MoneyChangeList).Set(a.SiloChangeList).Set(a.BarnChangeList).Set(a.TicketChangeList).Set(a.ClothBagChangeList).Set(a.FurnitureChangeList).Set(a.ArtifactChangeList).Set(a.SpecialtyChangeList);
                // Uses AcquireAssets with the caller's position rather than ApplyAssets, unlike
                // the sell paths.
                JobHelper.Push(Jobs.AcquireAssets(position, assetArgs));
                JobHelper.Push(() => ManagerBase<EventLogManager>.Instance.OnNpcTownRoadShopItemBuy(shopItemSlotNo, assetArgs));
            } else if (a.Result == NpcTownRoadShopResult.OverflowStuff) {
            	// stuffType comes from the caller, not from the ack, so the caller must pass the
            	// type of the item being bought.
            	JobHelper.Push(() => ManagerBase<UIManager>.Instance.StorageFull(stuffType));
            } else if (a.Result == NpcTownRoadShopResult.OverflowClothBag) {
            	JobHelper.Push(() => ManagerBase<WidgetManager>.Instance.Alert(AlertMessageType.Prohibition, "Alert_OverflowClothBag"));
			} else if (a.Result == NpcTownRoadShopResult.UnderflowMoney) {
				// The caller's handler is pushed directly as a job instead of being wrapped in a
				// lambda.
				JobHelper.Push(underflowMoneyHandler);
			} else {
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
			JobHelper.Push(nextFun);
		});
	}

	/// <summary>
	/// Buys another player's road shop item for coin. Only the slot number is sent; the server
	/// resolves the rest.
	/// </summary>
	public static void SendRoadShopItemBuy(short shopItemSlotNo, Vector2 position, Action underflowCrystalHandler, QuavaRix.Blueprint.StuffType stuffType, Action nextFun)
	{
		// Read at call time, before the request is sent, so the event log uses the resident that
		// was current when the purchase began.
		var residentID = ManagerBase<DataManager>.Instance.GetResident().ID;

		ManagerBase<NetworkManager>.Instance.SendToTS(new RoadShopItemBuyReq() {
			SlotNo = shopItemSlotNo
		}).Ack<RoadShopItemBuyAck>((a, context) => {
            if (a.Result == RoadShopResult.Ok) {
        		JobHelper.PushIf(a.BingoChangeList, Jobs.ApplyBingoChange(a.BingoChangeList));
                JobHelper.PushIf(a.RoadShopChangeList, Jobs.ApplyRoadShopChange(a.RoadShopChangeList));
                // Money, silo and barn changes are merged so the spent currency and the received
                // item are applied together.
                var assetArgs = AssetArgs.New().Set(a.MoneyChangeList).Set(a.SiloChangeList).Set(a.BarnChangeList);
                JobHelper.Push(Jobs.AcquireAssets(position, assetArgs));
                var nassetArgs = NonAssetArgs.New().Set(a.MainQuestChangeList);
                JobHelper.Push(Jobs.ApplyNonAssets(nassetArgs));
                JobHelper.Push(() => ManagerBase<EventLogManager>.Instance.OnRoadShopItemBuy(residentID, EventLogArgs.New(assetArgs, nassetArgs)));
            } else if (a.Result == RoadShopResult.OverflowStuff) {
            	JobHelper.Push(() => ManagerBase<UIManager>.Instance.StorageFull(stuffType));
			} else if (a.Result == RoadShopResult.UnderflowCrystal) {
				JobHelper.Push(underflowCrystalHandler);
			} else {
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
			// Runs after any result, including the underflow and overflow branches.
			JobHelper.Push(nextFun);
		});
	}	

	/// <summary>
	/// Buys a trade listing by slot number. The request carries only the slot; the other item and
	/// count arguments are not sent.
	/// </summary>
	public static void SendRoadShopItemTradeBuy(short shopItemSlotNo, int stuffRefID, int count, int price, int tradeRefID, int tradeCount, Vector2 position, Action underflowCrystalHandler, QuavaRix.Blueprint.StuffType stuffType, Action nextFun)
	{
		var residentID = ManagerBase<DataManager>.Instance.GetResident().ID;

		ManagerBase<NetworkManager>.Instance.SendToTS(new RoadShopItemTradeBuyReq() {
			SlotNo = shopItemSlotNo
		}).Ack<RoadShopItemTradeBuyAck>((a, context) => {
            if (a.Result == RoadShopResult.Ok) {
        		JobHelper.PushIf(a.BingoChangeList, Jobs.ApplyBingoChange(a.BingoChangeList));
        		JobHelper.PushIf(a.RoadShopChangeList, Jobs.ApplyRoadShopChange(a.RoadShopChangeList));
                // No money list is merged here, unlike the coin purchase, because only silo and
                // barn changes are read from this ack.
                var assetArgs = AssetArgs.New().Set(a.SiloChangeList).Set(a.BarnChangeList);
                JobHelper.Push(Jobs.AcquireAssets(position, assetArgs));
                var nassetArgs = NonAssetArgs.New().Set(a.MainQuestChangeList);
                JobHelper.Push(Jobs.ApplyNonAssets(nassetArgs));
                JobHelper.Push(() => ManagerBase<EventLogManager>.Instance.OnRoadShopItemTradeBuy(residentID, EventLogArgs.New(assetArgs, nassetArgs)));
            } else if (a.Result == RoadShopResult.OverflowStuff) {
            	JobHelper.Push(() => ManagerBase<UIManager>.Instance.StorageFull(stuffType));
			} else if (a.Result == RoadShopResult.UnderflowCrystal) {
				JobHelper.Push(underflowCrystalHandler);
			} else {
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
			JobHelper.Push(nextFun);
		});
	}

	/// <summary>
	/// Buys extra road shop capacity. Shop, money and money-achievement changes are applied only
	/// when present. There is no continuation, so callers learn the outcome only through
	/// underflowCrystalHandler.
	/// </summary>
	public static void SendRoadShopCapacityIncrease(Action underflowCrystalHandler)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new RoadShopCapacityIncreaseReq()).Ack<RoadShopCapacityIncreaseAck>((_, context) => {
       		if (_.Result == RoadShopResult.Ok) {
                JobHelper.PushIf(_.RoadShopChangeList, Jobs.ApplyRoadShopChange(_.RoadShopChangeList));
                JobHelper.PushIf(_.MoneyChangeList, Jobs.ApplyAvatarMoneyChange(_.MoneyChangeList));
                JobHelper.PushIf(_.MoneyAchieveEventChangeList, Jobs.ApplyMoneyAchieveEventChanges(_.MoneyAchieveEventChangeList));
                // Capacity is read from town data when the job runs. The shop change job queued
                // earlier has run by then, so the log records the new capacity.
                JobHelper.Push(() => ManagerBase<EventLogManager>.Instance.OnRoadShopCapacityIncrease(ManagerBase<DataManager>.Instance.GetTown().RoadShop.Capacity, _.MoneyChangeList));
            } else if (_.Result == RoadShopResult.UnderflowCrystal) {
				JobHelper.Push(underflowCrystalHandler);
			} else {
                JobHelper.Push(Jobs.WarningMessage(_.Result.ToString(), _));        
            }
		});
	}

	/// <summary>
	/// Takes an item off a coin listing. Any money, silo or barn items returned are acquired at
	/// Vector2.zero, and only when the merged set is not empty.
	/// </summary>
	public static void SendRoadShopItemRemove(short shopItemSlotNo, GOAction underflowCrystalHandler)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new RoadShopItemRemoveReq() {
			SlotNo = shopItemSlotNo
		}).Ack<RoadShopItemRemoveAck>((a, context) => {
			if (a.Result == RoadShopResult.Ok) {
				JobHelper.PushIf(a.RoadShopChangeList, Jobs.ApplyRoadShopChange(a.RoadShopChangeList));
				JobHelper.PushIf(a.MoneyAchieveEventChangeList, Jobs.ApplyMoneyAchieveEventChanges(a.MoneyAchieveEventChangeList));
                var assetArgs = AssetArgs.New().Set(a.MoneyChangeList).Set(a.SiloChangeList).Set(a.BarnChangeList);
                JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.AcquireAssets(Vector2.zero, assetArgs));
                // The removal is logged even when no assets came back.
                JobHelper.Push(() => ManagerBase<EventLogManager>.Instance.OnRoadShopItemRemove(shopItemSlotNo, assetArgs));
			} else if (a.Result == RoadShopResult.UnderflowCrystal) {
				// The handler is optional, so it is queued only when given.
				JobHelper.PushIf(underflowCrystalHandler, () => underflowCrystalHandler.Do());
			} else {
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
		});
	}

	/// <summary>
	/// Trade listing counterpart of the removal above; only silo and barn changes are merged
	/// because this ack carries no money list.
	/// </summary>
	public static void SendRoadShopItemTradeRemove(short shopItemSlotNo, GOAction underflowCrystalHandler)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new RoadShopItemTradeRemoveReq() {
			SlotNo = shopItemSlotNo
		}).Ack<RoadShopItemTradeRemoveAck>((a, context) => {
			if (a.Result == RoadShopResult.Ok) {
				JobHelper.PushIf(a.RoadShopChangeList, Jobs.ApplyRoadShopChange(a.RoadShopChangeList));
                var assetArgs = AssetArgs.New().Set(a.SiloChangeList).Set(a.BarnChangeList);
                JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.AcquireAssets(Vector2.zero, assetArgs));
                JobHelper.Push(() => ManagerBase<EventLogManager>.Instance.OnRoadShopItemTradeRemove(shopItemSlotNo, assetArgs));
			} else if (a.Result == RoadShopResult.UnderflowCrystal) {
				JobHelper.PushIf(underflowCrystalHandler, () => underflowCrystalHandler.Do());
			} else {
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
		});
	}

	/// <summary>
	/// Collects payment for a sold listing. stuffRefID, count, price and buyerID are not sent; they
	/// are only passed through to the event log. nextFun runs after either branch.
	/// </summary>
	public static void SendRoadShopItemIncomeCollect(short slotNo, int stuffRefID, int count, int price, long buyerID, Vector2 position, Action nextFun)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new RoadShopItemIncomeCollectReq() {
			SlotNo = slotNo
		}).Ack<RoadShopItemIncomeCollectAck>((a, context) => {
			if (a.Result == RoadShopResult.Ok) {
                JobHelper.PushIf(a.RoadShopChangeList, Jobs.ApplyRoadShopChange(a.RoadShopChangeList));
				JobHelper.PushIf(a.AchievementChangeList, Jobs.ApplyAchievementChange(a.AchievementChangeList));
                var assetArgs = AssetArgs.New().Set(a.MoneyChangeList).Set(a.SiloChangeList).Set(a.BarnChangeList);
                // Skipped when the collect returned no money or items, so no empty acquisition job
                // is queued.
                JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.AcquireAssets(position, assetArgs));
                JobHelper.Push(() => ManagerBase<EventLogManager>.Instance.OnRoadShopItemIncomeCollect(stuffRefID, count, price, slotNo, buyerID, assetArgs));
			} else {
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
			JobHelper.Push(nextFun);
		});
	}
	
	/// <summary>
	/// Collects the item received for a completed trade listing; traderID is used only for logging.
	/// nextFun always runs.
	/// </summary>
	public static void SendRoadShopItemTradeCollect(short slotNo, int stuffRefID, int Count, long traderID, Vector2 position, Action nextFun)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new RoadShopItemTradeCollectReq() {
			SlotNo = slotNo
		}).Ack<RoadShopItemTradeCollectAck>((a, context) => {
			if (a.Result == RoadShopResult.Ok) {
                JobHelper.PushIf(a.RoadShopChangeList, Jobs.ApplyRoadShopChange(a.RoadShopChangeList));
                var assetArgs = AssetArgs.New().Set(a.SiloChangeList).Set(a.BarnChangeList);
                JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.AcquireAssets(position, assetArgs));
                JobHelper.Push(() => ManagerBase<EventLogManager>.Instance.OnRoadShopItemTradeCollect(slotNo, traderID, assetArgs));
			} else {
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
			JobHelper.Push(nextFun);
		});
	}

	/// <summary>
	/// Advertises one listing. Success updates both the shop-wide next advert time and that slot's
	/// advert state from the ack.
	/// </summary>
	public static void SendRoadShopItemAdvert(short shopItemSlotNo, GOAction nextFun)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new RoadShopItemAdvertReq() {
			SlotNo = shopItemSlotNo
		}).Ack<RoadShopItemAdvertAck>((a, context) => {
			if (a.Result == RoadShopResult.Ok) {
				JobHelper.Push(Jobs.ApplyMyRoadShopCanAdAt(a.CanAdvertAt));
                // The state is applied to the slot number from the call, since the ack returns
                // only the state.
                JobHelper.Push(Jobs.ApplyMyRoadShopAdState(shopItemSlotNo, a.AdvertState));
			} else {
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
			// Optional continuation, run after success or failure.
			JobHelper.PushIf(nextFun, () => nextFun.Do());
		});
	}

	/// <summary>
	/// Pays to skip the advert cooldown. nextFun runs only on success and only on underflow is
	/// underflowCrystalHandler called, while unLockFun runs after every result.
	/// </summary>
	public static void SendRoadShopAdvertCoolTimeSkip(GOAction nextFun, GOAction underflowCrystalHandler, GOAction unLockFun)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new RoadShopAdvertCoolTimeSkipReq()).Ack<RoadShopAdvertCoolTimeSkipAck>((_, context) => {
			if (_.Result == RoadShopResult.Ok) {
				JobHelper.Push(Jobs.ApplyMyRoadShopCanAdAt(_.CanAdvertAt));
				JobHelper.PushIf(_.MoneyChangeList, Jobs.ApplyAvatarMoneyChange(_.MoneyChangeList));
                JobHelper.PushIf(_.MoneyAchieveEventChangeList, Jobs.ApplyMoneyAchieveEventChanges(_.MoneyAchieveEventChangeList));
                // Queued before the event log, so the success continuation runs ahead of the money
                // log entry.
                JobHelper.PushIf(nextFun, () => nextFun.Do());
                JobHelper.Push(() => ManagerBase<EventLogManager>.Instance.OnMoneyChanged(EventSources.RoadShopAdvertCoolTimeSkip, _.MoneyChangeList));
            } else if (_.Result == RoadShopResult.UnderflowCrystal) {
                JobHelper.PushIf(underflowCrystalHandler, () => underflowCrystalHandler.Do());        
            } else {
            	JobHelper.Push(Jobs.WarningMessage(_.Result.ToString(), _));
            }
            // Last job on every branch, which makes it the place to release locks taken before
            // sending.
            JobHelper.PushIf(unLockFun, () => unLockFun.Do());
		});
	}	

	/// <summary>
	/// Fetches the advertised items list; the whole ack is passed to ApplyRoadShopAdItems rather
	/// than a single change list.
	/// </summary>
	public static void SendRoadShopAdvertPaper()
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new RoadShopAdvertPaperReq()).Ack<RoadShopAdvertPaperAck>((a, context) => {
			if (a.Result == RoadShopResult.Ok) {
				JobHelper.Push(Jobs.ApplyRoadShopAdItems(a));
			} else {
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
		});
	}	

	/// <summary>
	/// Changes the shop notice text. ackHandler receives the raw result on both success and
	/// failure, after the shop change or warning job.
	/// </summary>
	public static void SendRoadShopNoticeModify(string message, Action<RoadShopResult> ackHandler = null)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new RoadShopNoticeModifyReq() {
			Notice = message
		}).Ack<RoadShopNoticeModifyAck>((_, context) => {
       		if (_.Result == RoadShopResult.Ok) {
                JobHelper.PushIf(_.RoadShopChangeList, Jobs.ApplyRoadShopChange(_.RoadShopChangeList));
                // Logs the message argument sent by the caller, not text echoed by the server.
                JobHelper.Push(() => ManagerBase<EventLogManager>.Instance.OnRoadShopNoticeModify(message));
            } else {
                JobHelper.Push(Jobs.WarningMessage(_.Result.ToString(), _));        
            }
            JobHelper.PushIf(ackHandler, () => ackHandler.Invoke(_.Result));
		});
	}

	/// <summary>
	/// Raises one skill level. Money, ticket and skill changes are applied together, and ackHandler
	/// receives the result code whether or not it was Ok.
	/// </summary>
	public static void SendSkillLevelUpgrade(QuavaRix.Blueprint.SkillType skillType, GOAction<SkillResult> ackHandler)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new SkillLevelUpgradeReq() {
			SkillType = skillType
		}).Ack<SkillLevelUpgradeAck>((_, context) => {
			if (_.Result == SkillResult.Ok) {
				var assetArgs = AssetArgs.New().Set(_.MoneyChangeList).Set(_.TicketChangeList).Set(_.SkillChangeList);
				JobHelper.Push(Jobs.ApplyAssets(assetArgs));
				JobHelper.Push(() => ManagerBase<EventLogManager>.Instance.OnSkillLevelUpgrade(skillType, assetArgs));
			} else {
				JobHelper.Push(Jobs.WarningMessage(_.Result.ToString(), _));
			}
			// Unlike the PushIf calls elsewhere, the null check happens in the callback, so no job
			// is queued at all without a handler.
			if (ackHandler != null) {
				JobHelper.Push(() => ackHandler.Do(_.Result));
			}
		});
	}

	/// <summary>
	/// Buys skill tickets. Purchased items are acquired at Vector2.zero, and then the laboratory
	/// marker is refreshed so it reflects the new ticket count.
	/// </summary>
	public static void SendSkillTicketBuy(int itemRef, short count, GOAction ackHandler)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new SkillTicketBuyReq() {
			ItemRef = itemRef,
			ItemCount = count
		}).Ack<SkillTicketBuyAck>((a, context) => {
			if (a.Result == SkillResult.Ok) {
				var assetArgs = AssetArgs.New().Set(a.BarnChangeList).Set(a.TicketChangeList);
				JobHelper.Push(Jobs.AcquireAssets(Vector2.zero, assetArgs));
				JobHelper.Push(() => {
					// Looked up at job time; with no laboratory in the town the refresh is
					// skipped.
					var laboratoryController = ManagerBase<BuildingManager>.Instance.FindLaboratoryController();
					if (laboratoryController != null) {
						laboratoryController.UpdateActionMark();
					}
				});
				JobHelper.Push(() => ManagerBase<EventLogManager>.Instance.OnSkillTicketBuy(assetArgs));
			} else {
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
			// Pushed after both branches, so the caller is notified regardless of the result.
			JobHelper.Push(ackHandler);
		});
	}	

	/// <summary>
	/// Places a laboratory at pos facing dir. On success the building cost is applied before the
	/// laboratory change, and ackHandler runs after any result.
	/// </summary>
	public static void SendLaboratoryAdd(int laboratoryRefID, GrPos pos, QuavaRix.Blueprint.Direction dir, GOAction ackHandler)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new LaboratoryAddReq() {
			LaboratoryRef = laboratoryRefID,
			Pos = pos,
			Direction = dir
		}).Ack<LaboratoryAddAck>((a, context) => {
			if (a.Result == SkillResult.Ok) {
				var assetArgs = AssetArgs.New().Set(a.MoneyChangeList);
				JobHelper.Push(Jobs.ApplyAssets(assetArgs));
                JobHelper.PushIf(a.LaboratoryChangeList, Jobs.ApplyLaboratoryChange(a.LaboratoryChangeList));
				// assetArgs holds only the money change, so the construct log records what was
				// paid.
				JobHelper.Push(() => ManagerBase<EventLogManager>.Instance.OnLaboratoryConstruct(laboratoryRefID, assetArgs));
			} else {
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
			JobHelper.Push(ackHandler);
		});
	}
}
