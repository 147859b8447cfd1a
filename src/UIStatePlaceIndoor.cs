/*
 * Runs an indoor furniture placement mode. On entry it spawns placement grid effects and creates a
 * preview furniture controller at the ground point under the last drag position. Touches then
 * either pan the camera or drag the preview across the indoor grid. Each move updates posData, the
 * state's own position record, and calls UpdatePos, which recomputes the occupied rectangle,
 * whether the spot is placeable and the base height, then pushes these to both grid visuals and
 * copies them into the preview controller. Wall and window items snap to the nearest indoor edge
 * instead. OkPlace sends an add request when the spot is placeable, and an optional recommendation
 * grid and arrow mark a suggested spot.
 */
using QuavaRix;
using Blueprint = QuavaRix.Blueprint;
using UnityEngine;

public class UIStatePlaceIndoor : UIStatePlaceBase
{
    /// <summary>
    /// Decided at touch begin: true when the touch did not start on the preview or a grid, so later
    /// moves pan the camera instead of dragging the preview.
    /// </summary>
    private bool dragWorld = false;
    private GameObject regionGridObj;

    private PlacementGrid placementGrid;
    private PlacementCubeGrid placementCubeGrid;
    private FurnitureController targetCtrl;
    private IdentifierType targetIdType;
    private int targetRefId;
    /// <summary>
    /// The state's working position; after each change its grid position and direction are copied
    /// into the preview controller's own pos data.
    /// </summary>
    private PosLogicData posData;
    /// <summary>
    /// Result of the last UpdatePos; it gates the server request in SetPlaceProp and is passed to
    /// ShowMoveIndoor.
    /// </summary>
    private bool isPlaceable = false;
    /// <summary>
    /// True for the WallFurniture and Window filters; selects edge snapping and the hangable check
    /// instead of the floor checks.
    /// </summary>
    private bool isWallType = false;
    private Blueprint.FurnitureFillterType filterType;
    /// <summary>
    /// True for GROUND placement, which UpdatePos checks with the carpet rule and which never
    /// writes checkHeight.
    /// </summary>
    private bool isCarpetType = false;
    /// <summary>
    /// Written through ref by the placeability checks; used as the base height for the grid visuals
    /// and physics, and sent as Z when placing.
    /// </summary>
    private float checkHeight = 0.0f;
    /// <summary>
    /// Starts at 3.0 minus the object height, so the top sits at 3.0; MoveUp and MoveDown step it
    /// by 0.5 within 0 to 3.0 minus the object height.
    /// </summary>
    private float hangingHeight = 0.0f;

    /// <summary>
    /// LeanTween ids of the grid pulse and the arrow slide; 0 means no tween has been started.
    /// </summary>
    private int tweenID = 0;
    private int tweenArrowID = 0;
    /// <summary>
    /// Guards ShowRecommendArrow and HideRecommendArrow so each one only runs when the arrow is in
    /// the opposite state.
    /// </summary>
    private bool isHideArrow = false;
    private GameObject recommedGrid;
    private GameObject recommedArrow;

    public UIStatePlaceIndoor(IdentifierType targetIdType, int targetRefId, Vector3 touchScreenPos) : base(UIState.PlaceIndoor)
    {
        this.targetIdType = targetIdType;
        this.targetRefId = targetRefId;
        // Seeds the drag position so that CalcStartPos, run from Enter, places the preview under
        // this screen point.
        lastTargetDragPos = touchScreenPos;
    }

