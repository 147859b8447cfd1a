using System;
using UniRx;
using Core;
using Core.UI;

public static class GameObserver
{
	public static IObserver<SystemResult> GetGameObserver()
	{
		// Errors other than SystemResultException are ignored here, so the player is shown nothing
		// for them.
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
