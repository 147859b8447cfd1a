/*
 * Moves the avatar into the house returned by DataManager.GetHouse. Do follows the same stages as
 * the building jobs: it takes a copy of the world scene and raises the before-changing event, then
 * unloads the current scene. Next it switches to the house's building and interior IDs, then
 * places the avatar and loads the indoor grid and room decoration. When visitTown is set, it marks
 * the town configured, attaches the player to a random lie or sit furniture prop, and sends the
 * load-finished message when the player is not riding. Otherwise it pushes a network spawn notice.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class VisitHouseJob : IJob
{
	private WorldSceneData      prevWorldScene     = null;
	private WarpContext         warpCtx            = null;
	private HouseData           houseData          = null;
	/// <summary>
	/// Selects the town-configured path in Do, including RestAtHome.
	/// </summary>
	bool                        visitTown          = false;

	public VisitHouseJob(bool visitTown, WarpContext warpCtx = null)
	{
		this.warpCtx       = warpCtx;
		this.visitTown     = visitTown;
	}

	private void ClearPrevScene()
	{
		if (GetInstance().GetWorldScene().TownID != 0) {
			if (GetInstance().IsOutdoor()) {
				GameManager.UnloadOutdoor();
			}
			else {
				GameManager.UnloadIndoor();
			}
			GameManager.SetCurrentSceneType(SceneType.TownIdle);
		}
	}

	private void SwitchToNewSceneContext()
	{
		// prepare indoor data
		this.houseData = GetInstance().GetHouse();

		// The building reference is the house's reference ID, while the interior reference is the
		// interior instance's own id cast to int.
		GameManager.SetCurrentScene(GetInstance().GetWorldScene().TownID,
			this.houseData.BuildingId,
			this.houseData.HouseRef.ID, 
			this.houseData.InteriorId,
			(int)this.houseData.InteriorId.id,
			0);
	}

	private static DataManager GetInstance() {
		return DataManager.Instance;
	}

	private void ApplyPayloadToScene()
	{
		// my avatar data & position
		MyAvatarData myAvatar = GetInstance().GetMyAvatar();

		if (this.warpCtx != null               &&                 // if warped, and
			GetInstance().GetWorldScene().TownID     == this.warpCtx.preScene.TownID     &&   //   same town, and..
			GetInstance().GetWorldScene().InteriorID == this.warpCtx.preScene.InteriorID)     //   same indoor
		{
			// then restore position to be near to the warp origin
			myAvatar.Position = this.warpCtx.prePos;
			myAvatar.PositionChanged = true;
		}
		else
		{
			// otherwise, reposition it to be safe in the .." indoor ..
			myAvatar.Reposition(false, false, GetInstance().GetWorldScene().InteriorID, UnityEngine.Vector3.zero);
		}

		// LoadIndoor
		var houseInteriorData = GetInstance().GetInterior<HouseInteriorData>(this.houseData.InteriorId);
		// A missing interior record skips grid loading and room decoration, but NPCs and the
		// resident picture are still prepared.
		if (houseInteriorData != null)
		{
			var houseInteriorCtrl = InteriorManager.Instance.CreateController(houseInteriorData);
			Vector2 gridSize, edgeSize;
			CData.GridByteData gridData = houseInteriorCtrl.GetIndoorGridData(out gridSize);
			CData.GridByteData edgeData = houseInteriorCtrl.GetIndoorEdgeData(out edgeSize);

			GridSystem.Instance.LoadIndoor(gridData, gridSize, edgeData, edgeSize);
			
			// Room decoration is applied after the grid is loaded.
			houseInteriorCtrl.ApplyRoomDeco();
		}

		NPCManager.Instance.Load();

		// update spacialized ui controllers
		ManagerBase<UIManager>.Instance.PrepareResidentAvatarPicture();
	}

	// only apply in my town
	private void RestAtHome()
	{
		// get random prop (bed, sofa, or etc)
		List<FurnitureController> propList = FurnitureManager.Instance.FindControllersWith<TraitPropActionPointLie>();
		// Lie props come first and sit props are appended; the pick is uniform over the combined
		// list.
		propList.AddRange(FurnitureManager.Instance.FindControllersWith<TraitPropActionPointSit>());
		// With no such props, nothing is attached.
		if (propList.Count > 0)
		{
			// The int overload excludes the upper bound: with 3 props the index is 0, 1 or 2.
			int randIndex = UnityEngine.Random.Range(0, propList.Count);
			
			PlayerCharacter playerCharacter = AvatarManager.Instance.GetPlayerCharacter();
			TraitPropActionPoint traitPropActionPoint = propList[randIndex].GetObject().GetTraitPropActionPoint();
			
			CharacterHelper.SetPropAttached(playerCharacter, traitPropActionPoint, null);
		}
	}

	/// <summary>
	/// let's do it!
	/// </summary>
	public IEnumerator Do() {
		// save prev scene context
		this.prevWorldScene = new WorldSceneData(GetInstance().GetWorldScene());

		// prevents to referencing GridSystem & Etc
		GameManager.OnSceneEvent(E_WORLD_EVENT.SCENE_BEFORE_CHANGING,
			"SCENE_BEFORE_CHANGING (@VisitHouseJob)", 
			this.prevWorldScene);
		yield return null;

		DateTime startTime = DateTime.Now;

		// unload prev scene root GameObject
		this.ClearPrevScene();
		yield return null;

		// setup new scene context & controller
		this.SwitchToNewSceneContext();
		yield return null;

		this.ApplyPayloadToScene();
		yield return null;

		GameManager.OnSceneEvent(E_WORLD_EVENT.SCENE_PREPARING,
			"SCENE_PREPARING (@VisitHouseJob)", 
			new IndoorSceneChangedEventArgs(
				this.prevWorldScene.TownID,
				this.prevWorldScene.BuildingID,
				this.prevWorldScene.BuildingRefID,
				this.prevWorldScene.InteriorID,
				this.prevWorldScene.InteriorRefID));
		yield return null;

		if (this.visitTown)
		{
			// for event logging
			ManagerBase<EventLogManager>.Instance.SetSceneData(EventKeys.SceneEvent, "TOWN_CONFIGURED (@VisitHouseJob)");

			// notify that the town is almost ready 
			GameManager.SetTownConfigured();
			// One step passes between the configured notice and the prop attachment.
			yield return null;

			RestAtHome();
        	
			// Load finished is sent only when the player is not riding.
			if (this.visitTown && AvatarManager.Instance.GetPlayerCharacter().onRiding == false)
				NetworkHelper.SendTownLoadFinished();
		}
		else
		{
			// Outside a town arrival, the spawn notice is pushed with the current P2P group ID
			// instead.
			JobHelper.Push(new Core.Action(() => 
			{
				AvatarManager.Instance.GetPlayerCharacter().GetComponent<CharacterNetSync>().NotifySpawn(DataManager.Instance.GetP2PGroupID());
			}));
		}

		GameManager.OnSceneEvent(E_WORLD_EVENT.SCENE_CHANGED,
			"SCENE_CHANGED (@VisitHouseJob)",
			new IndoorSceneChangedEventArgs(
				this.prevWorldScene.TownID,
				this.prevWorldScene.BuildingID,
				this.prevWorldScene.BuildingRefID,
				this.prevWorldScene.InteriorID,
				this.prevWorldScene.InteriorRefID));
		yield return null;

		// transition to basic playing mode
		if(ManagerBase<UIManager>.Instance.GetCurrentState() 
			== UIState.Transition)
		{
			// The fade-in is pushed only while the UI is in Transition state and ends in the basic
			// UI state.
			JobHelper.Push(new Core.Action(() => 
			{
				SceneHelper.GetSceneTransition().FadeIn(new Core.Action(() => 
				{
					ManagerBase<UIManager>.Instance.ChangeToBasicState();
				}));
			}));
		}

		GameManager.UnloadUnusedAssets(true, false);
	}
}
