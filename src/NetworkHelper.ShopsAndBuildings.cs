/*
 * Sends shop, building, collection and guide-book requests to the server through
 * NetworkManager.SendToTS and handles each reply in an Ack callback. Each reply handler branches
 * on the ack's Result code. On Ok, it turns the change lists carried by the ack into jobs through
 * JobHelper: applying state, playing acquire effects and logging to EventLogManager. Other codes
 * queue a WarningMessage job, and a few specific results, such as overflow or crystal underflow,
 * are routed to caller-supplied handlers instead. AssetArgs gathers several change lists so one
 * job can apply them, and the same instance is later handed to the event log. Caller callbacks are
 * mostly pushed after the state-applying jobs, so they sit behind them in the job queue.
 */
using System.Collections.Generic;
using QuavaRix;
using Blueprint = QuavaRix.Blueprint;
using UnityEngine;

public static partial class NetworkHelper
{
	public static void SendShopItemBuy(int buildingNo, int slotNo, string itemType, int itemRef, string currencyType, int currencyCount, Core.Action nextFun, Core.Action overflowHandler)
	{
		// The resident ID is read once, before the request goes out, and the callback captures
		// this value. The purchase log therefore uses the resident current at send time.
		long residentID = ManagerBase<DataManager>.Instance.GetResident().ID;
		ManagerBase<NetworkManager>.Instance.SendToTS(new ShopItemBuyReq
		{
			ShopNo = buildingNo,
			SlotNo = slotNo,
			ItemRef = itemRef
		}).Ack<ShopItemBuyAck>((a, context) =>
		{
			if (a.Result == ShopResult.Ok)
			{
				// PushIf takes the change list itself as its condition. C# evaluates the
				// Jobs.ApplyShopChange argument before PushIf is entered, so the job object is
				// built even when it is not pushed.
				JobHelper.PushIf(a.ShopChangeList, Jobs.ApplyShopChange(a.ShopChangeList));
				// Money, furniture and cloth-bag changes are merged so that a single acquire job
				// handles them at the player character's current position. The same instance is
				// captured again by the log job below.
				AssetArgs assetArgs = AssetArgs.New().Set(a.MoneyChangeList).Set(a.FurnitureChangeList).Set(a.ClothBagChangeList);
				JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.AcquireAssetsInField(ManagerBase<AvatarManager>.Instance.GetPlayerCharacter().transform.position, 0f, assetArgs));
				NonAssetArgs nonAssetArgs = NonAssetArgs.New().Set(a.MainQuestChangeList);
				// Unlike the asset job, the non-asset job is pushed even when the quest change
				// list adds nothing.
				JobHelper.Push(Jobs.ApplyNonAssets(nonAssetArgs));
				JobHelper.PushIf(a.MoneyAchieveEventChangeList, Jobs.ApplyMoneyAchieveEventChanges(a.MoneyAchieveEventChangeList));
				JobHelper.Push(delegate
				{
					// Logging is pushed after the apply jobs. assetArgs and nonAssetArgs are the
					// instances built above, so the log reflects exactly what was queued for
					// application.
					ManagerBase<EventLogManager>.Instance.OnShopItemBuy(residentID, EventLogArgs.New(assetArgs, nonAssetArgs));
				});
				// nextFun is reached only on Ok. On OverflowBagItem the overflowHandler is queued
				// instead, and on any other code neither callback is pushed.
				JobHelper.Push(nextFun);
			}
			else if (a.Result == ShopResult.OverflowBagItem)
			{
				// The alert is raised directly inside the ack callback rather than queued, so it
				// appears before overflowHandler is pushed.
				ManagerBase<WidgetManager>.Instance.Alert(AlertMessageType.Prohibition, "Alert_OverflowClothBag");
				JobHelper.Push(overflowHandler);
			}
			else
			{
				// The warning gets the enum name of the result, for example "OverflowBagItem"
				// style text, together with the whole ack object.
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
		});
	}

