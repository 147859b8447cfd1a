/*
 * Sends client requests to the server through NetworkManager.SendToTS and attaches a typed
 * acknowledgement callback to each. The requests cover storage growth, instant purchases, tutorial
 * saves, bingo, shellfish, animals, fishing, gacha, mail and advert rewards. Every callback
 * branches on the ack's Result. On success it merges the returned change lists into AssetArgs or
 * NonAssetArgs, then queues the apply jobs, UI work and an EventLogManager entry through
 * JobHelper. Most other results queue a warning built from the result name, and caller handlers
 * are queued as jobs behind the updates queued before them.
 */
using System;
using System.Collections.Generic;
using Core;
using QuavaRix;
using Blueprint = QuavaRix.Blueprint;
using QuavaRix.Blueprint;
using UnityEngine;

public static partial class NetworkHelper
{
	/// <summary>
	/// Asks the server to enlarge the warehouse given by wareHouseRef. Success queues barn and
	/// warehouse changes, then successHandler, then a log entry, and any other result queues a
	/// warning. ackHandler is queued last in both branches, so it follows whichever branch ran.
	/// </summary>
	public static void SendBarnCapacityIncrease(int wareHouseRef, GOAction ackHandler, GOAction successHandler)
	{
		NetJobContext netJobContext = ManagerBase<NetworkManager>.Instance.SendToTS(new BarnCapacityIncreaseReq
		{
			WareHouseRef = wareHouseRef
		});
		netJobContext.Ack(delegate(BarnCapacityIncreaseAck a, NetJobContext context)
		{
			// Declared outside the branch so the logging closure captures this variable and sees
			// the AssetArgs built on success; it stays null on failure, where no log job is
			// queued.
			AssetArgs assetArgs = null;
			if (a.Result == BarnResult.Success)
			{
				assetArgs = AssetArgs.New().Set(a.BarnChangeList);
				// C# evaluates arguments first, so the ApplyAssets job is built even for an empty
				// change set; the condition only decides whether PushIf queues it.
				JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.ApplyAssets(assetArgs));
				// This PushIf overload is gated on the change list itself rather than a bool, the
				// same form used below for the optional handlers.
				JobHelper.PushIf(a.WareHouseChangeList, Jobs.ApplyWareHouseChange(a.WareHouseChangeList));
				JobHelper.PushIf(successHandler, delegate
				{
					successHandler.Do();
				});
				JobHelper.Push(delegate
				{
					ManagerBase<EventLogManager>.Instance.OnBarnCapacityIncrease(wareHouseRef, assetArgs);
				});
			}
			else
			{
				// The result's enum name becomes the warning text, and the whole ack is passed
				// along with it.
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
			JobHelper.PushIf(ackHandler, delegate
			{
				ackHandler.Do();
			});
		});
	}

	public static void SendEquipmentItemSell(int itemRefId, GOAction nextFun)
	{
	}

