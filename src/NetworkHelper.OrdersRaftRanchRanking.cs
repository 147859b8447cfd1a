/*
 * Sends quest, time-order, raft, ranch and ranking requests through NetworkManager.SendToTS and
 * handles each ack by queueing jobs on JobHelper instead of changing state inside the callback.
 * Every handler has the same shape. On a success result it builds AssetArgs and NonAssetArgs from
 * the ack's change lists, queues their apply jobs, and then queues an EventLogManager entry that
 * reuses those same args objects. Any other result queues a warning named after the result.
 * Methods that edit a quest, a time order or the raft mark it locked before sending and queue the
 * unlock from the ack, and the quest ones also set QuestManager.isUpdated.
 */
using Core;
using MiniJSON;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;


using Action = Core.Action;
using Blueprint = QuavaRix.Blueprint;

public static partial class NetworkHelper
{
	/// <summary>
	/// Locks the quest before sending, and the ack queues the unlock on every result. The quest
	/// therefore stays locked from this call until that last job runs, and it stays locked if no
	/// ack ever arrives.
	/// </summary>
	public static void SendEventQuestNpcOrderSupply(int npcRef, int questId)
	{
		ManagerBase<QuestManager>.Instance.LockQuest(questId);

		ManagerBase<NetworkManager>.Instance.SendToTS(new QuavaRix.EventQuestNpcOrderSupplyReq { CloseNpcRef = npcRef, EventQuestRef = questId })
		.Ack<QuavaRix.EventQuestNpcOrderSupplyAck>((a, context) =>
		{
			if (a.Result == QuavaRix.EventQuestResult.Ok)
			{
				var assetArgs = AssetArgs.New()
						.Set(a.SiloChangeList)
						.Set(a.BarnChangeList);
				// Silo and barn changes are applied only when at least one came back. The quest
				// change list is applied even when it is empty, and the log job queued after both
				// receives the same two args objects.
				JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.ApplyAssets(assetArgs));

				var nassetArgs = NonAssetArgs.New()
						.Set(a.EventQuestChangeList);
				JobHelper.Push(Jobs.ApplyNonAssets(nassetArgs));

				JobHelper.Push(() => ManagerBase<EventLogManager>.Instance.OnEventQuestNpcOrderSupply(questId, EventLogArgs.New(assetArgs, nassetArgs)));
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}

			// Queued after the success jobs or the warning, so the quest is released only once the
			// jobs above are already queued ahead of it.
			JobHelper.Push(() =>
			{
				ManagerBase<QuestManager>.Instance.UnlockQuest(questId);
				ManagerBase<QuestManager>.Instance.isUpdated = true;
			});
		});
	}

	/// <summary>
	/// Uses the single MainQuestData.isLock flag rather than a lock per quest id. One pending talk
	/// therefore locks main quest handling as a whole until the ack's final job clears the flag.
	/// </summary>
	public static void MainQuestSendNpcTalk(int npcRef, int questRef)
	{
		ManagerBase<QuestManager>.Instance.MainQuestData.isLock = true;

		ManagerBase<NetworkManager>.Instance.SendToTS(new QuavaRix.MainQuestNpcTalkReq { MainQuestRef = questRef, NpcRef = npcRef })
		.Ack<QuavaRix.MainQuestNpcTalkAck>((a, context) =>
		{
			if (a.Result == QuavaRix.MainQuestResult.Ok)
			{
				var nassetArgs = NonAssetArgs.New()
						.Set(a.MainQuestChangeList)
						.SetCallByDialog();
				JobHelper.Push(Jobs.ApplyNonAssets(nassetArgs));

				// Asset args are null because this ack carries no asset lists.
				JobHelper.Push(() => ManagerBase<EventLogManager>.Instance.OnMainQuestNpcTalk(questRef, EventLogArgs.New(null, nassetArgs)));
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}

			JobHelper.Push(() =>
			{
				ManagerBase<QuestManager>.Instance.MainQuestData.isLock = false;
				ManagerBase<QuestManager>.Instance.isUpdated = true;
			});
		});
	}

	public static void SendEventQuestRemove(int questId)
	{
		ManagerBase<QuestManager>.Instance.LockQuest(questId);
		ManagerBase<NetworkManager>.Instance.SendToTS(new QuavaRix.EventQuestRemoveReq
		{
			EventQuestRef = questId
		})
			.Ack<QuavaRix.EventQuestRemoveAck>((a, context) =>
			{
				// EventQuestTimeUp, BadEventQuestRef and BadEventQuestState queue nothing and show
				// no warning, and only other failures warn. Every result still unlocks the quest.
				if (a.Result == QuavaRix.EventQuestResult.Ok)
				{
					var c = NonAssetArgs.New()
						.Set(a.EventQuestChangeList);
					JobHelper.Push(Jobs.ApplyNonAssets(c));
					JobHelper.Push(() => ManagerBase<EventLogManager>.Instance.OnEventQuestRemoved(EventSources.EventQuestRemove, questId));
				}
				else if (a.Result == QuavaRix.EventQuestResult.EventQuestTimeUp ||
						 a.Result == QuavaRix.EventQuestResult.BadEventQuestRef ||
						 a.Result == QuavaRix.EventQuestResult.BadEventQuestState)
				{
					// NOTHING TO DO
				}
				else
				{
					JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
				}
				JobHelper.Push(() =>
				{
					ManagerBase<QuestManager>.Instance.UnlockQuest(questId);
					ManagerBase<QuestManager>.Instance.isUpdated = true;
				});
			});
	}

	/// <summary>
	/// Takes no lock and sends an empty request. beforeAddLogHandler, null by default, is queued
	/// only on success, between the apply job and the log job.
	/// </summary>
	public static void SendTimeOrderAdd(Action beforeAddLogHandler = null)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new QuavaRix.TimeOrderAddReq())
		.Ack<QuavaRix.TimeOrderAddAck>((a, context) =>
		{
			if (a.Result == QuavaRix.TimeOrderResult.Success)
			{
				var nassetArgs = NonAssetArgs.New()
						.Set(a.TimeOrderChangeList);
				JobHelper.Push(Jobs.ApplyNonAssets(nassetArgs));

				JobHelper.Push(beforeAddLogHandler);
				JobHelper.Push(() => ManagerBase<EventLogManager>.Instance.OnTimeOrderAdd(EventLogArgs.New(null, nassetArgs)));
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
		});
	}

	/// <summary>
	/// Accepting writes no log entry, and the time order is unlocked after either branch.
	/// </summary>
	public static void SendTimeOrderAccept(int timeOrderRef)
	{
		ManagerBase<QuestManager>.Instance.LockTimeOrder(timeOrderRef);
		ManagerBase<NetworkManager>.Instance.SendToTS(new QuavaRix.TimeOrderAcceptReq
		{
			TimeOrderRef = timeOrderRef
		})
			.Ack<QuavaRix.TimeOrderAcceptAck>((a, context) =>
			{
				if (a.Result == QuavaRix.TimeOrderResult.Success)
				{
					var c = NonAssetArgs.New().Set(a.TimeOrderChangeList);
					JobHelper.Push(Jobs.ApplyNonAssets(c));
				}
				else
				{
					JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
				}
				JobHelper.Push(() =>
				{
					ManagerBase<QuestManager>.Instance.UnlockTimeOrder(timeOrderRef);
					ManagerBase<QuestManager>.Instance.isUpdated = true;
				});
			});
	}

	/// <summary>
	/// Rewards go through AcquireAssets with Vector2.zero and true, where the raft methods pass
	/// false. Mail changes also carry Vector2.zero as their position.
	/// </summary>
	public static void SendTimeOrderClose(int timeOrderRefID)
	{
		ManagerBase<QuestManager>.Instance.LockTimeOrder(timeOrderRefID);

		ManagerBase<NetworkManager>.Instance.SendToTS(new QuavaRix.TimeOrderCloseReq { TimeOrderRef = timeOrderRefID })
		.Ack<QuavaRix.TimeOrderCloseAck>((a, context) =>
		{
			if (a.Result == QuavaRix.TimeOrderResult.Success)
			{
				var assetArgs = AssetArgs.New()
						.Set(a.ClothBagChangeList)
						.Set(a.FurnitureChangeList)
						.Set(a.FameChangeList);
				// The acquire job is skipped when the cloth bag, furniture and fame lists are all
				// empty, but the log entry still receives these args.
				JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.AcquireAssets(Vector2.zero, assetArgs, true));

				var nassetArgs = NonAssetArgs.New()
						.Set(Vector2.zero, a.MailChangeList)
						.Set(a.TimeOrderChangeList);
				JobHelper.Push(Jobs.ApplyNonAssets(nassetArgs));

				JobHelper.Push(() => ManagerBase<EventLogManager>.Instance.OnTimeOrderClose(timeOrderRefID, EventLogArgs.New(assetArgs, nassetArgs)));
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}

			JobHelper.Push(() =>
			{
				ManagerBase<QuestManager>.Instance.UnlockTimeOrder(timeOrderRefID);
				ManagerBase<QuestManager>.Instance.isUpdated = true;
			});
		});
	}

	/// <summary>
	/// boxNo is sent as given. Level, money, silo and barn changes are acquired only when any of
	/// them arrived.
	/// </summary>
	public static void SendTimeOrderSupply(int timeOrderRef, short boxNo)
	{
		ManagerBase<QuestManager>.Instance.LockTimeOrder(timeOrderRef);

		ManagerBase<NetworkManager>.Instance.SendToTS(new QuavaRix.TimeOrderSupplyReq { TimeOrderRef = timeOrderRef, BoxNo = boxNo })
		.Ack<QuavaRix.TimeOrderSupplyAck>((a, context) =>
		{
			if (a.Result == QuavaRix.TimeOrderResult.Success)
			{
				var assetArgs = AssetArgs.New()
						.Set(a.LevelChangeList)
						.Set(a.MoneyChangeList)
						.Set(a.SiloChangeList)
						.Set(a.BarnChangeList);
				JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.AcquireAssets(Vector2.zero, assetArgs, true));

				var nassetArgs = NonAssetArgs.New()
						.Set(a.TimeOrderChangeList);
				JobHelper.Push(Jobs.ApplyNonAssets(nassetArgs));

				JobHelper.Push(() => ManagerBase<EventLogManager>.Instance.OnTimeOrderSupply(timeOrderRef, EventLogArgs.New(assetArgs, nassetArgs)));
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}

			JobHelper.Push(() =>
			{
				ManagerBase<QuestManager>.Instance.UnlockTimeOrder(timeOrderRef);
				ManagerBase<QuestManager>.Instance.isUpdated = true;
			});
		});
	}

	/// <summary>
	/// Unlike MainQuestSendNpcTalk, this sets no lock and never touches isUpdated.
	/// </summary>
	public static void SendMainQuestFacilityAction(int facilityNo, int mainQuestRef)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new QuavaRix.MainQuestFacilityActionReq { FacilityNo = facilityNo, MainQuestRef = mainQuestRef })
		.Ack<QuavaRix.MainQuestFacilityActionAck>((a, context) =>
		{
			if (a.Result == QuavaRix.MainQuestResult.Ok)
			{
				var nassetArgs = NonAssetArgs.New()
						.Set(a.MainQuestChangeList);
				JobHelper.Push(Jobs.ApplyNonAssets(nassetArgs));

				JobHelper.Push(() => ManagerBase<EventLogManager>.Instance.OnMainQuestFacilityAction(mainQuestRef, EventLogArgs.New(null, nassetArgs)));
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
		});
	}

	/// <summary>
	/// openHandler runs only on success, after the raft change job when one was queued.
	/// </summary>
	public static void SendRaftOpen(Action openHandler)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new QuavaRix.RaftOpenReq())
		.Ack<QuavaRix.RaftOpenAck>((a, context) =>
		{
			if (a.Result == QuavaRix.RaftResult.Success)
			{
				// A null RaftChangeList only means no raft job is queued; it is not treated as a
				// failure.
				JobHelper.PushIf(a.RaftChangeList != null, Jobs.ApplyRaftChange(a.RaftChangeList));
				JobHelper.Push(openHandler);
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
		});
	}

	/// <summary>
	/// crystal is sent as the cost. UnderflowCrystal queues underflowCrystalHandler instead of a
	/// warning, and ackHandler runs only on success.
	/// </summary>
	public static void SendRaftOpenNow(int crystal, Action ackHandler, Action underflowCrystalHandler)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new QuavaRix.RaftOpenNowReq { CostCrystal = crystal })
		.Ack<QuavaRix.RaftOpenNowAck>((_, context) =>
		{
			switch (_.Result)
			{
				case QuavaRix.RaftResult.Success:
					JobHelper.PushIf(_.RaftChangeList != null, Jobs.ApplyRaftChange(_.RaftChangeList));
					JobHelper.PushIf(_.MoneyChangeList != null, Jobs.ApplyAvatarMoneyChange(_.MoneyChangeList));
					JobHelper.PushIf(_.MoneyAchieveEventChangeList != null, Jobs.ApplyMoneyAchieveEventChanges(_.MoneyAchieveEventChangeList));

					JobHelper.Push(ackHandler);
					// The log receives the raw money change list even when it was null and its
					// apply job was skipped.
					JobHelper.Push(() => ManagerBase<EventLogManager>.Instance.OnMoneyChanged(EventSources.RaftOpenNow, _.MoneyChangeList));
					break;

				case QuavaRix.RaftResult.UnderflowCrystal:
					JobHelper.Push(underflowCrystalHandler);
					break;

				default:
					JobHelper.Push(Jobs.WarningMessage(_.Result.ToString(), _));
					break;
			}
		});
	}

	/// <summary>
	/// Only the box number is sent, narrowed to short, so a boxNo of 40000 wraps to -25536.
	/// </summary>
	public static void SendRaftBoxNeedHelp(int boxNo, int stuffRefID, int count, GOAction nextFun)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new QuavaRix.RaftBoxNeedHelpReq { BoxNo = (short)boxNo })
		.Ack<QuavaRix.RaftBoxNeedHelpAck>((a, context) =>
		{
			if (a.Result == QuavaRix.RaftResult.Success)
			{
				JobHelper.PushIf(a.RaftChangeList != null, Jobs.ApplyRaftChange(a.RaftChangeList));
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}

			// nextFun is queued after either branch, behind the raft change job or the warning.
			JobHelper.PushIf(nextFun, () => nextFun.Do());
		});
	}

	/// <summary>
	/// The three fx ids ride on the asset args into AcquireAssets. Main quest, bingo and raft
	/// changes are queued after the assets, and then the log entry keyed by boxNo.
	/// </summary>
	public static void SendRaftBoxSupply(int boxNo, long coinFx, long expFx, long heartFx, GOAction nextFun)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new QuavaRix.RaftBoxSupplyReq { BoxNo = (short)boxNo })
		.Ack<QuavaRix.RaftBoxSupplyAck>((a, context) =>
		{
			if (a.Result == QuavaRix.RaftResult.Success)
			{
				var assetArgs = AssetArgs.New()
						.Set(a.LevelChangeList)
						.Set(a.MoneyChangeList)
						.Set(a.BarnChangeList)
						.Set(a.SiloChangeList)
						.Set(a.TicketChangeList)
						.SetExpFxID(expFx).SetCoinFxID(coinFx).SetHeartFxID(heartFx);
				JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.AcquireAssets(Vector2.zero, assetArgs, false));

				var nassetArgs = NonAssetArgs.New()
						.Set(a.MainQuestChangeList);
				JobHelper.Push(Jobs.ApplyNonAssets(nassetArgs));

				JobHelper.PushIf(a.BingoChangeList != null, Jobs.ApplyBingoChange(a.BingoChangeList));
				JobHelper.PushIf(a.RaftChangeList != null, Jobs.ApplyRaftChange(a.RaftChangeList));

				JobHelper.Push(() => ManagerBase<EventLogManager>.Instance.OnRaftBoxSupply(boxNo, EventLogArgs.New(assetArgs, nassetArgs)));
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}

			JobHelper.PushIf(nextFun, () => nextFun.Do());
		});
	}

	/// <summary>
	/// Marks the raft locked before sending. The ack queues the unlock first, ahead of any apply or
	/// warning job, whereas the quest methods unlock last.
	/// </summary>
	public static void SendRaftClose(int rewardCoin, int rewardPoint, bool autoClose)
	{
		var d = ManagerBase<DataManager>.Instance.GetRaft();
		d.Locked = true;

		ManagerBase<NetworkManager>.Instance.SendToTS(new QuavaRix.RaftCloseReq { RewardCoin = rewardCoin, RewardRaftPoint = rewardPoint })
		.Ack<QuavaRix.RaftCloseAck>((a, context) =>
		{
			JobHelper.Push(() =>
			{
				// Fetched again inside the job rather than reusing d, so the unlock lands on
				// whichever raft DataManager holds when the job runs.
				var raft = ManagerBase<DataManager>.Instance.GetRaft();
				raft.Locked = false;
			});

			if (a.Result == QuavaRix.RaftResult.Success)
			{
				var assetArgs = AssetArgs.New()
						.Set(a.LevelChangeList)
						.Set(a.MoneyChangeList)
						.Set(a.TicketChangeList)
						.Set(a.FameChangeList);
				JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.AcquireAssets(Vector2.zero, assetArgs, false));

				var nassetArgs = NonAssetArgs.New()
						.Set(a.MainQuestChangeList);
				JobHelper.Push(Jobs.ApplyNonAssets(nassetArgs));

				JobHelper.PushIf(a.BingoChangeList != null, Jobs.ApplyBingoChange(a.BingoChangeList));
				JobHelper.PushIf(a.RaftChangeList != null, Jobs.ApplyRaftChange(a.RaftChangeList));
				JobHelper.PushIf(a.AchievementChangeList != null, Jobs.ApplyAchievementChange(a.AchievementChangeList));
				JobHelper.PushIf(a.GoalItemEventChangeList != null, Jobs.ApplyGoalItemEventChange(a.GoalItemEventChangeList));
				JobHelper.PushIf(a.GoalAchieveEventChangeList != null, Jobs.ApplyGoalAchieveEventChange(a.GoalAchieveEventChangeList));

				JobHelper.Push(() => ManagerBase<EventLogManager>.Instance.OnRaftClose(autoClose, EventLogArgs.New(assetArgs, nassetArgs)));
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
		});
	}

	/// <summary>
	/// residentID is read when the request is sent, so the log entry names the resident who was
	/// current then, not at ack time. Fame is acquired here in addition to the lists
	/// SendRaftBoxSupply handles.
	/// </summary>
	public static void SendRaftBoxSupplyHelp(int boxNo, long coinFx, long expFx, long heartFx, GOAction nextFun)
	{
		var residentID = ManagerBase<DataManager>.Instance.GetResident().ID;

		ManagerBase<NetworkManager>.Instance.SendToTS(new QuavaRix.RaftBoxSupplyHelpReq { BoxNo = (short)boxNo })
		.Ack<QuavaRix.RaftBoxSupplyHelpAck>((a, context) =>
		{
			if (a.Result == QuavaRix.RaftResult.Success)
			{
				var assetArgs = AssetArgs.New()
						.Set(a.LevelChangeList)
						.Set(a.MoneyChangeList)
						.Set(a.BarnChangeList)
						.Set(a.SiloChangeList)
						.Set(a.TicketChangeList)
						.Set(a.FameChangeList)
						.SetExpFxID(expFx).SetCoinFxID(coinFx).SetHeartFxID(heartFx);
				JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.AcquireAssets(Vector2.zero, assetArgs, false));

				var nassetArgs = NonAssetArgs.New()
						.Set(a.MainQuestChangeList);
				JobHelper.Push(Jobs.ApplyNonAssets(nassetArgs));

				JobHelper.PushIf(a.BingoChangeList != null, Jobs.ApplyBingoChange(a.BingoChangeList));
				JobHelper.PushIf(a.RaftChangeList != null, Jobs.ApplyRaftChange(a.RaftChangeList));

				JobHelper.Push(() => ManagerBase<EventLogManager>.Instance.OnRaftBoxSupplyHelp(residentID, EventLogArgs.New(assetArgs, nassetArgs)));
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}

			JobHelper.PushIf(nextFun, () => nextFun.Do());
		});
	}

	/// <summary>
	/// Applies only the raft change list and then queues nextFun, whatever the result.
	/// </summary>
	public static void SendRaftBoxHelpClose(int boxNo, GOAction nextFun)
	{
		var residentID = ManagerBase<DataManager>.Instance.GetResident().ID;

		ManagerBase<NetworkManager>.Instance.SendToTS(new QuavaRix.RaftBoxHelpCloseReq { BoxNo = (short)boxNo })
		.Ack<QuavaRix.RaftBoxHelpCloseAck>((a, context) =>
		{
			if (a.Result == QuavaRix.RaftResult.Success)
			{
				JobHelper.PushIf(a.RaftChangeList != null, Jobs.ApplyRaftChange(a.RaftChangeList));
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}

			JobHelper.PushIf(nextFun, () => nextFun.Do());
		});
	}

	/// <summary>
	/// nextFun is queued with Push, not PushIf, on both branches. The log receives the raw money
	/// change list.
	/// </summary>
	public static void SendRanchAdd(int ranchRefId, QuavaRix.GrPos pos, QuavaRix.Blueprint.Direction dir, GOAction nextFun)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new QuavaRix.RanchAddReq
		{
			RanchRef = ranchRefId,
			Pos = pos,
			Direction = dir
		})
			.Ack<QuavaRix.RanchAddAck>((_, context) =>
			{
				if (_.Result == QuavaRix.RanchResult.Success)
				{
					JobHelper.PushIf(_.RanchChangeList != null, Jobs.ApplyRanchChange(_.RanchChangeList));
					JobHelper.PushIf(_.MoneyChangeList != null, Jobs.ApplyAvatarMoneyChange(_.MoneyChangeList));

					JobHelper.Push(() => ManagerBase<EventLogManager>.Instance.OnRanchAdd(ranchRefId, _.MoneyChangeList));
				}
				else
				{
					JobHelper.Push(Jobs.WarningMessage(_.Result.ToString(), _));
				}
				JobHelper.Push(nextFun);
			});
	}

	/// <summary>
	/// Keeps the returned request object before attaching the ack handler. A move queues no log
	/// entry and offers no callback.
	/// </summary>
	public static void SendRanchMove(int ranchNo, QuavaRix.GrPos pos, QuavaRix.Blueprint.Direction dir)
	{
		var nbgObj = ManagerBase<NetworkManager>.Instance.SendToTS(new QuavaRix.RanchMoveReq
		{
			RanchNo = ranchNo,
			Pos = pos,
			Direction = dir
		});

		nbgObj.Ack<QuavaRix.RanchMoveAck>((a, context) =>
		{
			if (a.Result == QuavaRix.RanchResult.Success)
			{
				JobHelper.PushIf(a.RanchChangeList != null, Jobs.ApplyRanchChange(a.RanchChangeList));
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
		});
	}

	/// <summary>
	/// ranchNo identifies the placed ranch in the request; ranchRefID is used only for the log
	/// entry.
	/// </summary>
	public static void SendRanchRemove(int ranchNo, int ranchRefID)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new QuavaRix.RanchRemoveReq { RanchNo = ranchNo })
		.Ack<QuavaRix.RanchRemoveAck>((a, context) =>
		{
			if (a.Result == QuavaRix.RanchResult.Success)
			{
				JobHelper.PushIf(a.RanchChangeList != null, Jobs.ApplyRanchChange(a.RanchChangeList));

				JobHelper.Push(() => ManagerBase<EventLogManager>.Instance.OnRanchRemove(ranchRefID));
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
		});
	}

	/// <summary>
	/// ackHandler is queued on every result, after the ranch, quest and log jobs or after the
	/// warning.
	/// </summary>
	public static void SendRanchComplete(int ranchNo, Action ackHandler)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new QuavaRix.RanchCompleteReq { RanchNo = ranchNo })
		.Ack<QuavaRix.RanchCompleteAck>((a, context) =>
		{
			if (a.Result == QuavaRix.RanchResult.Success)
			{
				JobHelper.PushIf(a.RanchChangeList != null, Jobs.ApplyRanchChange(a.RanchChangeList));

				var nassetArgs = NonAssetArgs.New()
										.Set(a.MainQuestChangeList)
										.Set(a.SideQuestChangeList);
				JobHelper.Push(Jobs.ApplyNonAssets(nassetArgs));
				
				JobHelper.Push(() => ManagerBase<EventLogManager>.Instance.OnRanchComplete(nassetArgs));
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}

			JobHelper.Push(ackHandler);
		});
	}

	/// <summary>
	/// On success the money job is queued without an IsEmpty check. On UnderflowCrystal,
	/// underflowCrystalHandler runs, and ackHandler is queued after every branch, so it follows the
	/// underflow handler too.
	/// </summary>
	public static void SendRanchCompleteNow(int ranchNo, int ranchRefID, int costCrystalSum, Action ackHandler, Action underflowCrystalHandler)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new QuavaRix.RanchCompleteNowReq
		{
			RanchNo = ranchNo,
			CostCrystalSum = costCrystalSum
		})
			.Ack<QuavaRix.RanchCompleteNowAck>((a, context) =>
			{
				if (a.Result == QuavaRix.RanchResult.Success)
				{
					var assetArgs = AssetArgs.New().Set(a.MoneyChangeList);
					JobHelper.Push(Jobs.ApplyAssets(assetArgs));

					var nassetArgs = NonAssetArgs.New()
											.Set(a.MainQuestChangeList)
											.Set(a.SideQuestChangeList);
					JobHelper.Push(Jobs.ApplyNonAssets(nassetArgs));

					JobHelper.PushIf(a.RanchChangeList != null, Jobs.ApplyRanchChange(a.RanchChangeList));
					JobHelper.PushIf(a.MoneyAchieveEventChangeList != null, Jobs.ApplyMoneyAchieveEventChanges(a.MoneyAchieveEventChangeList));

					JobHelper.Push(() => ManagerBase<EventLogManager>.Instance.OnRanchCompleteNow(ranchRefID, EventLogArgs.New(assetArgs, nassetArgs)));
				}
				else if (a.Result == QuavaRix.RanchResult.UnderflowCrystal)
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

	/// <summary>
	/// The ranking is stored under its category and period before nextFun runs. On failure only the
	/// warning is queued and nextFun never runs.
	/// </summary>
	public static void SendRankingRecord(Blueprint.RankingPeriod period, Blueprint.RankingCategory category, GOAction nextFun)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new QuavaRix.RankingRecordReq { Period = period, Category = category })
		.Ack<QuavaRix.RankingRecordAck>((_, context) =>
		{
			if (_.Result == QuavaRix.RankingResult.Success)
			{
				JobHelper.Push(() => ManagerBase<DataManager>.Instance.GetRankingListData().SetRankingData(category, period, _.Ranking));
				JobHelper.Push(() => nextFun.Do());
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(_.Result.ToString(), _));
			}
		});
	}

	/// <summary>
	/// Only avatarId is sent, and ackHandler receives the returned ranker on success only.
	/// </summary>
	public static void SendRankingRanker(long avatarId, int rank, GOAction<QuavaRix.RankingRanker> ackHandler = null)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new QuavaRix.RankingRankerReq { AvatarId = avatarId })
		.Ack<QuavaRix.RankingRankerAck>((_, context) =>
		{
			if (_.Result == QuavaRix.RankingResult.Success)
			{
				JobHelper.PushIf(ackHandler, () => ackHandler.Do(_.Ranker));
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(_.Result.ToString(), _));
			}
		});
	}

	/// <summary>
	/// A successful ack with a null ResultRecordList queues nothing at all: no handler call and no
	/// warning.
	/// </summary>
	public static void SendRankingResultRecord(GOAction<List<QuavaRix.RankingResultRecord>> ackHandler = null)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new QuavaRix.RankingResultRecordReq())
		.Ack<QuavaRix.RankingResultRecordAck>((_, context) =>
		{
			if (_.Result == QuavaRix.RankingResult.Success)
			{
				if (_.ResultRecordList != null)
				{
					JobHelper.PushIf(ackHandler, () => ackHandler.Do(_.ResultRecordList));
				}
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(_.Result.ToString(), _));
			}
		});
	}

	/// <summary>
	/// Period is always Daily, and storageFxID serves as both the barn and the silo fx id. Ranking
	/// changes are queued before the assets and mail, and the log entry is keyed by category.
	/// </summary>
	public static void SendRankingRewardCollect(Blueprint.RankingCategory category, long turnId, long storageFxID, long coinFxID, long crystalFxID, long heartFxID)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new QuavaRix.RankingRewardCollectReq { Period = Blueprint.RankingPeriod.Daily, Category = category, TurnId = turnId })
		.Ack<QuavaRix.RankingRewardCollectAck>((a, context) =>
		{
			if (a.Result == QuavaRix.RankingResult.Success)
			{
				JobHelper.PushIf(a.RankingChangeList != null, Jobs.ApplyRankingChanges(a.RankingChangeList));

				var assetArgs = AssetArgs.New()
						.Set(a.MoneyChangeList)
						.Set(a.BarnChangeList)
						.Set(a.SiloChangeList)
						.Set(a.ClothBagChangeList)
						.Set(a.FurnitureChangeList)
						.SetCrystalFxID(crystalFxID).SetCoinFxID(coinFxID).SetHeartFxID(heartFxID).SetBarnFxID(storageFxID).SetSiloFxID(storageFxID);
				// Assets are applied only when some came back; mail changes use Vector2.zero as
				// their position.
				JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.ApplyAssets(assetArgs));

				var nassetArgs = NonAssetArgs.New()
						.Set(Vector2.zero, a.MailChangeList);
				JobHelper.Push(Jobs.ApplyNonAssets(nassetArgs));

				JobHelper.Push(() => ManagerBase<EventLogManager>.Instance.OnRankingRewardCollect(category, EventLogArgs.New(assetArgs, nassetArgs)));
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
		});
	}
}
