/*
 * Runs the interactive state in which the player positions a new outdoor object before it is
 * bought or placed. Enter creates a preview controller with instance id 0 at the touched ground
 * point and draws overlay grids. The touch handlers then drag the preview, or pan the camera, and
 * recheck placeability through UpdatePos. OkPlace and SetAutoPlace check the price, and
 * SetPlaceProp sends the server request. Auto-place types then chain into SetAutoNextPlace, which
 * creates the next preview beside the last one. CancelPlace and Leave tear down the preview and
 * overlays, with ClearObjects guarded so it runs once per preview.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using QuavaRix;
using QuavaRix.Blueprint;

public class UIStatePlaceOutdoor : UIStatePlaceBase
{
	/// <summary>
	/// True while the current touch pans the camera instead of moving the preview; set in
	/// OnTouchBegin and reset in OnTouchEnd.
	/// </summary>
	private bool dragWorld;
	/// <summary>
	/// Marks a touch that started off the preview and has not yet moved 25 units. OnTouchEnd treats
	/// such a touch as a tap and jumps the preview to the tapped ground point.
	/// </summary>
	private bool noHitObject;
	private GameObject selectedCollider;
	private RegionGrid regionGrid;
	private RegionGrid regionGrid2;
	private PlacementGrid placementGrid;
	/// <summary>
	/// Highlight objects, one per eligible ranch, spawned only when placing livestock; all are
	/// destroyed in Leave.
	/// </summary>
	private List<GameObject> ranchGrids = new List<GameObject>();
	private GridObjectController targetCtrl;
	private int targetRefId;
	private IdentifierType targetType;
	private int propPriceCoin;
	private int propPriceCrystal;
	private int propPriceHeart;
	private bool isStoreMode;
	
	private PosLogicData posData;
	private bool isPlaceable;
	private bool isRotatable;
	private bool isFloorTile;
	private bool isAutoPlace;
	/// <summary>
	/// Grid position of the last successful placement, written in SetPlaceProp. OnTouchEnd compares
	/// it with movedGridPos to choose autoPlaceDir.
	/// </summary>
	private GridPos lastGridPos;
	private GridPos movedGridPos;
	/// <summary>
	/// Side on which SetAutoNextPlace looks for the next slot. FindAutoDirGrid maps East to
	/// decreasing gridX and South to increasing gridY, so it follows the player's last drag.
	/// </summary>
	private Direction autoPlaceDir;
	/// <summary>
	/// Ranch whose area contains the livestock preview, or 0 when none matches; sent as the
	/// destination in SendLivestockBuy.
	/// </summary>
	private long selectedRanchId;
	private RanchType livestockType;
	
	/// <summary>
	/// Set once ClearObjects has destroyed the preview controllers, so that CancelPlace and Leave
	/// do not destroy them twice; CreatePlaceTarget clears it for each new preview.
	/// </summary>
	private bool isCleared;
	private bool playDropSound;
	
	/// <summary>
	/// True after OkPlace starts an auto-place chain. While it is set, a tap does not move the
	/// preview and OnTouchEnd does not reopen the move UI.
	/// </summary>
	private bool isAutoPlaceState;
	
	/// <summary>
	/// Captured in Enter. It records whether the player started with spare unused items of this
	/// kind, so SetAutoNextPlace can stop once they run out instead of continuing to buy.
	/// </summary>
	private bool isUnusedDeco;
	private int tweenID;
	private int tweenArrowID;
	/// <summary>
	/// Starts false, so ShowRecommendArrow does nothing until HideRecommendArrow has run at least
	/// once.
	/// </summary>
	private bool isHideArrow;
	private GameObject recommedGrid;
	private GameObject recommedArrow;
	
	/// <summary>
	/// Stores the touch point and the caller's prices. CreatePlaceTarget may replace the prices
	/// with table prices, or with the current livestock price.
	/// </summary>
	public UIStatePlaceOutdoor(int targetRefId, IdentifierType targetType, Vector3 touchScreenPos, int coin, int crystal, int heart, bool isStoreMode)
		: base(UIState.PlaceOutdoor) 
	{
		this.targetRefId = targetRefId;
		this.targetType = targetType;
		this.lastTargetDragPos = touchScreenPos;
		this.propPriceCoin = coin;
		this.propPriceCrystal = crystal;
		this.propPriceHeart = heart;
		this.isStoreMode = isStoreMode;
	}

	/// <summary>
	/// Order matters here: CreatePlaceTarget sets livestockType, which the ranch loop below reads.
	/// isUnusedDeco is computed after the preview exists.
	/// </summary>
	public override void Enter() 
	{
		base.Enter();
		
		// Per-frame updates of the base state are turned on only outside tutorials; OnTouchMove
		// applies the same rule.
		if (!ManagerBase<UIManager>.Instance.HasTutorial())
		{
			needUpdate = true;
		}
		
		ManagerBase<WidgetManager>.Instance.HideWidget("PropSelect Widget");
		
		ManagerBase<InputManager>.Instance.SetParams(GetTouchTarget(), GetMaxTouchDistance(), GetTouchLayerMask());
		
		GrPos grPos;
		grPos = CalcStartPos();
		
		CreatePlaceTarget(grPos);
		
		// Only FieldDeco, SpecialtyMaker and NamePlate can be unused inventory items; every other
		// type leaves this false.
		isUnusedDeco = (targetType == IdentifierType.FieldDeco && ManagerBase<DataManager>.Instance.GetMyAvatar().GetUnusedArtifactItemCount(targetRefId) > 0) ||
						(targetType == IdentifierType.SpecialtyMaker && ManagerBase<DataManager>.Instance.GetMyAvatar().GetUnusedSpecialtyMakerCount(targetRefId) > 0) ||
							(targetType == IdentifierType.NamePlate && ManagerBase<DataManager>.Instance.GetMyAvatar().GetUnusedArtifactItemCount(targetRefId) > 0);
		
		if (targetType != IdentifierType.Livestock)
		{
			// For ordinary objects, two estate overlays are shown. The Estate2 overlay is lifted 2
			// units above the Estate one.
			ManagerBase<GridSystem>.Instance.OpenOccupantTexture();
			
			// Estate Mask
			GameObject regionGridObj = ResourceHelper.SpawnPrefab(E_BUNDLE_TYPE.FX, "FX_RegionGrid");
			regionGrid = regionGridObj.GetComponent<RegionGrid>();
			regionGrid.gridAttribute = GridAttributes.Estate;
			
			GameObject regionGridObj2 = ResourceHelper.SpawnPrefab(E_BUNDLE_TYPE.FX, "FX_RegionGrid");
			regionGridObj2.transform.position = new Vector3(0.0f, 2.0f, 0.0f);
			regionGrid2 = regionGridObj2.GetComponent<RegionGrid>();
			regionGrid2.gridAttribute = GridAttributes.Estate2;
		}
		else
		{
			// For livestock, only ranches of the same RanchType that have a live controller, are
			// in Normal state and are not full get a highlight. These match the conditions
			// UpdatePos uses to accept a ranch.
			Dictionary<long, RanchData> ranches = ManagerBase<DataManager>.Instance.GetRanches();
			foreach (KeyValuePair<long, RanchData> pair in ranches)
			{
				if (livestockType == pair.Value.RanchRef.Type)
				{
					RanchController ranchController = ManagerBase<RanchManager>.Instance.FindController(pair.Key);
					if (ranchController == null)
						continue;
					
					if (ranchController.GetData().RanchState != RanchState.Normal)
						continue;
					if (ranchController.GetData().IsFull())
						continue;
					
					PosLogicData posData;
					posData = ranchController.GetPosData();
					
					GridRect gridRect = MathFunctions.GetGridRectBySize(
							posData.GridPos.gridX, 
							posData.GridPos.gridY,
							posData.Direction, 
							posData.AreaSize, 
							posData.PivotOffset.ToUnityVector2());
							
					GameObject ranchGrid = ResourceHelper.SpawnPrefab(E_BUNDLE_TYPE.FX, "FX_RanchRegionGrid");
					// The highlight is lifted to the ground height raycast at the ranch's grid
					// position, so it sits on the terrain.
					float placeHeight = MathFunctions.GetRaycastHeightByGridPos(posData.IsOutdoor, posData.GridPos, LayerDef.maskForGround);
					ranchGrid.transform.position = new Vector3(0.0f, placeHeight, 0.0f);
					
					ranchGrids.Add(ranchGrid);
					
					RanchRegionGrid ranchRegionGrid = ranchGrid.GetComponent<RanchRegionGrid>();
					ranchRegionGrid.gridOccupant = GridOccupants.Ranch;
					ranchRegionGrid.gridRect = gridRect;
				}
			}
		}
		
		autoPlaceDir = Direction.East;
		
		// Paused for the whole state and resumed in Leave.
		ManagerBase<PropFXManager>.Instance.Pause();
	}
	
	/// <summary>
	/// Every preview is created with instance id 0, so destroying id 0 in each manager removes
	/// whichever kind was created. The BuildingManager call needs the type as well as the id. The
	/// isCleared guard makes repeat calls do nothing until a new preview is made.
	/// </summary>
	private void ClearObjects()
	{
		if (isCleared)
			return;
		
		ManagerBase<FactoryManager>.Instance.DestroyController(0);
		ManagerBase<FarmManager>.Instance.DestroyController(0);
		ManagerBase<FieldDecoManager>.Instance.DestroyController(0);
		ManagerBase<NamePlateManager>.Instance.DestroyController(0);
		ManagerBase<SpecialtyMakerManager>.Instance.DestroyController(0);
		ManagerBase<FloorTileManager>.Instance.DestroyController(0);
		ManagerBase<RanchManager>.Instance.DestroyController(0);
		ManagerBase<TreeManager>.Instance.DestroyController(0);
		ManagerBase<BuildingManager>.Instance.DestroyController(new InstanceID(targetType, 0));
		ManagerBase<FacilityManager>.Instance.DestroyController(0);
		ManagerBase<LivestockManager>.Instance.DestroyControllerDummy();
		
		isCleared = true;
		
		if (selectedCollider != null)
		{
			UnityEngine.Object.Destroy(selectedCollider);
		}
	}

	/// <summary>
	/// Tears down in a fixed order: recommendation markers, occupant texture, placement and region
	/// overlays, ranch highlights, then the preview itself.
	/// </summary>
	public override void Leave()
	{
		DestroyRecommend();
		
		ManagerBase<GridSystem>.Instance.CloseOccupantTexture();
		
		// Grid 제거
		if (placementGrid != null)
		{
			UnityEngine.Object.Destroy(placementGrid.gameObject);
			placementGrid = null;
		}
		
		if (regionGrid != null)
		{
			UnityEngine.Object.Destroy(regionGrid.gameObject);
			regionGrid = null;
		}
		
		if (regionGrid2 != null)
		{
			UnityEngine.Object.Destroy(regionGrid2.gameObject);
			regionGrid2 = null;
		}
		
		for (int i = 0; i < ranchGrids.Count; ++i)
		{
			UnityEngine.Object.Destroy(ranchGrids[i]);
		}
		
		ClearObjects();
		
		ManagerBase<PropFXManager>.Instance.Resume();
		
		base.Leave();
	}

	/// <summary>
	/// The hitObject argument is replaced by the InputManager's selected object. A touch that
	/// starts on the preview or the placement grid drags the preview. Any other touch pans the
	/// world and may become a tap.
	/// </summary>
	public override InputResult OnTouchBegin(GameObject hitObject, Ray ray, Vector3 screenPos)
	{
		hitObject = ManagerBase<InputManager>.Instance.GetSelectedObject();
		
		if (hitObject != null && touchExcludes.Contains(hitObject.transform))
		{
			dragWorld = false;
			lastTargetDragPos = screenPos;
		}
		else
		{
			dragWorld = true;
			noHitObject = true;
		}
		
		GameManager.Scene.CameraController.StopCamera();
		
		return InputResult.Override;
	}

	/// <summary>
	/// Moves under 25 units of drag are ignored, which leaves noHitObject set so that OnTouchEnd
	/// can treat the touch as a tap.
	/// </summary>
	public override InputResult OnTouchMove(Ray ray, Vector3 screenPos)
	{
		if (ManagerBase<InputManager>.Instance.TouchDragDistance < 25.0f)
			return InputResult.Override;
		
		noHitObject = false;
		
		if (dragWorld)
		{
			if (ManagerBase<UIManager>.Instance.IsTutorialMode())
				return InputResult.Override;
			
			PlayerCamera playerCamera = Camera.main.GetComponent<PlayerCamera>();
			playerCamera.TouchMoveDelta(ManagerBase<InputManager>.Instance.LastTouchDragPos, screenPos);
			return InputResult.Override;
		}
		
		if (!ManagerBase<UIManager>.Instance.HasTutorial())
		{
			needUpdate = true;
		}
		
		this.lastTargetDragPos = screenPos;
		
		// Of the ground hits, the nearest one that is not the preview or the placement grid, or a
		// child of them, is used. This stops the ray from landing on the object being dragged.
		RaycastHit[] hits = Physics.RaycastAll(ray.origin, ray.direction, 100.0f, LayerDef.maskForGround);
		
		if (hits == null || hits.Length == 0)
			return InputResult.Override;
		
		float minDist = Mathf.Infinity;
		Vector3 minHitPos = Vector3.zero;
		
		foreach (RaycastHit hit in hits)
		{
			if (hit.transform != null && touchExcludes.Find(delegate (Transform t) { return hit.transform == t || hit.transform.IsChildOf(t); }) != null)
				continue;
			
			if (hit.distance < minDist)
			{
				minDist = hit.distance;
				minHitPos = hit.point;
			}
		}
		
		// The grid position comes from the raw hit point. The rotated pivot offset is then taken
		// off x and z, so placePos is the logical origin of the object rather than the point under
		// the finger.
		GridPos gridPos = MathFunctions.GetDragGridPos(posData.IsOutdoor, posData.GridPos, minHitPos);
		posData.SetGridPos(gridPos);
		
		Vector2 logicPoint = posData.GetRotatedPivotOffset();
		
		minHitPos.x -= logicPoint.x;
		minHitPos.z -= logicPoint.y;
		
		Vector2 placePos = MathFunctions.GetLogicPosByPhysicPos(posData.IsOutdoor, minHitPos);
		posData.SetPlacePos(placePos);
		
		UpdatePos(posData.GridPos);
	
		// The controller's position data is synced from posData before UpdatePhysics moves the
		// preview's model.
		targetCtrl.GetPosData().SetPlacePos(placePos);
		targetCtrl.GetPosData().SetGridPos(posData.GridPos);
		targetCtrl.GetPosData().SetDirection(posData.Direction);
		
		targetCtrl.UpdatePhysics();
		
		// A manual drag ends any auto-place chain, so later taps move the preview again.
		isAutoPlaceState = false;
		
		ShowMoveOutdoor(isRotatable, isPlaceable, false, false);
		
		// The recommendation arrow hides while the drag position is inside the recommended rect
		// and shows again once it leaves.
		if (recommedGrid != null)
		{
			RecommendGrid rg = recommedGrid.GetComponent<RecommendGrid>();
			if (rg.IsInRectByPos(placePos))
			{
				HideRecommendArrow();
			}
			else
			{
				ShowRecommendArrow();
			}
		}
		
		return InputResult.Override;
	}

	/// <summary>
	/// A tap moves the preview straight to the tapped point. A drag end snaps the preview to its
	/// grid, updates autoPlaceDir, and plays the drop sound.
	/// </summary>
	public override InputResult OnTouchEnd(Ray ray, Vector3 screenPos)
	{
		if (targetObj != null)
		{
			if (noHitObject && !isAutoPlaceState)
			{
				RaycastHit[] hits = Physics.RaycastAll(ray.origin, ray.direction, 100.0f, LayerDef.maskForGround);

				if (hits != null && hits.Length > 0)
				{
					// Drops a null entry before searching, so that the Find delegate below never
					// gets a null transform.
					if (touchExcludes.Contains(null))
					{
						touchExcludes.Remove(null);
					}
					
					float minDist = Mathf.Infinity;
					Vector3 minHitPos = Vector3.zero;
					
					foreach (RaycastHit hit in hits)
					{
						if (hit.transform != null && touchExcludes.Find(delegate (Transform t) { return hit.transform == t || hit.transform.IsChildOf(t); }) != null)
							continue;
						
						if (hit.distance < minDist)
						{
							minDist = hit.distance;
							minHitPos = hit.point;
						}
					}
					
					GridPos gridPos = MathFunctions.GetDragGridPos(posData.IsOutdoor, posData.GridPos, minHitPos);
					posData.SetGridPos(gridPos);
					
					Vector2 logicPoint = posData.GetRotatedPivotOffset();
					
					minHitPos.x -= logicPoint.x;
					minHitPos.z -= logicPoint.y;
					
					Vector2 placePos = MathFunctions.GetLogicPosByPhysicPos(posData.IsOutdoor, minHitPos);
					posData.SetPlacePos(placePos);
					
					UpdatePos(posData.GridPos);
				
					targetCtrl.GetPosData().SetPlacePos(placePos);
					targetCtrl.GetPosData().SetGridPos(posData.GridPos);
					targetCtrl.GetPosData().SetDirection(posData.Direction);
					
					targetCtrl.UpdatePhysics();
				}
			}
			else
			{
				targetCtrl.GetPosData().SetGridPos(posData.GridPos);
				targetCtrl.GetPosData().SetDirection(posData.Direction);
				// Snaps the free-form place position to the grid position, so the preview lands on
				// whole cells when released.
				targetCtrl.GetPosData().SetGridPosToPlacePos();
				
				targetCtrl.UpdatePhysics();
				
				movedGridPos = posData.GridPos;
				
				// Sets autoPlaceDir from the move since the last placement. For example, last
				// (10,5) and moved (8,5) gives East, and FindAutoDirGrid then steps gridX further
				// down from 8. The branches are tested in order, so with a diagonal move
				// decreasing gridX wins, then the Y checks.
				if (movedGridPos.gridX != lastGridPos.gridX || movedGridPos.gridY != lastGridPos.gridY)
				{
					if (movedGridPos.gridX < lastGridPos.gridX)
					{
						autoPlaceDir = Direction.East;
					}
					else if (movedGridPos.gridY > lastGridPos.gridY)
					{
						autoPlaceDir = Direction.South;
					}
					else if (movedGridPos.gridY < lastGridPos.gridY)
					{
						autoPlaceDir = Direction.North;
					}
					else if (movedGridPos.gridX > lastGridPos.gridX)
					{
						autoPlaceDir = Direction.West;
					}
				}

				// In the T_BuyChicken tutorial step, an invalid drop is pulled onto a matching
				// ranch so the tutorial can go on.
				if (!isPlaceable && ManagerBase<UIManager>.Instance.IsTutorialMode())
				{
					if (ManagerBase<UIManager>.Instance.GetTutorialWhitelist().context == "T_BuyChicken")
					{
						SetForcePlaceablePos();
					}
				}
				
				// playDropSound is never reset in this class, so the sound plays at most once for
				// each instance of this state. Farm, Tree and Livestock never play it.
				if (!playDropSound)
				{
					switch (targetType)
					{
					case IdentifierType.NamePlate:
					case IdentifierType.Laboratory:
					case IdentifierType.Facility:
					case IdentifierType.CraftShop:
					case IdentifierType.Shop:
					case IdentifierType.Aquarium:
					case IdentifierType.BeautyShop:
					case IdentifierType.Ranch:
					case IdentifierType.FieldDeco:
					case IdentifierType.Factory:
					case IdentifierType.SpecialtyMaker:
						ManagerBase<SoundManager>.Instance.PlayPosition(-1, "3D-Object-Drop", 0.8f, false, posData.PlacePos);
						break;
					}
					
					playDropSound = true;
				}
			}
		
			if (!isAutoPlaceState)
			{
				ShowMoveOutdoor(isRotatable, isPlaceable, false, false);
			}
		}
		
		dragWorld = false;
		// Resets the stored drag point to the screen centre, so a later CalcStartPos would start
		// from the middle of the view.
		lastTargetDragPos = new Vector3(Screen.width / 2, Screen.height / 2, 0.0f);
		noHitObject = false;
		
		return InputResult.Override;
	}

	/// <summary>
	/// Moves the preview to the first ranch of the same type that has a controller, using that
	/// ranch's grid position. It checks neither fullness nor state; UpdatePos then decides
	/// isPlaceable.
	/// </summary>
	private void SetForcePlaceablePos()
	{
		Dictionary<long, RanchData> ranches = ManagerBase<DataManager>.Instance.GetRanches();
		foreach (KeyValuePair<long, RanchData> pair in ranches)
		{
			if (pair.Value.RanchRef.Type == livestockType)
			{
				RanchController ranchController = ManagerBase<RanchManager>.Instance.FindController(pair.Value.RanchID);
				
				if (ranchController == null)
					continue;
				
				UpdatePos(ranchController.GetPosData().GridPos);
				
				targetCtrl.GetPosData().SetGridPos(posData.GridPos);
				targetCtrl.GetPosData().SetGridPosToPlacePos();
				
				targetCtrl.UpdatePhysics();
				
				break;
			}
		}
	}
	
	/// <summary>
	/// Turns lastTargetDragPos into a starting logic position on the ground. If the ray hits
	/// nothing, the GrPos is returned as constructed, with X and Y never set.
	/// </summary>
	private GrPos CalcStartPos()
	{
		GrPos grPos = new GrPos();
		
		//touch position 역산 -> 3D position
		Vector2 uiStartPos = GUIUtil.ScreenPointToUIScreen(ManagerBase<WidgetManager>.Instance.GetWidth(), lastTargetDragPos.x, lastTargetDragPos.y);
		
		Ray ray = new Ray();
		// In store mode the ray runs straight along the town camera's forward axis, so the preview
		// appears at the centre of the view rather than under the touch.
		if (isStoreMode)
		{
			ray = new Ray(GameManager.Scene.TownCamera.transform.position, GameManager.Scene.TownCamera.transform.forward);
		}
		else
		{
			ray = GUIUtil.UIScreenPointToRay(ManagerBase<WidgetManager>.Instance.GetWidth(), uiStartPos);
		}
		
		RaycastHit[] hits = Physics.RaycastAll(ray.origin, ray.direction, 100, LayerDef.maskForGround);
		if (hits != null && hits.Length > 0)
		{
			float minDist = Mathf.Infinity;
			Vector3 minHit = Vector3.zero;
			
			foreach (RaycastHit hit in hits)
			{
				if (hit.distance < minDist)
				{
					minDist = hit.distance;
					minHit = hit.point;
				}
			}
				
			// The ground point is always converted as outdoor. The result is truncated to short,
			// so for example 12.8 becomes 12.
			Vector2 placePos = MathFunctions.GetLogicPosByPhysicPos(true, minHit);
			grPos.X = (short) placePos.x;
			grPos.Y = (short) placePos.y;
		}
		return grPos;
	}

	/// <summary>
	/// Builds a preview controller with instance id 0 for targetType, facing South at grPos. It
	/// then points input, touch exclusions and the placement grid at the preview and computes its
	/// first placeability. It is called from Enter and again by SetAutoNextPlace for each chained
	/// placement.
	/// </summary>
	private void CreatePlaceTarget(GrPos grPos)
	{
		// Per-preview flags are reset here because this method also runs again for auto placement.
		isCleared = false;
		isFloorTile = false;
		isAutoPlace = false;
		
		if (targetType == IdentifierType.Factory)
		{
			FactoryData data = new FactoryData();
			data.Set(0, targetRefId);
			data.SetPos(grPos, Direction.South);
			data.SetState(FactoryState.Normal, ManagerBase<NetworkManager>.Instance.Now);
			
			FactoryController ctrl = ManagerBase<FactoryManager>.Instance.CreateController(data);
			ctrl.Spawn();
			targetCtrl = ctrl;
			targetInstance = ctrl.ID;
			targetObj = ctrl.GetGameObject();
		}
		else if (targetType == IdentifierType.Ranch)
		{
			RanchData data = new RanchData();
			data.Set(0, targetRefId);
			data.SetPos(grPos, Direction.South);
			data.SetState(RanchState.Normal, ManagerBase<NetworkManager>.Instance.Now);
			
			RanchController ctrl = ManagerBase<RanchManager>.Instance.CreateController(data);
			ctrl.Spawn();
			targetCtrl = ctrl;
			targetInstance = ctrl.ID;
			targetObj = ctrl.GetGameObject();
		}
		else if (targetType == IdentifierType.Farm)
		{
			FarmData data = new FarmData();
			data.Set(0, targetRefId);
			data.SetPos(grPos, Direction.South);
			data.SetCrop(0, DateTime.MinValue);
			
			FarmController ctrl = ManagerBase<FarmManager>.Instance.CreateController(data);
			ctrl.Spawn();
			targetCtrl = ctrl;
			targetInstance = ctrl.ID;
			targetObj = ctrl.GetGameObject();
			
			// Farms, floor-tile-like decorations and livestock set isAutoPlace, so OkPlace places
			// them one after another instead of finishing after one.
			isAutoPlace = true;
		}
		else if (targetType == IdentifierType.FieldDeco)
		{
			ArtifactData data = new ArtifactData();
			data.Set(0, targetRefId);
			data.SetPos(new GrPos() { X = grPos.X, Y = grPos.Y }, Direction.South);
			
			// FloorTile, Fence and Waterway artifacts are handled by the FloorTileManager. These
			// kinds are auto-placed and cannot be rotated.
			if (data.ArtifactRef.Type == ArtifactType.FloorTile ||
				data.ArtifactRef.Type == ArtifactType.Fence ||
				data.ArtifactRef.Type == ArtifactType.Waterway)
			{
				FloorTileController ctrl = ManagerBase<FloorTileManager>.Instance.CreateController(data);
				targetCtrl = ctrl;
				targetInstance = ctrl.ID;
				targetObj = ctrl.GetGameObject();
				
				isFloorTile = true;
				isAutoPlace = true;
			}
			else
			{
				FieldDecoController ctrl = ManagerBase<FieldDecoManager>.Instance.CreateController(data);
				targetCtrl = ctrl;
				targetInstance = ctrl.ID;
				targetObj = ctrl.GetGameObject();
			}
				
			// Check Unused
			if (ManagerBase<DataManager>.Instance.GetMyAvatar().GetUnusedArtifactItemCount(targetRefId) <= 0)
			{
				this.propPriceCrystal = data.ArtifactRef.PriceCrystal;
				this.propPriceCoin = data.ArtifactRef.PriceCoin;
				this.propPriceHeart = data.ArtifactRef.PriceHeart;
			}
		}
		else if (targetType == IdentifierType.NamePlate)
		{
			NamePlateData data = new NamePlateData();
			data.Set(0, targetRefId);
			data.SetPos(new GrPos() { X = grPos.X, Y = grPos.Y }, Direction.South);
			data.SetNamePlateDesc(string.Empty);
			
			NamePlateController ctrl = ManagerBase<NamePlateManager>.Instance.CreateController(data);
			targetCtrl = ctrl;
			targetInstance = ctrl.ID;
			targetObj = ctrl.GetGameObject();
				
			// Check Unused
			if (ManagerBase<DataManager>.Instance.GetMyAvatar().GetUnusedArtifactItemCount(targetRefId) <= 0)
			{
				this.propPriceCrystal = data.ArtifactRef.PriceCrystal;
				this.propPriceCoin = data.ArtifactRef.PriceCoin;
				this.propPriceHeart = data.ArtifactRef.PriceHeart;
			}
		}
		else if (targetType == IdentifierType.SpecialtyMaker)
		{
			SpecialtyMakerData data = new SpecialtyMakerData();
			data.Set(0, targetRefId);
			data.SetPos(grPos, Direction.South);
			
			SpecialtyMakerController ctrl = ManagerBase<SpecialtyMakerManager>.Instance.CreateController(data);
			targetCtrl = ctrl;
			targetInstance = ctrl.ID;
			targetObj = ctrl.GetGameObject();
				
			// Check Unused
			if (ManagerBase<DataManager>.Instance.GetMyAvatar().GetUnusedSpecialtyMakerCount(targetRefId) <= 0)
			{
				this.propPriceCrystal = data.SpecialtyMakerRef.PriceCrystal;
				this.propPriceCoin = data.SpecialtyMakerRef.PriceCoin;
				this.propPriceHeart = data.SpecialtyMakerRef.PriceHeart;
			}
		}
		else if (targetType == IdentifierType.Tree)
		{
			TreeData data = new TreeData();
			data.Set(0, targetRefId);
			data.SetGridPos(grPos);
			data.SetTreeState(TreeState.Growing, DateTime.MaxValue, 0);
			
			TreeController ctrl = ManagerBase<TreeManager>.Instance.CreateController(data);
			ctrl.Spawn();
			targetCtrl = ctrl;
			targetInstance = ctrl.ID;
			targetObj = ctrl.GetGameObject();
		}
		else if (targetType == IdentifierType.Livestock)
		{
			LivestockData data = new LivestockData();
			data.Set(0, targetRefId, 0, DateTime.MaxValue);
				
			data.SetPos(grPos);
			
			livestockType = data.LivestockRef.Type;
			
			LivestockController ctrl = ManagerBase<LivestockManager>.Instance.CreateController(IdentifierType.Livestock, data);
			targetCtrl = ctrl;
			targetInstance = ctrl.ID;
			targetObj = ctrl.GetGameObject();
			
			isAutoPlace = true;
			
			// Livestock always costs coins, at a price computed by DataHelper, no matter what coin
			// value was passed in.
			propPriceCoin = DataHelper.calcCurrentLiveStockPrice(data.LivestockRef);
		}
		else if (targetType == IdentifierType.Shop)
		{
			ShopData data = new ShopData();
			data.Set(0, targetRefId, grPos, Direction.South);
			
			ShopController ctrl = ManagerBase<BuildingManager>.Instance.CreateController(data);
			ctrl.Spawn();
			targetCtrl = ctrl;
			targetInstance = ctrl.ID;
			targetObj = ctrl.GetGameObject();
		}
		else if (targetType == IdentifierType.Aquarium)
		{
			AquariumData data = new AquariumData();
			data.Set(0, targetRefId, grPos, Direction.South);
			data.SetBuildingState(ManagerBase<NetworkManager>.Instance.Now, AquariumState.Normal);
			
			AquariumController ctrl = ManagerBase<BuildingManager>.Instance.CreateController(data);
			
			// Spawn runs here only while targetCtrl is still null, which is the first preview of
			// this state. Previews made later by auto placement skip it.
			if (targetCtrl == null)
			{
				ctrl.Spawn();
			}
			
			targetCtrl = ctrl;
			targetInstance = ctrl.ID;
			targetObj = ctrl.GetGameObject();
		}
		else if (targetType == IdentifierType.Laboratory)
		{
			LaboratoryData data = new LaboratoryData();
			data.Set(0, targetRefId, grPos, Direction.South);
			data.SetBuildingState(ManagerBase<NetworkManager>.Instance.Now, LaboratoryState.Normal);
			
			LaboratoryController ctrl = ManagerBase<BuildingManager>.Instance.CreateController(data);
			
			if (targetCtrl == null)
			{
				ctrl.Spawn();
			}
			
			targetCtrl = ctrl;
			targetInstance = ctrl.ID;
			targetObj = ctrl.GetGameObject();
		}
		else if (targetType == IdentifierType.CraftShop)
		{
			CraftShopData data = new CraftShopData();
			data.Set(0, targetRefId, grPos, Direction.South);
			data.SetBuildingState(ManagerBase<NetworkManager>.Instance.Now, CraftShopState.Normal);
			
			CraftShopController ctrl = ManagerBase<BuildingManager>.Instance.CreateController(data);
			
			if (targetCtrl == null)
			{
				ctrl.Spawn();
			}
			
			targetCtrl = ctrl;
			targetInstance = ctrl.ID;
			targetObj = ctrl.GetGameObject();
		}
		else if (targetType == IdentifierType.Facility)
		{
			FacilityData data = new FacilityData();
			data.Set(0, targetRefId);
			data.SetPos(grPos, Direction.South);
			data.SetState(FacilityState.Normal, ManagerBase<NetworkManager>.Instance.Now);
			
			FacilityController ctrl = ManagerBase<FacilityManager>.Instance.CreateController(data);
			
			if (targetCtrl == null)
			{
				ctrl.Spawn();
			}
			
			targetCtrl = ctrl;
			targetInstance = ctrl.ID;
			targetObj = ctrl.GetGameObject();
		}
		
		targetCtrl.SetOverlayRenderMode(true);
		
		// Input is retargeted to the preview so OnTouchBegin can tell when the preview is grabbed.
		ManagerBase<InputManager>.Instance.SetParams(targetObj, GetMaxTouchDistance(), GetTouchLayerMask());
		
		if (placementGrid == null)
		{
			GameObject placementGridObj = ResourceHelper.SpawnPrefab(E_BUNDLE_TYPE.FX, "FX_PlacementGrid");
			placementGrid = placementGridObj.GetComponent<PlacementGrid>();
		}
		
		placementGrid.gameObject.SetActive(true);
		
		// Exclusions are rebuilt for each preview, so raycasts skip the current placement grid and
		// preview model.
		touchExcludes.Clear();
		
		if (placementGrid != null)
		{
			touchExcludes.Add(placementGrid.transform);
		}
		
		if (targetObj != null)
		{
			touchExcludes.Add(targetObj.transform);
		}
		
		posData = targetCtrl.GetPosData();
		
		posData.SetIsOutdoor(true);
		posData.SetGridPos(new GridPos(grPos.X, grPos.Y));
		posData.SetDirection(Direction.South);
		
		// UpdatePos is run once at creation so that isPlaceable and the grid colour are right
		// before the first drag.
		UpdatePos(posData.GridPos);
		
		Vector2 logicPos = MathFunctions.GetLogicPosByGridPos(posData.GridPos);
		posData.SetPlacePos(logicPos);
		
		targetCtrl.GetPosData().SetGridPos(posData.GridPos);
		targetCtrl.GetPosData().SetDirection(posData.Direction);
		targetCtrl.GetPosData().SetGridPosToPlacePos();
		
		targetCtrl.UpdatePhysics();
		
		// Farms, livestock, trees and floor-tile kinds keep a fixed direction; everything else may
		// be rotated through UpdateDir.
		isRotatable = targetInstance.idType != IdentifierType.Farm &&
						targetInstance.idType != IdentifierType.Livestock &&
						targetInstance.idType != IdentifierType.Tree &&
						isFloorTile == false;
		
		// The TouchBox is reused across previews and moved under each new model. Its box is width
		// by max(width, height) by height, so a 2x3 object gets a 2x3x3 box on the touchable
		// overlay layer.
		if (selectedCollider == null)
		{
			selectedCollider = new GameObject("TouchBox", typeof(BoxCollider));
		}
		
		selectedCollider.transform.parent = targetObj.transform;
		selectedCollider.transform.localPosition = Vector3.zero;
		int maxSize = Mathf.Max((int) targetCtrl.GetPosData().AreaSize.Width, (int) targetCtrl.GetPosData().AreaSize.Height);
		selectedCollider.GetComponent<BoxCollider>().size = new Vector3((int) targetCtrl.GetPosData().AreaSize.Width, maxSize, (int) targetCtrl.GetPosData().AreaSize.Height);
		selectedCollider.layer = LayerDef.overlay_touchable;
		
		if (isStoreMode)
		{
			ShowMoveOutdoor(isRotatable, isPlaceable, false, false);
		}
	}

	/// <summary>
	/// Recomputes the footprint rect from posData and shows it on the placement grid in the valid
	/// or invalid state. As a side effect it sets isPlaceable, and for livestock it also sets
	/// selectedRanchId. Ground height is raised to at least -1.
	/// </summary>
	private void UpdatePos(GridPos gridPos)
	{
		posData.SetGridPos(gridPos);
		
		GridRect gridRect = MathFunctions.GetGridRectBySize(
				posData.GridPos.gridX, 
				posData.GridPos.gridY,
				posData.Direction, 
				posData.AreaSize, 
				posData.PivotOffset.ToUnityVector2());
		
		float placeHeight = Mathf.Max(MathFunctions.GetRaycastHeightByGridPos(posData.IsOutdoor, posData.GridPos, LayerDef.maskForGround), -1.0f);
		
		if (targetType == IdentifierType.Livestock)
		{
			// Livestock is placeable only when its rect lies inside a ranch of the same type that
			// exists, is in Normal state and is not full. A result of 0 means no ranch.
			selectedRanchId = ManagerBase<RanchManager>.Instance.IsInRectRanchId(gridRect, livestockType);
			RanchController ctrl = ManagerBase<RanchManager>.Instance.FindController(selectedRanchId);
			isPlaceable = (selectedRanchId != 0) && ctrl != null && ctrl.GetData().RanchState == RanchState.Normal && !ctrl.GetData().IsFull();
			placementGrid.SetArea(gridRect, placeHeight, isPlaceable, true);
		}
		else
		{
			isPlaceable = ManagerBase<GridSystem>.Instance.IsPlaceable(posData.IsOutdoor, gridRect);
			placementGrid.SetArea(gridRect, placeHeight, isPlaceable, true);
		}
	}

	/// <summary>
	/// Does nothing past clearing the touch exclusions when isPlaceable is false. Otherwise it
	/// plays effects, records the position for auto placement, removes the type's preview where a
	/// case does so, and sends the server request. nextFun runs when the request succeeds.
	/// </summary>
	private void SetPlaceProp(GOAction nextFun)
	{
		touchExcludes.Clear();
		
		if (!isPlaceable)
			return;
		
		GameManager.SceneMain.StartCoroutine(this.PlaceFx((int) posData.AreaSize.Width, default(Vector3)));
		
		// Both are set to the same position, so the next drag's direction is measured from the
		// cell just placed.
		lastGridPos = movedGridPos = posData.GridPos;
		
		PlayPlaceOkaySound();
		
		GrPos grPos = posData.GetGrPosbyGrid();

		switch (targetInstance.idType)
		{
		case IdentifierType.Factory:
			ManagerBase<FactoryManager>.Instance.DestroyController(0);
			NetworkHelper.SendFactoryAdd(targetRefId, grPos, posData.Direction, nextFun);
			break;
		case IdentifierType.Farm:
			ManagerBase<FarmManager>.Instance.DestroyController(0);
			NetworkHelper.SendFarmAdd(targetRefId, grPos, nextFun);
			break;
		case IdentifierType.Ranch:
			ManagerBase<RanchManager>.Instance.DestroyController(0);
			NetworkHelper.SendRanchAdd(targetRefId, grPos, posData.Direction, nextFun);
			break;
		case IdentifierType.FieldDeco:
			
			// A spare item in inventory is placed directly. Otherwise the item is bought first,
			// the add request is sent only from the purchase's success callback, and a failed
			// purchase returns the UI to the basic state.
			if (ManagerBase<DataManager>.Instance.GetMyAvatar().GetUnusedArtifactItemCount(targetRefId) > 0)
			{
				NetworkHelper.SendFieldDecoAdd(targetRefId, grPos, posData.Direction, nextFun);
			}
			else
			{
				// 아이템 구매.
                NetworkHelper.SendArtifactItemBuy(targetRefId,
					GOAction.New(GetUIStateHostage()).OnLive(delegate
                    {
                        NetworkHelper.SendFieldDecoAdd(targetRefId, grPos, posData.Direction, nextFun);
                    }),
					GOAction.New(GetUIStateHostage()).OnLive(delegate
					{
						ManagerBase<UIManager>.Instance.ChangeToBasicState();
					}
                ));
			}
			break;
		case IdentifierType.NamePlate:

			if (ManagerBase<DataManager>.Instance.GetMyAvatar().GetUnusedArtifactItemCount(targetRefId) > 0)
			{
				NetworkHelper.SendNamePlateAdd(targetRefId, grPos, posData.Direction, nextFun);
			}
			else
			{
				// 아이템 구매.
                NetworkHelper.SendArtifactItemBuy(targetRefId,
					GOAction.New(GetUIStateHostage()).OnLive(delegate
                    {
                        NetworkHelper.SendNamePlateAdd(targetRefId, grPos, posData.Direction, nextFun);
                    }),
					GOAction.New(GetUIStateHostage()).OnLive(delegate
					{
						ManagerBase<UIManager>.Instance.ChangeToBasicState();
					}
                ));
			}
			break;
		case IdentifierType.SpecialtyMaker:
			// A SpecialtyMaker is only placed from unused inventory. With none left, no request is
			// sent and nextFun never runs.
			if (ManagerBase<DataManager>.Instance.GetMyAvatar().GetUnusedSpecialtyMakerCount(targetRefId) > 0)
			{
				NetworkHelper.SendSpecialtyMakerAdd(targetRefId, grPos, posData.Direction, nextFun);
			}
			break;
		case IdentifierType.Tree:
			ManagerBase<TreeManager>.Instance.DestroyController(0);
			NetworkHelper.SendTreeAdd(targetRefId, grPos, nextFun);
			break;
		case IdentifierType.Livestock:
			ManagerBase<LivestockManager>.Instance.DestroyControllerDummy();
			NetworkHelper.SendLivestockBuy(targetRefId, (int)selectedRanchId, nextFun);
			break;
		case IdentifierType.Aquarium:
			ManagerBase<BuildingManager>.Instance.DestroyController(new InstanceID(IdentifierType.Aquarium, 0));
			NetworkHelper.SendAquariumAdd(targetRefId, grPos, posData.Direction, nextFun);
			break;
		case IdentifierType.Laboratory:
			ManagerBase<BuildingManager>.Instance.DestroyController(new InstanceID(IdentifierType.Laboratory, 0));
			NetworkHelper.SendLaboratoryAdd(targetRefId, grPos, posData.Direction, nextFun);
			break;
		case IdentifierType.CraftShop:
			ManagerBase<BuildingManager>.Instance.DestroyController(new InstanceID(IdentifierType.CraftShop, 0));
			NetworkHelper.SendCraftShopAdd(targetRefId, grPos, posData.Direction, nextFun);
			break;
		case IdentifierType.Facility:
			ManagerBase<FacilityManager>.Instance.DestroyController(0);
			NetworkHelper.SendFacilityAdd(targetRefId, grPos, posData.Direction, nextFun);
			break;
		}

		// These calls apply to targetCtrl, the preview, even in the cases where its manager has
		// just been told to destroy controller 0.
		targetCtrl.UpdatePhysics(false);
		targetCtrl.SetGridOccupant();
		targetCtrl.SetOverlayRenderMode(false);
		ManagerBase<InputManager>.Instance.SetParams(null, GetMaxTouchDistance(), GetTouchLayerMask());
		
		needUpdate = false;
		
		return;
	}

	/// <summary>
	/// Turns the preview a quarter turn, South to West to North to East and back to South, with
	/// Undefined treated as South. The logical position is read before the turn and the rotated
	/// pivot offset is added back, so the footprint turns about its logic point instead of jumping.
	/// </summary>
	public void UpdateDir()
	{
		if (posData == null)
			return;
		
		Direction newDir = Direction.Undefined;
		switch (posData.Direction)
		{
		case Direction.Undefined:
		case Direction.South:
			newDir = Direction.West;
			break;
		case Direction.West:
			newDir = Direction.North;
			break;
		case Direction.North:
			newDir = Direction.East;
			break;
		case Direction.East:
			newDir = Direction.South;
			break;
		}
		
		Vector2 logicPoint = posData.GetLogicPos();
		
		posData.SetDirection(newDir);
		
		Vector2 realGridPos = logicPoint + posData.GetRotatedPivotOffset();
		
		posData.SetGridPos(new GridPos(realGridPos));
		
		UpdatePos(posData.GridPos);
	
		targetCtrl.GetPosData().SetGridPos(posData.GridPos);
		targetCtrl.GetPosData().SetDirection(posData.Direction);
		targetCtrl.GetPosData().SetGridPosToPlacePos();
		
		targetCtrl.UpdatePhysics();
		
		ShowMoveOutdoor(isRotatable, isPlaceable, false, false);
	}
	
	/// <summary>
	/// For auto-place types, hands off to SetAutoPlace and marks the chain as active. Otherwise it
	/// places once, charging only the first nonzero price in the order crystal, coin, heart.
	/// </summary>
	public void OkPlace()
	{
		this.noHitObject = false;
			
		if (isAutoPlace)
		{
			SetAutoPlace();
			isAutoPlaceState = true;
		}
		else
		{
			if (propPriceCrystal == 0 && propPriceCoin == 0 && propPriceHeart == 0)
			{
				SetPlaceProp(GOAction.New(GetUIStateHostage()).OnLive(delegate { this.SucceedPlace(); }));
			}
			else
			{
				if (propPriceCrystal != 0)
				{
					if (propPriceCrystal <= ManagerBase<DataManager>.Instance.GetMyAvatar().Money.Crystal)
					{
						SetPlaceProp(GOAction.New(GetUIStateHostage()).OnLive(delegate { this.SucceedPlace(); }));
					}
					else
					{
						// Not enough crystals opens the diamond shop. Acknowledging it leaves this
						// state as it is, and cancelling it abandons the placement.
						DiamondShopWidget widget = ManagerBase<UIManager>.Instance.ShowDiamondShopWidget() as DiamondShopWidget;
						if (widget != null)
						{
							widget.ackHandler = delegate
							{
							};
							widget.cancelHandler = delegate
							{
								this.CancelPlace();
							};
						}
					}
				}
				else if (propPriceCoin != 0)
				{
					if (propPriceCoin <= ManagerBase<DataManager>.Instance.GetMyAvatar().Money.Coin)
					{
						SetPlaceProp(GOAction.New(GetUIStateHostage()).OnLive(delegate { this.SucceedPlace(); }));
					}
					else
					{
						GameObject actionHost = GetUIStateHostage();
						// Not enough coins opens a crystal payment for the shortfall. Paying goes
						// on to place the object, and declining cancels.
						ManagerBase<WidgetManager>.Instance.CrystalPayment("CrystalPayment_LackGoods", null, propPriceCoin, 0, GOAction.New(actionHost).OnLive(delegate
						{
							SetPlaceProp(GOAction.New(actionHost).OnLive(delegate { this.SucceedPlace(); }));
						}), GOAction.New(actionHost).OnLive(delegate
					   {
						   this.CancelPlace();
					   }), 0);
					}
				}
				else if (propPriceHeart != 0)
				{
					if (propPriceHeart <= ManagerBase<DataManager>.Instance.GetMyAvatar().Money.Heart)
					{
						SetPlaceProp(GOAction.New(GetUIStateHostage()).OnLive(delegate { this.SucceedPlace(); }));
					}
					else
					{
						// There is no purchase route for hearts; a shortfall simply cancels.
						CancelPlace();
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Ends placement without a server request. It notifies listeners that field props changed,
	/// returns to the prop store widget or to the outdoor ready state, and removes the preview.
	/// </summary>
	public void CancelPlace()
	{
		this.noHitObject = false;
		
		if (targetCtrl != null)
		{
			targetCtrl.SetOverlayRenderMode(false);
			ManagerBase<InputManager>.Instance.SetParams(null, GetMaxTouchDistance(), GetTouchLayerMask());
		}

		ManagerBase<WorldEventManager>.Instance.SendEvent(E_WORLD_EVENT.TOWN_FIELDPROP_CHANGED);
		if (isStoreMode)
		{
			ManagerBase<UIManager>.Instance.ChangeToGUIView("Prop Store Widget", GUIViewOption.Default);
		}
		else
		{
			ManagerBase<UIManager>.Instance.ChangeState(new UIStatePlaceOutdoorReady());
		}

		ClearObjects();
	}

	/// <summary>
	/// In tutorials each success uses up one whitelist count. For the three buy steps, reaching
	/// zero leaves the UI state unchanged; in every other tutorial case it returns to the basic
	/// state. Outside tutorials it reuses CancelPlace to leave the state.
	/// </summary>
	private void SucceedPlace()
	{
		if (ManagerBase<UIManager>.Instance.IsTutorialMode())
		{
			UIManager.TutorialWhitelistElement element = ManagerBase<UIManager>.Instance.GetTutorialWhitelist();
			element.count--;
			ManagerBase<UIManager>.Instance.SetTutorialWhitelist(element);
			
			if (element.context == "T_BuyChicken" && element.count <= 0)
			{
				return;
			}
			else if (element.context == "T_BuyFarm" && element.count <= 0)
			{
				return;
			}
			else if (element.context == "T_BuyBakery" && element.count <= 0)
			{
				return;
			}
			
			ManagerBase<UIManager>.Instance.ChangeToBasicState();
		}
		else
		{
			CancelPlace();
		}
	}
	
	/// <summary>
	/// Only livestock plays a selection sound, chosen by the RanchType of its table entry; other
	/// types are silent here.
	/// </summary>
	private void PlayPlaceOkaySound()
	{
		if (targetInstance.idType == IdentifierType.Livestock)
		{
			QuavaRix.Blueprint.Livestock refData = BlueprintStorage.Instance.Tables.Livestock[targetRefId];
			switch (refData.Type)
			{
			case RanchType.Egg:
				ManagerBase<SoundManager>.Instance.PlayPosition(-1, "3D-Ranch-Chicken-Select", 0.7f, false, targetObj.transform.position);
				break;
			case RanchType.Milk:
				ManagerBase<SoundManager>.Instance.PlayPosition(-1, "3D-Ranch-Cow-Select", 0.7f, false, targetObj.transform.position);
				break;
			case RanchType.Pork:
				ManagerBase<SoundManager>.Instance.PlayPosition(-1, "3D-Ranch-Pig-Select", 0.7f, false, targetObj.transform.position);
				break;
			}
		}
	}

	/// <summary>
	/// Same price checks as OkPlace, but success chains into SetAutoNextPlace. When the current
	/// spot is not placeable, it only refreshes the move UI so the player can adjust.
	/// </summary>
	private void SetAutoPlace()
	{
		if (isPlaceable)
		{
			if (propPriceCrystal == 0 && propPriceCoin == 0 && propPriceHeart == 0)
			{
				SetPlaceProp(GOAction.New(GetUIStateHostage()).OnLive(delegate { this.SetAutoNextPlace(); }));
			}
			else
			{
				if (propPriceCrystal != 0)
				{
					if (propPriceCrystal <= ManagerBase<DataManager>.Instance.GetMyAvatar().Money.Crystal)
					{
						SetPlaceProp(GOAction.New(GetUIStateHostage()).OnLive(delegate { this.SetAutoNextPlace(); }));
					}
					else
					{
						DiamondShopWidget widget = ManagerBase<UIManager>.Instance.ShowDiamondShopWidget() as DiamondShopWidget;
						if (widget != null)
						{
							widget.ackHandler = delegate
							{
							};
							widget.cancelHandler = delegate
							{
								this.CancelPlace();
							};
						}
					}
				}
				else if (propPriceCoin != 0)
				{
					if (propPriceCoin <= ManagerBase<DataManager>.Instance.GetMyAvatar().Money.Coin)
					{
						SetPlaceProp(GOAction.New(GetUIStateHostage()).OnLive(delegate { this.SetAutoNextPlace(); }));
					}
					else
					{
						GameObject actionHost = GetUIStateHostage();
						ManagerBase<WidgetManager>.Instance.CrystalPayment("CrystalPayment_LackGoods", null, propPriceCoin, 0, GOAction.New(actionHost).OnLive(delegate
						{
							SetPlaceProp(GOAction.New(actionHost).OnLive(delegate { this.SetAutoNextPlace(); }));
						}), GOAction.New(actionHost).OnLive(delegate
						{
							this.CancelPlace();
						}), 0);
					}
				}
				else if (propPriceHeart != 0)
				{
					if (propPriceHeart <= ManagerBase<DataManager>.Instance.GetMyAvatar().Money.Heart)
					{
						SetPlaceProp(GOAction.New(GetUIStateHostage()).OnLive(delegate { this.SetAutoNextPlace(); }));
					}
					else
					{
						CancelPlace();
					}
				}
			}
		}
		else
		{
			ShowMoveOutdoor(isRotatable, isPlaceable, false, false);
		}
	}

	/// <summary>
	/// Stops the chain, other than for FieldDeco, once the in-field count reaches the possible
	/// count. It also stops when the spare items the player began with are used up. Otherwise it
	/// picks the next free neighbouring cell and creates a fresh preview there.
	/// </summary>
	private void SetAutoNextPlace()
	{
		if (targetType != IdentifierType.FieldDeco && 
			ManagerBase<DataManager>.Instance.GetPropManage().PossibleCount(targetType, targetRefId) <= ManagerBase<DataManager>.Instance.GetPropManage().InFieldCount(targetType, targetRefId))
		{
			if (ManagerBase<UIManager>.Instance.IsTutorialMode())
			{
				ManagerBase<UIManager>.Instance.ChangeToBasicState();
			}
			else
			{
				CancelPlace();
			}
			return;
		}
		
		if (isUnusedDeco && 
			ManagerBase<DataManager>.Instance.GetMyAvatar().GetUnusedArtifactItemCount(targetRefId) == 0)
		{
			CancelPlace();
			return;
		}
		
		GridPos gridPos = FindAutoDirGrid();
		
		// find empty grid
		for (int i = 0; i < 4; ++i)
		{
			Grid grid = ManagerBase<GridSystem>.Instance.GetGrid(true, gridPos);
			
			if (grid.TestOccupant(
	                    GridOccupants.Site | GridOccupants.Farm |
	                    GridOccupants.Ranch | GridOccupants.Building |
	                    GridOccupants.Prop | GridOccupants.Tree | GridOccupants.FloorTile | GridOccupants.Fence))
			{
				autoPlaceDir = MathFunctions.GetNextDirection(autoPlaceDir);
				gridPos = FindAutoDirGrid();
			}
		}
		
		CreatePlaceTarget(gridPos.ToProtocolPos());
		ShowMoveOutdoor(isRotatable, isPlaceable, false, false);
	}

	/// <summary>
	/// Returns the position one footprint beyond the current one on the autoPlaceDir side. For
	/// example, East with gridX 10 and width 2 gives gridX 8, and South with gridY 5 and height 3
	/// gives gridY 8.
	/// </summary>
	private GridPos FindAutoDirGrid()
	{
		GridPos gridPos = posData.GridPos;
		
		// livestock는 현재 목장 위치를 기준으로 찾는다.
		if (targetType == IdentifierType.Livestock)
		{
			return posData.GridPos;
		}
		
		switch (autoPlaceDir)
		{
		case Direction.South:
			gridPos.gridY += posData.AreaSize.Height;
			break;
		case Direction.North:
			gridPos.gridY -= posData.AreaSize.Height;
			break;
		case Direction.East:
			gridPos.gridX -= posData.AreaSize.Width;
			break;
		case Direction.West:
			gridPos.gridX += posData.AreaSize.Width;
			break;
		}

		return gridPos;
	}

	/// <summary>
	/// Rebuilds both estate overlays when a site finishes opening, so the newly opened area shows
	/// as valid ground. It always returns false.
	/// </summary>
	public override bool OnMessage(EventBase msg)
	{
		if (msg is WorldEvent)
		{
			E_WORLD_EVENT eventType = (E_WORLD_EVENT)msg.MsgType;
			switch (eventType)
			{
			case E_WORLD_EVENT.SITE_OPEN_FINISH:
			{
				if (targetType != IdentifierType.Livestock)
				{
					if (regionGrid != null)
					{
						UnityEngine.Object.Destroy(regionGrid.gameObject);
						regionGrid = null;
					}
					
					if (regionGrid2 != null)
					{
						UnityEngine.Object.Destroy(regionGrid2.gameObject);
						regionGrid2 = null;
					}
					
					GameObject regionGridObj = ResourceHelper.SpawnPrefab(E_BUNDLE_TYPE.FX, "FX_RegionGrid");
					regionGrid = regionGridObj.GetComponent<RegionGrid>();
					regionGrid.gridAttribute = GridAttributes.Estate;
					
					GameObject regionGridObj2 = ResourceHelper.SpawnPrefab(E_BUNDLE_TYPE.FX, "FX_RegionGrid");
					regionGridObj2.transform.position = new Vector3(0.0f, 2.0f, 0.0f);
					regionGrid2 = regionGridObj2.GetComponent<RegionGrid>();
					regionGrid2.gridAttribute = GridAttributes.Estate2;
				}
			}
				break;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Shows a suggested spot as a pulsing grid with an arrow above it, and does nothing while both
	/// already exist. The rect is always laid out facing South.
	/// </summary>
	public void SetRecommendPos(GridPos gridPos, GrSize size, Vector2f pivotOffset)
	{
		if (recommedGrid != null && recommedArrow != null)
		{
			return;
		}
		
		recommedGrid = ResourceHelper.SpawnPrefab(E_BUNDLE_TYPE.FX, "FX_PlacementGrid2");
		
		RecommendGrid rg = recommedGrid.GetComponent<RecommendGrid>();
		GridRect gridRect = MathFunctions.GetGridRectBySize(
				gridPos.gridX, 
				gridPos.gridY,
				Direction.South, 
				size, 
				pivotOffset.ToUnityVector2());
		
		float placeHeight = Mathf.Max(MathFunctions.GetRaycastHeightByGridPos(true, gridPos, LayerDef.maskForGround), -1.0f);
		
		rg.SetRecommendArea(gridRect, placeHeight);
		
		MeshRenderer renderer = recommedGrid.GetComponent<MeshRenderer>();
		
		// The grid's alpha ping-pongs between 0.25 and 0.75 every 0.6 seconds, keeping the
		// material's own RGB.
		Color origin = renderer.material.color;
		Color start = new Color(origin.r, origin.g, origin.b, 0.25f);
		Color middle = new Color(origin.r, origin.g, origin.b, 0.75f);
		
		tweenID = LeanTween.value(recommedGrid, (Color value) => {
						renderer.material.SetColor("_Color", value);
					}, start, middle, 0.6f).
						setEase(LeanTweenType.easeOutQuad).
						setLoopPingPong().id;
						
		recommedArrow = ResourceHelper.SpawnPrefab(E_BUNDLE_TYPE.FX, "ICON_3D_TargetPosA01");
		// The arrow stands over the grid position shifted back by the pivot offset, with logic Y
		// mapped to world Z.
		recommedArrow.transform.position = 
				new Vector3(gridPos.gridX - pivotOffset.X, placeHeight, gridPos.gridY - pivotOffset.Y);
					
		GOHelper.SetLayerRecursively(recommedArrow, LayerDef.overlay);
	}
	
	/// <summary>
	/// Lowers the arrow back to the grid's original height. Once it arrives, the arrow's bobbing
	/// child tween and overlay layer are restored. It only acts when the arrow was hidden by
	/// HideRecommendArrow.
	/// </summary>
	public void ShowRecommendArrow()
	{
		if (recommedArrow == null)
			return;
		
		if (!isHideArrow)
			return;
		
		if (tweenArrowID != 0)
		{
			LeanTween.cancel(tweenArrowID);
		}
		
		RecommendGrid recommendGrid = recommedGrid.GetComponent<RecommendGrid>();
		
		tweenArrowID = LeanTween.moveLocalY(recommedArrow, recommendGrid.GetOriginHeight(), 0.5f).
					setEase(LeanTweenType.easeInCubic).
						setOnComplete(delegate() {
							recommedArrow.transform.Find("m").GetComponent<TweenPosition>().enabled = true;
							GOHelper.SetLayerRecursively(recommedArrow, LayerDef.overlay);
						}).
							id;
							
		isHideArrow = false;
	}
	
	/// <summary>
	/// Moves the arrow layer to 0 and stops its bobbing child tween, then slides the arrow down 5
	/// units. Any running arrow tween is cancelled first, so show and hide cannot overlap.
	/// </summary>
	public void HideRecommendArrow()
	{
		if (recommedArrow == null)
			return;
		
		if (isHideArrow)
			return;
		
		if (tweenArrowID != 0)
		{
			LeanTween.cancel(tweenArrowID);
		}
		
		GOHelper.SetLayerRecursively(recommedArrow, 0);
		recommedArrow.transform.Find("m").GetComponent<TweenPosition>().enabled = false;
		
		tweenArrowID = LeanTween.moveLocalY(recommedArrow, recommedArrow.transform.position.y - 5.0f, 0.5f).
					setEase(LeanTweenType.easeInCubic).
							id;
		
		isHideArrow = true;
	}
	
	public bool HasRecommandPos()
	{
		return recommedGrid != null;
	}
	
	/// <summary>
	/// Cancels any running tweens by their stored ids and destroys the grid and arrow objects if
	/// present; Leave calls it first.
	/// </summary>
	public void DestroyRecommend()
	{
		if (tweenID != 0)
		{
			LeanTween.cancel(tweenID);
		}
		
		if (tweenArrowID != 0)
		{
			LeanTween.cancel(tweenArrowID);
		}
		
		if (recommedGrid != null)
		{
			UnityEngine.Object.Destroy(recommedGrid);
		}
		
		if (recommedArrow != null)
		{
			UnityEngine.Object.Destroy(recommedArrow);
		}
	}
}
