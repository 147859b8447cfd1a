/*
 * Starts a town visit by connecting to the entry server for the context's town and then beginning
 * the DS auth session; a SystemResultException from either step is reported through the shared
 * game observer.
 */
using UnityEngine;
using Core;
using UniRx;
using UnityEngine.SceneManagement;
using System;

public static class GameFlow
{
	public static void VisitTownAfterRegister(IAuthContext authCtx)
	{
		// 마을 서버 접속
		Observable.Concat (GameObservable.GetObservable_ConnectEntryServer (authCtx.TownID),
			GameObservable.GetObservable_VisitTownInTown (authCtx))
			.Subscribe (GameObserver.GetGameObserver ());
	}

	public static void VisitTown(IAuthContext authCtx)
	{
		// 마을 서버 접속
		Observable.Concat (GameObservable.GetObservable_ConnectEntryServer (authCtx.TownID),
			GameObservable.GetObservable_VisitTownInTown (authCtx))
			.Subscribe (GameObserver.GetGameObserver ());
	}
}