	/// <summary>
	/// Buys the missing silo materials for a crystal price the caller supplies. Success applies
	/// money and silo changes together and queues money-achieve event changes and a log entry.
	/// UnderflowCrystal goes to underflowCrystalHandler instead of the generic warning, and
	/// ackHandler is queued after whichever of the three branches ran.
	/// </summary>
	public static void SendSiloMaterialItemBuy(List<MaterialItem> lackItems, int amountOfCrystal, GOAction ackHandler, GOAction underflowCrystalHandler)
	{
		NetJobContext netJobContext = ManagerBase<NetworkManager>.Instance.SendToTS(new SiloItemBuyNowReq
		{
			ItemList = lackItems,
			CostCrystal = amountOfCrystal
		});
		netJobContext.Ack(delegate(SiloItemBuyNowAck a, NetJobContext context)
		{
			AssetArgs assetArgs = null;
			if (a.Result == SiloResult.Success)
			{
				// Money and silo changes share one AssetArgs, so a single ApplyAssets job updates
				// both and the same object is logged.
				assetArgs = AssetArgs.New().Set(a.MoneyChangeList).Set(a.SiloChangeList);
				JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.ApplyAssets(assetArgs));
				JobHelper.PushIf(a.MoneyAchieveEventChangeList, Jobs.ApplyMoneyAchieveEventChanges(a.MoneyAchieveEventChangeList));
				JobHelper.Push(delegate
				{
					ManagerBase<EventLogManager>.Instance.OnSiloItemBuyNow(assetArgs);
				});
			}
			else if (a.Result == SiloResult.UnderflowCrystal)
			{
				JobHelper.PushIf(underflowCrystalHandler, delegate
				{
					underflowCrystalHandler.Do();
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

	/// <summary>
	/// Barn counterpart of SendSiloMaterialItemBuy with the same three-way branching. Only the
	/// request, ack and result types and the storage change list differ.
	/// </summary>
	public static void SendBarnMaterialItemBuy(List<MaterialItem> lackItems, int amountOfCrystal, GOAction ackHandler, GOAction underflowCrystalHandler)
	{
		NetJobContext netJobContext = ManagerBase<NetworkManager>.Instance.SendToTS(new BarnItemBuyNowReq
		{
			ItemList = lackItems,
			CostCrystal = amountOfCrystal
		});
		netJobContext.Ack(delegate(BarnItemBuyNowAck a, NetJobContext context)
		{
			AssetArgs assetArgs = null;
			if (a.Result == BarnResult.Success)
			{
				assetArgs = AssetArgs.New().Set(a.MoneyChangeList).Set(a.BarnChangeList);
				JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.ApplyAssets(assetArgs));
				JobHelper.PushIf(a.MoneyAchieveEventChangeList, Jobs.ApplyMoneyAchieveEventChanges(a.MoneyAchieveEventChangeList));
				JobHelper.Push(delegate
				{
					ManagerBase<EventLogManager>.Instance.OnBarnItemBuyNow(assetArgs);
				});
			}
			else if (a.Result == BarnResult.UnderflowCrystal)
			{
				JobHelper.PushIf(underflowCrystalHandler, delegate
				{
					underflowCrystalHandler.Do();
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

	/// <summary>
	/// Buys coins with crystals. Unlike the storage purchases, money changes go straight to
	/// ApplyAvatarMoneyChange without AssetArgs. The raw MoneyChangeList is logged under
	/// EventSources.CoinBuyNow.
	/// </summary>
	public static void SendCoinBuy(int coin, int amountOfCrystal, GOAction ackHandler, GOAction underflowCrystalHandler)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new CoinBuyNowReq
		{
			Coin = coin,
			CostCrystal = amountOfCrystal
		}).Ack(delegate(CoinBuyNowAck _, NetJobContext context)
		{
			// A lone _ in a lambda parameter list is an ordinary identifier, not a discard, so it
			// refers to the ack here.
			if (_.Result == MoneyResult.Success)
			{
				JobHelper.PushIf(_.MoneyChangeList, Jobs.ApplyAvatarMoneyChange(_.MoneyChangeList));
				JobHelper.PushIf(_.MoneyAchieveEventChangeList, Jobs.ApplyMoneyAchieveEventChanges(_.MoneyAchieveEventChangeList));
				JobHelper.Push(delegate
				{
					ManagerBase<EventLogManager>.Instance.OnMoneyChanged(EventSources.CoinBuyNow, _.MoneyChangeList);
				});
			}
			else if (_.Result == MoneyResult.UnderflowCrystal)
			{
				JobHelper.PushIf(underflowCrystalHandler, delegate
				{
					underflowCrystalHandler.Do();
				});
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(_.Result.ToString(), _));
			}
			JobHelper.PushIf(ackHandler, delegate
			{
				ackHandler.Do();
			});
		});
	}

	/// <summary>
	/// Saves a tutorial's state on the server. A tutorialRef of 0 stands for the avatar's current
	/// tutorial: with ref 0 and a current TutorialRef of 12, the request, cutscene notice, tracing
	/// and log all use 12, because the lambdas capture the reassigned parameter.
	/// </summary>
	public static void SendTutorialSave(int tutorialRef, TutorialState state, Core.Action ackHandler = null)
	{
		// When the avatar has no current tutorial, the null check leaves the ref at 0 and 0 is
		// sent.
		if (tutorialRef == 0 && ManagerBase<DataManager>.Instance.GetMyAvatar().Tutorial != null)
		{
			tutorialRef = ManagerBase<DataManager>.Instance.GetMyAvatar().Tutorial.TutorialRef;
		}
		NetJobContext netJobContext = ManagerBase<NetworkManager>.Instance.SendToTS(new TutorialSaveReq
		{
			TutorialRef = tutorialRef,
			State = state
		});
		netJobContext.Ack(delegate(TutorialSaveAck a, NetJobContext context)
		{
			if (a.Result == TutorialSaveResult.Success)
			{
				// Rewards can span seven asset kinds. Merging them lets one ApplyAssets job apply
				// them all, and the same object is logged.
				AssetArgs assetArgs = AssetArgs.New().Set(a.MoneyChangeList).Set(a.BarnChangeList).Set(a.SiloChangeList)
					.Set(a.FurnitureChangeList)
					.Set(a.ArtifactChangeList)
					.Set(a.TicketChangeList)
					.Set(a.ClothBagChangeList);
				JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.ApplyAssets(assetArgs));
				NonAssetArgs nonAssetArgs = NonAssetArgs.New().Set(a.MailChangeList);
				// Unlike the asset job, the ApplyNonAssets job is queued unconditionally, even
				// when MailChangeList adds nothing.
				JobHelper.Push(Jobs.ApplyNonAssets(nonAssetArgs));
				JobHelper.Push(delegate
				{
					ManagerBase<CutsceneManager>.Instance.OnTutorialChanged(tutorialRef, state);
				});
				// Only a Closed save reports completion to AppsFlyer and records a first-time
				// experience, e.g. "tutorial_completed_12" for ref 12.
				if (state == TutorialState.Closed)
				{
					JobHelper.Push(delegate
					{
						AppsFlyerAdapter.TraceTutorial(tutorialRef);
					});
					JobHelper.Push(delegate
					{
						ManagerBase<EventLogManager>.Instance.FirstTimeExperience("tutorial_completed_" + tutorialRef);
					});
				}
				JobHelper.Push(delegate
				{
					ManagerBase<EventLogManager>.Instance.OnTutorialSave(tutorialRef, state, EventLogArgs.New(assetArgs, nonAssetArgs));
				});
				// ackHandler is queued after the cutscene, tracing and logging jobs on success.
				JobHelper.Push(ackHandler);
			}
			else
			{
				// A failed save shows no warning popup; the result is only written to the error
				// log. For a Closed save, one job stops the cutscene and then invokes ackHandler,
				// so the caller's continuation still runs. For other states ackHandler is not
				// called on failure.
				if (state == TutorialState.Closed)
				{
					JobHelper.Push(delegate
					{
						ManagerBase<CutsceneManager>.Instance.Stop();
						if (ackHandler != null)
						{
							ackHandler.Invoke();
						}
					});
				}
				DCon.LogError(a.Result.ToString());
			}
		});
	}

	/// <summary>
	/// Claims a bingo box reward. Only boxNo is sent; action and goalValue are used only by the log
	/// entry. coinFxID and expFxID ride on the AssetArgs beside the money and level changes.
	/// </summary>
	public static void SendBingoBoxCollect(short boxNo, Blueprint.BingoAction action, int goalValue, long coinFxID, long expFxID)
	{
		NetJobContext netJobContext = ManagerBase<NetworkManager>.Instance.SendToTS(new BingoBoxCollectReq
		{
			BoxNo = boxNo
		});
		netJobContext.Ack(delegate(BingoBoxCollectAck a, NetJobContext context)
		{
			if (a.Result == BingoResult.Success)
			{
				JobHelper.Push(Jobs.ApplyBingoChange(a.BingoChangeList));
				AssetArgs assetArgs = AssetArgs.New().Set(a.LevelChangeList).Set(a.MoneyChangeList).SetExpFxID(expFxID)
					.SetCoinFxID(coinFxID);
				JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.ApplyAssets(assetArgs));
				JobHelper.Push(delegate
				{
					ManagerBase<EventLogManager>.Instance.OnBingoBoxCollect(boxNo, action, goalValue, assetArgs);
				});
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
		});
	}

	/// <summary>
	/// Claims a bingo line reward. One stuffFxID serves as both the barn and the silo effect ID,
	/// while coin and crystal get their own IDs.
	/// </summary>
	public static void SendBingoLineCollect(short lineNo, long coinFxID, long crystalFxID, long stuffFxID)
	{
		NetJobContext netJobContext = ManagerBase<NetworkManager>.Instance.SendToTS(new BingoLineCollectReq
		{
			LineNo = lineNo
		});
		netJobContext.Ack(delegate(BingoLineCollectAck a, NetJobContext context)
		{
			if (a.Result == BingoResult.Success)
			{
				JobHelper.PushIf(a.BingoChangeList, Jobs.ApplyBingoChange(a.BingoChangeList));
				AssetArgs assetArgs = AssetArgs.New().Set(a.MoneyChangeList).Set(a.BarnChangeList).Set(a.SiloChangeList)
					.Set(a.TicketChangeList)
					.SetCoinFxID(coinFxID)
					.SetCrystalFxID(crystalFxID)
					.SetBarnFxID(stuffFxID)
					.SetSiloFxID(stuffFxID);
				JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.ApplyAssets(assetArgs));
				// Goal item and goal achieve event changes are queued after the asset job, each
				// gated on its own list.
				JobHelper.PushIf(a.GoalItemEventChangeList, Jobs.ApplyGoalItemEventChange(a.GoalItemEventChangeList));
				JobHelper.PushIf(a.GoalAchieveEventChangeList, Jobs.ApplyGoalAchieveEventChange(a.GoalAchieveEventChangeList));
				JobHelper.Push(delegate
				{
					ManagerBase<EventLogManager>.Instance.OnBingoLineCollect(lineNo, assetArgs);
				});
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
		});
	}

	/// <summary>
	/// Opens bingo. nextFun is queued after both the success and the failure branch, so a caller
	/// waiting on it proceeds either way.
	/// </summary>
	public static void SendBingoOpen(GOAction nextFun)
	{
		NetJobContext netJobContext = ManagerBase<NetworkManager>.Instance.SendToTS(new BingoOpenReq());
		netJobContext.Ack(delegate(BingoOpenAck a, NetJobContext context)
		{
			if (a.Result == BingoResult.Success)
			{
				JobHelper.PushIf(a.BingoChangeList, Jobs.ApplyBingoChange(a.BingoChangeList));
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
			JobHelper.PushIf(nextFun, delegate
			{
				nextFun.Do();
			});
		});
	}

	/// <summary>
	/// Collects the listed shellfish. OverflowStorage shows the barn-full UI instead of a warning.
	/// ackHandler receives the ack itself in every branch, so the caller can inspect Result.
	/// </summary>
	public static void SendShellfishCollect(List<int> shellfishNoList, Core.Action<ShellfishCollectAck> ackHandler)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new ShellfishCollectReq
		{
			ShellfishNoList = shellfishNoList
		}).Ack(delegate(ShellfishCollectAck _, NetJobContext context)
		{
			if (_.Result == ShellfishResult.Success)
			{
				JobHelper.PushIf(_.BingoChangeList, Jobs.ApplyBingoChange(_.BingoChangeList));
				JobHelper.PushIf(_.AchievementChangeList, Jobs.ApplyAchievementChange(_.AchievementChangeList));
				AssetArgs assetArgs = AssetArgs.New().Set(_.BarnChangeList).Set(_.SiloChangeList);
				JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.ApplyAssets(assetArgs));
				NonAssetArgs nonAssetArgs = NonAssetArgs.New().Set(_.MainQuestChangeList);
				JobHelper.Push(Jobs.ApplyNonAssets(nonAssetArgs));
				JobHelper.Push(delegate
				{
					ManagerBase<EventLogManager>.Instance.OnShellfishCollect(EventLogArgs.New(assetArgs, nonAssetArgs));
				});
			}
			else if (_.Result == ShellfishResult.OverflowStorage)
			{
				// Only the barn's full state is shown here, even though the success branch may
				// also change the silo.
				JobHelper.Push(delegate
				{
					ManagerBase<UIManager>.Instance.StorageFull(StuffType.Barn);
				});
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(_.Result.ToString(), _));
			}
			JobHelper.PushIf(ackHandler, delegate
			{
				ackHandler.Invoke(_);
			});
		});
	}

	/// <summary>
	/// Collects from an animal. Rewards go through AcquireAssetsInField at the given world position
	/// rather than ApplyAssets, with 1f and true passed as its extra arguments.
	/// </summary>
	public static void SendAnimalKick(long animalId, Vector3 position)
	{
		// In an unchecked context the explicit cast keeps only the low 32 bits of the long, e.g.
		// 4294967297 becomes 1.
		NetJobContext netJobContext = ManagerBase<NetworkManager>.Instance.SendToTS(new AnimalCollectReq
		{
			AnimalNo = (int)animalId
		});
		netJobContext.Ack(delegate(AnimalCollectAck a, NetJobContext context)
		{
			if (a.Result == AnimalResult.Success)
			{
				JobHelper.PushIf(a.BingoChangeList, Jobs.ApplyBingoChange(a.BingoChangeList));
				AssetArgs assetArgs = AssetArgs.New().Set(a.MoneyChangeList).Set(a.SiloChangeList).Set(a.BarnChangeList);
				JobHelper.Push(Jobs.AcquireAssetsInField(position, 1f, assetArgs, true));
				NonAssetArgs nonAssetArgs = NonAssetArgs.New().Set(a.MainQuestChangeList);
				JobHelper.Push(Jobs.ApplyNonAssets(nonAssetArgs));
				JobHelper.PushIf(a.AchievementChangeList, Jobs.ApplyAchievementChange(a.AchievementChangeList));
				JobHelper.PushIf(a.AnimalChangeList, Jobs.ApplyAnimalChange(a.AnimalChangeList));
				JobHelper.PushIf(a.GoalItemEventChangeList, Jobs.ApplyGoalItemEventChange(a.GoalItemEventChangeList));
				JobHelper.PushIf(a.GoalAchieveEventChangeList, Jobs.ApplyGoalAchieveEventChange(a.GoalAchieveEventChangeList));
				JobHelper.Push(delegate
				{
					ManagerBase<EventLogManager>.Instance.OnAnimalCollect(EventLogArgs.New(assetArgs, nonAssetArgs));
				});
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
		});
	}

	/// <summary>
	/// Casts for a fish at the given float and habitat. The resident ID is read once, before
	/// sending, and captured for the log. Both guidebook "new" flags on the avatar are cleared
	/// before the request, so they stay cleared even if the server returns an error.
	/// </summary>
	public static void SendFishing(int fishingFloatRefID, FishHabitat habitat, Core.Action ackHandler, Core.Action errorHandler)
	{
		long id = ManagerBase<DataManager>.Instance.GetResident().ID;
		ManagerBase<DataManager>.Instance.GetMyAvatar().FishGuidebookNewFish = false;
		ManagerBase<DataManager>.Instance.GetMyAvatar().FishGuidebookNewRecord = false;
		NetJobContext netJobContext = ManagerBase<NetworkManager>.Instance.SendToTS(new FishingReq
		{
			FishingFloatRef = fishingFloatRefID,
			Habitat = habitat
		});
		netJobContext.Ack(delegate(FishingAck a, NetJobContext context)
		{
			if (a.Result == FishResult.Success)
			{
				// Only barn changes are expected from a catch. Keepnet, guidebook, bingo,
				// achievement and fishing changes each get their own gated job.
				AssetArgs assetArgs = AssetArgs.New().Set(a.BarnChangeList);
				JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.ApplyAssets(assetArgs));
				NonAssetArgs nonAssetArgs = NonAssetArgs.New().Set(a.MainQuestChangeList);
				JobHelper.Push(Jobs.ApplyNonAssets(nonAssetArgs));
				JobHelper.PushIf(a.FishKeepnetChangeList, Jobs.ApplyKeepnetChange(a.FishKeepnetChangeList));
				JobHelper.PushIf(a.FishBookChangeList, Jobs.ApplyFishGuideBookChange(a.FishBookChangeList));
				JobHelper.PushIf(a.BingoChangeList, Jobs.ApplyBingoChange(a.BingoChangeList));
				JobHelper.PushIf(a.AchievementChangeList, Jobs.ApplyAchievementChange(a.AchievementChangeList));
				JobHelper.PushIf(a.AvatarFishingChangeList, Jobs.ApplyFishingChanges(a.AvatarFishingChangeList));
				// ackHandler is queued after every change job but before the log job.
				JobHelper.Push(ackHandler);
				JobHelper.Push(delegate
				{
					ManagerBase<EventLogManager>.Instance.OnFishingPlay(id, EventLogArgs.New(assetArgs, nonAssetArgs));
				});
			}
			else
			{
				// errorHandler is queued ahead of the warning message.
				JobHelper.Push(errorHandler);
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
		});
	}

	/// <summary>
	/// Fillets a fish of the given grade and size. rewardCount is neither sent nor used. The log
	/// records only the resident ID, fishRefID and the applied assets, and OverflowStorage shows
	/// the barn-full UI.
	/// </summary>
	public static void SendFishFillet(int fishRefID, short grade, int size, int rewardCount)
	{
		long id = ManagerBase<DataManager>.Instance.GetResident().ID;
		ManagerBase<NetworkManager>.Instance.SendToTS(new FishFilletReq
		{
			FishRef = fishRefID,
			FishSize = size,
			Grade = grade
		}).Ack(delegate(FishFilletAck a, NetJobContext context)
		{
			if (a.Result == FishResult.Success)
			{
				AssetArgs assetArgs = AssetArgs.New().Set(a.SiloChangeList).Set(a.BarnChangeList);
				JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.ApplyAssets(assetArgs));
				JobHelper.PushIf(a.FishKeepnetChangeList, Jobs.ApplyKeepnetChange(a.FishKeepnetChangeList));
				JobHelper.PushIf(a.AchievementChangeList, Jobs.ApplyAchievementChange(a.AchievementChangeList));
				JobHelper.Push(delegate
				{
					ManagerBase<EventLogManager>.Instance.OnFishingFillet(id, fishRefID, assetArgs);
				});
			}
			else if (a.Result == FishResult.OverflowStorage)
			{
				JobHelper.Push(delegate
				{
					ManagerBase<UIManager>.Instance.StorageFull(StuffType.Barn);
				});
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
		});
	}

	/// <summary>
	/// Renews the gacha board with no caller callback. Success applies only GachaChangeList.
	/// </summary>
	public static void SendGachaRenew()
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new GachaRenewReq()).Ack(delegate(GachaRenewAck a, NetJobContext context)
		{
			if (a.Result == GachaResult.Success)
			{
				JobHelper.PushIf(a.GachaChangeList, Jobs.ApplyGachaChange(a.GachaChangeList));
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
		});
	}

	/// <summary>
	/// AckAsJob hands over an untyped payload, so it is cast to GachaPickAck, and any other type
	/// would throw InvalidCastException. PickCount and the picked box's state are written to the
	/// avatar's Gacha directly inside the callback, before the change jobs are queued. ackHandler
	/// receives the ack last.
	/// </summary>
	public static void SendGachaStart(GOAction<GachaPickAck> ackHandler)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new GachaPickReq()).AckAsJob(delegate(object payload, NetJobContext context)
		{
			GachaPickAck po = (GachaPickAck)payload;
			if (po.Result == GachaPickResult.Success)
			{
				QuavaRix.Gacha gacha = ManagerBase<DataManager>.Instance.GetMyAvatar().Gacha;
				gacha.PickCount = po.PickCount;
				// List.Find stops at the first match, so only the first box whose BoxNo equals the
				// ack's BoxNo gets the new state.
				gacha.BoxList.Find((GachaBox obj) => obj.BoxNo == po.BoxNo).BoxState = po.BoxState;
				JobHelper.PushIf(po.AchievementChangeList, Jobs.ApplyAchievementChange(po.AchievementChangeList));
				JobHelper.PushIf(po.GoalItemEventChangeList, Jobs.ApplyGoalItemEventChange(po.GoalItemEventChangeList));
				JobHelper.PushIf(po.GoalAchieveEventChangeList, Jobs.ApplyGoalAchieveEventChange(po.GoalAchieveEventChangeList));
				JobHelper.Push(delegate
				{
					ackHandler.Do(po);
				});
			}
			else
			{
				// The UI is reset to its basic state immediately rather than through a queued job,
				// and the warning is queued afterwards.
				ManagerBase<UIManager>.Instance.ChangeToBasicState();
				JobHelper.Push(Jobs.WarningMessage(po.Result.ToString(), po));
			}
		});
	}

	/// <summary>
	/// Collects a ticket from the period ticket shop. Tickets are acquired through AcquireAssets at
	/// pos with false passed, and shop changes are applied afterwards. ackHandler follows both
	/// branches.
	/// </summary>
	public static void CollectGachaPeriodTicket(int saleItemRef, Vector2 pos, GOAction ackHandler)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new GachaPeriodTicketShopCollectReq
		{
			SaleItemRef = saleItemRef
		}).Ack(delegate(GachaPeriodTicketShopCollectAck a, NetJobContext context)
		{
			if (a.Result == GachaPeriodTicketResult.Success)
			{
				AssetArgs assetArgs = AssetArgs.New().Set(a.TicketChangeList);
				JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.AcquireAssets(pos, assetArgs, false));
				JobHelper.PushIf(a.GachaPeriodTicketShopChangeList, Jobs.ApplyGachaPeriodTicketEventChanges(a.GachaPeriodTicketShopChangeList));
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

	/// <summary>
	/// Reads one mail and claims its attachments across eight asset kinds. After the mail changes,
	/// it queues a refresh of the dweller icon on the widget named "Quest Widget", then the log
	/// entry.
	/// </summary>
	public static void SendMailRead(int mailNo)
	{
		NetJobContext netJobContext = ManagerBase<NetworkManager>.Instance.SendToTS(new MailReadReq
		{
			MailNo = mailNo
		});
		netJobContext.Ack(delegate(MailReadAck a, NetJobContext context)
		{
			if (a.Result == MailResult.Success)
			{
				AssetArgs assetArgs = AssetArgs.New().Set(a.MoneyChangeList).Set(a.BarnChangeList).Set(a.SiloChangeList)
					.Set(a.ClothBagChangeList)
					.Set(a.FurnitureChangeList)
					.Set(a.TicketChangeList)
					.Set(a.SpecialtyChangeList)
					.Set(a.ArtifactChangeList);
				JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.ApplyAssets(assetArgs));
				NonAssetArgs nonAssetArgs = NonAssetArgs.New().Set(a.MailChangeList);
				JobHelper.Push(Jobs.ApplyNonAssets(nonAssetArgs));
				JobHelper.Push(delegate
				{
					QuestWidget widget = ManagerBase<WidgetManager>.Instance.GetWidget<QuestWidget>("Quest Widget");
					// The refresh is skipped when no widget is returned under that name.
					if (widget != null)
					{
						widget.RefreshDwellerIcon();
					}
				});
				JobHelper.Push(delegate
				{
					ManagerBase<EventLogManager>.Instance.OnMailRead(EventLogArgs.New(assetArgs, nonAssetArgs));
				});
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
		});
	}

	/// <summary>
	/// Reads several mails at once, with the same eight asset kinds as a single read. It logs
	/// through the same OnMailRead entry but does not refresh the quest widget.
	/// </summary>
	public static void SendMailReadAll(List<int> mailIdList)
	{
		NetJobContext netJobContext = ManagerBase<NetworkManager>.Instance.SendToTS(new MailReadAllReq
		{
			MailNoList = mailIdList
		});
		netJobContext.Ack(delegate(MailReadAllAck a, NetJobContext context)
		{
			if (a.Result == MailAllResult.Success)
			{
				AssetArgs assetArgs = AssetArgs.New().Set(a.MoneyChangeList).Set(a.BarnChangeList).Set(a.SiloChangeList)
					.Set(a.ClothBagChangeList)
					.Set(a.FurnitureChangeList)
					.Set(a.TicketChangeList)
					.Set(a.SpecialtyChangeList)
					.Set(a.ArtifactChangeList);
				JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.ApplyAssets(assetArgs));
				NonAssetArgs nonAssetArgs = NonAssetArgs.New().Set(a.MailChangeList);
				JobHelper.Push(Jobs.ApplyNonAssets(nonAssetArgs));
				JobHelper.Push(delegate
				{
					ManagerBase<EventLogManager>.Instance.OnMailRead(EventLogArgs.New(assetArgs, nonAssetArgs));
				});
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
		});
	}

	/// <summary>
	/// Fetches the avatar's mail. Success hands a.Mail to ApplyAvatarMailChange, and no caller
	/// callback is involved.
	/// </summary>
	public static void SendMail()
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new MailReq()).Ack(delegate(MailAck a, NetJobContext context)
		{
			if (a.Result == MailResult.Success)
			{
				JobHelper.Push(Jobs.ApplyAvatarMailChange(a.Mail));
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
		});
	}

	/// <summary>
	/// Collects an advert reward. Money is acquired at Vector2.zero with false passed, and advert
	/// changes follow. The log call passes true, where the abandon and fail-reward paths pass
	/// false.
	/// </summary>
	public static void SendAdvertRewardCollect(int advertRefID)
	{
		NetJobContext netJobContext = ManagerBase<NetworkManager>.Instance.SendToTS(new AdvertRewardCollectReq
		{
			AdvertRef = advertRefID
		});
		netJobContext.Ack(delegate(AdvertRewardCollectAck a, NetJobContext context)
		{
			if (a.Result == AdvertResult.Success)
			{
				AssetArgs assetArgs = AssetArgs.New().Set(a.MoneyChangeList);
				JobHelper.Push(Jobs.AcquireAssets(Vector2.zero, assetArgs, false));
				JobHelper.PushIf(a.AdvertChangeList, Jobs.ApplyAdvertChange(a.AdvertChangeList));
				JobHelper.Push(delegate
				{
					ManagerBase<EventLogManager>.Instance.OnAdvertRewardCollect(advertRefID, true, assetArgs);
				});
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
		});
	}

	/// <summary>
	/// Abandons an advert. No reward is returned, so the log call passes false and null.
	/// </summary>
	public static void SendAdvertAbandon(int advertRefID)
	{
		NetJobContext netJobContext = ManagerBase<NetworkManager>.Instance.SendToTS(new AdvertAbandonReq
		{
			AdvertRef = advertRefID
		});
		netJobContext.Ack(delegate(AdvertAbandonAck a, NetJobContext context)
		{
			if (a.Result == AdvertResult.Success)
			{
				JobHelper.PushIf(a.AdvertChangeList, Jobs.ApplyAdvertChange(a.AdvertChangeList));
				JobHelper.Push(delegate
				{
					ManagerBase<EventLogManager>.Instance.OnAdvertRewardCollect(advertRefID, false, null);
				});
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
		});
	}

	/// <summary>
	/// Collects the fail reward for an advert. Its log call also passes false, but with the money
	/// AssetArgs, which is the only thing that sets it apart from an abandon in the log.
	/// </summary>
	public static void SendAvdvertFailRewardCollect(int advertRefID)
	{
		NetJobContext netJobContext = ManagerBase<NetworkManager>.Instance.SendToTS(new AdvertFailRewardCollectReq
		{
			AdvertRef = advertRefID
		});
		netJobContext.Ack(delegate(AdvertFailRewardCollectAck a, NetJobContext context)
		{
			if (a.Result == AdvertResult.Success)
			{
				AssetArgs assetArgs = AssetArgs.New().Set(a.MoneyChangeList);
				JobHelper.Push(Jobs.AcquireAssets(Vector2.zero, assetArgs, false));
				JobHelper.PushIf(a.AdvertChangeList, Jobs.ApplyAdvertChange(a.AdvertChangeList));
				JobHelper.Push(delegate
				{
					ManagerBase<EventLogManager>.Instance.OnAdvertRewardCollect(advertRefID, false, assetArgs);
				});
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
		});
	}
}
