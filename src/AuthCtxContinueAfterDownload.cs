/*
 * Drives the login chain for the player's own town and then rebuilds the spawn point saved on the
 * device. Each success moves to the next request and passes this context along: DS account auth,
 * then town booking, then a TS auth session, then a town visit job. On a failure, the auth
 * sessions are released and the ack goes to PayloadJobDispatcher. townID is taken from the DS
 * account ack and used by every later step. authRetry allows a single reconnect after a
 * duplicate-session reply. When the visit ack arrives, local location data picks an indoor or
 * outdoor spawn, and then ConfigureTownJob builds the town.
 */
using System.Collections;
using QuavaRix;
using Reactive;
using UnityEngine;

public class AuthCtxContinueAfterDownload : IAuthContext
{
	#region Operation
	/// <summary>
	/// Private, so every instance has to be given a ConnectionMode.
	/// </summary>
	private AuthCtxContinueAfterDownload()
	{
	}

	public AuthCtxContinueAfterDownload(ConnectionMode connectionMode)
	{
		this.connectionMode = connectionMode;
	}

	#endregion

	#region IAuthContext members
	/// <summary>
	/// Read from GameManager.Account on each call rather than cached, so every request sees the
	/// current account values.
	/// </summary>
	public long UserID
	{
		get { return GameManager.Account.UserID; }
	}

	public long AvatarID
	{
		get { return GameManager.Account.AvatarID; }
	}