    public override void Enter()
    {
        base.Enter();
        WidgetManager.Instance.HideWidget("Place Indoor Widget");
        // Sets the touch parameters before the preview exists; CreatePlaceTarget sets them again
        // with the preview object as the target.
        InputManager.Instance.SetParams(GetTouchTarget(), GetMaxTouchDistance(), GetTouchLayerMask());

        var spawnObj = ResourceHelper.SpawnPrefab(E_BUNDLE_TYPE.FX, "FX_PlacementGrid");
        placementGrid = spawnObj.GetComponent<PlacementGrid>();
        // Both grids start inactive and CreatePlaceTarget activates them, so they must be spawned
        // before it runs, because it dereferences placementGrid and placementCubeGrid.
        placementGrid.gameObject.SetActive(false);

        var spawnObj2 = ResourceHelper.SpawnPrefab(E_BUNDLE_TYPE.FX, "FX_PlacementCubeGrid");
        placementCubeGrid = spawnObj2.GetComponent<PlacementCubeGrid>();
        placementCubeGrid.gameObject.SetActive(false);

        // Paired with CloseOccupantTexture in Leave; Update refreshes the texture every frame
        // while the state is active.
        GridSystem.Instance.OpenOccupantTexture();

        regionGridObj = ResourceHelper.SpawnPrefab(E_BUNDLE_TYPE.FX, "FX_IndoorRegionGrid");
        CreatePlaceTarget();
    }

    public override void Leave()
    {
        DestroyRecommend();
        GridSystem.Instance.CloseOccupantTexture();
        if(placementGrid != null)
        {
            GameObject.Destroy(placementGrid.gameObject);
        }
        if (placementCubeGrid != null)
        {
            GameObject.Destroy(placementCubeGrid.gameObject);
        }
        GameObject.Destroy(regionGridObj);
        // The preview is always created with instance number 0, so destroying the id-0 controller
        // of both types removes it whichever type it was.
        FurnitureManager.Instance.DestroyController(new InstanceID(IdentifierType.Furniture, 0));
        FurnitureManager.Instance.DestroyController(new InstanceID(IdentifierType.Mannequin, 0));
        base.Leave();
    }

    public override void Update()
    {
        GridSystem.Instance.UpdateOccupantTexture();
    }

    public override InputResult OnTouchBegin(GameObject hitObject, Ray ray, Vector3 screenPos)
    {
        // The hit passed in is replaced by the object InputManager reports as selected; if that is
        // the preview or a grid in touchExcludes, the drag moves the preview, and anything else,
        // including null, pans the camera.
        hitObject = InputManager.Instance.GetSelectedObject();

        if (hitObject != null && touchExcludes.Contains(hitObject.transform))
        {
            dragWorld = false;
            lastTargetDragPos = screenPos;
        }
        else
        {
            dragWorld = true;
        }
        GameManager.Scene.CameraController.StopCamera();
        return InputResult.Override;
    }

