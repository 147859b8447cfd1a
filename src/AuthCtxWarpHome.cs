/*
 * Runs the same connection chain as the warp-back context, but aimed at the avatar's home town.
 * Each ack sends the next request on success, or releases the auth sessions and hands the ack to
 * PayloadJobDispatcher on failure. The booking ack stores the town-server address that the prepare
 * ack then connects to, so they must come in that order.
 */
using System.Collections;

using UnityEngine;
using QuavaRix;

public class AuthCtxWarpHome : IAuthContext
{
	protected ConnectionMode	connectionMode;
	private long				townID;
	/// <summary>
	/// Allows a single reconnect after a DuplicatedSession reply, because it starts at zero.
	/// </summary>
	private int					authRetry;

	public string				townServerIp;
	public int					townServerPort;

	public AuthCtxWarpHome()
	{
		var myAvatar			= ManagerBase<DataManager>.Instance.GetMyAvatar();
		connectionMode			= ConnectionMode.ForTownVisit;
		townID					= myAvatar.HomeTownID;
		// Stores the current scene's warp context on the avatar, the same field that
		// AuthCtxWarpBack's constructor reads and then clears; this class keeps no copy of its
		// own.
		myAvatar.WarpCtx		= SceneHelper.GetCurrentWarpContext<WarpContext>();
	}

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
		get { return townID; }
	}

	public ConnectionMode ConnectionMode
	{
		get { return connectionMode; }
	}


//--------------------------------------------------------------------------------------------
//
//	Disconnected
//
//--------------------------------------------------------------------------------------------
	public void OnDSDisconnected()
	{
	}


	public void OnDSAccountAuthAck(QuavaRix.DSAccountAuthAck po)
	{
		if (po.Result == QuavaRix.DSAccountAuthResult.Success)
		{
			NetworkHelper.SendTownBooking(townID, this);
		}
		else
		{
			ManagerBase<NetworkManager>.Instance.ReleaseAuthSessions();
			PayloadJobDispatcher.OnDSAccountAuthAck(po);
		}
	}

	public void OnDSTownBookingAck(QuavaRix.DSTownBookingAck po)
	{
		if (po.Result == QuavaRix.DSTownBookingResult.Success)
		{
			townServerIp	= po.TownServerIp;
			townServerPort	= po.TownServerPort;
			NetworkHelper.SendAvatarTownLoginPrepare(townID, this);
		}
		else
		{
			ManagerBase<NetworkManager>.Instance.ReleaseAuthSessions();
			PayloadJobDispatcher.OnDSTownBooking(po);
		}
	}

	public void OnAvatarTownLoginPrepare(QuavaRix.AvatarTownLoginPrepareAck po)
	{
		if (po.Result == QuavaRix.AvatarTownLoginPrepareResult.Success)
		{
			ManagerBase<NetworkManager>.Instance.BeginTSAuthSession(townServerIp, townServerPort, this);
		}
		else
		{
			ManagerBase<NetworkManager>.Instance.ReleaseAuthSessions();
			PayloadJobDispatcher.OnAvatarTownLoginPrepare(po);
		}
	}


//--------------------------------------------------------------------------------------------
//
//	Disconnected
//
//--------------------------------------------------------------------------------------------
	public void	OnTSDisconnected()
	{
	}


//--------------------------------------------------------------------------------------------
//
//	Authentication
//
//--------------------------------------------------------------------------------------------
	public void OnTSAccountAuthAck(QuavaRix.TSAccountAuthAck po)
	{
		// The shard name is taken from every reply, successful or not; the retry branch runs only
		// once, as authRetry goes from 0 to 1.
		GameManager.Connection.ShardName = po.ShardName;

		if (po.Result == QuavaRix.TSAccountAuthResult.Success)
		{
			JobHelper.Push(Jobs.VisitTown(AvatarID, townID, true, this));
		}
		else if (po.Result == QuavaRix.TSAccountAuthResult.DuplicatedSession && authRetry < 1)
		{
			++authRetry;
			JobHelper.Push(Jobs.WaitAndReconnect(authRetry, this));
		}
		else
		{
			ManagerBase<NetworkManager>.Instance.ReleaseAuthSessions();
			PayloadJobDispatcher.OnTSAccountAuth(po);
		}
	}


//--------------------------------------------------------------------------------------------
//
//	Avatar Registration
//
//--------------------------------------------------------------------------------------------
	public void OnAvatarRegisterAck(QuavaRix.AvatarRegisterAck po)
	{
	}

	public void OnAvatarUnregisterAck(QuavaRix.AvatarUnregisterAck po)
	{
	}


	public IEnumerator OnAvatarTownLoginVisitAck(AvatarTownLoginVisitAck po)
	{
		if (po.Result == AvatarTownLoginVisitResult.Success)
		{
			ManagerBase<NetworkManager>.Instance.ReleaseAuthSessions();

			// The home town is both the data's home town and the town being configured here.
			JobHelper.Run(Jobs.ApplyMyData(po.AvatarBag, townID));

			// This is always set up as an indoor visit with no warp context, unlike the warp-back
			// path, which decides indoor from the previous scene and passes its context.
			ConfigureTownJob job = new ConfigureTownJob(townID, po.TownBag, true, null);
			var routine = job.Do();
			// Forwards each step of the town setup routine, so this coroutine finishes only when
			// the job does.
			for (; routine.MoveNext(); ) 
			{
				yield return routine.Current;
			}
		}
		else
		{
			ManagerBase<NetworkManager>.Instance.ReleaseAuthSessions();
			PayloadJobDispatcher.OnAvatarTownLoginVisit(po);
		}
	}
}
