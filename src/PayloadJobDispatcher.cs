using System;
using UnityEngine;
using QuavaRix;

/// <summary>
/// Turns what the servers send unasked into jobs: Initialize registers a handler per notification
/// type (and for ErrorAck, and the other players' routes) with NetworkManager, each pushing the
/// job that applies it. The OnX
/// methods take the failed replies of the auth flow, whose session the auth context has already
/// released, and show the failure; closing the message goes back to the front end menu.
/// </summary>
public static class PayloadJobDispatcher
{
	public static void Initialize()
	{
		Register<AquariumChangeNoti>(noti => JobHelper.PushIf(noti.AquariumChangeList, Jobs.ApplyAquariumChange(noti.AquariumChangeList)));
		Register<DwellerActionChangeNoti>(noti => JobHelper.PushIf(noti.DwellerActionChangeList, Jobs.ApplyDwellerActionChanges(noti.DwellerActionChangeList)));
		Register<FactoryChangeNoti>(noti => JobHelper.PushIf(noti.FactoryChangeList, Jobs.ApplyFactoryChange(noti.FactoryChangeList)));
		Register<OneToOneChatChangeNoti>(noti => JobHelper.PushIf(noti.OneToOneChatChangeList, Jobs.ApplyOneToOneChatChanges(noti.OneToOneChatChangeList)));
		Register<RealTimeNoticeChangeNoti>(noti => JobHelper.PushIf(noti.RealTimeNoticeChangeList, Jobs.ApplyRealTimeNoticeChanges(noti.RealTimeNoticeChangeList)));
		Register<RoadShopChangeNoti>(noti => JobHelper.PushIf(noti.RoadShopChangeList, Jobs.ApplyMyRoadShopChange(noti.RoadShopChangeList)));
		Register<PositionSpawnRoute>(route => JobHelper.Push(() => ManagerBase<AvatarManager>.Instance.SpawnAvatar(route)));
		Register<ErrorAck>(ack => JobHelper.Push(Jobs.WarningMessage(typeof(ErrorAck).Name, ack)));
	}

	public static void OnDSAccountAuthAck(DSAccountAuthAck po)
	{
		Fail("DSAccountAuth", po.Result);
	}

	public static void OnDSTownBooking(DSTownBookingAck po)
	{
		Fail("DSTownBooking", po.Result);
	}

	public static void OnTSAccountAuth(TSAccountAuthAck po)
	{
		Fail("TSAccountAuth", po.Result);
	}

	public static void OnAvatarTownLoginPrepare(AvatarTownLoginPrepareAck po)
	{
		Fail("AvatarTownLoginPrepare", po.Result);
	}

	public static void OnAvatarTownLoginVisit(AvatarTownLoginVisitAck po)
	{
		Fail("AvatarTownLoginVisit", po.Result);
	}

	public static void OnAvatarRegister(AvatarRegisterAck po)
	{
		Fail("AvatarRegister", po.Result);
	}

	private static void Register<T>(Core.Action<T> handler)
	{
		ManagerBase<NetworkManager>.Instance.MessageHandlers[typeof(T)] = delegate(object payload, object userData)
		{
			handler((T)payload);
		};
	}

	private static void Fail(string step, Enum result)
	{
		LCon.LogWarning("{0} failed: {1}", step, result);
		JobHelper.Push(Jobs.ErrorMessage(step + " " + result, delegate(GameObject _)
		{
			SceneHelper.BackToFrontendMenu();
		}));
	}
}