    public override InputResult OnTouchMove(Ray ray, Vector3 screenPos)
    {
        var moveLengthSq = InputManager.Instance.TouchDragDistance;
        // Drags shorter than 25 are consumed without effect, so a small touch wobble neither pans
        // nor moves the preview.
        if (moveLengthSq < 25f)
        {
            return InputResult.Override;
        }

        // 카메라 이동 
        if (dragWorld)
        {
            UIManager.Instance.DeselectObject();
            PlayerCamera playerCamera = Camera.main.GetComponent<PlayerCamera>();
            playerCamera.TouchMoveDelta(InputManager.Instance.LastTouchDragPos, screenPos); 
            return InputResult.Override;
        }

        lastTargetDragPos = screenPos;

        // Casts against the place and hang mask up to 100 units; hits on the preview, the grids or
        // their children are skipped and the nearest remaining point is used.
        RaycastHit[] hits = Physics.RaycastAll(ray.origin, ray.direction, 100.0f, LayerDef.maskForPlaceHang);
        if (hits == null || hits.Length == 0)
        {
            return InputResult.Override;
        }

        float minDist = float.PositiveInfinity;
        Vector3 minPoint = Vector3.zero;
        foreach (RaycastHit hit in hits)
        {
            if (hit.transform != null)
            {
                var excludeMark = touchExcludes.Find(t => hit.transform == t || hit.transform.IsChildOf(t));
                if (excludeMark != null) continue;
            }
            if (hit.distance < minDist)
            {
                minDist = hit.distance;
                minPoint = hit.point;
            }
        }

        // Snaps the hit point to a grid cell, starting from the current grid position.
        var gridPos = MathFunctions.GetDragGridPos(posData.IsOutdoor, posData.GridPos, minPoint);
        if (isWallType)
        {
            posData.SetGridPos(gridPos);
            // UpdatePos runs first here, so the grid position and direction are already snapped to
            // a wall edge before the free place position is computed.
            UpdatePos(posData.GridPos);

            // 벽에 붙이는 가구 처리.
            minPoint.x -= posData.PivotOffset.X;
            minPoint.z -= posData.PivotOffset.Y;
            var newPlacePos2 = MathFunctions.GetLogicPosByPhysicPos(posData.IsOutdoor, minPoint);
            var oldPlacePos = posData.GetLogicPos();
            // Each axis keeps whichever of the new and old logic coordinates has the smaller
            // absolute value: with old x 4, a new x of 6 stays at 4, while a new x of -3 is kept.
            newPlacePos2.x = Mathf.Abs(newPlacePos2.x) > Mathf.Abs(oldPlacePos.x) ? oldPlacePos.x : newPlacePos2.x;
            newPlacePos2.y = Mathf.Abs(newPlacePos2.y) > Mathf.Abs(oldPlacePos.y) ? oldPlacePos.y : newPlacePos2.y;
            targetCtrl.GetPosData().SetPlacePos(newPlacePos2);
            targetCtrl.GetPosData().SetGridPos(posData.GridPos);
            targetCtrl.GetPosData().SetDirection(posData.Direction);
            targetCtrl.UpdatePlacePhysics(true, this.checkHeight);
        }
        else
        {
            posData.SetGridPos(gridPos);
            // The rotated pivot offset is subtracted, so the hit point lines up with the pivot of
            // the turned footprint rather than with its corner.
            var pivotOffset = posData.GetRotatedPivotOffset();
            minPoint.x -= pivotOffset.x;
            minPoint.z -= pivotOffset.y;
            var newPlacePos2 = MathFunctions.GetLogicPosByPhysicPos(posData.IsOutdoor, minPoint);
            posData.SetPlacePos(newPlacePos2);
            UpdatePos(posData.GridPos);

            targetCtrl.GetPosData().SetPlacePos(posData.PlacePos);
            targetCtrl.GetPosData().SetGridPos(posData.GridPos);
            targetCtrl.GetPosData().SetDirection(posData.Direction);
            targetCtrl.UpdatePlacePhysics(true, this.checkHeight);

            if (recommedGrid != null)
            {
                var recommendGrid = recommedGrid.GetComponent<RecommendGrid>();
                // The arrow hides while the dragged grid cell lies inside the recommended
                // rectangle and reappears once it leaves.
                if(recommendGrid.IsInRectByPos(new Vector2(gridPos.gridX, gridPos.gridY)))
                {
                    HideRecommendArrow();
                }
                else
                {
                    ShowRecommendArrow();
                }
            }
        }

        return InputResult.Override;
    }

    public override InputResult OnTouchEnd(Ray ray, Vector3 screenPos)
    {
        if (targetObj != null)
        {
            targetCtrl.GetPosData().SetGridPos(posData.GridPos);
            targetCtrl.GetPosData().SetDirection(posData.Direction);
            // On release the preview snaps from its free place position to its grid position, and
            // the move widget shows with flags derived from the wall type and placeability.
            targetCtrl.GetPosData().SetGridPosToPlacePos();
            targetCtrl.UpdatePlacePhysics(true, this.checkHeight);
            UpdatePos(posData.GridPos);
            ShowMoveIndoor(!isWallType, isWallType, isPlaceable, false, false, false, false, false);
        }
        dragWorld = false;
        // Resets the drag origin to the screen centre for the next CalcStartPos.
        lastTargetDragPos = new Vector3(Screen.width / 2, Screen.height / 2, 0.0f);
        return InputResult.Override;
    }

