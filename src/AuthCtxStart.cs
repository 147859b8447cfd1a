/*
 * Runs the login chain for a fresh start or after registration. DS account auth records the town
 * ID and level, then either hands this context to the front-end scene for asset loading or books
 * the town at once. Town booking opens a TS auth session, and a successful TS auth pushes the town
 * visit job, with one reconnect allowed on a duplicate session. Once the visit is acknowledged, a
 * location saved on the device may become an indoor or outdoor spawn before ConfigureTownJob is
 * stepped through. On a failure at any stage, the auth sessions are released and the ack is
 * forwarded to PayloadJobDispatcher.
 */
using System.Collections;
using QuavaRix;
using QuavaRix.Blueprint;
using Reactive;
using UnityEngine;

public class AuthCtxStart : IAuthContext
{
	#region Operation
	/// <summary>
	/// Private, so every instance carries an explicit ConnectionMode.
	/// </summary>
	private AuthCtxStart()
	{
	}

	public AuthCtxStart(ConnectionMode connectionMode)
	{
		this.connectionMode = connectionMode;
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

	/// <summary>
	/// Stays 0 until DS account auth succeeds. A value of 0 later selects the new-customer path.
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
		// Updated before the result check, so maintenance data is applied even when auth fails.
		ManagerBase<DataManager>.Instance.SetMaintenance(po.Maintenance);
		
		if (po.Maintenance != null)
		{
			JobHelper.Run(Jobs.ApplyMaintenanceNoti(po.Maintenance));
		}
		
		if (po.Result == DSAccountAuthResult.Success)
		{
			townID = po.MyTownId;
			// Stored before the scene check so that the popup threshold below reads the level from
			// this ack.
			GameManager.Account.Level = po.LevelPoint;
			
            // On the front-end menu, town booking is not sent here:
            // FrontendSceneMain.ContinueToLoadAssets gets this context instead. In any other scene
            // the booking goes out at once.
            if (GameManager.CurrentScene == SceneType.FrontendMenu)
            {
                // Strictly greater than 5: level 6 shows the event popup and level 5 does not.
                if (GameManager.Account.Level > 5)
                {
                    CylarixHubPlugin.ShowEventPopupPage(true);
                }

				((Component)GameManager.SceneMain).GetComponent<FrontendSceneMain>().ContinueToLoadAssets(this);
            }
            else
            {
				NetworkHelper.SendTownBooking(townID, this);
			}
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
			// Connects to the town server address from the booking ack, carrying this context on
			// to the TS auth step.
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
		// Recorded before branching, so every outcome keeps the shard name.
		GameManager.Connection.ShardName = po.ShardName;

		// Has priority over the result, so a town ID of 0 always loads the avatar scene.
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
			// The first-time event is logged before the sessions are released and the new visit
			// context starts.
			ManagerBase<EventLogManager>.Instance.FirstTimeExperience("character_created");
			
			ManagerBase<NetworkManager>.Instance.ReleaseAuthSessions();
			// A new AuthCtxStart in AfterRegister mode carries the flow, so this instance's townID
			// and authRetry are dropped.
			GameFlow.VisitTownAfterRegister(new AuthCtxStart(ConnectionMode.AfterRegister));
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
			// Avatar data is applied with the town ID stored from the DS account ack.
			JobHelper.Run(Jobs.ApplyMyData(po.AvatarBag, townID));

			TownBag townBag = po.TownBag;
			
			IJob postJob = null;
			
			// A house counts only if the avatar's level reaches the HouseEnter permit level. For
			// example, level 3 against a permit level of 5 gives false, so a saved house location
			// is ignored.
			bool hasHouse = (townBag.House != null && ManagerBase<DataManager>.Instance.GetMyAvatar().Level >= BlueprintStorage.Instance.GetActionPermitLevel(PermitActionType.HouseEnter));
			AgentLocation spawnLoc = null;
			
			// 튜토리얼 위치 무시
			if (!ManagerBase<CutsceneManager>.Instance.HasTutorial())
			{
				var local = ManagerBase<DataManager>.Instance.GetLocal();
				
				bool inMyTown = local.GetData(PlayerLocalData.Key.AvatarLoc_InMyTown, true);
				// The defaults are an empty type and building 0. An empty type equals no enum
				// name, so spawnLoc stays null unless a stored value matches.
				string type = local.GetData(PlayerLocalData.Key.AvatarLoc_BuildingType, string.Empty);
				long buildingID = local.GetData(PlayerLocalData.Key.AvatarLoc_BuildingID, 0L);
				
				Vector2 position = local.GetData(PlayerLocalData.Key.AvatarLoc_Position, Vector2.zero);
				float angle = local.GetData(PlayerLocalData.Key.AvatarLoc_Angle, 0f);
				
				// 드물게 방문하는 사람들 강제 혼자있는 서버로 보낸뒤 혼자있는 서버의 방에 스폰시킴
				if (hasHouse && ManagerBase<DataManager>.Instance.GetMyAvatar().LoginFreq == LoginFreq.Rarely)
				{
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
					// Saved types are matched against enum names as strings.
					if (type == IdentifierType.House.ToString())
					{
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
						// Looks up the saved shop number in ShopList. A null list or no match
						// leaves foundShop null and skips the indoor spawn.
						QuavaRix.Shop foundShop = townBag.ShopList != null ? townBag.ShopList.Find(obj => obj.ShopNo == buildingID) : null;
						
						// 점포 구매 후 시간이 지나 만료되었을 수 있음
						if (foundShop != null && BlueprintStorage.Instance.Tables.Shop[foundShop.ShopRef].Dummy == false)
						{
							spawnLoc = new AgentLocation
							   		{
							   			indoor = true,
							   			interiorID = new InstanceID(IdentifierType.ShopInterior, buildingID),
							   			buildingID = new InstanceID(IdentifierType.Shop, buildingID),
							   			targetPos = new TargetPos(position.x, position.y),
							   			targetAngle = angle
							   		};
										
							postJob = new VisitBuildingJob(spawnLoc.buildingID, true);
						}
					}
					else if (type == IdentifierType.Aquarium.ToString())
					{
						// 정상적으로 만들어졌는지 검사해줌
						if (townBag.Aquarium != null && townBag.Aquarium.State == AquariumState.Normal)
						{
							// An aquarium spawn needs the aquarium to exist and be in the Normal
							// state.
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
                        // A beauty shop spawn needs the shop to exist and be in the Normal state.
                        if (townBag.BeautyShop != null && townBag.BeautyShop.State == BeautyShopState.Normal)
                        {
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
						// The Undefined type gives an outdoor spawn with position and angle only,
						// and no post job.
						spawnLoc = new AgentLocation 
						   		{
						   			targetPos = new TargetPos(position.x, position.y),
						   			targetAngle = angle
						   		};
					}
				}
			}
			
			// Written even when null, so an earlier spawn location does not linger.
			ManagerBase<DataManager>.Instance.GetMyAvatar().SpawnLoc = spawnLoc;
			
			if (postJob != null)
			{
				JobHelper.Push(postJob);
			}
			
			// The indoor flag follows spawnLoc: false when it is null or outdoor.
			var job = new ConfigureTownJob(townID, po.TownBag, spawnLoc != null ? spawnLoc.indoor : false);
			var routine = job.Do();
			// Passes every step of the inner coroutine up to whatever runs this enumerator.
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

	#region Member
	protected ConnectionMode connectionMode;
	
	private long townID;
	
	private int authRetry;
	#endregion

	#region Properties
	public string nickname;
	#endregion
}
