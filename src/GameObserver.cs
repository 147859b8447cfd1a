/*
 * Supplies the shared final subscriber for game flows. Values and completion are ignored, only
 * SystemResultException errors reach the UIManager, and any other exception is dropped.
 */
using System;
using UniRx;
using Core;

public static class GameObserver
{
	public static UniRx.IObserver<SystemResult> GetGameObserver()
	{
		return Observer.CreateSubscribeObserver<SystemResult> (
			(result) => {},
			(e) => {
				if (e is SystemResultException)
				{
					ManagerBase<UIManager>.Instance.ProcessSystemResult(((SystemResultException)e).SystemResult);
				}
			},
			() => {  });
	}
}
