/*
 * Plays a scripted sequence of scene commands. Each MovieSetting in movies is run in list order by
 * PlayMovies, which starts the PlayMovie coroutine for each entry and waits for it to finish
 * before starting the next. PlayMovie switches on the entry's action to drive player, NPC, camera,
 * talk, wait, shop, effect and warp operations, taking parameters from the entry's position,
 * value, npcRefID, emotion and face. Commands that yield (waits, awaited talk, shop upgrades,
 * moving outdoors) hold the sequence until their condition is met; the others return at once.
 * Start hands the GameObject to GameManager.Scene.AttachMovie, and setting playNow makes Update
 * start a run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Reactive;

[ExecuteInEditMode]
public class MovieController : MonoBehaviour
{
	/// <summary>
	/// Commands run in order by PlayMovies. Each entry's action picks the branch in PlayMovie, and
	/// its other fields supply that branch's parameters.
	/// </summary>
	public List<MovieSetting> movies;
	/// <summary>
	/// Acts as a trigger. Update starts PlayMovies while this is true and clears it in the same
	/// call, so setting it once starts one run.
	/// </summary>
	public bool playNow;
	/// <summary>
	/// Invoked through Do after every command has finished and the camera preset is reapplied, and
	/// before cinematic mode is turned off.
	/// </summary>
	public GOAction onFinish;
	/// <summary>
	/// When true, a run does not wait for tutorial or cinematic mode to end and never toggles
	/// cinematic mode, so it can overlap another run. It still waits for the UI basic state.
	/// </summary>
	public bool multiPlay;

	//--------------------------------------------------
	// MonoBehaviour
	//--------------------------------------------------
	private void Start()
	{
		GameManager.Scene.AttachMovie(gameObject);
	}

	/// <summary>
	/// Runs one command. Actions with no case, and Touch_Guide, do nothing. Numeric parameters come
	/// from value through float.Parse or int.Parse, so a non-numeric value throws and ends the
	/// coroutine.
	/// </summary>
	private IEnumerator PlayMovie(MovieSetting movie)
	{
		var eActionType = movie.action;
		switch (eActionType)
		{
			// AgentCommand
			case E_MOVIE_ACTION.Player_MoveTo:
				{
					// Only the x and z of position form the target; y is ignored.
					PlayerHelper.MoveTo(true, new TargetPos(movie.position.x, movie.position.z));
				}
				break;
			case E_MOVIE_ACTION.Player_Emotion:
				{
					CharacterHelper.ExpressEmotion(PlayerHelper.GetPlayer(), movie.emotion, movie.face, false);
				}
				break;
			case E_MOVIE_ACTION.Player_LookCamera:
				{
					var cameraPos = GameManager.Scene.CameraController.cameraTransform.position;
					// The player turns toward the camera's world position as it is when this
					// command runs.
					PlayerHelper.GetPlayer().TurnTo(cameraPos, null, null);
				}
				break;
			case E_MOVIE_ACTION.Npc_MoveTo:
				{
					NpcMoveTo(movie);
				}
				break;
			case E_MOVIE_ACTION.Npc_SetPosition:
				{
					NpcSetPosition(movie);
				}
				break;
			case E_MOVIE_ACTION.Npc_Train:
				{
					// An npcRefID of 0 means no NPC is set, and the command is skipped. The other
					// NPC commands use the same check.
					if (movie.npcRefID != 0)
					{
						var currentAgentData = NTAgentHelper.GetAgent(movie.npcRefID);

						// step.1 wait until character is loaded
						yield return new WaitUntil(() => 
							{
								return currentAgentData.character != null; 
							});

						NTAgentHelper.OffTrain(currentAgentData);
					}
				}
				break;
			case E_MOVIE_ACTION.Npc_Emotion:
				{
					if (movie.npcRefID != 0)
					{
						var agent = NTAgentHelper.GetAgent(movie.npcRefID);
						// The animation sets are switched to include human_emotion before the
						// emotion is expressed on that character.
						agent.character.InitAnimation(new string[] { "human", "human_emotion" });
						CharacterHelper.ExpressEmotion(agent.character, movie.emotion, movie.face, false);
					}
				}
				break;
			case E_MOVIE_ACTION.Npc_Disappear:
				{
					if (movie.npcRefID != 0)
					{
						var agent = NTAgentHelper.GetAgent(movie.npcRefID);
						NTAgentHelper.Despawn(agent);
					}
				}
				break;
			case E_MOVIE_ACTION.Npc_LookCamera:
				{
					if (movie.npcRefID != 0)
					{
						var cameraPos = GameManager.Scene.CameraController.cameraTransform.position;
						var agent = NTAgentHelper.GetAgent(movie.npcRefID);
						agent.character.TurnTo(cameraPos, null, null);
					}
				}
				break;

			// CameraCommand
			case E_MOVIE_ACTION.Camera_Zoom:
				{
					// An empty value leaves the zoom unchanged. Otherwise value is parsed as the
					// rate, e.g. "1.5" gives SetZoomRate(1.5).
					if (!string.IsNullOrEmpty(movie.value))
					{
						GameManager.Scene.CameraController.SetZoomRate(float.Parse(movie.value));
					}
				}
				break;
			case E_MOVIE_ACTION.Camera_Player:
				{
					var transform = PlayerHelper.GetPlayer().transform;
					GameManager.Scene.CameraController.SetLookAtTarget(transform);
				}
				break;
			case E_MOVIE_ACTION.Camera_Npc:
				{
					var transform = NTAgentHelper.GetAgent(movie.npcRefID).character.transform;
					GameManager.Scene.CameraController.SetLookAtTarget(transform);
				}
				break;
			case E_MOVIE_ACTION.Camera_LookAt:
				{
					var cameraController = GameManager.Scene.CameraController;
					// position is passed as the ground point for the camera to look at.
					var localPlayerPos = movie.position;
					cameraController.SetLookAtGround(localPlayerPos);
				}
				break;
			case E_MOVIE_ACTION.Camera_Angle:
				{
					if (!string.IsNullOrEmpty(movie.value))
					{
						GameManager.Scene.CameraController.SetYaw(float.Parse(movie.value));
					}
				}
				break;
			case E_MOVIE_ACTION.Camera_Speed:
				{
					if (!string.IsNullOrEmpty(movie.value))
					{
						// All three writes go to currentSetting, and flush is set last, after the
						// speed is filled in.
						GameManager.Scene.CameraController.currentSetting.speed.enable = true;
						GameManager.Scene.CameraController.currentSetting.speed.value = float.Parse(movie.value);
						GameManager.Scene.CameraController.currentSetting.flush = true;
					}
				}
				break;

			// TalkCommand
			case E_MOVIE_ACTION.TalkAndWait:
				{
					if (!string.IsNullOrEmpty(movie.value))
					{
					// Yielding the returned task makes this coroutine wait on it, so the next
					// command starts only after the talk ends.
					var agent = NTAgentHelper.GetAgent(movie.npcRefID);

					// Async task
					var task = NTAgentHelper.TalkAndWait(agent, movie.value, true, true);

					// WaitUtilRunning
					yield return task;
					}
				}
				break;
			case E_MOVIE_ACTION.SpeakAndWait:
				{
					if (!string.IsNullOrEmpty(movie.value))
					{
						var agent = NTAgentHelper.GetAgent(movie.npcRefID);

						// Async task
						var task = NTAgentHelper.SpeakAndWait(agent, movie.value);

						// WaitUtilRunning
						yield return task;
					}
				}
				break;
			case E_MOVIE_ACTION.Speak:
				{
					if (!string.IsNullOrEmpty(movie.value))
					{
						var agent = NTAgentHelper.GetAgent(movie.npcRefID);
						// Unlike SpeakAndWait, nothing is yielded here, so the sequence moves on
						// while the NPC is still speaking.
						NTAgentHelper.Speak(agent, movie.value);
					}
				}
				break;

			// WaitCommand
			case E_MOVIE_ACTION.Wait_ForSecond:
				{
					if (!string.IsNullOrEmpty(movie.value))
					{
						// For example, "2.5" holds the sequence for 2.5 seconds of scaled time. An
						// empty value waits no time at all.
						yield return new WaitForSeconds(float.Parse(movie.value));
					}
				}
				break;
			case E_MOVIE_ACTION.Wait_PlayerArrive:
				{
					yield return PlayerHelper.WaitUntilArrive();
				}
				break;
			case E_MOVIE_ACTION.Wait_NpcArrive:
				{
					var agent = NTAgentHelper.GetAgent(movie.npcRefID);
					yield return NTAgentHelper.WaitUntilArrive(agent);
				}
				break;

			case E_MOVIE_ACTION.ShopOpen:
				{
					// value holds the shop's ref ID and must parse as an int.
					var building = ManagerBase<BuildingManager>.Instance.FindControllerByRefID(IdentifierType.Shop, int.Parse(movie.value));
					if (building != null)
					{
						ShopData shopData = ManagerBase<DataManager>.Instance.GetBuilding(building.ID) as ShopData;
						// The shop's current blueprint row is kept as oldRef so that the wait
						// below can tell when ShopRef changes.
						var oldRef = BlueprintStorage.Instance.Tables.Shop[shopData.ShopRef.ID];

						// An upgrade is requested only for a Dummy blueprint; otherwise the
						// command ends without waiting.
						if (oldRef.Dummy)
						{
							var id = building.ID;
							NetworkHelper.SendShopUpgrade((int)id.id);

							// Re-reads the shop data every frame until its ShopRef differs from
							// the row recorded before the request.
							yield return new WaitUntil(() => {
								ShopData shop = ManagerBase<DataManager>.Instance.GetBuilding(building.ID) as ShopData;
								return shop.ShopRef != oldRef;
							});
						}
					}
					else
					{
						// If no shop matches the ref ID, the command falls back to the beauty
						// shop.
						building = ManagerBase<BuildingManager>.Instance.FindBeautyShopController ();
						if (building != null)
						{
							BeautyShopData shopData = ManagerBase<DataManager>.Instance.GetBuilding(building.ID) as BeautyShopData;
							var oldRef = BlueprintStorage.Instance.Tables.BeautyShop[shopData.BeautyShopRef.ID];

							if (oldRef.Dummy && shopData.BuildingState == QuavaRix.BeautyShopState.Normal)
							{
								// In the Normal state the upgrade is requested. On an Ok result,
								// the build state is set to COMPLETECLICKED and completion is
								// sent.
								NetworkHelper.SendBeautyShopUpgrade (null, (result) => {
									if(result == QuavaRix.BeautyShopResult.Ok)
									{
										shopData.BuildState = BuildingBuildState.COMPLETECLICKED;
										NetworkHelper.SendBeautyShopComplete(null);
									}
								});

								// Waits until the state is Normal again and BeautyShopRef has
								// moved off the old row.
								yield return new WaitUntil(() => {
									BeautyShopData shop = ManagerBase<DataManager>.Instance.GetBuilding(building.ID) as BeautyShopData;
									return shop.BuildingState == QuavaRix.BeautyShopState.Normal && shop.BeautyShopRef != oldRef;
								});
							}
							else if (oldRef.Dummy && shopData.BuildingState == QuavaRix.BeautyShopState.Complete)
							{
								// In the Complete state only completion is sent, and the wait ends
								// once the state returns to Normal.
								NetworkHelper.SendBeautyShopComplete (null);

								yield return new WaitUntil(() => {
									BeautyShopData shop = ManagerBase<DataManager>.Instance.GetBuilding(building.ID) as BeautyShopData;
									return shop.BuildingState == QuavaRix.BeautyShopState.Normal;
								});
							}
						}
					}
				}
				break;
			case E_MOVIE_ACTION.Npc_Style:
				{
					// Both npcRefID and value must be set before value reaches Split;
					// value is a semicolon list of outfit IDs, e.g. "12;40" applies 12 then 40
					// after a reset.
					if (movie.npcRefID != 0 && !string.IsNullOrEmpty(movie.value))
					{
						var styles = movie.value.Split(';');
						var agent = NTAgentHelper.GetAgent(movie.npcRefID);
						// The outfit is reset first, so the listed IDs replace the previous look
						// instead of adding to it.
						NTAgentHelper.ResetOutfit(agent);
						if (styles != null)
						{
							foreach (var s in styles)
							{
								NTAgentHelper.ChangeOutfit(agent, int.Parse(s));
							}
						}
					}
				}
				break;
			case E_MOVIE_ACTION.Npc_Anim:
				{
					if (movie.npcRefID != 0 && !string.IsNullOrEmpty(movie.value))
					{
						var agent = NTAgentHelper.GetAgent(movie.npcRefID);
						// The human_movie animation set is loaded before the named clip is played.
						agent.character.InitAnimation(new string[] { "human", "human_movie" });
						var currentAgentData = NTAgentHelper.GetAgent(movie.npcRefID);
						currentAgentData.character.EnsurePartsLoaded();

						// Clips whose name contains "idle" or "passout" play once; all others
						// loop. For example, "wave" loops and "passout_01" does not.
						var isLoop = !movie.value.Contains("idle") && !movie.value.Contains("passout");
						currentAgentData.character.ChangeState(new CharacterStatePlayAnim(movie.value, isLoop));

						// One frame passes after the state change before the face is set.
						yield return null;

						// A face of 0 clears any facial expression. Any other number is passed in
						// string form, e.g. 3 becomes "3".
						if (movie.face != 0)
						{
							var characterFace = GOHelper.GetComponent<CharacterFace>(currentAgentData.character.gameObject);
							if (characterFace != null)
							{
								characterFace.ChangeFacialExpr(movie.face.ToString(), true, false);
							}
						}
						else
						{
							currentAgentData.character.StopFacialExpression();
						}
					}
				}
				break;
			case E_MOVIE_ACTION.Camera_Shake:
				{
					if (!string.IsNullOrEmpty(movie.value))
					{
						// value is the duration of one tween pass, and position is the shake
						// amplitude, tweened from -position to position.
						var camera = Camera.main.GetComponent<PlayerCamera>();
						// The camera's look-at target is released before the shake starts.
						GameManager.Scene.CameraController.ReleaseLookAtTarget();
						var time = float.Parse(movie.value);
						var lt = LeanTween.value (camera.gameObject, -movie.position, movie.position, time);
						// pingPong with loopCount 6 makes the offset swing between the two ends
						// repeatedly instead of once.
						lt.loopCount = 6;
						lt.loopType = LeanTweenType.pingPong;
						// On each update, TouchMoveDelta is called from the camera's position to
						// that position plus the current offset.
						lt.setOnUpdateVector3((Vector3 pos) => {
							camera.TouchMoveDelta (camera.transform.position, camera.transform.position + pos);
						});
						lt.setOnComplete(() => GameManager.Scene.CameraController.UnboostSpeed () );
					}
				}
				break;
			case E_MOVIE_ACTION.Camera_SetPositionAndZoom:
				{
					// The target is released, then the ground point and the optional zoom are set,
					// and FlushCamera is called after both.
					GameManager.Scene.CameraController.ReleaseLookAtTarget();
					GameManager.Scene.CameraController.SetLookAtGround(movie.position);
					if (!string.IsNullOrEmpty(movie.value))
					{
						GameManager.Scene.CameraController.SetZoomRate(float.Parse(movie.value));
					}
					GameManager.Scene.CameraController.FlushCamera ();
				}
				break;
			case E_MOVIE_ACTION.Player_SetPosition:
				{
					PlayerHelper.WarpTo(new TargetPos(movie.position.x, movie.position.z));
				}
				break;
			case E_MOVIE_ACTION.Camera_ZoomSpeed:
				{
					if (!string.IsNullOrEmpty(movie.value))
					{
						// This setting lasts only until PlayMovies resets zoomMoveSpeed to 1 at
						// the end of the run.
						GameManager.Scene.CameraController.zoomMoveSpeed = float.Parse(movie.value);
					}
				}
				break;
			case E_MOVIE_ACTION.Camera_LookUp:
				{
					if (!string.IsNullOrEmpty(movie.value))
					{
						GameManager.Scene.CameraController.currentSetting.lookUp.value = float.Parse(movie.value);
					}
				}
				break;
			case E_MOVIE_ACTION.Effect_Load:
				{
					if (!string.IsNullOrEmpty(movie.value))
					{
						// The spawned effect is renamed to value so that Effect_Unload can find it
						// under FXGroup by the same string.
						var obj = ResourceHelper.SpawnPrefab(E_BUNDLE_TYPE.FX, movie.value, GameManager.Scene.FXGroup.transform);
						if (obj != null)
						{
							obj.name = movie.value;
							obj.transform.position = movie.position;
						}
					}
				}
				break;
			case E_MOVIE_ACTION.Effect_Unload:
				{
					if (!string.IsNullOrEmpty(movie.value))
					{
						// Transform.Find with a plain name matches a direct child, which is where
						// Effect_Load places effects.
						var effect = GameManager.Scene.FXGroup.transform.Find(movie.value);
						if (effect != null)
						{
							// If the root has no ParticleSystem, the first child ParticleSystem
							// that is active in the hierarchy is used.
							var particle = effect.GetComponent<ParticleSystem>();
							if (particle == null)
							{
								var particleList = effect.transform.GetComponentsInChildren<ParticleSystem>();
								foreach (var item in particleList)
								{
									if (item.gameObject.activeInHierarchy)
									{
										particle = item;
										break;
									}
								}
							}

							if (particle != null)
							{
								// The start-color alpha is tweened from 1 to 0 over 5 seconds with
								// ease-in-cubic, then the effect is destroyed. With no particle
								// system, the effect is destroyed at once.
								LeanTween.value(effect.gameObject, (v) =>
									{
										var color = particle.GetComponent<ParticleSystem>().main.startColor.color;
										var c = new Color(color.r, color.g, color.b, v);
										var main = particle.GetComponent<ParticleSystem>().main;
										main.startColor = c;
									}, 1, 0, 5).setOnComplete(()=> 
										{
											Object.Destroy(effect.gameObject);
										}).setEase(LeanTweenType.easeInCubic);
							}
							else
							{
								Destroy(effect.gameObject);
							}
						}
					}
				}
				break;
			case E_MOVIE_ACTION.Npc_Enter_Building:
				{
					if (!string.IsNullOrEmpty(movie.value))
					{
						var npc = NTAgentHelper.GetAgent(movie.npcRefID);
						// value is tried as a ref ID against Shop, then BeautyShop, then Aquarium,
						// and the first match is used.
						BuildingController building = ManagerBase<BuildingManager>.Instance.FindControllerByRefID (IdentifierType.Shop, int.Parse(movie.value));
						if (building == null)
							building = ManagerBase<BuildingManager>.Instance.FindControllerByRefID (IdentifierType.BeautyShop, int.Parse(movie.value));
						if (building == null)
							building = ManagerBase<BuildingManager>.Instance.FindControllerByRefID (IdentifierType.Aquarium, int.Parse(movie.value));
						if (building != null)
						{
							// The NPC walks to the building's spawn point. On arrival it is
							// spawned indoors at position's x and z, in the interior whose type
							// comes from the building data and whose number is value.
							npc.character.MoveToTransform(building.GetGameObject().GetBuildingSpawnPoint(), true, () => 
								{
									var interiorId = new InstanceID(building.GetData().InteriorId.idType, int.Parse(movie.value));
									NTAgentHelper.SpawnAtIndoor(npc, interiorId, new TargetPos(movie.position.x, movie.position.z), false);
								});
						}
					}
				}
				break;
			case E_MOVIE_ACTION.Touch_Guide:
				{
					// skip this command
				}
				break;
			case E_MOVIE_ACTION.Move_Outdoor:
				{
					// Only when indoors: the exit warp fires, then the coroutine waits to be
					// outdoors with no UI transition, then for the basic UI state, then 2 more
					// seconds.
					if (!ManagerBase<DataManager>.Instance.IsOutdoor())
					{
						var warp = SceneHelper.FindExitWarp();
						warp.OnWarp ();

						yield return NTAgentHelper.WaitUntil(() => { return ManagerBase<DataManager>.Instance.IsOutdoor () && ManagerBase<UIManager>.Instance.GetCurrentState () != UIState.Transition; });
						yield return NTAgentHelper.WaitUntilBasicUIState();
						yield return new WaitForSeconds(2f);
					}
				}
				break;
		}

	}

	// base movie
	public IEnumerator PlayMovies()
	{
		// && binds tighter than ||. The loop holds while the basic UI state is off, or, without
		// multiPlay, while tutorial or cinematic mode is on.
		while(!multiPlay && ManagerBase<UIManager>.Instance.IsTutorialMode() || 
			!ManagerBase<UIManager>.Instance.IsBasicState() || 
			(!multiPlay && ManagerBase<UIManager>.Instance.IsCinematicMode()))
		{
			yield return null;
		}

		if (!multiPlay) 
		{
			ManagerBase<UIManager>.Instance.SetCinematicMode (true);
		}

		// Each command's coroutine is awaited before the next one starts, so commands run strictly
		// in list order.
		foreach (var movie in movies)
		{
			yield return StartCoroutine(PlayMovie(movie));
		}


		// The current camera preset is reapplied and zoomMoveSpeed is reset to 1, replacing the
		// camera settings that commands changed.
		GameManager.Scene.CameraController.ApplyPreset(GameManager.Scene.CameraController.currentPreset);
		GameManager.Scene.CameraController.zoomMoveSpeed = 1f;

		if (onFinish != null)
		{
			onFinish.Do();
		}

		if (!multiPlay) 
		{
			ManagerBase<UIManager>.Instance.SetCinematicMode (false);
		}
	}

	private void Update()
	{
		if(playNow)
		{
			StartCoroutine(PlayMovies());
			// Clearing the flag right after starting keeps Update from starting a new run every
			// frame.
			playNow = false;
		}
	}

	// command helper
	private void NpcMoveTo(MovieSetting movie)
	{
		// Moves an NPC. If its character is not present yet, it falls back to NpcSetPosition.
		if (movie.npcRefID == 0)
		{
			return;
		}

		var agent = NTAgentHelper.GetAgent(movie.npcRefID);
		if (agent.character == null)
		{
			NpcSetPosition(movie);
			return;
		}

		if (!string.IsNullOrEmpty(movie.value))
		{
			// value is a speed: 2 or more runs and below 2 walks, e.g. "1.5" walks and "2" runs.
			// An empty value runs.
			var value = float.Parse(movie.value);
			var run = (value >= 2);
			NTAgentHelper.MoveTo(agent, run, true, new TargetPos(movie.position.x, movie.position.z));
		}
		else
		{
			NTAgentHelper.MoveTo(agent, true, true, new TargetPos(movie.position.x, movie.position.z));
		}
	}

	private void NpcSetPosition(MovieSetting movie)
	{
		if (movie.npcRefID == 0)
		{
			return;
		}

		var agent = NTAgentHelper.GetAgent(movie.npcRefID);
		// With value set, value is a shop ref ID. A missing or outdoor character is spawned in
		// that shop's interior, but only if the shop exists, while an indoor character is just
		// moved. Without value, the NPC is spawned outdoors and made to stand.
		if (!string.IsNullOrEmpty(movie.value))
		{
			if (agent.character == null || agent.character.isOutdoor)
			{
				var building = ManagerBase<BuildingManager>.Instance.FindControllerByRefID(IdentifierType.Shop, int.Parse(movie.value));
				var interiorId = new InstanceID(IdentifierType.ShopInterior, int.Parse(movie.value));
				if (building != null)
				{
					NTAgentHelper.SpawnAtIndoor(agent, interiorId, new TargetPos(movie.position.x, movie.position.z), true);	
				}
			}
			else
			{
				NTAgentHelper.SetPosition(agent, new Vector2(movie.position.x, movie.position.z));
			}
		}
		else
		{
			NTAgentHelper.SpawnAtOutdoor(agent, new TargetPos(movie.position.x, movie.position.z), false);	
			NTAgentHelper.Stand(agent, true, true);
		}
	}
}