    /// <summary>
    /// Casts from the UI-scaled drag point against the ground and takes the nearest hit; X and Y
    /// are truncated to short, and Z is the hit height. With no hit it returns the GrPos3 as
    /// constructed.
    /// </summary>
    private QuavaRix.GrPos3 CalcStartPos()
    {
        QuavaRix.GrPos3 pos = new QuavaRix.GrPos3();
        Vector2 UIScreenPos = GUIUtil.ScreenPointToUIScreen(WidgetManager.Instance.GetWidth(), lastTargetDragPos.x, lastTargetDragPos.y);
        Ray ray = GUIUtil.UIScreenPointToRay(WidgetManager.Instance.GetWidth(), UIScreenPos);
        RaycastHit[] hits = Physics.RaycastAll(ray.origin, ray.direction, 100.0f, LayerDef.maskForGround);
        if (hits != null && hits.Length != 0)
        {
            float minDist = float.PositiveInfinity;
            Vector3 minPoint = Vector3.zero;
            foreach (RaycastHit hit in hits)
            {
                if (hit.distance < minDist)
                {
                    minDist = hit.distance;
                    minPoint = hit.point;
                }
            }

            var newPos = MathFunctions.GetLogicPosByPhysicPos(false, minPoint);
            pos.X = (short)newPos.x;
            pos.Y = (short)newPos.y;
            pos.Z = minPoint.y.ToHeightShort();
        }
        return pos;
    }

    private void CreatePlaceTarget()
    {
        QuavaRix.GrPos3 positionGrid = CalcStartPos();
        FurnitureData furnitureData = new FurnitureData();
        furnitureData.Set(new InstanceID(targetIdType, 0), targetRefId);

        furnitureData.SetPos(positionGrid, Blueprint.Direction.South);
        var targetCtrl = FurnitureManager.Instance.CreateController(furnitureData);
        this.targetCtrl = targetCtrl;

        targetObj = targetCtrl.GetGameObject();

        // The preview and both grids become touch excludes, so raycasts in OnTouchMove pass
        // through them and touches on them start a preview drag.
        touchExcludes.Clear();
        if (targetObj != null)
        {
            touchExcludes.Add(targetObj.transform);
        }
        placementGrid.gameObject.SetActive(true);
        touchExcludes.Add(placementGrid.transform);
        placementCubeGrid.gameObject.SetActive(true);
        touchExcludes.Add(placementCubeGrid.transform);
        targetCtrl.SetOverlayRenderMode(true);

        InputManager.Instance.SetParams(targetObj, GetMaxTouchDistance(), GetTouchLayerMask());

        this.checkHeight = 0.0f;
        posData = new PosLogicData();
        posData.SetIsOutdoor(false);
        posData.SetGridPos(new GridPos(positionGrid.X, positionGrid.Y));
        posData.SetDirection(Blueprint.Direction.South);
        posData.SetPlacePos(targetCtrl.GetPosData().PlacePos);
        // Area size and pivot come from the controller, because UpdatePos needs them to build the
        // footprint rectangle.
        posData.SetSizeOffset(targetCtrl.GetPosData().AreaSize, targetCtrl.GetPosData().PivotOffset);
        filterType = targetCtrl.GetData().FurnitureRef.Fillter;
        isCarpetType = targetCtrl.GetData().FurnitureRef.Placement == Blueprint.DecoPlaceType.GROUND;
        isWallType = filterType == Blueprint.FurnitureFillterType.WallFurniture || filterType == Blueprint.FurnitureFillterType.Window;
        // For example, an object 1.2 high starts hanging at 1.8.
        hangingHeight = 3.0f - targetCtrl.GetData().ObjHeight;

        // Runs before the place position is derived from the grid, because for wall items
        // UpdatePos moves the grid position onto an edge.
        UpdatePos(posData.GridPos);
        var placePos = MathFunctions.GetLogicPosByGridPos(posData.GridPos);
        posData.SetPlacePos(placePos);

        targetCtrl.GetPosData().SetGridPos(posData.GridPos);
        targetCtrl.GetPosData().SetDirection(posData.Direction);
        targetCtrl.GetPosData().SetGridPosToPlacePos();

        targetCtrl.UpdatePlacePhysics(true, this.checkHeight);
    }

