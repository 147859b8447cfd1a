/*
 * Moves the avatar from the current scene into a building's interior. Do copies the world scene
 * and raises the before-changing event, then ClearPrevScene unloads whatever is loaded.
 * SwitchToNewSceneContext points the scene at the building and its interior with a type-specific
 * reference ID. ApplyPayloadToScene places the avatar, builds the indoor grid for shop, aquarium,
 * beauty shop or craft shop interiors and loads NPCs. Indoor preparing and changed events follow
 * with the copied IDs; visitTown adds the town-configured notice and changes which network message
 * is sent.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class VisitBuildingJob : IJob
{
	private WorldSceneData      prevWorldScene = null;
	/// <summary>
	/// True when the building is entered as part of arriving in the town; it adds the
	/// town-configured notice and allows the load-finished message.
	/// </summary>
	private bool                visitTown      = false;
	private InstanceID          buildingID     = InstanceID.InvalidID;
	private WarpContext         warpCtx        = null;
	/// <summary>
	/// Set by SwitchToNewSceneContext and read by ApplyPayloadToScene for the interior ID, so the
	/// two must run in that order.
	/// </summary>
	private BuildingData        buildingData   = null;

	public VisitBuildingJob(InstanceID buildingID, bool visitTown, WarpContext warpCtx = null)
	{
		this.buildingID = buildingID;
		this.visitTown  = visitTown;
		this.warpCtx    = warpCtx;
	}

	private static DataManager GetInstance() {
		return ManagerBase<DataManager>.Instance;
	}

	void ClearPrevScene()
	{
		// With TownID 0 nothing is unloaded and the scene type stays as it was.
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
		buildingData = GetInstance().GetBuilding(buildingID);
		int buildingReferenceID = 0;

		// Types outside the four listed keep reference ID 0. Example: a shop whose ShopRef.ID is 7
		// yields SetCurrentScene(town, building ID, 7, interior ID, 7, 0).
		switch(buildingID.idType) {
		case IdentifierType.Shop:
			buildingReferenceID = (buildingData as ShopData).ShopRef.ID;
			break;
		case IdentifierType.Aquarium:
			buildingReferenceID = (buildingData as AquariumData).AquariumRef.ID;
			break;
		case IdentifierType.BeautyShop:
			buildingReferenceID = (buildingData as BeautyShopData).BeautyShopRef.ID;
			break;
		case IdentifierType.CraftShop:
			buildingReferenceID = (buildingData as CraftShopData).CraftShopRef.ID;
			break;
		}

		// The same reference ID is passed for both the building and the interior.
		GameManager.SetCurrentScene(GetInstance().GetWorldScene().TownID, 
			buildingData.BuildingId, 
			buildingReferenceID, 
			buildingData.InteriorId, 
			buildingReferenceID, 
			0);
	}

	void ApplyPayloadToScene()
	{
		// my avatar data & position
		MyAvatarData myAvatar = GetInstance().GetMyAvatar();

		// The check runs against the scene just set, so only a warp that started in this town and
		// this same interior restores the stored position.
		if (this.warpCtx != null               &&        // if warped, and
			GetInstance().GetWorldScene().TownID     == this.warpCtx.preScene.TownID     &&   //   same town, and..
			GetInstance().GetWorldScene().InteriorID == this.warpCtx.preScene.InteriorID)     //   same indoor
		{
			// then restore position to be near to the warp origin
			myAvatar.Position = this.warpCtx.prePos;
			myAvatar.PositionChanged = true;
		}
		else
		{
			// otherwise, reposition it to be safe in the building
			myAvatar.Reposition(false, false, GetInstance().GetWorldScene().InteriorID, UnityEngine.Vector3.zero);
		}

		// LoadIndoor
		if(this.buildingID.idType == IdentifierType.Shop) {
			ShopInteriorData shopInteriorData = GetInstance().GetInterior<ShopInteriorData>(this.buildingData.InteriorId);
			ShopInteriorController shopInteriorCtrl = InteriorManager.Instance.CreateController(shopInteriorData);
			UnityEngine.Vector2 gridSize, edgeSize;
			CData.GridByteData gridData = shopInteriorCtrl.GetIndoorGridData(out gridSize);
			CData.GridByteData edgeData = shopInteriorCtrl.GetIndoorEdgeData(out edgeSize);

			GridSystem.Instance.LoadIndoor(gridData, gridSize, edgeData, edgeSize);
		}
		else if(this.buildingID.idType == IdentifierType.Aquarium) {
			AquariumInteriorData aquariumInteriorData = GetInstance().GetInterior<AquariumInteriorData>(this.buildingData.InteriorId);
			AquariumInteriorController aquariumrInteriorCtrl = InteriorManager.Instance.CreateController(aquariumInteriorData);
			UnityEngine.Vector2 gridSize, edgeSize;
			CData.GridByteData gridData = aquariumrInteriorCtrl.GetIndoorGridData(out gridSize);
			CData.GridByteData edgeData = aquariumrInteriorCtrl.GetIndoorEdgeData(out edgeSize);

			GridSystem.Instance.LoadIndoor(gridData, gridSize, edgeData, edgeSize);
		}
		else if (this.buildingID.idType == IdentifierType.BeautyShop)
		{
			BeautyShopInteriorData beautyShopInteriorData = GetInstance().GetInterior<BeautyShopInteriorData>(this.buildingData.InteriorId);
			BeautyShopInteriorController beautyShopInteriorCtrl = InteriorManager.Instance.CreateController(beautyShopInteriorData);
			UnityEngine.Vector2 gridSize, edgeSize;
			CData.GridByteData gridData = beautyShopInteriorCtrl.GetIndoorGridData(out gridSize);
			CData.GridByteData edgeData = beautyShopInteriorCtrl.GetIndoorEdgeData(out edgeSize);

			GridSystem.Instance.LoadIndoor(gridData, gridSize, edgeData, edgeSize);
		}
		else if (this.buildingID.idType == IdentifierType.CraftShop) {
			CraftShopInteriorData craftShopInteriorData = GetInstance().GetInterior<CraftShopInteriorData>(this.buildingData.InteriorId);
			CraftShopInteriorController craftShopInteriorCtrl = InteriorManager.Instance.CreateController(craftShopInteriorData);
			UnityEngine.Vector2 gridSize, edgeSize;
			CData.GridByteData gridData = craftShopInteriorCtrl.GetIndoorGridData(out gridSize);
			CData.GridByteData edgeData = craftShopInteriorCtrl.GetIndoorEdgeData(out edgeSize);

			GridSystem.Instance.LoadIndoor(gridData, gridSize, edgeData, edgeSize);
		}

		// NPCs load after the indoor grid.
		NPCManager.Instance.Load();

		// update spacialized ui controllers
		ManagerBase<UIManager>.Instance.PrepareResidentAvatarPicture();
	}

	/// <summary>
	/// let's do it!
	/// </summary>
	public IEnumerator Do() {

		// save prev scene context
		this.prevWorldScene = new WorldSceneData(GetInstance().GetWorldScene());

		// prevents to referencing GridSystem & Etc
		GameManager.OnSceneEvent(E_WORLD_EVENT.SCENE_BEFORE_CHANGING,
			"SCENE_BEFORE_CHANGING (@VisitBuildingJob)", 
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
			"SCENE_PREPARING (@VisitBuildingJob)", 
			new IndoorSceneChangedEventArgs(
				this.prevWorldScene.TownID,
				this.prevWorldScene.BuildingID,
				this.prevWorldScene.BuildingRefID,
				this.prevWorldScene.InteriorID,
				this.prevWorldScene.InteriorRefID));
		yield return null;

		// For a town arrival, the configured notice comes after the preparing event and before the
		// changed event.
		if (this.visitTown)
		{
			// for event logging
			ManagerBase<EventLogManager>.Instance.SetSceneData(EventKeys.SceneEvent, "TOWN_CONFIGURED (@VisitBuildingJob)");

			// notify that the town is almost ready 
			GameManager.SetTownConfigured();
		}

		GameManager.OnSceneEvent(E_WORLD_EVENT.SCENE_CHANGED,
			"SCENE_CHANGED (@VisitBuildingJob)",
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
			// Worked cases: visitTown while not riding sends load finished; visitTown while
			// riding, or no visitTown, pushes the spawn notice instead. Both happen only in
			// Transition state.
			if (this.visitTown && AvatarManager.Instance.GetPlayerCharacter().onRiding == false) {
				NetworkHelper.SendTownLoadFinished();
			}
			else {
				JobHelper.Push(new Core.Action(() => 
				{
					AvatarManager.Instance.GetPlayerCharacter().GetComponent<CharacterNetSync>().NotifySpawn(DataManager.Instance.GetP2PGroupID());
				}));
			}

			// The fade-in ends by switching the UI to basic state only; no tutorial or quest step
			// follows here.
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
