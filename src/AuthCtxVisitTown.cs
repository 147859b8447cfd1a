/*
 * Visits a chosen town, which may not be the avatar's home. DS account auth leads to town booking.
 * The booking stores the town server address and then sends a login-prepare request. TS auth
 * pushes the town visit job, and after one duplicate-session retry the prepare step opens the TS
 * session itself. The public result field records Succeed or Failed as the steps finish, and the
 * visit ack configures the town with an outdoor spawn.
 */
using System.Collections;
using QuavaRix;
using Reactive;

public class AuthCtxVisitTown : IAuthContext
{
	#region Enums/Delegates

	public enum Result
	{
		/// <summary>
		/// NotRespond is the first member, so result holds it until a handler assigns a value.
		/// </summary>
		NotRespond,
		Failed,
		Succeed,
	}

	#endregion

	#region Operations

	private AuthCtxVisitTown()
	{
	}

	public AuthCtxVisitTown(long townID)
	{
		// homeTownID is captured once at construction, so the visit ack later applies the avatar
		// data under the home town rather than the town being visited.
		MyAvatarData avatarData = ManagerBase<DataManager>.Instance.GetMyAvatar();

		this.townID = townID;
		this.homeTownID = avatarData.HomeTownID;
		connectionMode = ConnectionMode.ForTownVisit;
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
		get { return townID; }
	}

	public ConnectionMode ConnectionMode
	{
		get { return connectionMode; }
	}

	public void OnDSDisconnected()
	{
		// A DS disconnect marks the visit as failed.
		result = Result.Failed;
	}

	public void OnDSAccountAuthAck(DSAccountAuthAck po)
	{
		if (po.Result == DSAccountAuthResult.Success)
		{
			NetworkHelper.SendTownBooking(townID, this);
		}
		else
		{
			ManagerBase<NetworkManager>.Instance.ReleaseAuthSessions();
			PayloadJobDispatcher.OnDSAccountAuthAck(po);
		}
	}

	public void OnDSTownBookingAck(DSTownBookingAck po)
	{
		if (po.Result == DSTownBookingResult.Success)
		{
			// Kept here because the prepare handler may need the address to reconnect.
			townServerIp = po.TownServerIp;
			townServerPort = po.TownServerPort;

			NetworkHelper.SendAvatarTownLoginPrepare(townID, this);
		}
		else
		{
			result = Result.Failed;
			
			ManagerBase<NetworkManager>.Instance.ReleaseAuthSessions();
			PayloadJobDispatcher.OnDSTownBooking(po);
		}
	}

	public void OnAvatarTownLoginPrepare(AvatarTownLoginPrepareAck po)
	{
		// 여기서만 중복 세션 아이피가 변경될 수 있음
		if (po.Result == AvatarTownLoginPrepareResult.Success)
		{
			result = Result.Succeed;
			
			// The TS session is opened here only after a duplicate-session retry (authRetry is 1).
			// On the first pass, the prepare ack just sets Succeed.
			if (authRetry > 0)
				ManagerBase<NetworkManager>.Instance.BeginTSAuthSession(townServerIp, townServerPort, this);
		}
		else 
		{
			result = Result.Failed;
			
			ManagerBase<NetworkManager>.Instance.ReleaseAuthSessions();
			PayloadJobDispatcher.OnAvatarTownLoginPrepare(po);
		}
	}

	public void OnTSDisconnected()
	{
	}

	public void OnTSAccountAuthAck(TSAccountAuthAck po)
	{
		GameManager.Connection.ShardName = po.ShardName;
		
		if (po.Result == TSAccountAuthResult.Success)
		{
			// The third argument is true here, while the own-town contexts pass false.
			JobHelper.Push(Jobs.VisitTown(AvatarID, townID, true, this));
		}
		else if (po.Result == TSAccountAuthResult.DuplicatedSession && authRetry < 1)
		{
			// Allows one retry: authRetry goes from 0 to 1. A second DuplicatedSession falls to
			// the error branch.
			authRetry++;
			JobHelper.Push(Jobs.WaitAndReconnect(authRetry, this));
		}
		else 
		{
			ManagerBase<NetworkManager>.Instance.ReleaseAuthSessions();
			PayloadJobDispatcher.OnTSAccountAuth(po); 
		}
	}

	public void OnAvatarRegisterAck(AvatarRegisterAck po)
	{
	}

	public void OnAvatarUnregisterAck(AvatarUnregisterAck po)
	{
	}

	public IEnumerator OnAvatarTownLoginVisitAck(AvatarTownLoginVisitAck po)
	{
		if (po.Result == AvatarTownLoginVisitResult.Success)
		{
			ManagerBase<NetworkManager>.Instance.ReleaseAuthSessions();
			JobHelper.Run(Jobs.ApplyMyData(po.AvatarBag, homeTownID));
			
			// Always configured as outdoor, because this flow builds no spawn location.
			var job = new ConfigureTownJob(townID, po.TownBag, false);
			var routine = job.Do();
			while (routine.MoveNext())
				yield return routine.Current;
		}
		else 
		{
			ManagerBase<NetworkManager>.Instance.ReleaseAuthSessions();
			PayloadJobDispatcher.OnAvatarTownLoginVisit(po); 
		}
	}

	#endregion

	#region Attributes

	private long	townID;
	private long	homeTownID;

	private int		authRetry;

	#endregion

	#region Properties

	public Result result;
	protected ConnectionMode connectionMode;

	public string townServerIp;
	public int townServerPort;
	
	#endregion
}