    private void UpdatePos(GridPos gridPos)
    {
        posData.SetGridPos(gridPos);
        GridRect rect = new GridRect();
        if(isWallType)
        {
            Blueprint.Direction direction = Blueprint.Direction.Undefined;
            // Finds the indoor edge closest to the cell; it returns both the snapped cell and the
            // direction the item must face on that wall.
            var edge = GridSystem.Instance.GetIndoorClosestEdge(posData.GridPos.gridX, posData.GridPos.gridY, posData.Direction, ref direction);
            posData.SetGridPos(new GridPos(edge.GridX, edge.GridY));
            posData.SetDirection(direction);
            rect = MathFunctions.GetGridRectBySize(edge.GridX, edge.GridY, posData.Direction, posData.AreaSize, posData.PivotOffset.ToUnityVector2());
            isPlaceable = GridSystem.Instance.IsPlaceableIndoorHangable(rect, targetCtrl.GetData().ObjHeight, hangingHeight, ref checkHeight);
        }
        else
        {
            rect = MathFunctions.GetGridRectBySize(posData.GridPos.gridX, posData.GridPos.gridY, posData.Direction, posData.AreaSize, posData.PivotOffset.ToUnityVector2());

            if (isCarpetType)
            {
                // The carpet check takes no height, so checkHeight keeps its previous value.
                isPlaceable = GridSystem.Instance.IsPlaceableIndoorCarpet(rect);
            }
            else
            {
                isPlaceable = GridSystem.Instance.IsPlaceableIndoor(rect, targetCtrl.GetData().ObjHeight, ref checkHeight);
            }
        }
        // Both visuals get the same rectangle and base height; the cube grid also receives the
        // object height.
        placementGrid.SetArea(rect, checkHeight, isPlaceable, true);
        placementCubeGrid.SetArea(rect, targetCtrl.GetData().ObjHeight, checkHeight, isPlaceable, true);
    }

    private void SetPlaceProp()
    {
        // Clears the touch excludes, so touches after confirming no longer drag the preview.
        touchExcludes.Clear();

        if (isPlaceable)
        {
            // The interior score is read before the request, so the tooltip can show the change
            // when the server replies.
            var beforePoint = DataManager.Instance.GetMyHouse().InteriorPoint;
            GameManager.SceneMain.StartCoroutine(PlaceFx(posData.AreaSize.Width, default(Vector3)));

            var pos = new QuavaRix.GrPos3
            {
                X = posData.GetGrPosbyGrid().X,
                Y = posData.GetGrPosbyGrid().Y,
                Z = checkHeight.ToHeightShort()
            };

            // Only the success callback leaves the state, through CancelPlace; if the spot is not
            // placeable nothing is sent, but the overlay render mode and the input target are
            // still cleared.
            NetworkHelper.SendDecoItemAdd(this.targetRefId, pos, posData.Direction, GOAction.New(GetUIStateHostage()).OnLive(() =>
            {
                var tootipHouse = WidgetManager.Instance.ShowWidget("Tooltip House") as TooltipHouse;
                tootipHouse.UpdateView(beforePoint);
                CancelPlace(); 
            }));
        }
        targetCtrl.SetOverlayRenderMode(false);
        InputManager.Instance.SetParams(null, GetMaxTouchDistance(), GetTouchLayerMask());
    }

