using UnityEngine;
using QuavaRix;
using QuavaRix.Blueprint;

/// <summary>
/// The house's moving mode: a tap on a piece of furniture picks it, a drag on it moves it over the
/// room's grid (a piece for the wall slides along the nearest wall), and OkPlace puts it down there
/// and tells the server; CancelPlace or ResetPlaceProp (or picking another piece, or leaving) puts
/// it back. A drag beside it pans the camera. Floor pieces (carpets) lie under the others and are
/// picked in the Etc mode instead.
/// </summary>
public class UIStatePlaceIndoorSelect : UIStatePlaceBase
{
	public const string FurnitureModeButtonID = "Furniture Mode Button";
	public const string FurnitureOnOffButtonID = "Furniture OnOff Button";

	private readonly bool switched;

	private FurnitureController targetCtrl;
	private PosLogicData posData;
	private bool isPlaceable;
	private bool isWallType;
	private bool isCarpetType;
	private float checkHeight;
	private bool dragTarget;
	private GameObject touchedObject;

	/// <summary>
	/// target: a piece picked at once; switched: the mode was switched from the other moving mode,
	/// so the camera stays as it is.
	/// </summary>
	public UIStatePlaceIndoorSelect(FurnitureController target = null, bool buttonMode = false, bool switched = false)
		: this(UIState.PlaceIndoorSelect, target, buttonMode, switched)
	{
	}

	protected UIStatePlaceIndoorSelect(UIState state, FurnitureController target, bool buttonMode, bool switched)
		: base(state, buttonMode)
	{
		this.targetCtrl = target;
		this.switched = switched;
	}

	public override void Enter()
	{
		base.Enter();
		if (!this.switched)
		{
			GameManager.Scene.CameraController.ApplyPreset(E_CAMERA_STATE.Indoor);
		}
		ManagerBase<InputManager>.Instance.SetParams(null, GetMaxTouchDistance(), GetTouchLayerMask());
		// The mode button switches between this mode and the floor pieces' (Etc) one.
		ManagerBase<WidgetManager>.Instance.GetWidget<FurnitureModeButton>(FurnitureModeButtonID).SetEtcMode(GetState() == UIState.PlaceIndoorSelectEtc);
		ManagerBase<WidgetManager>.Instance.ShowWidget(FurnitureModeButtonID);
		ManagerBase<WidgetManager>.Instance.ShowWidget(FurnitureOnOffButtonID);
		FurnitureController target = this.targetCtrl;
		this.targetCtrl = null;
		if (target != null)
		{
			this.Select(target);
		}
	}

	public override void Leave()
	{
		this.ResetPlaceProp();
		ManagerBase<WidgetManager>.Instance.HideWidget(FurnitureModeButtonID);
		ManagerBase<WidgetManager>.Instance.HideWidget(FurnitureOnOffButtonID);
		base.Leave();
	}

	public override void Update()
	{
		base.Update();
		ManagerBase<GridSystem>.Instance.UpdateOccupantTexture();
	}

	/// <summary>
	/// Whether a piece may be picked in this mode: all but the floor pieces.
	/// </summary>
	protected virtual bool IsPickable(FurnitureController ctrl)
	{
		return ctrl.GetData().FurnitureRef.Placement != DecoPlaceType.GROUND;
	}

	public override InputResult OnTouchBegin(GameObject hitObject, Ray ray, Vector3 screenPos)
	{
		GameManager.Scene.CameraController.StopCamera();
		GameObject hit = ManagerBase<InputManager>.Instance.GetSelectedObject() ?? hitObject;
		this.dragTarget = this.targetCtrl != null && hit != null && this.touchExcludes.Exists(t => t != null && (hit.transform == t || hit.transform.IsChildOf(t)));
		this.touchedObject = null;
		if (!this.dragTarget)
		{
			// The nearest piece under the touch that this mode picks, even under another piece.
			float nearest = float.PositiveInfinity;
			foreach (RaycastHit rayHit in Physics.RaycastAll(ray.origin, ray.direction, GetMaxTouchDistance(), GetTouchLayerMask()))
			{
				FurnitureController ctrl = FindController(rayHit.collider.gameObject);
				if (ctrl != null && this.IsPickable(ctrl) && rayHit.distance < nearest)
				{
					nearest = rayHit.distance;
					this.touchedObject = rayHit.collider.gameObject;
				}
			}
			// The picked piece is dragged from there too.
			this.dragTarget = this.touchedObject != null && this.targetCtrl != null && FindController(this.touchedObject) == this.targetCtrl;
		}
		lastTargetDragPos = screenPos;
		return InputResult.Override;
	}

