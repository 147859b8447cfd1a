/*
 * Wraps the steps of entering a town as observables of SystemResult, so callers can chain them
 * with Concat. The entry-server step runs as a coroutine and fails with a SystemResultException
 * when the request does not succeed. The preload, booking and DS auth steps run synchronously on
 * subscribe, then emit Success and complete at once.
 */
using UnityEngine;
using System.Collections;
using UniRx;
using System;
using System.Collections.Generic;

public static class GameObservable
{
	public static UniRx.IObservable<SystemResult> GetObservable_ConnectEntryServer(long townID)
	{
		// FromCoroutine starts the coroutine only when the observable is subscribed, so nothing is
		// requested until then.
		return Observable.FromCoroutine<SystemResult> ((observer, cancellationToken) => ConnectEntryServer (observer, cancellationToken, townID));
	}

	public static IEnumerator ConnectEntryServer(UniRx.IObserver<SystemResult> observer, CancellationToken cancellationToken, long townID)
	{
		ManagerBase<EventLogManager>.Instance.FirstTimeExperience ("entry_point_start");

		EntryPointClient entryPoint = new EntryPointClient();
		// Waits for the nested request coroutine on GameMain to finish before its result is read.
		yield return GameManager.GameMain.StartCoroutine(entryPoint.RequestEntryServer(GameManager.EntryMeta.EntryUrl, townID));

		if (entryPoint.GetResult ().resultCode != ResultCode.SUCCESS)
		{
			ManagerBase<EventLogManager>.Instance.FirstTimeExperience ("entry_point_failed");

			// OnError ends the sequence, so in a Concat chain the later steps never run.
			observer.OnError (new SystemResultException(entryPoint.GetResult ()));
			yield break;
		}

		ManagerBase<EventLogManager>.Instance.FirstTimeExperience ("entry_point_end");

		observer.OnNext (SystemResult.Success);
		observer.OnCompleted ();
	}

	// 각종 게임 정보 받아옴
	public static UniRx.IObservable<SystemResult> GetObservable_PreloadGameData()
	{
		return Observable.Create<SystemResult> (observer => {
			try
			{
				ManagerBase<DataManager>.Instance.PreloadData();

				observer.OnNext(SystemResult.Success);
				observer.OnCompleted();	
			}
			catch(Exception e)
			{
				// When preloading throws, the auth sessions are released before the error carries
				// the original exception to subscribers.
				ManagerBase<NetworkManager>.Instance.ReleaseAuthSessions();
				observer.OnError(new SystemResultException(new SystemResultWithException(SystemResultCode.Data_PreloadException, e)));
			}

			// All the work has already run inside Subscribe, so there is nothing left to cancel.
			return Disposable.Empty;
		});
	}

	// 마을 입장
	public static UniRx.IObservable<SystemResult> GetObservable_VisitTownOnStart(AuthCtxStart authCtx)
	{
		return Observable.Create<SystemResult> (observer => {
			// Success is emitted right after the booking is sent, not after any reply.
			NetworkHelper.SendTownBooking(authCtx.TownID, authCtx);

			observer.OnNext(SystemResult.Success);
			observer.OnCompleted();

			return Disposable.Empty;
		});
	}

	// 마을간 마을 입장/워프 -> DS Auth 하고, UI 준비하고 Scene Move 후 async load
	public static UniRx.IObservable<SystemResult> GetObservable_VisitTownInTown(IAuthContext authCtx)
	{
		// BeginDSAuthSession is called on subscribe and Success follows immediately, so the
		// outcome of the auth session is not awaited here.
		return Observable.Create<SystemResult> (observer => {
			// 인증 처리 및 UI 처리 등
			ManagerBase<NetworkManager>.Instance.BeginDSAuthSession(authCtx);

			observer.OnNext (SystemResult.Success);
			observer.OnCompleted ();

			return Disposable.Empty;
		});
	}

}