    public void OkPlace()
    {
        SetPlaceProp();
    }

    public void CancelPlace()
    {
        // The null check lets this run safely even before a preview exists; it is also the success
        // callback of SetPlaceProp.
        if(targetCtrl != null)
        {
            targetCtrl.SetOverlayRenderMode(false);
            InputManager.Instance.SetParams(null, GetMaxTouchDistance(), GetTouchLayerMask());
        }
        UIManager.Instance.ChangeState(new UIStatePlaceIndoorReady());
    }

    public void UpdateDir()
    {
        if (posData != null)
        {
            var currDir = Blueprint.Direction.Undefined;
            // Rotates a quarter turn in the order South, West, North, East and back to South, with
            // Undefined treated as South.
            switch (posData.Direction)
            {
                case Blueprint.Direction.Undefined:
                case Blueprint.Direction.South:
                    {
                        currDir = Blueprint.Direction.West;
                        break;
                    }
                case Blueprint.Direction.West:
                    {
                        currDir = Blueprint.Direction.North;
                        break;
                    }
                case Blueprint.Direction.North:
                    {
                        currDir = Blueprint.Direction.East;
                        break;
                    }
                case Blueprint.Direction.East:
                    {
                        currDir = Blueprint.Direction.South;
                        break;
                    }
            }
            // The logic centre is read before the direction changes; adding the newly rotated
            // pivot offset turns the footprint around that same point.
            Vector2 center = posData.GetLogicPos();
            posData.SetDirection(currDir);
            Vector2 newGridPos = center + posData.GetRotatedPivotOffset();
            posData.SetGridPos(new GridPos(newGridPos));
            UpdatePos(posData.GridPos);

            targetCtrl.GetPosData().SetGridPos(posData.GridPos);
            targetCtrl.GetPosData().SetDirection(posData.Direction);
            // Passes false, unlike the drag paths, which pass true.
            targetCtrl.UpdatePlacePhysics(false, this.checkHeight);
            ShowMoveIndoor(!isWallType, isWallType, isPlaceable, false, false, false, false, false);
        }
    }

    public void MoveUp()
    {
       hangingHeight += 0.5f;
       // For example, with an object 1.2 high, going from 1.5 to 2.0 gives a top of 3.2, which is
       // over 3.0, so the height is clamped to 1.8.
       if(hangingHeight + targetCtrl.GetData().ObjHeight > 3.0f)
        {
            hangingHeight = 3.0f - targetCtrl.GetData().ObjHeight;
        }
       UpdatePos(posData.GridPos);

        posData.SetGridPosToPlacePos();
        // Physics uses hangingHeight here rather than the checkHeight that UpdatePos just wrote.
        targetCtrl.UpdatePlacePhysics(true, this.hangingHeight);
    }

    public void MoveDown()
    {
        hangingHeight -= 0.5f;
        if (hangingHeight < 0.0f)
        {
            hangingHeight = 0.0f;
        }
        UpdatePos(posData.GridPos);
        posData.SetGridPosToPlacePos();
        targetCtrl.UpdatePlacePhysics(true, this.hangingHeight);
        // After the physics update, the stored height is raised to at least checkHeight: stepping
        // down to 0.0 with a checkHeight of 0.4 leaves 0.4.
        hangingHeight = Mathf.Max(hangingHeight, checkHeight);
    }