	/// <summary>
	/// Stays 0 (the field default) until a successful DS account ack sets it.
	/// </summary>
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
	}

	public void OnDSAccountAuthAck(DSAccountAuthAck po)
	{
		// Runs before the result is checked, so the maintenance state is updated on success and on
		// failure alike, even when the value is null.
		ManagerBase<DataManager>.Instance.SetMaintenance(po.Maintenance);
		
		if (po.Maintenance != null)
		{
			JobHelper.Run(Jobs.ApplyMaintenanceNoti(po.Maintenance));
		}
		
		if (po.Result == DSAccountAuthResult.Success)
		{
			// Stored here because the TS auth and town visit steps read it later. A value of 0
			// sends the TS auth handler down the new-customer path.
			townID = po.MyTownId;

			// The booking reply comes back to OnDSTownBookingAck on this context.
			NetworkHelper.SendTownBooking(townID, this);
		}
		else
		{
			// Sessions are released before the failure is dispatched, so nothing is left
			// half-open.
			ManagerBase<NetworkManager>.Instance.ReleaseAuthSessions();
			PayloadJobDispatcher.OnDSAccountAuthAck(po);
		}
	}

	public void OnDSTownBookingAck(DSTownBookingAck po)
	{
		if (po.Result == DSTownBookingResult.Success)
		{
			// Opens the TS auth session at the address the booking returned, passing this context
			// along.
			ManagerBase<NetworkManager>.Instance.BeginTSAuthSession(po.TownServerIp, po.TownServerPort, this);
		}
		else
		{
			ManagerBase<NetworkManager>.Instance.ReleaseAuthSessions();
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
		// Set before any branch, so the shard name is recorded whatever the result is.
		GameManager.Connection.ShardName = po.ShardName;

		// Checked before the result, so an account with no town goes to the avatar scene even if
		// TS auth failed.
		if (townID == 0L)
		{
			// 신규고객
			SceneHelper.LoadAvatarScene();
		}
		else if (po.Result == TSAccountAuthResult.Success)
		{
			AppsFlyerAdapter.TraceLogin();

			JobHelper.Push(Jobs.VisitTown(AvatarID, townID, false, this));
		}
		else if (po.Result == TSAccountAuthResult.DuplicatedSession && authRetry < 1)
		{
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
		if (po.Result == AvatarRegisterResult.Success)
		{
			ManagerBase<NetworkManager>.Instance.ReleaseAuthSessions();
			// A fresh start context in AfterRegister mode restarts the town visit, so the state in
			// this instance is not carried over.
			GameFlow.VisitTown(new AuthCtxStart(ConnectionMode.AfterRegister));
		}
		else 
		{
			ManagerBase<NetworkManager>.Instance.ReleaseAuthSessions();
			PayloadJobDispatcher.OnAvatarRegister(po);
		}
	}

	public void OnAvatarUnregisterAck(AvatarUnregisterAck po)
	{
	}

	public IEnumerator OnAvatarTownLoginVisitAck(AvatarTownLoginVisitAck po)
	{
		if (po.Result == AvatarTownLoginVisitResult.Success)
		{
			ManagerBase<NetworkManager>.Instance.ReleaseAuthSessions();
			// Applies the avatar data along with the home town ID captured earlier.
			JobHelper.Run(Jobs.ApplyMyData(po.AvatarBag, townID));

			TownBag townBag = po.TownBag;
			
			IJob postJob = null;
			
			// Counts as a house only when one exists and its blueprint grade, looked up by
			// HouseRef, is at least 4. Otherwise the house spawn branches below are skipped.
			bool hasHouse = (townBag.House != null && (BlueprintStorage.Instance.Tables.House[po.TownBag.House.HouseRef].Grade >= 4) );
			AgentLocation spawnLoc = null;
			
			// 튜토리얼 위치 무시
			if (!ManagerBase<CutsceneManager>.Instance.HasTutorial())
			{
				// These defaults (in town, empty type, building 0, origin, angle 0) match no
				// branch below, because the type is compared with enum names such as "Undefined".
				// In that case spawnLoc stays null.
				var local = ManagerBase<DataManager>.Instance.GetLocal();
				
				bool inMyTown = local.GetData(PlayerLocalData.Key.AvatarLoc_InMyTown, true);
				string type = local.GetData(PlayerLocalData.Key.AvatarLoc_BuildingType, string.Empty);
				long buildingID = local.GetData(PlayerLocalData.Key.AvatarLoc_BuildingID, 0L);
				
				Vector2 position = local.GetData(PlayerLocalData.Key.AvatarLoc_Position, Vector2.zero);
				float angle = local.GetData(PlayerLocalData.Key.AvatarLoc_Angle, 0f);
				
				// 드물게 방문하는 사람들 강제 혼자있는 서버로 보낸뒤 혼자있는 서버의 방에 스폰시킴
				if (hasHouse && ManagerBase<DataManager>.Instance.GetMyAvatar().LoginFreq == LoginFreq.Rarely)
				{
					// The forced house spawn sets no targetPos or angle, so the saved position is
					// not restored here.
					spawnLoc = new AgentLocation
								{
									indoor	= true,
									buildingID = new InstanceID(IdentifierType.House, 0L),
									interiorID = new InstanceID(IdentifierType.HouseInterior, 0L),
								};
					
					postJob = new VisitHouseJob(true);
				}
				else if (inMyTown)
				{
					// The saved type is compared with the enum's name string, so the value must
					// have been stored in the same spelling.
					if (type == IdentifierType.House.ToString())
					{
						// Without a qualifying house, a saved house location leaves spawnLoc null.
						if (hasHouse)
						{
							spawnLoc = new AgentLocation
										{
											indoor = true,
											buildingID = new InstanceID(IdentifierType.House, 0L),
											interiorID = new InstanceID(IdentifierType.HouseInterior, 0L),
											targetPos = new TargetPos(position.x, position.y),
											targetAngle = angle
										};
									
							postJob = new VisitHouseJob(true);
						}
					}
					else if (type == IdentifierType.Shop.ToString())
					{
						// Searches by ShopNo against the saved building ID. A null list or a
						// missing shop gives null, and spawnLoc is then left unset.
						Shop foundShop = townBag.ShopList != null ? townBag.ShopList.Find(obj => obj.ShopNo == buildingID) : null;
						
						// 점포 구매 후 시간이 지나 만료되었을 수 있음
						if (foundShop != null && BlueprintStorage.Instance.Tables.Shop[foundShop.ShopRef].Dummy == false)
						{
							// Both IDs reuse the saved buildingID, which is the shop number
							// matched above.
							spawnLoc = new AgentLocation
							   		{
							   			indoor = true,
							   			interiorID = new InstanceID(IdentifierType.ShopInterior, buildingID),
							   			buildingID = new InstanceID(IdentifierType.Shop, buildingID),
							   			targetPos = new TargetPos(position.x, position.y),
							   			targetAngle = angle
							   		};
							// The post job targets the same building ID that was put in the spawn
							// location.
							postJob = new VisitBuildingJob(spawnLoc.buildingID, true);
						}
					}
					else if (type == IdentifierType.Aquarium.ToString())
					{
						// 정상적으로 만들어졌는지 검사해줌
						if (townBag.Aquarium != null && townBag.Aquarium.State == AquariumState.Normal)
						{
							// Spawns in the aquarium only when its state is Normal. Any other
							// state leaves spawnLoc null.
							spawnLoc = new AgentLocation
								   		{
								   			indoor = true,
								   			buildingID = new InstanceID(IdentifierType.Aquarium, buildingID),
								   			interiorID = new InstanceID(IdentifierType.AquariumInterior, buildingID),
								   			targetPos = new TargetPos(position.x, position.y),
								   			targetAngle = angle
								   		};
							postJob = new VisitBuildingJob(spawnLoc.buildingID, true);
						}
					}
                    else if (type == IdentifierType.BeautyShop.ToString())
                    {
                        // 정상적으로 만들어졌는지 검사해줌
                        if (townBag.BeautyShop != null && townBag.BeautyShop.State == BeautyShopState.Normal)
                        {
                            // The same state check applies here: only a Normal beauty shop
                            // restores an indoor spawn.
                            spawnLoc = new AgentLocation
                            {
                                indoor = true,
                                buildingID = new InstanceID(IdentifierType.BeautyShop, buildingID),
                                interiorID = new InstanceID(IdentifierType.BeautyShopInterior, buildingID),
                                targetPos = new TargetPos(position.x, position.y),
                                targetAngle = angle
                            };
                            postJob = new VisitBuildingJob(spawnLoc.buildingID, true);
                        }
                    }
                    else if (type == IdentifierType.CraftShop.ToString())
                    {
                        // 정상적으로 만들어졌는지 검사해줌
                        if (townBag.CraftShop != null && townBag.CraftShop.State == CraftShopState.Normal)
                        {
                            // The same pattern as above, gated on a Normal craft shop state.
                            spawnLoc = new AgentLocation
                            {
                                indoor = true,
                                buildingID = new InstanceID(IdentifierType.CraftShop, buildingID),
                                interiorID = new InstanceID(IdentifierType.CraftShopInterior, buildingID),
                                targetPos = new TargetPos(position.x, position.y),
                                targetAngle = angle
                            };
                            postJob = new VisitBuildingJob(spawnLoc.buildingID, true);
                        }
                    }
					else if (type == IdentifierType.Undefined.ToString())
					{
						// An outdoor spawn: indoor keeps its default and no post job is queued, so
						// only the position and angle are restored.
						spawnLoc = new AgentLocation 
						   		{
						   			targetPos = new TargetPos(position.x, position.y),
						   			targetAngle = angle
						   		};
					}
				}
			}
			
			// Assigned even when null, which clears any earlier spawn location.
			ManagerBase<DataManager>.Instance.GetMyAvatar().SpawnLoc = spawnLoc;
			
			// The building or house visit is queued before ConfigureTownJob is stepped below.
			if (postJob != null)
			{
				JobHelper.Push(postJob);
			}
			
			// Passes true only for an indoor spawn. A null or outdoor spawn passes false.
			var job = new ConfigureTownJob(townID, po.TownBag, spawnLoc != null ? spawnLoc.indoor : false);
			var routine = job.Do();
			// Steps the inner coroutine by hand so that every value it yields passes out through
			// this enumerator to its runner.
			while (routine.MoveNext())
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
	#endregion

	#region Member
	protected ConnectionMode connectionMode;
	
	private long townID;
	
	/// <summary>
	/// Counts duplicate-session reconnects. It starts at 0 and is capped by the `&lt; 1` test in
	/// OnTSAccountAuthAck.
	/// </summary>
	private int authRetry;
	#endregion

	#region Properties
	public string nickname;
	#endregion
}