	public override InputResult OnTouchMove(Ray ray, Vector3 screenPos)
	{
		if (!this.dragTarget)
		{
			DragCamera(screenPos);
			return InputResult.Override;
		}
		lastTargetDragPos = screenPos;
		Vector3 point;
		if (ManagerBase<InputManager>.Instance.TouchDragDistance < 25f || !RaycastExcluding(ray, LayerDef.maskForPlaceHang, out point))
		{
			return InputResult.Override;
		}
		this.UpdatePos(MathFunctions.GetDragGridPos(false, this.posData.GridPos, point));
		Vector2 pivotOffset = this.posData.GetRotatedPivotOffset();
		point.x -= pivotOffset.x;
		point.z -= pivotOffset.y;
		this.posData.SetPlacePos(MathFunctions.GetLogicPosByPhysicPos(false, point));
		this.Preview();
		needUpdate = true;
		return InputResult.Override;
	}

	public override InputResult OnTouchEnd(Ray ray, Vector3 screenPos)
	{
		if (this.dragTarget)
		{
			// The dragged piece snaps onto the cell under it.
			this.posData.SetPlacePos(MathFunctions.GetLogicPosByGridPos(this.posData.GridPos));
			this.Preview();
			ShowMoveIndoor(!this.isWallType, false, this.isPlaceable, false, false, false, false, false);
		}
		else if (this.touchedObject != null && ManagerBase<InputManager>.Instance.TouchDragDistance < 25f)
		{
			FurnitureController ctrl = FindController(this.touchedObject);
			if (ctrl != this.targetCtrl)
			{
				this.Select(ctrl);
			}
		}
		this.dragTarget = false;
		this.touchedObject = null;
		return InputResult.Override;
	}

	/// <summary>
	/// Turns the picked piece a quarter, in place.
	/// </summary>
	public void UpdateDir()
	{
		if (this.targetCtrl == null || this.isWallType)
		{
			return;
		}
		Vector2 center = this.posData.GetLogicPos();
		this.posData.SetDirection(NextDirection(this.posData.Direction));
		this.UpdatePos(new GridPos(center + this.posData.GetRotatedPivotOffset()));
		this.posData.SetPlacePos(MathFunctions.GetLogicPosByGridPos(this.posData.GridPos));
		this.Preview();
		ShowMoveIndoor(true, false, this.isPlaceable, false, false, false, false, false);
	}

	/// <summary>
	/// Puts the picked piece down on its new cell and sends the move to the server.
	/// </summary>
	public void OkPlace()
	{
		if (this.targetCtrl == null || !this.isPlaceable)
		{
			return;
		}
		GrPos grPos = this.posData.GetGrPosbyGrid();
		GrPos3 pos = new GrPos3
		{
			X = grPos.X,
			Y = grPos.Y,
			Z = this.checkHeight.ToHeightShort(),
		};
		GameManager.SceneMain.StartCoroutine(PlaceFx(this.posData.AreaSize.Width, default(Vector3)));
		NetworkHelper.SendDecoItemMove(this.targetInstance.id, pos, this.posData.Direction, this.targetCtrl);
		// The ack leaves the piece as it is (no event): it takes its new cell here.
		this.targetCtrl.GetData().SetPos(pos, this.posData.Direction);
		this.targetCtrl.Relocate(this.posData.GridPos);
		this.Release();
	}

	public void CancelPlace()
	{
		this.ResetPlaceProp();
	}

	/// <summary>
	/// Puts the picked piece back on its cell, if one is picked.
	/// </summary>
	public void ResetPlaceProp()
	{
		if (this.targetCtrl == null)
		{
			return;
		}
		this.targetCtrl.GetPosData().SetGridPosToPlacePos();
		this.targetCtrl.UpdatePlacePhysics(false, this.targetCtrl.GetData().PlaceHeight);
		this.targetCtrl.SetGridOccupant();
		this.Release();
	}

