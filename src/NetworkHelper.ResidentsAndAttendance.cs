/*
 * Sends dweller, attendance, event-reward and Facebook-account requests to the server through
 * NetworkManager.SendToTS, and handles each reply in a typed callback registered with Ack. Every
 * callback checks the reply's Result enum first. On success it builds AssetArgs and NonAssetArgs
 * from the reply's change lists and pushes jobs that apply them, refresh any open widget and
 * report to EventLogManager. On other results it pushes a localized alert or a generic warning. No
 * callback changes game state directly; each step is handed to JobHelper as a pushed job, and the
 * order of the pushes is the order in which the steps are handed over.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using QuavaRix;
using UnityEngine;
using UnityEngine.Serialization;

public static partial class NetworkHelper
{
	/// <summary>
	/// dwellerID goes to the server as DwellerGroupRef, and dwellerRefID is used only in the event
	/// log. nextFun is pushed after every result branch, so the caller is called back on failure as
	/// well as on success.
	/// </summary>
	public static void SendDwellerActionRun(int dwellerID, int dwellerRefID, [CanBeNull] GOAction nextFun)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new DwellerActionRunReq
		{
			DwellerGroupRef = dwellerID
		}).Ack(delegate(DwellerActionRunAck a, NetJobContext context)
		{
			if (a.Result == DwellerActionResult.Success)
			{
				// The ApplyDwellerActionChanges job is built before PushIf runs, because C#
				// evaluates arguments first, so it is created even when PushIf then skips it for
				// the change list.
				JobHelper.PushIf(a.DwellerActionChangeList, Jobs.ApplyDwellerActionChanges(a.DwellerActionChangeList));
				JobHelper.Push(delegate
				{
					// The extra arguments 0 and null are passed as given, and the log entry
					// carries only the dweller reference.
					ManagerBase<EventLogManager>.Instance.OnDwellerAction(dwellerRefID, 0, null);
				});
			}
			else if (a.Result == DwellerActionResult.BadDwellerOrderState)
			{
				// BadDwellerOrderState gets its own info alert instead of the generic warning that
				// the else branch pushes for every other result.
				JobHelper.Push(delegate
				{
					ManagerBase<WidgetManager>.Instance.Alert(AlertMessageType.Info, "Dweller_Order_CannotRun");
				});
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
			// The delegate is handed over only through PushIf gated on nextFun, which is marked
			// CanBeNull, so a caller may pass null.
			JobHelper.PushIf(nextFun, delegate
			{
				nextFun.Do();
			});
		});
	}

	/// <summary>
	/// Unlike SendDwellerActionRun, nextFun here is pushed only on success. A failed stop shows
	/// just the warning and never calls the caller back.
	/// </summary>
	public static void SendDwellerActionStop(int groupID, int dwellerRefID, [CanBeNull] GOAction nextFun, bool refresh)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new DwellerActionStopReq
		{
			DwellerGroupRef = groupID
		}).Ack(delegate(DwellerActionStopAck a, NetJobContext context)
		{
			if (a.Result == DwellerActionResult.Success)
			{
				JobHelper.PushIf(a.DwellerActionChangeList, Jobs.ApplyDwellerActionChanges(a.DwellerActionChangeList));
				JobHelper.PushIf(nextFun, delegate
				{
					nextFun.Do();
				});
				// The refresh job is pushed after nextFun, and it checks IsWidgetActive before
				// GetWidget, so nothing is fetched when the Dweller Widget is closed.
				if (refresh)
				{
					JobHelper.Push(delegate
					{
						if (ManagerBase<WidgetManager>.Instance.IsWidgetActive("Dweller Widget"))
						{
							ManagerBase<WidgetManager>.Instance.GetWidget<DwellerWidget>("Dweller Widget").RefreshView();
						}
					});
				}
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
		});
	}

	/// <summary>
	/// The request has no fields, so the server decides the size of the increase. The client learns
	/// the result only from DwellerActionChangeList.
	/// </summary>
	public static void SendDwellerActionCapacityIncrease()
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new DwellerActionCapacityIncreaseReq()).Ack(delegate(DwellerActionCapacityIncreaseAck a, NetJobContext context)
		{
			if (a.Result == DwellerActionResult.Success)
			{
				JobHelper.PushIf(a.DwellerActionChangeList, Jobs.ApplyDwellerActionChanges(a.DwellerActionChangeList));
				JobHelper.Push(delegate
				{
					// The widget check runs inside the pushed job, not in the callback, so it sees
					// whether the widget is open at the time the job runs.
					if (ManagerBase<WidgetManager>.Instance.IsWidgetActive("Dweller Widget"))
					{
						ManagerBase<WidgetManager>.Instance.GetWidget<DwellerWidget>("Dweller Widget").RefreshView();
					}
				});
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
		});
	}

	/// <summary>
	/// boxNo and count are narrowed to short below, and C#'s default unchecked conversion wraps
	/// values outside the short range. For example, 40000 becomes -25536. coinFxId and expFxId are
	/// only copied into the AssetArgs.
	/// </summary>
	public static void SendDwellerMissionBoxSupply(int missionNo, int boxNo, int count, GOAction nextFun, long coinFxId, long expFxId)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new DwellerMissionBoxSupplyReq
		{
			MissionNo = missionNo,
			BoxNo = (short)boxNo,
			Count = (short)count
		}).Ack(delegate(DwellerMissionBoxSupplyAck a, NetJobContext context)
		{
			if (a.Result == DwellerMissionResult.Success)
			{
				JobHelper.PushIf(a.DwellerMissionChangeList, Jobs.ApplyDwellerMissionChanges(a.DwellerMissionChangeList));
				// The level, silo and barn lists go through ApplyAssets, which takes no position,
				// together with the two effect ids supplied by the caller. The same assetArgs
				// instance is captured by the event-log job below.
				AssetArgs assetArgs = AssetArgs.New().Set(a.LevelChangeList).Set(a.SiloChangeList).Set(a.BarnChangeList).SetExpFxID(expFxId).SetCoinFxID(coinFxId);
				JobHelper.Push(Jobs.ApplyAssets(assetArgs));
				// On success the mission widget refresh is pushed before nextFun, and the event
				// log is pushed after it.
				JobHelper.Push(delegate
				{
					if (ManagerBase<WidgetManager>.Instance.IsWidgetActive("Dweller Mission Widget"))
					{
						ManagerBase<WidgetManager>.Instance.GetWidget<DwellerMissionWidget>("Dweller Mission Widget").RefreshView();
					}
				});
				JobHelper.PushIf(nextFun, delegate
				{
					nextFun.Do();
				});
				JobHelper.Push(delegate
				{
					ManagerBase<EventLogManager>.Instance.OnDwellerMissionBoxSupply(missionNo, boxNo, assetArgs);
				});
			}
			else if (a.Result == DwellerMissionResult.UnderflowStuff)
			{
				// UnderflowStuff shows a try-again prompt, not a warning. nextFun is not pushed on
				// this path or any other failure.
				JobHelper.Push(delegate
				{
					ManagerBase<WidgetManager>.Instance.Alert(AlertMessageType.Info, "Alert_TryAgain");
				});
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
		});
	}

	/// <summary>
	/// nextFun is a Core.Action, not a GOAction. It is pushed with a plain Push after all branches,
	/// with no null gate here.
	/// </summary>
	public static void SendDwellerMissionClose(int dwellerRefID, int missonNo, Core.Action nextFun)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new DwellerMissionCloseReq
		{
			MissionNo = missonNo
		}).Ack(delegate(DwellerMissionCloseAck a, NetJobContext context)
		{
			if (a.Result == DwellerMissionResult.Success)
			{
				// Only the cloth bag list is read as assets. AcquireAssets is pushed only when
				// that list produces a non-empty AssetArgs, and it runs at Vector2.zero because
				// this method takes no screen position.
				AssetArgs assetArgs = AssetArgs.New().Set(a.ClothBagChangeList);
				JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.AcquireAssets(Vector2.zero, assetArgs, false));
				// The mail list is wrapped and ApplyNonAssets is pushed without an emptiness
				// check, unlike the asset job above it.
				NonAssetArgs nassetArgs = NonAssetArgs.New().Set(Vector2.zero, a.MailChangeList);
				JobHelper.Push(Jobs.ApplyNonAssets(nassetArgs));
				JobHelper.PushIf(a.DwellerMissionChangeList, Jobs.ApplyDwellerMissionChanges(a.DwellerMissionChangeList));
				JobHelper.Push(delegate
				{
					if (ManagerBase<WidgetManager>.Instance.IsWidgetActive("Dweller Mission Widget"))
					{
						ManagerBase<WidgetManager>.Instance.GetWidget<DwellerMissionWidget>("Dweller Mission Widget").RefreshView();
					}
				});
				JobHelper.Push(delegate
				{
					// EventLogArgs combines both the asset and non-asset args, so the log entry
					// covers both the cloth rewards and the mails.
					ManagerBase<EventLogManager>.Instance.OnDwellerMissionClose(dwellerRefID, missonNo, EventLogArgs.New(assetArgs, nassetArgs));
				});
			}
			else if (a.Result == DwellerMissionResult.OverflowClothBag)
			{
				JobHelper.Push(delegate
				{
					ManagerBase<WidgetManager>.Instance.Alert(AlertMessageType.Prohibition, "Alert_OverflowClothBag");
				});
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
			// This runs for success, OverflowClothBag and the generic warning alike.
			JobHelper.Push(nextFun);
		});
	}

	/// <summary>
	/// itemList is placed into the request as the same reference the caller passed.
	/// </summary>
	public static void SendDwellerOrderSupply(int dwellerGroupRef, List<int> itemList, GOAction nextFun)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new DwellerOrderSupplyReq
		{
			DwellerGroupRef = dwellerGroupRef,
			ItemList = itemList
		}).Ack(delegate(DwellerOrderSupplyAck _, NetJobContext context)
		{
			if (_.Result == DwellerOrderResult.Success)
			{
				JobHelper.PushIf(_.DwellerOrderChangeList, Jobs.ApplyDwellerOrderChanges(_.DwellerOrderChangeList));
				// AcquireAssets is pushed on every success, even when both silo and barn lists are
				// empty, because there is no IsEmpty gate here unlike the other methods.
				JobHelper.Push(Jobs.AcquireAssets(Vector2.zero, AssetArgs.New().Set(_.SiloChangeList).Set(_.BarnChangeList), false));
				JobHelper.Push(delegate
				{
					// The event log gets the raw barn and silo lists from the reply, not the
					// AssetArgs built from them.
					ManagerBase<EventLogManager>.Instance.OnDwellerOrderSupply(dwellerGroupRef, _.BarnChangeList, _.SiloChangeList);
				});
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(_.Result.ToString(), _));
			}
			JobHelper.PushIf(nextFun, delegate
			{
				nextFun.Do();
			});
		});
	}

	public static void SendDwellerOrderCollect(int dwellerGroupRef, GOAction nextFun)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new DwellerOrderCollectReq
		{
			DwellerGroupRef = dwellerGroupRef
		}).Ack(delegate(DwellerOrderCollectAck a, NetJobContext context)
		{
			if (a.Result == DwellerOrderResult.Success)
			{
				// The reward can come from six asset lists. Money is not among them, unlike the
				// attendance rewards further down.
				AssetArgs assetArgs = AssetArgs.New().Set(a.SiloChangeList).Set(a.BarnChangeList).Set(a.ClothBagChangeList).Set(a.FurnitureChangeList).Set(a.TicketChangeList).Set(a.ArtifactChangeList);
				JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.AcquireAssets(Vector2.zero, assetArgs, false));
				NonAssetArgs nassetArgs = NonAssetArgs.New().Set(Vector2.zero, a.MailChangeList);
				JobHelper.Push(Jobs.ApplyNonAssets(nassetArgs));
				JobHelper.PushIf(a.DwellerOrderChangeList, Jobs.ApplyDwellerOrderChanges(a.DwellerOrderChangeList));
				JobHelper.Push(delegate
				{
					ManagerBase<EventLogManager>.Instance.OnDwellerOrderCollect(dwellerGroupRef, EventLogArgs.New(assetArgs, nassetArgs));
				});
			}
			else if (a.Result == DwellerOrderResult.OverflowStuff)
			{
				JobHelper.Push(delegate
				{
					ManagerBase<WidgetManager>.Instance.Alert(AlertMessageType.Prohibition, "Alert_StorageFull");
				});
			}
			else if (a.Result == DwellerOrderResult.OverflowClothBag)
			{
				JobHelper.Push(delegate
				{
					ManagerBase<WidgetManager>.Instance.Alert(AlertMessageType.Prohibition, "Alert_OverflowClothBag");
				});
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
			// nextFun follows every branch, including both overflow alerts.
			JobHelper.PushIf(nextFun, delegate
			{
				nextFun.Do();
			});
		});
	}

	/// <summary>
	/// ackHandler receives the raw DwellerResult on every outcome, so a caller can react to
	/// failures as well as success. position is the screen point where the acquired tickets are
	/// shown.
	/// </summary>
	public static void SendDwellerTicketExchange(Vector2 position, int sourceTicketRef, int targetTicketRef, int sourceTicketCount, GOAction<DwellerResult> ackHandler = null)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new DwellerTicketExchangeReq
		{
			SourceTicketRef = sourceTicketRef,
			TargetTicketRef = targetTicketRef,
			SourceTicketCount = sourceTicketCount
		}).Ack(delegate(DwellerTicketExchangeAck _, NetJobContext context)
		{
			if (_.Result == DwellerResult.Success)
			{
				// The AcquireAssets job is gated on the ticket change list itself, not on
				// AssetArgs.IsEmpty.
				JobHelper.PushIf(_.TicketChangeList, Jobs.AcquireAssets(position, AssetArgs.New().Set(_.TicketChangeList), false));
				JobHelper.Push(delegate
				{
					ManagerBase<EventLogManager>.Instance.OnTicketChanged(EventSources.DwellerTicketExchange, _.TicketChangeList);
				});
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(_.Result.ToString(), _));
			}
			JobHelper.PushIf(ackHandler, delegate
			{
				ackHandler.Do(_.Result);
			});
		});
	}

	/// <summary>
	/// costCrystal is sent to the server as the client's expected price, and the money that is
	/// actually deducted arrives in MoneyChangeList.
	/// </summary>
	public static void SendDwellerOrderTimeSkip(int dwellerGroupRef, int costCrystal, GOAction nextFun)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new DwellerOrderTimeSkipReq
		{
			DwellerGroupRef = dwellerGroupRef,
			CostCrystal = costCrystal
		}).Ack(delegate(DwellerOrderTimeSkipAck a, NetJobContext context)
		{
			if (a.Result == DwellerOrderResult.Success)
			{
				AssetArgs assetArgs = AssetArgs.New().Set(a.MoneyChangeList);
				// The money change uses ApplyAssets, with no position, instead of AcquireAssets,
				// and it is pushed before the order and money-achieve-event updates.
				JobHelper.Push(Jobs.ApplyAssets(assetArgs));
				JobHelper.PushIf(a.DwellerOrderChangeList, Jobs.ApplyDwellerOrderChanges(a.DwellerOrderChangeList));
				JobHelper.PushIf(a.MoneyAchieveEventChangeList, Jobs.ApplyMoneyAchieveEventChanges(a.MoneyAchieveEventChangeList));
				JobHelper.Push(delegate
				{
					ManagerBase<EventLogManager>.Instance.OnDwellerOrderTimeSkip(dwellerGroupRef, assetArgs);
				});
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
	/// month and dayNo identify the attended day, and position is the screen point from which the
	/// acquired rewards are shown. No callback parameter exists, so the caller cannot tell success
	/// from failure.
	/// </summary>
	public static void SendAttendanceBasicAttend(short month, short dayNo, Vector2 position)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new AttendanceBasicAttendReq
		{
			Month = month,
			DayNo = dayNo
		}).Ack(delegate(AttendanceBasicAttendAck a, NetJobContext context)
		{
			if (a.Result == AttendanceBasicResult.Success)
			{
				// Here the attendance state change is pushed before the rewards. The event
				// attendance methods below push it after the rewards.
				JobHelper.PushIf(a.AttendanceBasicChangeList, Jobs.ApplyAttendanceChanges(a.AttendanceBasicChangeList));
				AssetArgs assetArgs = AssetArgs.New().Set(a.MoneyChangeList).Set(a.BarnChangeList).Set(a.SiloChangeList).Set(a.ClothBagChangeList).Set(a.FurnitureChangeList).Set(a.ArtifactChangeList).Set(a.TicketChangeList);
				JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.AcquireAssets(position, assetArgs, false));
				NonAssetArgs nassetArgs = NonAssetArgs.New().Set(position, a.MailChangeList);
				JobHelper.Push(Jobs.ApplyNonAssets(nassetArgs));
				JobHelper.Push(delegate
				{
					ManagerBase<EventLogManager>.Instance.OnAttendanceBasicAttend(EventLogArgs.New(assetArgs, nassetArgs));
				});
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
		});
	}

	/// <summary>
	/// The flow is the same as SendAttendanceBasicAttend, plus MoneyAchieveEvent changes, which the
	/// plain attend path does not apply.
	/// </summary>
	public static void SendAttendanceBasicExtraAttend(short month, short dayNo, Vector2 position)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new AttendanceBasicExtraAttendReq
		{
			Month = month,
			DayNo = dayNo
		}).Ack(delegate(AttendanceBasicExtraAttendAck a, NetJobContext context)
		{
			if (a.Result == AttendanceBasicResult.Success)
			{
				JobHelper.PushIf(a.AttendanceBasicChangeList, Jobs.ApplyAttendanceChanges(a.AttendanceBasicChangeList));
				AssetArgs assetArgs = AssetArgs.New().Set(a.MoneyChangeList).Set(a.BarnChangeList).Set(a.SiloChangeList).Set(a.ClothBagChangeList).Set(a.FurnitureChangeList).Set(a.ArtifactChangeList).Set(a.TicketChangeList);
				JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.AcquireAssets(position, assetArgs, false));
				NonAssetArgs nassetArgs = NonAssetArgs.New().Set(position, a.MailChangeList);
				JobHelper.Push(Jobs.ApplyNonAssets(nassetArgs));
				JobHelper.PushIf(a.MoneyAchieveEventChangeList, Jobs.ApplyMoneyAchieveEventChanges(a.MoneyAchieveEventChangeList));
				JobHelper.Push(delegate
				{
					ManagerBase<EventLogManager>.Instance.OnAttendanceBasicExtraAttend(EventLogArgs.New(assetArgs, nassetArgs));
				});
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
		});
	}

	/// <summary>
	/// eventId is sent as AttendanceEventRef. The reward set is the same seven asset lists as basic
	/// attendance, in a different Set order.
	/// </summary>
	public static void SendAttendanceEventAttend(Vector2 position, int eventId, short dayNo)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new AttendanceEventAttendReq
		{
			AttendanceEventRef = eventId,
			DayNo = dayNo
		}).Ack(delegate(AttendanceEventAttendAck a, NetJobContext context)
		{
			if (a.Result == AttendanceEventResult.Success)
			{
				AssetArgs assetArgs = AssetArgs.New().Set(a.MoneyChangeList).Set(a.SiloChangeList).Set(a.BarnChangeList).Set(a.ClothBagChangeList).Set(a.FurnitureChangeList).Set(a.TicketChangeList).Set(a.ArtifactChangeList);
				JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.AcquireAssets(position, assetArgs, false));
				NonAssetArgs nassetArgs = NonAssetArgs.New().Set(position, a.MailChangeList);
				JobHelper.Push(Jobs.ApplyNonAssets(nassetArgs));
				JobHelper.PushIf(a.AttendanceEventChangeList, Jobs.ApplyAttendanceEventChanges(a.AttendanceEventChangeList));
				JobHelper.Push(delegate
				{
					ManagerBase<EventLogManager>.Instance.OnAttendanceEventAttend(EventLogArgs.New(assetArgs, nassetArgs));
				});
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
		});
	}

	/// <summary>
	/// There is no day number; the request names only the event, for its overall reward.
	/// </summary>
	public static void SendAttendanceEventReward(Vector2 position, int eventId)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new AttendanceEventRewardReq
		{
			AttendanceEventRef = eventId
		}).Ack(delegate(AttendanceEventRewardAck a, NetJobContext context)
		{
			if (a.Result == AttendanceEventResult.Success)
			{
				AssetArgs assetArgs = AssetArgs.New().Set(a.MoneyChangeList).Set(a.SiloChangeList).Set(a.BarnChangeList).Set(a.ClothBagChangeList).Set(a.FurnitureChangeList).Set(a.TicketChangeList).Set(a.ArtifactChangeList);
				JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.AcquireAssets(position, assetArgs, false));
				NonAssetArgs nassetArgs = NonAssetArgs.New().Set(position, a.MailChangeList);
				JobHelper.Push(Jobs.ApplyNonAssets(nassetArgs));
				JobHelper.PushIf(a.AttendanceEventChangeList, Jobs.ApplyAttendanceEventChanges(a.AttendanceEventChangeList));
				JobHelper.Push(delegate
				{
					ManagerBase<EventLogManager>.Instance.OnAttendanceEventReward(EventLogArgs.New(assetArgs, nassetArgs));
				});
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
		});
	}

	/// <summary>
	/// This mirrors SendAttendanceEventAttend, with the comeback-event request, result enum and
	/// change list.
	/// </summary>
	public static void SendAttendanceComebackEventAttend(Vector2 position, int eventId, short dayNo)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new AttendanceComebackEventAttendReq
		{
			AttendanceComebackEventRef = eventId,
			DayNo = dayNo
		}).Ack(delegate(AttendanceComebackEventAttendAck a, NetJobContext context)
		{
			if (a.Result == AttendanceComebackEventResult.Success)
			{
				AssetArgs assetArgs = AssetArgs.New().Set(a.MoneyChangeList).Set(a.SiloChangeList).Set(a.BarnChangeList).Set(a.ClothBagChangeList).Set(a.FurnitureChangeList).Set(a.TicketChangeList).Set(a.ArtifactChangeList);
				JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.AcquireAssets(position, assetArgs, false));
				NonAssetArgs nassetArgs = NonAssetArgs.New().Set(position, a.MailChangeList);
				JobHelper.Push(Jobs.ApplyNonAssets(nassetArgs));
				JobHelper.PushIf(a.AttendanceComebackEventChangeList, Jobs.ApplyAttendanceComebackEventChanges(a.AttendanceComebackEventChangeList));
				JobHelper.Push(delegate
				{
					ManagerBase<EventLogManager>.Instance.OnAttendanceComebackEventAttend(EventLogArgs.New(assetArgs, nassetArgs));
				});
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
		});
	}

	/// <summary>
	/// This mirrors SendAttendanceEventReward for comeback events.
	/// </summary>
	public static void SendAttendanceComebackEventReward(Vector2 position, int eventId)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new AttendanceComebackEventRewardReq
		{
			AttendanceComebackEventRef = eventId
		}).Ack(delegate(AttendanceComebackEventRewardAck a, NetJobContext context)
		{
			if (a.Result == AttendanceComebackEventResult.Success)
			{
				AssetArgs assetArgs = AssetArgs.New().Set(a.MoneyChangeList).Set(a.SiloChangeList).Set(a.BarnChangeList).Set(a.ClothBagChangeList).Set(a.FurnitureChangeList).Set(a.TicketChangeList).Set(a.ArtifactChangeList);
				JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.AcquireAssets(position, assetArgs, false));
				NonAssetArgs nassetArgs = NonAssetArgs.New().Set(position, a.MailChangeList);
				JobHelper.Push(Jobs.ApplyNonAssets(nassetArgs));
				JobHelper.PushIf(a.AttendanceComebackEventChangeList, Jobs.ApplyAttendanceComebackEventChanges(a.AttendanceComebackEventChangeList));
				JobHelper.Push(delegate
				{
					ManagerBase<EventLogManager>.Instance.OnAttendanceComebackEventReward(EventLogArgs.New(assetArgs, nassetArgs));
				});
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
		});
	}

	/// <summary>
	/// stepNo picks which reward tier to collect, and it is passed unchanged into the event log.
	/// The asset set adds SpecialtyChangeList to the usual seven lists.
	/// </summary>
	public static void SendMoneyAchieveEventRewardCollect(int eventId, short stepNo, Vector2 position)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new MoneyAchieveEventRewardCollectReq
		{
			MoneyAchieveEventRef = eventId,
			Step = stepNo
		}).Ack(delegate(MoneyAchieveEventRewardCollectAck a, NetJobContext context)
		{
			if (a.Result == MoneyAchieveEventResult.Success)
			{
				AssetArgs assetArgs = AssetArgs.New().Set(a.MoneyChangeList).Set(a.SiloChangeList).Set(a.BarnChangeList).Set(a.ClothBagChangeList).Set(a.FurnitureChangeList).Set(a.TicketChangeList).Set(a.ArtifactChangeList).Set(a.SpecialtyChangeList);
				JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.AcquireAssets(position, assetArgs, false));
				NonAssetArgs nassetArgs = NonAssetArgs.New().Set(position, a.MailChangeList);
				JobHelper.Push(Jobs.ApplyNonAssets(nassetArgs));
				JobHelper.PushIf(a.MoneyAchieveEventChangeList, Jobs.ApplyMoneyAchieveEventChanges(a.MoneyAchieveEventChangeList));
				JobHelper.Push(delegate
				{
					ManagerBase<EventLogManager>.Instance.OnMoneyAchieveEventRewardCollect(eventId, stepNo, EventLogArgs.New(assetArgs, nassetArgs));
				});
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
		});
	}

	/// <summary>
	/// SaleItemRefID is sent as SaleItemRef. The goal-item event state change is pushed before the
	/// rewards, not after.
	/// </summary>
	public static void SendGoalItemEventRewardCollect(int SaleItemRefID, short step, Vector2 position)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new GoalItemEventRewardCollectReq
		{
			SaleItemRef = SaleItemRefID,
			Step = step
		}).Ack(delegate(GoalItemEventRewardCollectAck a, NetJobContext context)
		{
			if (a.Result == GoalItemEventResult.Success)
			{
				JobHelper.PushIf(a.GoalItemEventChangeList, Jobs.ApplyGoalItemEventChange(a.GoalItemEventChangeList));
				AssetArgs assetArgs = AssetArgs.New().Set(a.MoneyChangeList).Set(a.SiloChangeList).Set(a.BarnChangeList).Set(a.ClothBagChangeList).Set(a.FurnitureChangeList).Set(a.TicketChangeList).Set(a.ArtifactChangeList);
				JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.AcquireAssets(position, assetArgs, false));
				NonAssetArgs nassetArgs = NonAssetArgs.New().Set(position, a.MailChangeList);
				JobHelper.Push(Jobs.ApplyNonAssets(nassetArgs));
				JobHelper.Push(delegate
				{
					ManagerBase<EventLogManager>.Instance.OnGoalItemEventRewardCollect(SaleItemRefID, step, EventLogArgs.New(assetArgs, nassetArgs));
				});
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
		});
	}

	/// <summary>
	/// This matches the goal-item flow, but it includes SpecialtyChangeList and uses the
	/// goal-achieve event request and change list.
	/// </summary>
	public static void SendGoalAchieveEventRewardCollect(int goalAchieveEventRefID, short step, Vector2 position)
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new GoalAchieveEventRewardCollectReq
		{
			GoalAchieveEventRef = goalAchieveEventRefID,
			Step = step
		}).Ack(delegate(GoalAchieveEventRewardCollectAck a, NetJobContext context)
		{
			if (a.Result == GoalAchieveEventResult.Success)
			{
				JobHelper.PushIf(a.GoalAchieveEventChangeList, Jobs.ApplyGoalAchieveEventChange(a.GoalAchieveEventChangeList));
				AssetArgs assetArgs = AssetArgs.New().Set(a.MoneyChangeList).Set(a.SiloChangeList).Set(a.BarnChangeList).Set(a.ClothBagChangeList).Set(a.FurnitureChangeList).Set(a.TicketChangeList).Set(a.ArtifactChangeList).Set(a.SpecialtyChangeList);
				JobHelper.PushIf(!assetArgs.IsEmpty(), Jobs.AcquireAssets(position, assetArgs, false));
				NonAssetArgs nassetArgs = NonAssetArgs.New().Set(position, a.MailChangeList);
				JobHelper.Push(Jobs.ApplyNonAssets(nassetArgs));
				JobHelper.Push(delegate
				{
					ManagerBase<EventLogManager>.Instance.OnGoalAchieveEventRewardCollect(goalAchieveEventRefID, step, EventLogArgs.New(assetArgs, nassetArgs));
				});
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
		});
	}

	/// <summary>
	/// On success the callback pushes nothing, so the client changes no local state. Only a failed
	/// result shows the generic warning.
	/// </summary>
	public static void SendFacebookAccountRegister(long facebookId)
	{
		NetJobContext c = ManagerBase<NetworkManager>.Instance.SendToTS(new FacebookAccountRegisterReq
		{
			FacebookId = facebookId
		});
		c.Ack(delegate(FacebookAccountRegisterAck a, NetJobContext context)
		{
			if (a.Result == FacebookAccountResult.Success)
			{
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
		});
	}

	/// <summary>
	/// On success three separate jobs are pushed, in order: reset the avatar's
	/// FacebookFriendListChecksum to 0, clear the stored FB friend list, then
	/// FacebookHelper.UpdateGUI. The GUI update is therefore pushed after both data changes.
	/// </summary>
	public static void SendFacebookAccountUnregister()
	{
		ManagerBase<NetworkManager>.Instance.SendToTS(new FacebookAccountUnregisterReq()).Ack(delegate(FacebookAccountUnregisterAck a, NetJobContext context)
		{
			if (a.Result == FacebookAccountResult.Success)
			{
				JobHelper.Push(delegate
				{
					ManagerBase<DataManager>.Instance.GetMyAvatar().FacebookFriendListChecksum = 0L;
				});
				JobHelper.Push(delegate
				{
					ManagerBase<DataManager>.Instance.GetFBFriend().FriendList.Clear();
				});
				JobHelper.Push(delegate
				{
					FacebookHelper.UpdateGUI();
				});
			}
			else
			{
				JobHelper.Push(Jobs.WarningMessage(a.Result.ToString(), a));
			}
		});
	}
}
