/*
 * Takes the avatar out of a building and back to the outdoor scene of the same town. Do copies the
 * world scene, raises the before-changing event and unloads the current outdoor or indoor scene.
 * It then sets the scene to the current town with no building or interior, reloads the model of
 * the building that was left and repositions the avatar. Outdoor preparing and changed events
 * follow, carrying the copied IDs. Do fades the screen in when the UI is in Transition, pushes a
 * network spawn notice and, for a train warp, pushes the train ride to the target town.
 */
using System;
using System.Collections;

public class LeaveBuildingJob : IJob
{
	/// <summary>
	/// Copy taken at the start of Do; ApplyPayloadToScene uses its building ID to find the building
	/// that was left.
	/// </summary>
	private WorldSceneData  prevWorldScene     = null;
    /// <summary>
    /// Only a WarpToTakeTrainContext changes the outcome: Do then pushes TakeTrain with that
    /// context's town ID.
    /// </summary>
    private WarpContext     warpCtx            = null;

	public LeaveBuildingJob()
    { }

    public LeaveBuildingJob(WarpContext warpCtx)
	{
        this.warpCtx = warpCtx;
	}

	private static DataManager GetInstance() {
		return ManagerBase<DataManager>.Instance;
	}

	void ClearPrevScene()
	{
		// With TownID 0 nothing is unloaded and the scene type is left unchanged.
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

	void SwitchToNewSceneContext()
	{
		// Only the town ID carries over; building and interior become InvalidID with zero
		// references.
		GameManager.SetCurrentScene(GetInstance().GetWorldScene().TownID,
			InstanceID.InvalidID,
			0,
			InstanceID.InvalidID,
			0,
			0);
	}

	void ApplyPayloadToScene()
	{
		// Reload BuildingModels (exterior is reverted)
		if (this.prevWorldScene.BuildingID != InstanceID.InvalidID) {
			BuildingController prevBuildingCtrl = BuildingManager.Instance.FindController(this.prevWorldScene.BuildingID);
			prevBuildingCtrl.EnsureModelLoaded();

			// For a shop, the changed flag is cleared before the action mark and time check are
			// refreshed.
			if(this.prevWorldScene.BuildingID.idType == IdentifierType.Shop) {
				ShopController prevShopCtrl = prevBuildingCtrl as ShopController;
				prevShopCtrl.GetData().ShopChanged = false;
				prevShopCtrl.UpdateActionMark();
				prevShopCtrl.UpdateTimeCheck();
			}
		}

		// my avatar data & position
		MyAvatarData myAvatar = GetInstance().GetMyAvatar();
		myAvatar.Reposition(false, false, InstanceID.InvalidID, UnityEngine.Vector3.zero);

		// attach resident rt
		ManagerBase<UIManager>.Instance.currentAvatarRT = ManagerBase<UIManager>.Instance.residentAvatarRT;
	}

	/// <summary>
	/// let's do it!
	/// </summary>
	public IEnumerator Do() {

		// save prev scene context
		this.prevWorldScene = new WorldSceneData(GetInstance().GetWorldScene());

		// prevents to referencing GridSystem & Etc
		GameManager.OnSceneEvent(E_WORLD_EVENT.SCENE_BEFORE_CHANGING,
			"SCENE_BEFORE_CHANGING (@LeaveBuildingJob)", 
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

		// scene transition
		GameManager.OnSceneEvent(E_WORLD_EVENT.SCENE_PREPARING,
			"SCENE_PREPARING (@LeaveBuildingJob)", 
			new OutdoorSceneChangedEventArgs(
				this.prevWorldScene.TownID,
				this.prevWorldScene.BuildingID,
				this.prevWorldScene.BuildingRefID,
				this.prevWorldScene.InteriorID,
				this.prevWorldScene.InteriorRefID));
		yield return null;

		GameManager.OnSceneEvent(E_WORLD_EVENT.SCENE_CHANGED,
			"SCENE_CHANGED (@LeaveBuildingJob)", 
			new OutdoorSceneChangedEventArgs(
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
			JobHelper.Push(new Core.Action(() => 
			{
				SceneHelper.GetSceneTransition().FadeIn(new Core.Action(() => 
				{
					// continue tutorial-event after complete all process
					ManagerBase<CutsceneManager>.Instance.StartNextTutorial();
					ManagerBase<UIManager>.Instance.ChangeToBasicState();

					// refresh speech bubble for main quest
					ManagerBase<QuestManager>.Instance.MainQuestNpcSetting();
				}));
			}));
		}

		GameManager.UnloadUnusedAssets(true, false);

		// Network spawn is announced with the current P2P group ID as a pushed action, whatever
		// the UI state.
		JobHelper.Push(new Core.Action(() => {
			AvatarManager.Instance.GetPlayerCharacter().GetComponent<CharacterNetSync>().NotifySpawn(DataManager.Instance.GetP2PGroupID());
		}));

		// train -> train leaves station
		if (this.warpCtx is WarpToTakeTrainContext)
		{
			// The cast follows the type test above, so it always succeeds here.
			var inWarpToTakeTrainCtx = (WarpToTakeTrainContext)(this.warpCtx);
			JobHelper.Push(Jobs.TakeTrain(inWarpToTakeTrainCtx.townID));
		}
	}
}