	private void Select(FurnitureController ctrl)
	{
		if (ctrl == null || ctrl.Locked)
		{
			return;
		}
		this.ResetPlaceProp();
		PosLogicData data = ctrl.GetPosData();
		this.targetCtrl = ctrl;
		this.targetInstance = ctrl.ID;
		targetObj = ctrl.GetGameObject();
		// The piece's own cells are freed while it moves, so it can stay where it is.
		ctrl.RemoveIndoorPlaceGrid();
		this.posData = new PosLogicData(false, data.GridPos, data.Direction);
		this.posData.SetSizeOffset(data.AreaSize, data.PivotOffset);
		this.posData.SetPlacePos(data.PlacePos);
		FurnitureFillterType filter = ctrl.GetData().FurnitureRef.Fillter;
		this.isWallType = filter == FurnitureFillterType.WallFurniture || filter == FurnitureFillterType.Window;
		this.isCarpetType = ctrl.GetData().FurnitureRef.Placement == DecoPlaceType.GROUND;
		this.checkHeight = ctrl.GetData().PlaceHeight;
		this.UpdatePos(this.posData.GridPos);
		this.touchExcludes.Clear();
		if (targetObj != null)
		{
			this.touchExcludes.Add(targetObj.transform);
		}
		ctrl.SetOverlayRenderMode(true);
		ManagerBase<GridSystem>.Instance.OpenOccupantTexture();
		ShowMoveIndoor(!this.isWallType, false, this.isPlaceable, false, false, false, false, false);
		needUpdate = true;
	}

	private void Release()
	{
		this.targetCtrl.SetOverlayRenderMode(false);
		this.targetCtrl = null;
		this.targetInstance = InstanceID.InvalidID;
		targetObj = null;
		needUpdate = false;
		this.touchExcludes.Clear();
		ManagerBase<GridSystem>.Instance.CloseOccupantTexture();
		HideMoveWidget();
	}

	/// <summary>
	/// Moves the piece's cell there and tests whether it fits: a wall piece on the nearest wall
	/// at its height, a carpet on the bare floor, any other piece on the floor or on what stands
	/// there (checkHeight is its base height then).
	/// </summary>
	private void UpdatePos(GridPos gridPos)
	{
		this.posData.SetGridPos(gridPos);
		GridSystem grids = ManagerBase<GridSystem>.Instance;
		float objHeight = this.targetCtrl.GetData().ObjHeight;
		if (this.isWallType)
		{
			Direction direction = Direction.Undefined;
			Grid edge = grids.GetIndoorClosestEdge(gridPos.gridX, gridPos.gridY, this.posData.Direction, ref direction);
			this.posData.SetGridPos(new GridPos(edge.GridX, edge.GridY));
			this.posData.SetDirection(direction);
			GridRect wallRect = MathFunctions.GetGridRectBySize(edge.GridX, edge.GridY, direction, this.posData.AreaSize, this.posData.PivotOffset.ToUnityVector2());
			this.isPlaceable = grids.IsPlaceableIndoorHangable(wallRect, objHeight, this.targetCtrl.GetData().PlaceHeight, ref this.checkHeight);
			return;
		}
		GridRect rect = MathFunctions.GetGridRectBySize(gridPos.gridX, gridPos.gridY, this.posData.Direction, this.posData.AreaSize, this.posData.PivotOffset.ToUnityVector2());
		this.isPlaceable = this.isCarpetType ? grids.IsPlaceableIndoorCarpet(rect) : grids.IsPlaceableIndoor(rect, objHeight, ref this.checkHeight);
	}

	private void Preview()
	{
		PosLogicData data = this.targetCtrl.GetPosData();
		data.SetPlacePos(this.posData.PlacePos);
		data.SetDirection(this.posData.Direction);
		this.targetCtrl.UpdatePlacePhysics(true, this.checkHeight);
	}

	private static Direction NextDirection(Direction direction)
	{
		switch (direction)
		{
		case Direction.West:
			return Direction.North;
		case Direction.North:
			return Direction.East;
		case Direction.East:
			return Direction.South;
		default:
			return Direction.West;
		}
	}

	private static FurnitureController FindController(GameObject go)
	{
		Identity identity = go.GetComponentInParent<Identity>();
		if (identity == null || (identity.instanceID.idType != IdentifierType.Furniture && identity.instanceID.idType != IdentifierType.Mannequin))
		{
			return null;
		}
		return ManagerBase<FurnitureManager>.Instance.FindController(identity.instanceID);
	}
}
