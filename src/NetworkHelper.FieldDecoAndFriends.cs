/*
 * Sends farm crop, artifact purchase, field decoration, name plate, friend and social requests to
 * the server through NetworkManager.SendToTS, and registers a typed ack handler for each. On a
 * success result, a handler queues jobs through JobHelper that apply the returned change lists to
 * local data, and usually queues an EventLogManager call after them. On any other result it queues
 * a warning built from the result's enum name. The effects run in the order they are pushed, not
 * inside the ack callback. Some methods set client state before sending, such as a farm controller
 * lock or an IsServerSyncing flag, and clear it from the ack path.
 */
#define LOG_NETWORK
#define CONTEXT_LOG_NETWORK

using System;
using System.Collections.Generic;

using UnityEngine;

using QuavaRix;
using Blueprint = QuavaRix.Blueprint;
using TNetworkManager = NetworkManager;

using NetworkMessage = System.Collections.Generic.Dictionary<string, System.Object>;
using Type = System.Type;

using Core;

public static partial class NetworkHelper
{
	/// <summary>
	/// Plants a crop right away (the request is FarmCropAddNowReq). The caller's asset basket and
	/// the returned money changes go into one AssetArgs. The event log job runs last and reads that
	/// same AssetArgs together with the quest NonAssetArgs.
	/// </summary>
	public static void SendFarmCropAddByDia(AssetBasketData assetBasket, int cropRefID, int farmNo, Core.Action<FarmResult> ackHandler)
	{
		// SendToTS returns the NetJobContext that Ack attaches to. The lambda runs only once a
		// FarmCropAddNowAck arrives, so every job below is queued after the server's reply.
		ManagerBase<NetworkManager>.Instance.SendToTS(new FarmCropAddNowReq() {
			CropRef = cropRefID,
			FarmNo = farmNo,
		}).Ack<FarmCropAddNowAck>((FarmCropAddNowAck _, NetJobContext context) => {
			if (_.Result == FarmResult.Success)
			{
				// The Jobs call is an argument, so C# builds the job before PushIf runs. Only the
				// push depends on the change list.
				JobHelper.PushIf(
					_.FarmChangeList,
					Jobs.ApplyFarmChange(_.FarmChangeList));

				var assetArgs = AssetArgs.New().Set(assetBasket).Set(_.MoneyChangeList);
				JobHelper.PushIf(
					_.MoneyChangeList, 
					Jobs.AcquireAssets(Vector2.zero, assetArgs, false));

				var nassetArgs = NonAssetArgs.New().Set(_.MainQuestChangeList);
				// ApplyNonAssets is pushed without a condition, so it is queued even when
				// MainQuestChangeList carries nothing.
				JobHelper.Push(Jobs.ApplyNonAssets(nassetArgs));

				JobHelper.PushIf(
					_.MoneyAchieveEventChangeList,
					Jobs.ApplyMoneyAchieveEventChanges(_.MoneyAchieveEventChangeList));

				JobHelper.Push(new Core.Action(() => {
					// The lambda captures assetArgs and nassetArgs, so the log sees whatever those
					// objects hold when the job runs, after the apply jobs queued above.
					ManagerBase<EventLogManager>.Instance.OnFarmCropAddNow(EventLogArgs.New(assetArgs, nassetArgs));
				}));
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(_.Result.ToString(), _));
			}

			// The handler is queued after the success or warning jobs, so the caller's callback
			// runs once those have been processed. It gets the raw result in both cases.
			if (ackHandler != null)
			{
				JobHelper.Push(new Core.Action(() => ackHandler(_.Result)));
			}
		});
	}

	/// <summary>
	/// Finishes a growing crop at a crystal cost. The caller passes the cost as CostCrystalSum. A
	/// crystal shortfall has its own callback in place of the generic warning.
	/// </summary>
	public static void SendFarmCropFinishNow(
		int farmNo, 
		int cropRef,
		int crystalCost,
		Core.Action<FarmResult, long> ackHandler,
		Core.Action underflowCrystalHandler)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new FarmCropFinishNowReq() {
			FarmNo = farmNo,
			CropRef = cropRef,
			CostCrystalSum = crystalCost,
		}).Ack<FarmCropFinishNowAck>((FarmCropFinishNowAck _, NetJobContext context) => {
			if (_.Result == FarmResult.Success)
			{
				// Money changes here go through ApplyAvatarMoneyChange rather than an AssetArgs
				// acquire job, so no acquire job or field position is involved.
				JobHelper.PushIf(
					_.FarmChangeList,
					Jobs.ApplyFarmChange(_.FarmChangeList));

				JobHelper.PushIf(
					_.MoneyChangeList,
					Jobs.ApplyAvatarMoneyChange(_.MoneyChangeList));

				JobHelper.PushIf(
					_.MoneyAchieveEventChangeList,
					Jobs.ApplyMoneyAchieveEventChanges(_.MoneyAchieveEventChangeList));

				JobHelper.Push(new Core.Action(() => {
					// The log entry is tagged with the caller's cropRef and receives the raw
					// MoneyChangeList, not an AssetArgs.
					ManagerBase<EventLogManager>.Instance.OnMoneyChanged(EventSources.FarmCropFinishNow,
						EventLog.WithData(EventKeys.CropRef, cropRef),
						_.MoneyChangeList);
				}));
			}
			else if (_.Result == FarmResult.UnderflowCrystal)
			{
				// The UnderflowCrystal result pushes the caller's handler directly and shows no
				// warning message.
				JobHelper.Push(underflowCrystalHandler);
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(_.Result.ToString(), _));
			}

			if (ackHandler != null)
			{
				// farmNo comes from the caller, not from the ack, and widens from int to long for
				// the handler's second parameter.
				JobHelper.Push(new Core.Action(() => ackHandler(_.Result, farmNo)));
			}
		});
	}

	/// <summary>
	/// Harvests the farms in targetList with one request. cropQtys is never read in this method.
	/// The position sets where acquired assets are shown in the field.
	/// </summary>
	public static void SendFarmCropCollect(
		AssetBasketData assetBasket,
		List<int> targetList,
		Dictionary<int, int> cropQtys,
		Vector3 position,
		Core.Action<FarmResult> ackHandler)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new FarmCropCollectReq() {
			FarmNoList = targetList,
		}).Ack<FarmCropCollectAck>((FarmCropCollectAck _, NetJobContext context) => {
			if (_.Result == FarmResult.Success)
			{
				// Bingo, farm, achievement and goal event changes are queued first. The asset
				// acquire and the quest update follow them.
				JobHelper.PushIf(
					_.BingoChangeList,
					Jobs.ApplyBingoChange(_.BingoChangeList));

				JobHelper.PushIf(
					_.FarmChangeList,
					Jobs.ApplyFarmChange(_.FarmChangeList));

				JobHelper.PushIf(
					_.AchievementChangeList,
					Jobs.ApplyAchievementChange(_.AchievementChangeList));

				JobHelper.PushIf(
					_.GoalItemEventChangeList,
					Jobs.ApplyGoalItemEventChange(_.GoalItemEventChangeList));

				JobHelper.PushIf(
					_.GoalAchieveEventChangeList,
					Jobs.ApplyGoalAchieveEventChange(_.GoalAchieveEventChangeList));

				// Level, silo, barn and skill changes join the caller's basket in one AssetArgs.
				// The acquire job is pushed only when that combined set is not empty, which the
				// bool overload of PushIf decides.
				var assetArgs = AssetArgs.New().Set(assetBasket).Set(_.LevelChangeList).Set(_.SiloChangeList).Set(_.BarnChangeList).Set(_.SkillChangeList);
				JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.AcquireAssetsInField(position, 1, assetArgs, true));

				var nassetArgs = NonAssetArgs.New().Set(_.MainQuestChangeList);
				JobHelper.Push(Jobs.ApplyNonAssets(nassetArgs));

				JobHelper.Push(new Core.Action(() => {
					ManagerBase<EventLogManager>.Instance.OnFarmCropCollect(EventLogArgs.New(assetArgs, nassetArgs));
				}));
			}
			else if (_.Result == FarmResult.OverflowStorage)
			{}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(_.Result.ToString(), _));
			}

			// This overload takes the handler itself as its condition, so the callback is queued
			// only when the caller supplied one.
			JobHelper.PushIf(ackHandler, new Core.Action(() => ackHandler(_.Result)));
		});
	}

	/// <summary>
	/// Waters one farm plot. The plot's controller is locked before the request goes out and
	/// unlocked by the last job the ack queues, whatever the result.
	/// </summary>
	public static void SendFarmCropWater(int farmNo, Vector3 position)
	{
		// The resident ID is read now, at send time, and the water event log uses this captured
		// value.
		long resID = ManagerBase<DataManager>.Instance.GetResident().ID;
		FarmController farmCtrl = ManagerBase<FarmManager>.Instance.FindController(farmNo);
		// The lock stays set until the job queued in the ack runs, so the plot stays locked while
		// the request is pending and while the jobs ahead of the unlock are processed.
		farmCtrl.Locked = true;
		ManagerBase<NetworkManager>.Instance.SendToTS(new FarmCropWaterReq() {
			FarmNo = farmNo,
		}).Ack<FarmCropWaterAck>((FarmCropWaterAck a, NetJobContext context) => {
			if (a.Result == FarmResult.Success)
			{
				JobHelper.PushIf(
					a.BingoChangeList,
					Jobs.ApplyBingoChange(a.BingoChangeList));

				JobHelper.PushIf(
					a.FarmChangeList,
					Jobs.ApplyFarmChange(a.FarmChangeList));

				JobHelper.PushIf(
					a.FarmWaterBucketInfo,
					Jobs.ApplyFarmWaterChange(a.FarmWaterBucketInfo));

				// Money, barn and ticket rewards from watering are grouped into one field acquire
				// job at the tapped position. It is skipped when all three are empty.
				var assetArgs = AssetArgs.New().Set(a.MoneyChangeList).Set(a.BarnChangeList).Set(a.TicketChangeList);
				JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.AcquireAssetsInField(position, 1, assetArgs, false));

				var nassetArgs = NonAssetArgs.New().Set(a.MainQuestChangeList);
				JobHelper.Push(Jobs.ApplyNonAssets(nassetArgs));

				JobHelper.Push(new Core.Action(() => {
					ManagerBase<EventLogManager>.Instance.OnFarmCropWater(resID, EventLogArgs.New(assetArgs, nassetArgs));
				}));
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}

			// This job is pushed after both branches. A failed request therefore still clears the
			// lock and returns the UI to its basic state, but only after the warning job.
			JobHelper.Push(new Core.Action(() => {
				farmCtrl.Locked = false;
				ManagerBase<UIManager>.Instance.ChangeToBasicState();
			}));
		});
	}

	/// <summary>
	/// Buys an artifact item. nextFun runs only after a success and failFun only after a failure.
	/// Each is queued only when it was supplied.
	/// </summary>
	public static void SendArtifactItemBuy(int artifactRefId, GOAction nextFun, GOAction failFun)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new ArtifactItemBuyReq() {
			ArtifactRef = artifactRefId,
		}).Ack<ArtifactItemBuyAck>((ArtifactItemBuyAck a, NetJobContext context) => {
			if (a.Result == GenericResult.Success)
			{
				// Money, tickets and the new artifact are applied through ApplyAssets, with no
				// acquire effect or position.
				var assetArgs = AssetArgs.New().Set(a.MoneyChangeList).Set(a.TicketChangeList).Set(a.ArtifactChangeList);
				JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.ApplyAssets(assetArgs));

				JobHelper.PushIf(
					a.MoneyAchieveEventChangeList,
					Jobs.ApplyMoneyAchieveEventChanges(a.MoneyAchieveEventChangeList));

				// nextFun is queued before the event log job, so the caller's continuation runs
				// before the purchase is logged.
				JobHelper.PushIf(
					nextFun,
					new Core.Action(() => nextFun.Do()));

				JobHelper.Push(new Core.Action(() => {
					ManagerBase<EventLogManager>.Instance.OnArtifactItemBuy(assetArgs);
				}));
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
				// failFun is queued after the warning, so it runs once the warning job has been
				// processed.
				JobHelper.PushIf(
					failFun, 
					new Core.Action(() => failFun.Do()));
			}
		});
	}

	/// <summary>
	/// Places an artifact as a field decoration at a grid position and direction. nextFun is pushed
	/// after either outcome.
	/// </summary>
	public static void SendFieldDecoAdd(
		int artifactRefId,
		GrPos pos, 
		Blueprint.Direction dir,
		GOAction nextFun)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new FieldDecoAddReq() {
			ArtifactRef = artifactRefId,
			Pos = pos,
			Direction = dir,
		}).Ack<FieldDecoAddAck>((FieldDecoAddAck a, NetJobContext context) => {
			if (a.Result == GenericResult.Success)
			{
				var assetArgs = AssetArgs.New().Set(a.ArtifactChangeList);
				// The artifact change, presumably the item leaving inventory, is applied without a
				// condition, even when ArtifactChangeList carries nothing.
				JobHelper.Push(Jobs.ApplyAssets(assetArgs));

				var nassetArgs = NonAssetArgs.New().Set(a.MainQuestChangeList);
				JobHelper.Push(Jobs.ApplyNonAssets(nassetArgs));

				// Only the add path passes artifactRefId to ApplyTownFieldPointChanges. The remove
				// paths call the overload without it.
				JobHelper.PushIf(a.FieldPointChangeList, Jobs.ApplyTownFieldPointChanges(a.FieldPointChangeList, artifactRefId));
				JobHelper.PushIf(a.FieldDecoChangeList, Jobs.ApplyFieldDecoChange(a.FieldDecoChangeList));

				JobHelper.Push(new Core.Action(() => {
					ManagerBase<EventLogManager>.Instance.OnFieldDecoAdd(EventLogArgs.New(assetArgs, nassetArgs));
				}));
			}
			else 
			{
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}

			// Push rather than PushIf is used here, and it sits outside both branches, so nextFun
			// is queued on success and on failure alike.
			JobHelper.Push(nextFun);
		});
	}
	
	/// <summary>
	/// Moves an existing decoration. Only the decoration list is updated, and no event log entry is
	/// written.
	/// </summary>
	public static void SendFieldDecoMove(
		long fieldDecoId,
		GrPos pos,
		Blueprint.Direction dir)
	{
		NetJobContext c = ManagerBase<NetworkManager>.Instance.SendToTS(new FieldDecoMoveReq() {
			FieldDecoNo = (int)fieldDecoId,
			Pos = pos,
			Direction = dir,
		});
		// Keeping the context in a local and calling Ack separately works the same as the chained
		// form in the other methods.
		c.Ack<FieldDecoMoveAck>((FieldDecoMoveAck a, NetJobContext context) => {
			if (a.Result == GenericResult.Success)
			{
				JobHelper.PushIf(a.FieldDecoChangeList, Jobs.ApplyFieldDecoChange(a.FieldDecoChangeList));
			}
			else 
			{
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
		});
	}

	/// <summary>
	/// Removes one decoration by its number. The returned artifact goes back through ApplyAssets
	/// and field points are recalculated.
	/// </summary>
	public static void SendFieldDecoRemove(
		long fieldDecoId)
	{
		NetJobContext c = ManagerBase<NetworkManager>.Instance.SendToTS(new FieldDecoRemoveReq() {
			FieldDecoNo = (int)fieldDecoId,
		});
		c.Ack<FieldDecoRemoveAck>(
			(FieldDecoRemoveAck a, NetJobContext context) => {
				if (a.Result == GenericResult.Success) 
				{
					var assetArgs = AssetArgs.New().Set(a.ArtifactChangeList);
					JobHelper.Push(Jobs.ApplyAssets(assetArgs));

					JobHelper.PushIf(a.FieldPointChangeList, Jobs.ApplyTownFieldPointChanges(a.FieldPointChangeList));
					JobHelper.PushIf(a.FieldDecoChangeList, Jobs.ApplyFieldDecoChange(a.FieldDecoChangeList));

					JobHelper.Push(new Core.Action(() => {
						ManagerBase<EventLogManager>.Instance.OnFieldDecoRemove(assetArgs);
					}));
				}
				else 
				{
					JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
				}
			});
	}

	/// <summary>
	/// Removes decorations by artifact reference instead of instance number, using the same apply
	/// sequence as SendFieldDecoRemove.
	/// </summary>
	public static void SendFieldDecoRemoveByRef(int artifactRef)
	{
		NetJobContext c = ManagerBase<NetworkManager>.Instance.SendToTS(new FieldDecoRemoveByRefReq() {
			ArtifactRef = artifactRef,
		});
		c.Ack<FieldDecoRemoveByRefAck>(
			(FieldDecoRemoveByRefAck a, NetJobContext context) => {
				if (a.Result == GenericResult.Success) 
				{
					var assetArgs = AssetArgs.New().Set(a.ArtifactChangeList);
					JobHelper.Push(Jobs.ApplyAssets(assetArgs));

					JobHelper.PushIf(a.FieldPointChangeList, Jobs.ApplyTownFieldPointChanges(a.FieldPointChangeList));
					JobHelper.PushIf(a.FieldDecoChangeList, Jobs.ApplyFieldDecoChange(a.FieldDecoChangeList));

					JobHelper.Push(new Core.Action(() => {
						ManagerBase<EventLogManager>.Instance.OnFieldDecoRemoveByRef(assetArgs);
					}));
				}
				else 
				{
					JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
				}
			});
	}

	/// <summary>
	/// Removes all decorations in one request. The log call gets no arguments, so the returned
	/// artifacts are applied but not passed to the log.
	/// </summary>
	public static void SendFieldDecoRemoveAll()
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new FieldDecoRemoveAllReq()).Ack<FieldDecoRemoveAllAck>((FieldDecoRemoveAllAck a, NetJobContext context) => {
			if (a.Result == GenericResult.Success)
			{
				var assetArgs = AssetArgs.New().Set(a.ArtifactChangeList);
				JobHelper.Push(Jobs.ApplyAssets(assetArgs));

				JobHelper.PushIf(a.FieldPointChangeList, Jobs.ApplyTownFieldPointChanges(a.FieldPointChangeList));
				JobHelper.PushIf(a.FieldDecoChangeList, Jobs.ApplyFieldDecoChange(a.FieldDecoChangeList));

				JobHelper.Push(new Core.Action(() => {
					ManagerBase<EventLogManager>.Instance.OnFieldDecoRemoveAll();
				}));
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
		});
	}

	/// <summary>
	/// Places a name plate the same way a decoration is placed, but the result goes to the name
	/// plate list. No quest changes are applied.
	/// </summary>
	public static void SendNamePlateAdd(
		int artifactRefId,
		GrPos pos, 
		Blueprint.Direction dir,
		GOAction nextFun)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new NamePlateAddReq() {
			ArtifactRef = artifactRefId,
			Pos = pos,
			Direction = dir,
		}).Ack<NamePlateAddAck>((a, context) => {
			if (a.Result == GenericResult.Success)
			{
				var assetArgs = AssetArgs.New().Set(a.ArtifactChangeList);
				JobHelper.Push(Jobs.ApplyAssets(assetArgs));

				JobHelper.PushIf(a.FieldPointChangeList, Jobs.ApplyTownFieldPointChanges(a.FieldPointChangeList, artifactRefId));
				JobHelper.PushIf(a.NamePlateChangeList, Jobs.ApplyNamePlateChange(a.NamePlateChangeList));

				JobHelper.Push(new Core.Action(() => {
					// Name plate placement is logged through the decoration add entry, with null
					// in place of the non-asset args.
					ManagerBase<EventLogManager>.Instance.OnFieldDecoAdd(EventLogArgs.New(assetArgs, null));
				}));
			}
			else 
			{
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
			// As in SendFieldDecoAdd, nextFun is queued after either outcome.
			JobHelper.Push(nextFun);
		});
	}
	
	/// <summary>
	/// Moves a name plate. The parameter is named fieldDecoNo but is sent as NamePlateNo after the
	/// same narrowing cast to int.
	/// </summary>
	public static void SendNamePlateMove(
		long fieldDecoNo,
		GrPos pos,
		Blueprint.Direction dir)
	{
		NetJobContext c = ManagerBase<NetworkManager>.Instance.SendToTS(new NamePlateMoveReq() {
			NamePlateNo = (int)fieldDecoNo,
			Pos = pos,
			Direction = dir,
		});
		c.Ack<NamePlateMoveAck>((a, context) => {
			if (a.Result == GenericResult.Success)
			{
				JobHelper.PushIf(a.NamePlateChangeList, Jobs.ApplyNamePlateChange(a.NamePlateChangeList));
			}
			else 
			{
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
		});
	}

	/// <summary>
	/// Removes a name plate. It is logged through the decoration remove entry with the returned
	/// artifacts.
	/// </summary>
	public static void SendNamePlateRemove(int fieldDecoNo)
	{
		NetJobContext c = ManagerBase<NetworkManager>.Instance.SendToTS(new NamePlateRemoveReq() {
			NamePlateNo = fieldDecoNo,
		});
		c.Ack<NamePlateRemoveAck>(
			(a, context) => {
				if (a.Result == GenericResult.Success)
				{
					var assetArgs = AssetArgs.New().Set(a.ArtifactChangeList);
					JobHelper.Push(Jobs.ApplyAssets(assetArgs));

					JobHelper.PushIf(a.FieldPointChangeList, Jobs.ApplyTownFieldPointChanges(a.FieldPointChangeList));
					JobHelper.PushIf(a.NamePlateChangeList, Jobs.ApplyNamePlateChange(a.NamePlateChangeList));

					JobHelper.Push(new Core.Action(() => {
						ManagerBase<EventLogManager>.Instance.OnFieldDecoRemove(assetArgs);
					}));
				}
				else 
				{
					JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
				}
			});
	}

	/// <summary>
	/// Sends new name plate text unchanged. The displayed text changes only after the server
	/// returns NamePlateChangeList.
	/// </summary>
	public static void SendNamePlateTextChange(int fieldDecoNo, string text)
	{
		NetJobContext c = ManagerBase<NetworkManager>.Instance.SendToTS(new NamePlateTextChangeReq() {
			NamePlateNo = fieldDecoNo,
			Text = text,
		});
		c.Ack<NamePlateTextChangeAck>((a, context) => {
			if (a.Result == GenericResult.Success)
			{
				JobHelper.PushIf(a.NamePlateChangeList, Jobs.ApplyNamePlateChange(a.NamePlateChangeList));
			}
			else 
			{
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
		});
	}
	
	/// <summary>
	/// Requests one page of the friend list. IsServerSyncing is set before the request goes out.
	/// </summary>
	public static void SendFriendList(short pageNo)
	{
		// The flag is set synchronously, so anything reading it sees a sync in progress from the
		// moment the request is sent.
		ManagerBase<DataManager>.Instance.GetFriend().IsServerSyncing = true;

		NetJobContext c = ManagerBase<NetworkManager>.Instance.SendToTS(new FriendPaperReq() {
			PageNo = pageNo,
		});
		c.Ack<FriendPaperAck>(
			(a, context) => {
				if (a.Result == GenericResult.Success)
				{
					JobHelper.PushIf(
						a.FriendPaper,					
						Jobs.ApplyFriendList(a.FriendPaper));
				}
				else
				{
					// On failure the sync flag is cleared in a queued job ahead of the warning.
					// The success branch does not touch the flag here.
					JobHelper.Push(new Core.Action(() => {
						ManagerBase<DataManager>.Instance.GetFriend().IsServerSyncing = false;
					}));
					JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
				}
			});
	}
	
	/// <summary>
	/// Requests one page of followers. Besides the list, the server's FollowerLastPageNo is stored.
	/// </summary>
	public static void SendFriendFollowerList(short pageNo)
	{
		ManagerBase<DataManager>.Instance.GetFollower().IsServerSyncing = true;

		NetJobContext c = ManagerBase<NetworkManager>.Instance.SendToTS(new FriendFollowerPaperReq() {
			PageNo = pageNo,
		});
		c.Ack<FriendFollowerPaperAck>(
			(_, context) => {
				if (_.Result == GenericResult.Success)
				{
					JobHelper.PushIf(
						_.FollowerPaper,
						Jobs.ApplyFollowerList(_.FollowerPaper));

					JobHelper.Push(new Core.Action(() => {
						// LastPageNo is assigned in a job queued after the list apply, so it
						// reflects this response only once that job runs.
						ManagerBase<DataManager>.Instance.GetFollower().LastPageNo = _.FollowerLastPageNo;
					}));
				}
				else
				{
					JobHelper.Push(new Core.Action(() => {
						ManagerBase<DataManager>.Instance.GetFollower().IsServerSyncing = false;
					}));
					JobHelper.Push(Jobs.WarningMessage(_.Result.ToString(), _));
				}
			});
	}
		
	/// <summary>
	/// Requests one page of helpers. The sync flag is handled the same way as for the friend list.
	/// </summary>
	public static void SendFriendHelperList(short pageNo)
	{
		ManagerBase<DataManager>.Instance.GetHelper().IsServerSyncing = true;

		NetJobContext c = ManagerBase<NetworkManager>.Instance.SendToTS(new FriendHelperPaperReq() {
			PageNo = pageNo,
		});
		c.Ack<FriendHelperPaperAck>(
			(a, context) => {
				if (a.Result == GenericResult.Success)
				{
					JobHelper.PushIf(
						a.HelperPaper,
						Jobs.ApplyHelperList(a.HelperPaper));
				}
				else
				{
					JobHelper.Push(new Core.Action(() => {
						ManagerBase<DataManager>.Instance.GetHelper().IsServerSyncing = false;
					}));
					JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
				}
			});
	}

	/// <summary>
	/// Requests one page of players needing supply help, using the same flag pattern on
	/// GetSupplyHelpNeeder.
	/// </summary>
	public static void SendFriendSupplyHelpNeederPaper(short pageNo)
	{
		ManagerBase<DataManager>.Instance.GetSupplyHelpNeeder().IsServerSyncing = true;

		NetJobContext c = ManagerBase<NetworkManager>.Instance.SendToTS(new FriendSupplyHelpNeederPaperReq() {
			PageNo = pageNo,
		});
		c.Ack<FriendSupplyHelpNeederPaperAck>(
			(a, context) => {
				if (a.Result == GenericResult.Success)
				{
					JobHelper.PushIf(
						a.SupplyHelpNeederPaper,
						Jobs.ApplySupplyHelpNeederList(a.SupplyHelpNeederPaper));
				}
				else
				{
					JobHelper.Push(new Core.Action(() => {
						ManagerBase<DataManager>.Instance.GetSupplyHelpNeeder().IsServerSyncing = false;
					}));
					JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
				}
			});
	}

	/// <summary>
	/// Requests one page of players needing hand help, using the same flag pattern on
	/// GetHandHelpNeeder.
	/// </summary>
	public static void SendFriendHandHelpNeederPaper(short pageNo)
	{
		ManagerBase<DataManager>.Instance.GetHandHelpNeeder().IsServerSyncing = true;

		NetJobContext c = ManagerBase<NetworkManager>.Instance.SendToTS(new FriendHandHelpNeederPaperReq() {
			PageNo = pageNo,
		});
		c.Ack<FriendHandHelpNeederPaperAck>(
			(a, context) => {
				if (a.Result == GenericResult.Success)
				{
					JobHelper.PushIf(
						a.HandHelpNeederPaper,
						Jobs.ApplyHandHelpNeederList(a.HandHelpNeederPaper));
				}
				else
				{
					JobHelper.Push(new Core.Action(() => {
						ManagerBase<DataManager>.Instance.GetHandHelpNeeder().IsServerSyncing = false;
					}));
					JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
				}
			});
	}

	/// <summary>
	/// Fetches recommended friends and passes them to the recommend widget. If that widget is not
	/// found when the job runs, the list is dropped.
	/// </summary>
	public static void SendFriendRecommendationList()
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new FriendRecommendationListReq()).Ack<FriendRecommendationListAck>(
			(_, context) => {
				if (_.Result == GenericResult.Success)
				{
					JobHelper.Push(new Core.Action(() => {
						// The widget is looked up by name inside the job, not when the request is
						// sent, so a widget closed while the request was pending gets no update.
						FriendRecommendWidget recommendFriendWidget = ManagerBase<WidgetManager>.Instance.GetWidget<FriendRecommendWidget>("Friend Recommend Widget");

						if (recommendFriendWidget != null)
						{
							recommendFriendWidget.SetRecommendFriends(_.RecommendationList);

							recommendFriendWidget.UpdateRecommendFriends();
						}
					}));
				}
				else
				{
					JobHelper.Push(Jobs.WarningMessage(_.Result.ToString(), _));
				}
			}
		);
	}

	/// <summary>
	/// Looks up one avatar by ID and shows the result in the recommend widget as searched friends.
	/// The recommendation list is not changed.
	/// </summary>
	public static void SendFriendSearch(long avatarId)
	{
		NetJobContext c = ManagerBase<NetworkManager>.Instance.SendToTS(new FriendSearchReq() {
			AvatarId = avatarId
		});
		c.Ack<FriendSearchAck>(
			(_, context) => {
				if (_.Result == GenericResult.Success)
				{
					JobHelper.Push(new Core.Action(() => {
						FriendRecommendWidget recommendFriendWidget = ManagerBase<WidgetManager>.Instance.GetWidget<FriendRecommendWidget>("Friend Recommend Widget");

						if (recommendFriendWidget != null)
						{
							recommendFriendWidget.SetSearchedFriends(_.FindFriend);

							recommendFriendWidget.UpdateRecommendFriends();
						}
					}));
				}
				else
				{
					JobHelper.Push(Jobs.WarningMessage(_.Result.ToString(), _));
				}
			}
		);
	}

	/// <summary>
	/// Adds a friend, applies the friend and quest changes, then refreshes the recommend widget.
	/// uiWait and nextFun matter only on success.
	/// </summary>
	public static void SendFriendAdd(long friendId, TWaitSprite uiWait, GOAction nextFun)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new FriendAddReq() {
			AvatarId = friendId
		}).Ack<FriendAddAck>((a, context) => {
			if (a.Result == GenericResult.Success)
			{
				JobHelper.PushIf(
					a.FriendChangeList,
					Jobs.ApplyFriendChanges(a.FriendChangeList, friendId, string.Empty));

				var nassetArgs = NonAssetArgs.New().Set(a.MainQuestChangeList);
				JobHelper.Push(Jobs.ApplyNonAssets(nassetArgs));

				JobHelper.Push(new Core.Action(() => {
					FriendRecommendWidget recommendFriendWidget = ManagerBase<WidgetManager>.Instance.GetWidget<FriendRecommendWidget>("Friend Recommend Widget");

					if (recommendFriendWidget != null)
					{
						// uiWait is stopped only inside the found-widget branch, so it keeps
						// running if the widget is gone or the request fails.
						if (uiWait != null)
						{
							uiWait.Stop();
						}

						recommendFriendWidget.UpdateRecommendFriends();
					}
				}));

				// nextFun is queued after the widget refresh and before the event log entry.
				JobHelper.PushIf(nextFun, new Core.Action(() => nextFun.Do()));

				JobHelper.Push(new Core.Action(() => {
					ManagerBase<EventLogManager>.Instance.OnFriendAdd(friendId, nassetArgs);
				}));
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
		});
	}

	/// <summary>
	/// Removes a friend. On success the friend changes are applied, then nextFun runs, then the log
	/// entry is written. On failure only the warning is shown.
	/// </summary>
	public static void SendFriendRemove(long friendId, GOAction nextFun)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new FriendRemoveReq() {
			AvatarId = friendId
		}).Ack<FriendRemoveAck>((a, context) => {
			if (a.Result == GenericResult.Success)
			{
				JobHelper.PushIf(
					a.FriendChangeList,
					Jobs.ApplyFriendChanges(a.FriendChangeList, friendId, string.Empty));

				JobHelper.PushIf(nextFun, new Core.Action(() => nextFun.Do()));

				JobHelper.Push(new Core.Action(() => {
					ManagerBase<EventLogManager>.Instance.OnFriendRemove(friendId);
				}));
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
		});
	}

	/// <summary>
	/// Collects the SNS invitation reward: it applies the money gained and copies the invitation
	/// state into the local avatar.
	/// </summary>
	public static void SendSnsInvitationRewardCollectReq()
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new SnsInvitationRewardCollectReq()).Ack<SnsInvitationRewardCollectAck>(
			(_, context) => {
				if (_.Result == SnsInvitationResult.Success)
				{
					JobHelper.PushIf(
						_.MoneyChangeList,
						Jobs.ApplyAvatarMoneyChange(_.MoneyChangeList));

					JobHelper.Push(new Core.Action(() => {
						// Only the first entry of SnsInvitationChangeList is read. An empty or
						// missing list, or a null first entry, skips the state update entirely.
						if (_.SnsInvitationChangeList != null && _.SnsInvitationChangeList.Count > 0)
						{
							SnsInvitationChangeBase invitationChangeBase = _.SnsInvitationChangeList[0];

							if (invitationChangeBase != null)
							{
								// InvitationCount and CanInvitationAt are copied one by one from
								// the change state into the local avatar, before the widget reads
								// them in its refresh.
								ManagerBase<DataManager>.Instance.GetMyAvatar().SnsInvitation.InvitationCount = invitationChangeBase.SnsInvitationChangeState.InvitationCount;
								ManagerBase<DataManager>.Instance.GetMyAvatar().SnsInvitation.CanInvitationAt = invitationChangeBase.SnsInvitationChangeState.CanInvitationAt;

								FriendRecommendWidget recommendFriendWidget = ManagerBase<WidgetManager>.Instance.GetWidget<FriendRecommendWidget>("Friend Recommend Widget");
								if(recommendFriendWidget != null)
								{
									recommendFriendWidget.UpdateSNSLoginStatus();
								}
							}
						}
					}));
				}
				else
				{
					JobHelper.Push(Jobs.WarningMessage(_.Result.ToString(), _));
				}
			}
		);
	}
}
