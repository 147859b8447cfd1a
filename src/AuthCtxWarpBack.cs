/*
 * Drives the connection chain for returning from a warp to the town recorded in the avatar's warp
 * context. Each ack handler either sends the next request on success, or releases the auth
 * sessions and passes the failed ack to PayloadJobDispatcher. The chain runs from account auth to
 * town booking, login prepare, the town-server session, a town visit job, and finally avatar data
 * and town setup. The booking ack saves the town-server address that the prepare ack connects to,
 * so those two acks must come in that order.
 */
using System.Collections;

using UnityEngine;
using QuavaRix;

public class AuthCtxWarpBack : IAuthContext
{
	protected ConnectionMode	connectionMode;
	/// <summary>
	/// Kept apart from townID because the visit ack applies avatar data with the home town, while
	/// every request here targets the warp's previous town.
	/// </summary>
	private long				homeTownID;
	private long				townID;
	/// <summary>
	/// Counts reconnects after a DuplicatedSession reply; it starts at zero and allows one retry.
	/// </summary>
	private int					authRetry;
	private WarpContext			warpCtx;

	public string				townServerIp;
	public int					townServerPort;

	public AuthCtxWarpBack()
	{
		// The warp context is read before it is cleared from the avatar, so the field keeps the
		// only reference held here; the avatar must have a WarpCtx or the preScene access throws.
		var myAvatar			= ManagerBase<DataManager>.Instance.GetMyAvatar();
		connectionMode			= ConnectionMode.ForTownVisit;
		homeTownID				= myAvatar.HomeTownID;
		townID					= myAvatar.WarpCtx.preScene.TownID;
		warpCtx					= myAvatar.WarpCtx;
		myAvatar.WarpCtx		= null;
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
		// The shard name is recorded before the result check, so failed replies update it too.
		// With authRetry at 0, a first DuplicatedSession raises it to 1 and schedules one
		// reconnect; a second one falls to the last branch.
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

			JobHelper.Run(Jobs.ApplyMyData(po.AvatarBag, homeTownID));

			// Only indoor scenes of the shop, aquarium or beauty-shop kind get a building visit
			// job; other building kinds and outdoor scenes only configure the town, with
			// visitIndoor passed on.
			bool visitIndoor = !warpCtx.preScene.IsOutdoor();
			if (visitIndoor)
			{
				if (warpCtx.preScene.BuildingID.idType == IdentifierType.Shop)
					JobHelper.Push(new VisitBuildingJob(warpCtx.preScene.BuildingID, false, warpCtx));
				else if (warpCtx.preScene.BuildingID.idType == IdentifierType.Aquarium)
					JobHelper.Push(new VisitBuildingJob(warpCtx.preScene.BuildingID, false, warpCtx));
				else if (warpCtx.preScene.BuildingID.idType == IdentifierType.BeautyShop)
					JobHelper.Push(new VisitBuildingJob(warpCtx.preScene.BuildingID, false, warpCtx));
			}

			ConfigureTownJob job = new ConfigureTownJob(townID, po.TownBag, visitIndoor, warpCtx);
			var routine = job.Do();
			// Steps the town setup routine by hand and yields each of its values, so this
			// coroutine runs on the same schedule as the job.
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
