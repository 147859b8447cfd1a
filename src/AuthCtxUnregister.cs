/*
 * Handles the auth chain for deleting an avatar: DS account auth, then town booking, then a TS
 * auth session. The unregister ack then clears the saved data and returns to the front-end menu.
 * Failures at the first two stages are forwarded to PayloadJobDispatcher without releasing
 * sessions.
 */
using QuavaRix;

public class AuthCtxUnregister : IAuthContext
{
	#region Operation
	public AuthCtxUnregister()
	{
	}
	#endregion

	#region IAuthContext members
	public long UserID
	{
		get { return GameManager.Account.UserID; }
	}

	public long AvatarID
	{
		get { return GameManager.Account.AvatarID; }
	}

	public long TownID
	{
		// Always 0, because this flow never stores a town.
		get { return 0L; }
	}

	public ConnectionMode ConnectionMode
	{
		get { return connectionMode; }
	}

	public void OnDSDisconnected()
	{
	}

	public void OnDSAccountAuthAck(DSAccountAuthAck po)
	{
		if (po.Result == DSAccountAuthResult.Success)
		{
			// Books po.MyTownId directly rather than keeping it in a field.
			NetworkHelper.SendTownBooking(po.MyTownId, this);
		}
		else
		{
			PayloadJobDispatcher.OnDSAccountAuthAck(po);
		}
	}

	public void OnDSTownBookingAck(DSTownBookingAck po)
	{
		if (po.Result == DSTownBookingResult.Success)
		{
			ManagerBase<NetworkManager>.Instance.BeginTSAuthSession(po.TownServerIp, po.TownServerPort, this);
		}
		else 
		{
			PayloadJobDispatcher.OnDSTownBooking(po);
		}
	}

	public void OnAvatarTownLoginPrepare(AvatarTownLoginPrepareAck po)
	{
	}

	public void OnTSDisconnected()
	{
	}

	public void OnTSAccountAuthAck(TSAccountAuthAck po)
	{
	}

	public void OnAvatarRegisterAck(AvatarRegisterAck po)
	{
	}

	public void OnAvatarUnregisterAck(AvatarUnregisterAck po)
	{
		if (po.Result == AvatarUnregisterResult.Success)
		{
			// On success, the saved user data is deleted, the town server is closed and the
			// front-end menu is reloaded, in that order.
			ManagerBase<DataManager>.Instance.DeleteSavedUserData();
			
			ManagerBase<NetworkManager>.Instance.CloseTownServer();
			
			SceneHelper.BackToFrontendMenu();
		}
		else
		{
			// The error text is the result enum's name.
			JobHelper.Run(Jobs.ErrorMessage(po.Result.ToString()));
		}
	}

	public System.Collections.IEnumerator OnAvatarTownLoginVisitAck(AvatarTownLoginVisitAck po)
	{
		// Yields nothing, so a visit ack has no effect on this context.
		yield break;
	}
	#endregion

	#region Member
	protected ConnectionMode connectionMode;
	#endregion
}