    public void SetRecommendPos(GridPos gridPos, QuavaRix.GrSize size, QuavaRix.Vector2f pivotOffset)
    {
        // Returns when a grid and an arrow already exist, so a second call does not spawn
        // duplicates.
        if (recommedGrid != null && recommedArrow != null) return;

        var spawnObj = ResourceHelper.SpawnPrefab(E_BUNDLE_TYPE.FX, "FX_PlacementGrid2");
        recommedGrid = spawnObj;
        var recommendGrid = recommedGrid.GetComponent<RecommendGrid>();
        // The recommended rectangle is always built facing South.
        var rect = MathFunctions.GetGridRectBySize(gridPos.gridX, gridPos.gridY, Blueprint.Direction.South, size, pivotOffset.ToUnityVector2());

        // The ground ray height is floored at -1.0 and is used both for the grid and for the
        // arrow.
        float recommendPositionRayStartHeight = Mathf.Max(MathFunctions.GetRaycastHeightByGridPos(true, gridPos, LayerDef.maskForGround), -1.0f);
        recommendGrid.SetRecommendArea(rect, recommendPositionRayStartHeight);
        var render = recommedGrid.GetComponent<MeshRenderer>();
        var alpha = render.material.color;
        var changeAlpha1 = new Color(alpha.r, alpha.g, alpha.b, 0.25f);
        var changeAlpha2 = new Color(alpha.r, alpha.g, alpha.b, 0.75f);

        // Pulses the grid alpha between 0.25 and 0.75 over 0.6 seconds, looping back and forth.
        tweenID = LeanTween.value(recommedGrid, (Color value) =>
        {
            render.material.SetColor("_Color", value);
        }, changeAlpha1, changeAlpha2, 0.6f).setEase(LeanTweenType.easeOutQuad).setLoopPingPong().id;

        recommedArrow = ResourceHelper.SpawnPrefab(E_BUNDLE_TYPE.FX, "ICON_3D_TargetPosA01");
        // Places the arrow at the grid cell minus the pivot offset, at the ray height, on the
        // overlay layer.
        recommedArrow.transform.position = new Vector3(gridPos.gridX - pivotOffset.X, recommendPositionRayStartHeight, gridPos.gridY - pivotOffset.Y);
        GOHelper.SetLayerRecursively(recommedArrow, LayerDef.overlay);
    }

    public void ShowRecommendArrow()
    {
        if (recommedArrow == null) return;
        if (!isHideArrow) return;
        if (this.tweenArrowID != 0) LeanTween.cancel(tweenArrowID);
        var recommedGridComp = recommedGrid.GetComponent<RecommendGrid>();
        // Slides the arrow back to the grid's origin height over 0.5 seconds, then re-enables the
        // child "m" position tween and the overlay layer.
        tweenArrowID = LeanTween.moveLocalY(recommedArrow, recommedGridComp.GetOriginHeight(), 0.5f).setEase(LeanTweenType.easeInCubic).setOnComplete(() =>
        {
            recommedArrow.transform.Find("m").GetComponent<TweenPosition>().enabled = true;
            GOHelper.SetLayerRecursively(recommedArrow, LayerDef.overlay);
        }).id;
        isHideArrow = false;
    }

    public void HideRecommendArrow()
    {
        if (recommedArrow == null) return;
        if (isHideArrow) return;
        if (this.tweenArrowID != 0) LeanTween.cancel(tweenArrowID);

        // Moves the arrow off the overlay layer and stops its child tween at once, then slides it
        // 5 units down.
        GOHelper.SetLayerRecursively(recommedArrow, 0);
        recommedArrow.transform.Find("m").GetComponent<TweenPosition>().enabled = false;
        tweenArrowID = LeanTween.moveLocalY(recommedArrow, recommedArrow.transform.position.y - 5f, 0.5f).setEase(LeanTweenType.easeInCubic).id;
        isHideArrow = true;
    }

    public bool HasRecommandPos()
    {
        return recommedGrid != null;
    }

    public void DestroyRecommend()
    {
        // Cancels the tweens before destroying the objects they animate.
        if (tweenID != 0) LeanTween.cancel(tweenID);
        if (tweenArrowID != 0) LeanTween.cancel(tweenArrowID);
        if (recommedGrid != null) GameObject.Destroy(recommedGrid);
        if (recommedArrow != null) GameObject.Destroy(recommedArrow);
    }
}