	public static void SendShopItemRewardCollect(int buildingNo, int slotNo, Vector3 position, Core.Action nextFun)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new ShopItemRewardCollectReq
		{
			ShopNo = buildingNo,
			SlotNo = slotNo
		}).Ack<ShopItemRewardCollectAck>(delegate(ShopItemRewardCollectAck _, NetJobContext context)
		{
			if (_.Result == ShopResult.Ok)
			{
				// Only money changes come back from a reward collect. The acquire effect plays at
				// the caller-supplied position rather than at the player.
				AssetArgs assetArgs = AssetArgs.New().Set(_.MoneyChangeList);
				JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.AcquireAssetsInField(position, 0f, assetArgs));
				JobHelper.PushIf(_.ShopChangeList, Jobs.ApplyShopChange(_.ShopChangeList));
				JobHelper.Push(delegate
				{
					ManagerBase<EventLogManager>.Instance.OnShopItemRewardCollect(buildingNo, _.MoneyChangeList);
				});
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(_.Result.ToString(), _));
			}
			// Pushed outside the if/else, so nextFun is queued after either the success jobs or
			// the warning job.
			JobHelper.Push(nextFun);
		});
	}

	/// <summary>
	/// Both callbacks default to null and are wrapped in PushIf. themeShopRef is not sent in the
	/// request; it is used only for the purchase log.
	/// </summary>
	public static void SendThemeShopEventBuy(int themeShopPickRef, int themeShopEventRef, int themeShopRef, GOAction nextFun = null, GOAction failFun = null)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new ThemeShopEventBuyReq
		{
			ThemeShopPickRef = themeShopPickRef,
			ThemeShopEventRef = themeShopEventRef
		}).Ack<ThemeShopEventBuyAck>(delegate(ThemeShopEventBuyAck _, NetJobContext context)
		{
			if (_.Result == ThemeShopResult.Ok)
			{
				AssetArgs assetArgs = AssetArgs.New().Set(_.ArtifactChangeList).Set(_.SpecialtyChangeList).Set(_.TicketChangeList);
				JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.ApplyAssets(assetArgs));
				JobHelper.PushIf(_.GoalItemEventChangeList, Jobs.ApplyGoalItemEventChange(_.GoalItemEventChangeList));
				JobHelper.PushIf(_.GoalAchieveEventChangeList, Jobs.ApplyGoalAchieveEventChange(_.GoalAchieveEventChangeList));
				// nextFun is queued after the asset and goal-event jobs but before the widget
				// refresh and the log.
				JobHelper.PushIf(nextFun, delegate
				{
					nextFun.Do();
				});
				JobHelper.Push(delegate
				{
					// The widget is looked up inside the job, not when the ack arrives, and is
					// skipped when it is not found. A store that was closed meanwhile is therefore
					// not touched.
					PropStoreWidget widget = ManagerBase<WidgetManager>.Instance.GetWidget<PropStoreWidget>("Prop Store Widget");
					if (widget != null)
					{
						widget.OnPickThemeShop(_, _.PickedSetItemRefList);
					}
				});
				JobHelper.Push(delegate
				{
					ManagerBase<EventLogManager>.Instance.OnThemeShopBuy(themeShopPickRef, themeShopRef, assetArgs);
				});
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(_.Result.ToString(), _));
				// On any non-Ok result the warning is queued first and failFun after it. nextFun
				// is never pushed on this path.
				JobHelper.PushIf(failFun, delegate
				{
					failFun.Do();
				});
			}
		});
	}

	/// <summary>
	/// Mirrors SendThemeShopEventBuy but sends ThemeShopRef instead of an event ref and refreshes
	/// the store through its tutorial handler. Purchases from both paths are logged through the
	/// same OnThemeShopBuy call.
	/// </summary>
	public static void SendThemeShopTutorialBuy(int themeShopPickRef, int themeShopRef, GOAction nextFun, GOAction failFun)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new ThemeShopTutorialBuyReq
		{
			ThemeShopPickRef = themeShopPickRef,
			ThemeShopRef = themeShopRef
		}).Ack<ThemeShopTutorialBuyAck>(delegate(ThemeShopTutorialBuyAck _, NetJobContext context)
		{
			if (_.Result == ThemeShopResult.Ok)
			{
				AssetArgs assetArgs = AssetArgs.New().Set(_.ArtifactChangeList).Set(_.SpecialtyChangeList).Set(_.TicketChangeList);
				JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.ApplyAssets(assetArgs));
				JobHelper.PushIf(_.GoalItemEventChangeList, Jobs.ApplyGoalItemEventChange(_.GoalItemEventChangeList));
				JobHelper.PushIf(_.GoalAchieveEventChangeList, Jobs.ApplyGoalAchieveEventChange(_.GoalAchieveEventChangeList));
				JobHelper.PushIf(nextFun, delegate
				{
					nextFun.Do();
				});
				JobHelper.Push(delegate
				{
					PropStoreWidget widget = ManagerBase<WidgetManager>.Instance.GetWidget<PropStoreWidget>("Prop Store Widget");
					if (widget != null)
					{
						widget.OnPickThemeShopTutorial(_, _.PickedSetItemRefList);
					}
				});
				JobHelper.Push(delegate
				{
					ManagerBase<EventLogManager>.Instance.OnThemeShopBuy(themeShopPickRef, themeShopRef, assetArgs);
				});
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(_.Result.ToString(), _));
				JobHelper.PushIf(failFun, delegate
				{
					failFun.Do();
				});
			}
		});
	}

	public static void SendThemeShopExchange(int themeShopExchangeRef, Vector3 pos, GOAction nextFun, GOAction failFun)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new ThemeShopExchangeReq
		{
			ThemeShopExchangeRef = themeShopExchangeRef
		}).Ack<ThemeShopExchangeAck>(delegate(ThemeShopExchangeAck a, NetJobContext context)
		{
			if (a.Result == ThemeShopResult.Ok)
			{
				// An exchange yields only artifact and specialty changes. They are acquired at the
				// caller's position, without the extra float argument used by the field variant.
				AssetArgs assetArgs = AssetArgs.New().Set(a.ArtifactChangeList).Set(a.SpecialtyChangeList);
				JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.AcquireAssets(pos, assetArgs));
				// nextFun runs only on Ok and failFun only on failure, so a caller passing both
				// gets exactly one of them.
				JobHelper.PushIf(nextFun, delegate
				{
					nextFun.Do();
				});
				JobHelper.Push(delegate
				{
					ManagerBase<EventLogManager>.Instance.OnThemeShopExchange(themeShopExchangeRef, assetArgs);
				});
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
				JobHelper.PushIf(failFun, delegate
				{
					failFun.Do();
				});
			}
		});
	}

	public static void SendFurnitureCollectionReward(int collectionRefID, GOAction equipHandler)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new FurnitureCollectionRewardCollectReq
		{
			CollectionRef = collectionRefID
		}).Ack<FurnitureCollectionRewardCollectAck>(delegate(FurnitureCollectionRewardCollectAck a, NetJobContext context)
		{
			if (a.Result == FurnitureCollectionResult.Ok)
			{
				// Collection rewards carry only money changes, and the acquire effect is given
				// Vector2.zero as its position.
				AssetArgs assetArgs = AssetArgs.New().Set(a.MoneyChangeList);
				JobHelper.RunIf(!assetArgs.IsEmpty(), Jobs.AcquireAssets(Vector2.zero, assetArgs));
				JobHelper.PushIf(a.FurnitureCollectionChangeList, Jobs.ApplyFurnitureCollectionChange(a.FurnitureCollectionChangeList));
				JobHelper.Push(delegate
				{
					ManagerBase<EventLogManager>.Instance.OnFurnitureCollectionReward(collectionRefID, assetArgs);
				});
				// equipHandler is queued only on Ok, after the collection change and the log. A
				// failed reward leaves it unqueued.
				JobHelper.Push(equipHandler);
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
		});
	}

	public static void SendEquipmentItemBuy(List<int> equipmentRefList, Transform target, GOAction nextFun, GOAction failFun)
	{
	}

	/// <summary>
	/// Fire-and-forget move: there is no caller callback. A successful reply only applies the
	/// returned shop change list.
	/// </summary>
	public static void SendShopMove(int shopNo, GrPos pos, Blueprint.Direction dir)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new ShopMoveReq
		{
			ShopNo = shopNo,
			Pos = pos,
			Direction = dir
		}).Ack<ShopMoveAck>(delegate(ShopMoveAck a, NetJobContext context)
		{
			if (a.Result == ShopResult.Ok)
			{
				JobHelper.PushIf(a.ShopChangeList, Jobs.ApplyShopChange(a.ShopChangeList));
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
		});
	}

	/// <summary>
	/// Upgrades a shop. ackHandler, if given, receives the result code for both success and
	/// failure; nextFun, if given, runs after it in every case.
	/// </summary>
	public static void SendShopUpgrade(int buildingNo, Core.Action nextFun = null, Core.Action<ShopResult> ackHandler = null)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new ShopUpgradeReq
		{
			ShopNo = buildingNo
		}).Ack<ShopUpgradeAck>(delegate(ShopUpgradeAck _, NetJobContext context)
		{
			if (_.Result == ShopResult.Ok)
			{
				// Upgrade costs and results may touch both money and barn contents. They are
				// merged so one ApplyAssets job handles both, and the same instance goes to
				// OnShopConstruct.
				AssetArgs assetArgs = AssetArgs.New().Set(_.MoneyChangeList).Set(_.BarnChangeList);
				JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.ApplyAssets(assetArgs));
				JobHelper.PushIf(_.ShopChangeList, Jobs.ApplyShopChange(_.ShopChangeList));
				JobHelper.Push(delegate
				{
					ManagerBase<EventLogManager>.Instance.OnShopConstruct(_.ShopChangeList, assetArgs);
				});
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(_.Result.ToString(), _));
			}
			// On failure the order of pushes is: warning, then ackHandler with the failing code,
			// then nextFun. A caller can therefore inspect the code before its continuation runs.
			if (ackHandler != null)
			{
				JobHelper.Push(delegate
				{
					ackHandler(_.Result);
				});
			}
			JobHelper.PushIf(nextFun, nextFun);
		});
	}

	/// <summary>
	/// No callback is taken. On Ok, money is applied through ApplyAvatarMoneyChange rather than an
	/// AssetArgs/ApplyAssets job.
	/// </summary>
	public static void SendSlotBuildingUpgrade(int slotBuildingNo)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new SlotBuildingUpgradeReq
		{
			SlotBuildingNo = slotBuildingNo
		}).Ack<SlotBuildingUpgradeAck>(delegate(SlotBuildingUpgradeAck _, NetJobContext context)
		{
			if (_.Result == SlotBuildingResult.Ok)
			{
				JobHelper.PushIf(_.SlotBuildingChangeList, Jobs.ApplySlotBuildingChange(_.SlotBuildingChangeList));
				JobHelper.PushIf(_.MoneyChangeList, Jobs.ApplyAvatarMoneyChange(_.MoneyChangeList));
				JobHelper.Push(delegate
				{
					// A fresh AssetArgs is built inside the log job from the same money list,
					// since none was created earlier in this handler.
					ManagerBase<EventLogManager>.Instance.OnSlotBuildingConstruct(_.SlotBuildingChangeList, AssetArgs.New().Set(_.MoneyChangeList));
				});
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(_.Result.ToString(), _));
			}
		});
	}

	public static void SendSlotBuildingComplete(int slotBuildingNo, Core.Action ackHandler)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new SlotBuildingCompleteReq
		{
			SlotBuildingNo = slotBuildingNo
		}).Ack<SlotBuildingCompleteAck>(delegate(SlotBuildingCompleteAck a, NetJobContext context)
		{
			if (a.Result == SlotBuildingResult.Ok)
			{
				JobHelper.PushIf(a.SlotBuildingChangeList, Jobs.ApplySlotBuildingChange(a.SlotBuildingChangeList));
				JobHelper.PushIf(a.RaftChangeList, Jobs.ApplyRaftChange(a.RaftChangeList));
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
			// ackHandler is pushed after either branch, so it is queued on success and failure
			// alike.
			JobHelper.Push(ackHandler);
		});
	}

	/// <summary>
	/// slotBuildingRefID is not sent in the request; it only tags the money-change log.
	/// costCrystalSum is sent as the crystal amount for the instant completion.
	/// </summary>
	public static void SendSlotBuildingCompleteNow(int slotBuildingNo, int slotBuildingRefID, int costCrystalSum, Core.Action ackHandler, Core.Action underflowCrystalHandler)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new SlotBuildingCompleteNowReq
		{
			SlotBuildingNo = slotBuildingNo,
			CostCrystalSum = costCrystalSum
		}).Ack<SlotBuildingCompleteNowAck>(delegate(SlotBuildingCompleteNowAck _, NetJobContext context)
		{
			if (_.Result == SlotBuildingResult.Ok)
			{
				JobHelper.PushIf(_.SlotBuildingChangeList, Jobs.ApplySlotBuildingChange(_.SlotBuildingChangeList));
				JobHelper.PushIf(_.RaftChangeList, Jobs.ApplyRaftChange(_.RaftChangeList));
				JobHelper.PushIf(_.MoneyChangeList, Jobs.ApplyAvatarMoneyChange(_.MoneyChangeList));
				JobHelper.PushIf(_.MoneyAchieveEventChangeList, Jobs.ApplyMoneyAchieveEventChanges(_.MoneyAchieveEventChangeList));
				JobHelper.Push(delegate
				{
					// The money change is logged under the SlotBuildingCompleteNow source, with
					// the slot building ref attached as extra data.
					ManagerBase<EventLogManager>.Instance.OnMoneyChanged(EventSources.SlotBuildingCompleteNow, EventLog.WithData(EventKeys.SlotBuildingRef, slotBuildingRefID), _.MoneyChangeList);
				});
			}
			else if (_.Result == SlotBuildingResult.UnderflowCrystal)
			{
				// Crystal underflow bypasses the generic warning and queues the caller's handler.
				// ackHandler is still pushed afterwards, so on underflow both run in that order.
				JobHelper.Push(underflowCrystalHandler);
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(_.Result.ToString(), _));
			}
			JobHelper.Push(ackHandler);
		});
	}

	/// <summary>
	/// Same pattern as the shop move: no callback, and only the warehouse change list is applied on
	/// success.
	/// </summary>
	public static void SendWareHouseMove(int wareHouseNo, GrPos pos, Blueprint.Direction dir)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new WareHouseMoveReq
		{
			WareHouseNo = wareHouseNo,
			Pos = pos,
			Direction = dir
		}).Ack<WareHouseMoveAck>(delegate(WareHouseMoveAck a, NetJobContext context)
		{
			if (a.Result == WareHouseResult.Ok)
			{
				JobHelper.PushIf(a.WareHouseChangeList, Jobs.ApplyWareHouseChange(a.WareHouseChangeList));
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
		});
	}

	public static void SendHouseMove(GrPos pos, Blueprint.Direction dir)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new HouseMoveReq
		{
			Pos = pos,
			Direction = dir
		}).Ack<HouseMoveAck>(delegate(HouseMoveAck a, NetJobContext context)
		{
			if (a.Result == HouseResult.Ok)
			{
				JobHelper.PushIf(a.HouseChangeList, Jobs.ApplyHouseChange(a.HouseChangeList));
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
		});
	}

	public static void SendHouseUpgrade(int houseRefID, Core.Action ackHandler)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new HouseUpgradeReq
		{
			HouseRef = houseRefID
		}).Ack<HouseUpgradeAck>(delegate(HouseUpgradeAck a, NetJobContext context)
		{
			if (a.Result == HouseResult.Ok)
			{
				// A house upgrade can change barn and furniture holdings. Both are applied in one
				// job and passed to OnHouseConstruct with the house ref.
				AssetArgs assetArgs = AssetArgs.New().Set(a.BarnChangeList).Set(a.FurnitureChangeList);
				JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.ApplyAssets(assetArgs));
				JobHelper.PushIf(a.HouseChangeList, Jobs.ApplyHouseChange(a.HouseChangeList));
				JobHelper.Push(delegate
				{
					ManagerBase<EventLogManager>.Instance.OnHouseConstruct(houseRefID, assetArgs);
				});
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
			// ackHandler is queued for both outcomes, after the house change or after the warning.
			JobHelper.Push(ackHandler);
		});
	}

	public static void SendBeautyShopMove(GrPos pos, Blueprint.Direction dir)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new BeautyShopMoveReq
		{
			Pos = pos,
			Direction = dir
		}).Ack<BeautyShopMoveAck>(delegate(BeautyShopMoveAck a, NetJobContext context)
		{
			if (a.Result == BeautyShopResult.Ok)
			{
				JobHelper.PushIf(a.BeautyShopChangeList, Jobs.ApplyBeautyShopChange(a.BeautyShopChangeList));
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
		});
	}

	/// <summary>
	/// Unlike SendShopUpgrade, ackHandler is pushed only inside the Ok branch. It therefore only
	/// ever receives BeautyShopResult.Ok, while nextFun is queued in every case.
	/// </summary>
	public static void SendBeautyShopUpgrade(Core.Action nextFun, Core.Action<BeautyShopResult> ackHandler = null)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new BeautyShopUpgradeReq()).Ack<BeautyShopUpgradeAck>(delegate(BeautyShopUpgradeAck _, NetJobContext context)
		{
			if (_.Result == BeautyShopResult.Ok)
			{
				JobHelper.PushIf(_.BeautyShopChangeList, Jobs.ApplyBeautyShopChange(_.BeautyShopChangeList));
				JobHelper.PushIf(ackHandler, delegate
				{
					ackHandler(_.Result);
				});
				JobHelper.Push(delegate
				{
					// No AssetArgs is built for a beauty shop upgrade, so the construct log
					// receives null for its asset argument.
					ManagerBase<EventLogManager>.Instance.OnBeautyShopConstruct(_.BeautyShopChangeList, null);
				});
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(_.Result.ToString(), _));
			}
			JobHelper.Push(nextFun);
		});
	}

	public static void SendBeautyShopComplete(Core.Action ackHandler)
	{
		// The request has no fields, and ackHandler is pushed after either branch.
		ManagerBase<NetworkManager>.Instance.SendToTS(new BeautyShopCompleteReq()).Ack<BeautyShopCompleteAck>(delegate(BeautyShopCompleteAck a, NetJobContext context)
		{
			if (a.Result == BeautyShopResult.Ok)
			{
				JobHelper.PushIf(a.BeautyShopChangeList, Jobs.ApplyBeautyShopChange(a.BeautyShopChangeList));
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
			JobHelper.Push(ackHandler);
		});
	}

	public static void SendCraftShopAdd(int craftShopRefId, GrPos pos, Blueprint.Direction dir, GOAction ackHandler)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new CraftShopAddReq
		{
			CraftShopRef = craftShopRefId,
			Pos = pos,
			Direction = dir
		}).Ack<CraftShopAddAck>(delegate(CraftShopAddAck a, NetJobContext context)
		{
			if (a.Result == CraftShopResult.Ok)
			{
				// The build cost arrives as money changes. It is applied before the craft shop
				// change, and the same instance goes to the construct log.
				AssetArgs assetArgs = AssetArgs.New().Set(a.MoneyChangeList);
				JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.ApplyAssets(assetArgs));
				JobHelper.PushIf(a.CraftShopChangeList, Jobs.ApplyCraftShopChange(a.CraftShopChangeList));
				JobHelper.Push(delegate
				{
					ManagerBase<EventLogManager>.Instance.OnCraftShopConstruct(craftShopRefId, assetArgs);
				});
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
			// ackHandler is queued for both outcomes.
			JobHelper.Push(ackHandler);
		});
	}

	public static void SendCraftShopMove(GrPos pos, Blueprint.Direction dir)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new CraftShopMoveReq
		{
			Pos = pos,
			Direction = dir
		}).Ack<CraftShopMoveAck>(delegate(CraftShopMoveAck a, NetJobContext context)
		{
			if (a.Result == CraftShopResult.Ok)
			{
				JobHelper.PushIf(a.CraftShopChangeList, Jobs.ApplyCraftShopChange(a.CraftShopChangeList));
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
		});
	}

	/// <summary>
	/// Mirrors SendBeautyShopComplete for the craft shop: the change list is applied on Ok, and
	/// ackHandler is queued after either branch.
	/// </summary>
	public static void SendCraftShopComplete(Core.Action ackHandler)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new CraftShopCompleteReq()).Ack<CraftShopCompleteAck>(delegate(CraftShopCompleteAck a, NetJobContext context)
		{
			if (a.Result == CraftShopResult.Ok)
			{
				JobHelper.PushIf(a.CraftShopChangeList, Jobs.ApplyCraftShopChange(a.CraftShopChangeList));
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
			JobHelper.Push(ackHandler);
		});
	}

	/// <summary>
	/// Same shape as SendSlotBuildingCompleteNow: on Ok, money, craft shop and money-achievement
	/// changes are applied and logged. UnderflowCrystal queues underflowCrystalHandler instead of a
	/// warning, and ackHandler is queued afterwards in every case.
	/// </summary>
	public static void SendCraftShopCompleteNow(int costCrystal, Core.Action ackHandler, Core.Action underflowCrystalHandler)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new CraftShopCompleteNowReq
		{
			CostCrystalSum = costCrystal
		}).Ack<CraftShopCompleteNowAck>(delegate(CraftShopCompleteNowAck a, NetJobContext context)
		{
			if (a.Result == CraftShopResult.Ok)
			{
				AssetArgs assetArgs = AssetArgs.New().Set(a.MoneyChangeList);
				JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.ApplyAssets(assetArgs));
				JobHelper.PushIf(a.CraftShopChangeList, Jobs.ApplyCraftShopChange(a.CraftShopChangeList));
				JobHelper.PushIf(a.MoneyAchieveEventChangeList, Jobs.ApplyMoneyAchieveEventChanges(a.MoneyAchieveEventChangeList));
				JobHelper.Push(delegate
				{
					ManagerBase<EventLogManager>.Instance.OnCraftShopCompleteNow(assetArgs);
				});
			}
			else if (a.Result == CraftShopResult.UnderflowCrystal)
			{
				JobHelper.Push(underflowCrystalHandler);
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
			JobHelper.Push(ackHandler);
		});
	}

	public static void SendCraftShopItemBuy(int craftDesignRefID, GOAction ackHandler)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new CraftShopItemBuyReq
		{
			CraftDesignRef = craftDesignRefID
		}).Ack<CraftShopItemBuyAck>(delegate(CraftShopItemBuyAck a, NetJobContext context)
		{
			if (a.Result == CraftShopResult.Ok)
			{
				// This AssetArgs is used only for the log job. Applying the purchase is left to
				// ChangeStateCraftShop, which receives the whole ack.
				AssetArgs assetArgs = AssetArgs.New().Set(a.MoneyChangeList).Set(a.FurnitureChangeList).Set(a.ArtifactChangeList)
					.Set(a.TicketChangeList)
					.Set(a.ClothBagChangeList)
					.Set(a.ClothCabinetChangeList);
				JobHelper.Push(Jobs.ChangeStateCraftShop(craftDesignRefID, a));
				JobHelper.Push(delegate
				{
					ManagerBase<EventLogManager>.Instance.OnCraftShopItemBuy(craftDesignRefID, assetArgs);
				});
			}
			else if (a.Result == CraftShopResult.OverflowClothBag)
			{
				// Unlike the shop purchase path, the overflow alert here is queued as a job, so it
				// shows in queue order.
				JobHelper.Push(delegate
				{
					ManagerBase<WidgetManager>.Instance.Alert(AlertMessageType.Prohibition, "Alert_OverflowClothBag");
				});
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
			// ackHandler is wrapped in PushIf and queued after whichever branch ran.
			JobHelper.PushIf(ackHandler, delegate
			{
				ackHandler.Do();
			});
		});
	}

	public static void SendFishGuideBookRewardCollect(int fishGuideBookID, short grade, Vector2 rewardPos)
	{
		long residentID = ManagerBase<DataManager>.Instance.GetResident().ID;
		ManagerBase<NetworkManager>.Instance.SendToTS(new FishBookItemRewardCollectReq
		{
			ItemRef = fishGuideBookID,
			Grade = grade
		}).Ack<FishBookItemRewardCollectAck>(delegate(FishBookItemRewardCollectAck _, NetJobContext context)
		{
			if (_.Result == FishBookResult.Ok)
			{
				AssetArgs assetArgs = AssetArgs.New().Set(_.MoneyChangeList);
				// Pushed without an emptiness check, unlike most handlers here, so an acquire job
				// is queued even when the money list adds nothing. The effect plays at rewardPos.
				JobHelper.Push(Jobs.AcquireAssets(rewardPos, assetArgs));
				JobHelper.PushIf(_.FishBookChangeList, Jobs.ApplyFishGuideBookChange(_.FishBookChangeList));
				JobHelper.Push(delegate
				{
					ManagerBase<EventLogManager>.Instance.OnFishBookItemRewardCollect(residentID, _.FishBookChangeList, assetArgs);
				});
			}
			else
			{
				// On failure, the guidebook widget is closed, if active, before the warning job is
				// queued. The active check runs inside the job, when it executes.
				JobHelper.Push(delegate
				{
					if (ManagerBase<WidgetManager>.Instance.IsWidgetActive("Fish Guidebook Widget"))
					{
						ManagerBase<WidgetManager>.Instance.GetWidget<FishGuidebookWidget>("Fish Guidebook Widget").OnClickClose();
					}
				});
				JobHelper.Push(Jobs.WarningMessage(_.Result.ToString(), _));
			}
		});
	}

	public static void SendSiloCapacityIncrease(int wareHouseRef, GOAction ackHandler, GOAction successHandler)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new SiloCapacityIncreaseReq
		{
			WareHouseRef = wareHouseRef
		}).Ack<SiloCapacityIncreaseAck>(delegate(SiloCapacityIncreaseAck a, NetJobContext context)
		{
			if (a.Result == WareHouseResult.Ok)
			{
				// Silo and barn changes are merged into one apply job, followed by the warehouse
				// change and the log.
				AssetArgs assetArgs = AssetArgs.New().Set(a.SiloChangeList).Set(a.BarnChangeList);
				JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.ApplyAssets(assetArgs));
				JobHelper.PushIf(a.WareHouseChangeList, Jobs.ApplyWareHouseChange(a.WareHouseChangeList));
				// successHandler runs only on Ok, before the log. ackHandler is queued last for
				// both outcomes, so on success the order is success handler, log, then ack
				// handler.
				JobHelper.PushIf(successHandler, delegate
				{
					successHandler.Do();
				});
				JobHelper.Push(delegate
				{
					ManagerBase<EventLogManager>.Instance.OnSiloCapacityIncrease(wareHouseRef, assetArgs);
				});
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
			JobHelper.PushIf(ackHandler, delegate
			{
				ackHandler.Do();
			});
		});
	}
}
