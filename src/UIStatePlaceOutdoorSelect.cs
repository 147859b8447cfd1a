/*
 * Lets the player pick one placed grid object at a time, drag it across the ground grid, and then
 * either commit the move or undo it. OnTouchBegin decides from the hit object whether the touch
 * drags the picked object or pans the camera, and a short tap that pans nothing picks a new object
 * at touch end. Select fills the selection state: targetCtrl, targetInstance, targetObj,
 * touchExcludes, posData and originRect. Release clears all of them. A drag changes only the
 * working copy posData and the controller's place position. OkPlace then sends a move message for
 * the object's type, while CancelPlace rebuilds the controller's position from its own grid
 * position. Leave runs CancelPlace first, so a move that was never committed is always undone.
 */
using UnityEngine;
using QuavaRix;
using QuavaRix.Blueprint;

/// <summary>
/// The town's moving mode: a tap on a placed thing (a farm, a building, a decoration...) picks it,
/// a drag on it moves it over the grid, and OkPlace puts it down there and tells the server;
/// CancelPlace (or picking another thing, or leaving) puts it back where it stood. A drag beside it
/// pans the camera. The cells it stands on count as free while it moves.
/// </summary>
public class UIStatePlaceOutdoorSelect : UIStatePlaceBase
{
	/// <summary>
	/// The picked controller. Null means nothing is picked, and every handler checks this before it
	/// reads posData or originRect.
	/// </summary>
	private GridObjectController targetCtrl;
	/// <summary>
	/// Working copy of the picked object's position, built in Select. Dragging snaps this copy to
	/// grid cells and copies only its place position onto the controller.
	/// </summary>
	private PosLogicData posData;
	/// <summary>
	/// The cells the object covered when it was picked. TestPlaceable treats them as free for the
	/// object itself.
	/// </summary>
	private GridRect originRect;
	/// <summary>
	/// Result of the last TestPlaceable call. OkPlace sends nothing while this is false.
	/// </summary>
	private bool isPlaceable;
	/// <summary>
	/// Set at touch begin when the touch landed on the picked object or one of its children. It
	/// stays fixed until touch end.
	/// </summary>
	private bool dragTarget;
	/// <summary>
	/// The object under a touch that did not land on the picked object. It is picked at touch end
	/// if the touch turns out to be a tap.
	/// </summary>
	private GameObject touchedObject;

	public UIStatePlaceOutdoorSelect(bool buttonMode = false)
		: base(UIState.PlaceOutdoorSelect, buttonMode)
	{
	}

	public GridObjectController GetTargetCtrl()
	{
		return this.targetCtrl;
	}

	public override void Enter()
	{
		base.Enter();
		ManagerBase<InputManager>.Instance.SetParams(null, GetMaxTouchDistance(), GetTouchLayerMask());
	}

	public override void Leave()
	{
		// Undo any move that was not committed before the base state leaves, so the object never
		// stays at a preview spot.
		this.CancelPlace();
		base.Leave();
	}

	public override InputResult OnTouchBegin(GameObject hitObject, Ray ray, Vector3 screenPos)
	{
		GameManager.Scene.CameraController.StopCamera();
		// The InputManager's selected object takes priority over the raycast hit.
		GameObject hit = ManagerBase<InputManager>.Instance.GetSelectedObject() ?? hitObject;
		// touchExcludes holds only the picked object's transform (see Select), so this matches
		// that object or any of its children.
		this.dragTarget = this.targetCtrl != null && hit != null && this.touchExcludes.Exists(t => t != null && (hit.transform == t || hit.transform.IsChildOf(t)));
		this.touchedObject = this.dragTarget ? null : hit;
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
		// Until the touch has travelled 25, or while the ray misses the ground, the object stays
		// where it is. This keeps a tap on the object from nudging it.
		if (ManagerBase<InputManager>.Instance.TouchDragDistance < 25f || !RaycastExcluding(ray, LayerDef.maskForGround, out point))
		{
			return InputResult.Override;
		}
		// The grid position snaps to a cell, and the place position below is shifted by the
		// rotated pivot offset. For example, a ground hit at x 10, z 4 with offset (1, 0.5)
		// becomes 9, 3.5 before it is converted.
		this.posData.SetGridPos(MathFunctions.GetDragGridPos(true, this.posData.GridPos, point));
		Vector2 pivotOffset = this.posData.GetRotatedPivotOffset();
		point.x -= pivotOffset.x;
		point.z -= pivotOffset.y;
		this.posData.SetPlacePos(MathFunctions.GetLogicPosByPhysicPos(true, point));
		this.isPlaceable = this.TestPlaceable();
		// Only the place position reaches the controller, so its grid position still holds the
		// cell it started from.
		this.targetCtrl.GetPosData().SetPlacePos(this.posData.PlacePos);
		this.targetCtrl.UpdatePhysics(true);
		needUpdate = true;
		return InputResult.Override;
	}

	public override InputResult OnTouchEnd(Ray ray, Vector3 screenPos)
	{
		if (this.dragTarget)
		{
			// The dragged thing snaps onto the cell under it.
			this.targetCtrl.GetPosData().SetPlacePos(MathFunctions.GetLogicPosByGridPos(this.posData.GridPos));
			this.targetCtrl.UpdatePhysics(true);
			// The move widget comes back showing whether the last position tested as placeable.
			ShowMoveOutdoor(false, this.isPlaceable, false, false);
		}
		else if (this.touchedObject != null && ManagerBase<InputManager>.Instance.TouchDragDistance < 25f)
		{
			this.Select(this.touchedObject);
		}
		this.dragTarget = false;
		this.touchedObject = null;
		return InputResult.Override;
	}

	/// <summary>
	/// Puts the picked thing down where it was moved and sends the move to the server.
	/// </summary>
	public void OkPlace()
	{
		// With no pick or a blocked spot, nothing is sent and the object stays picked, so the
		// player can keep moving it.
		if (this.targetCtrl == null || !this.isPlaceable)
		{
			return;
		}
		GrPos pos = this.posData.GetGrPosbyGrid();
		Direction dir = this.posData.Direction;
		// Some move messages take the id cast to int, some take no id at all (House, Aquarium,
		// Laboratory, CraftShop, BeautyShop), and Farm and Tree send no direction.
		long id = this.targetInstance.id;
		switch (this.targetInstance.idType)
		{
		case IdentifierType.Farm:
			NetworkHelper.SendFarmMove((int)id, pos);
			break;
		case IdentifierType.Tree:
			NetworkHelper.SendTreeMove((int)id, pos);
			break;
		case IdentifierType.Ranch:
			NetworkHelper.SendRanchMove((int)id, pos, dir);
			break;
		case IdentifierType.Factory:
			NetworkHelper.SendFactoryMove(id, pos, dir);
			break;
		case IdentifierType.Facility:
			NetworkHelper.SendFacilityMove((int)id, pos, dir);
			break;
		case IdentifierType.FieldDeco:
			NetworkHelper.SendFieldDecoMove(id, pos, dir);
			break;
		case IdentifierType.NamePlate:
			NetworkHelper.SendNamePlateMove(id, pos, dir);
			break;
		case IdentifierType.SpecialtyMaker:
			NetworkHelper.SendSpecialtyMakerMove((int)id, pos, dir);
			break;
		case IdentifierType.House:
			NetworkHelper.SendHouseMove(pos, dir);
			break;
		case IdentifierType.Shop:
			NetworkHelper.SendShopMove((int)id, pos, dir);
			break;
		case IdentifierType.WareHouse:
			NetworkHelper.SendWareHouseMove((int)id, pos, dir);
			break;
		case IdentifierType.Aquarium:
			NetworkHelper.SendAquariumMove(pos, dir);
			break;
		case IdentifierType.Laboratory:
			NetworkHelper.SendLaboratoryMove(pos, dir);
			break;
		case IdentifierType.CraftShop:
			NetworkHelper.SendCraftShopMove(pos, dir);
			break;
		case IdentifierType.BeautyShop:
			NetworkHelper.SendBeautyShopMove(pos, dir);
			break;
		default:
			// An object type with no move message leaves before any effect, so nothing is sent and
			// the object stays picked.
			return;
		}
		GameManager.SceneMain.StartCoroutine(PlaceFx(this.posData.AreaSize.Width, default(Vector3)));
		OutdoorGridObjectController outdoorCtrl = this.targetCtrl as OutdoorGridObjectController;
		if (outdoorCtrl != null)
		{
			// Only outdoor controllers get Relocate, called with the new grid position and
			// direction.
			outdoorCtrl.Relocate(this.posData.GridPos, dir);
		}
		// Release comes after the send and clears the pick without restoring the old position, as
		// CancelPlace would.
		this.Release();
		ManagerBase<WorldEventManager>.Instance.SendEvent(E_WORLD_EVENT.TOWN_FIELDPROP_CHANGED);
	}

	/// <summary>
	/// Puts the picked thing back where it stood.
	/// </summary>
	public void CancelPlace()
	{
		if (this.targetCtrl == null)
		{
			return;
		}
		// Drags change only the controller's place position and never its grid position, which is
		// what this call starts from.
		this.targetCtrl.GetPosData().SetGridPosToPlacePos();
		this.targetCtrl.UpdatePhysics(false);
		this.Release();
	}

	private void Select(GameObject go)
	{
		GridObjectController ctrl = FindController(go);
		// Tapping the already picked object, a locked object, or something with no controller does
		// nothing.
		if (ctrl == null || ctrl == this.targetCtrl || ctrl.Locked)
		{
			return;
		}
		// Any earlier pick is undone first, so at most one object is ever picked.
		this.CancelPlace();
		PosLogicData data = ctrl.GetPosData();
		this.targetCtrl = ctrl;
		this.targetInstance = ctrl.ID;
		targetObj = ctrl.GetGameObject();
		// A new PosLogicData, so that dragging never writes into the controller's own position
		// data.
		this.posData = new PosLogicData(true, data.GridPos, data.Direction);
		this.posData.SetSizeOffset(data.AreaSize, data.PivotOffset);
		this.originRect = MathFunctions.GetGridRectBySize(data.GridPos.gridX, data.GridPos.gridY, data.Direction, data.AreaSize, data.PivotOffset.ToUnityVector2());
		// The object starts on its own cells, which TestPlaceable always counts as free.
		this.isPlaceable = true;
		this.touchExcludes.Clear();
		if (targetObj != null)
		{
			this.touchExcludes.Add(targetObj.transform);
		}
		ctrl.SetOverlayRenderMode(true);
		ShowMoveOutdoor(false, true, false, false);
		needUpdate = true;
	}

	private void Release()
	{
		// Callers must make sure targetCtrl is not null. posData, originRect and isPlaceable are
		// left stale until the next Select.
		this.targetCtrl.SetOverlayRenderMode(false);
		this.targetCtrl = null;
		this.targetInstance = InstanceID.InvalidID;
		targetObj = null;
		needUpdate = false;
		this.touchExcludes.Clear();
		HideMoveWidget();
	}

	/// <summary>
	/// True when every cell under the moved thing is on the town's land and free, its own old cells
	/// counting as free.
	/// </summary>
	private bool TestPlaceable()
	{
		GridRect rect = MathFunctions.GetGridRectBySize(this.posData.GridPos.gridX, this.posData.GridPos.gridY, this.posData.Direction, this.posData.AreaSize, this.posData.PivotOffset.ToUnityVector2());
		GridSystem grids = ManagerBase<GridSystem>.Instance;
		// The rect bounds are inclusive on both ends. Example: a 2x2 object covering x 3 to 4
		// moves one cell right, so cells at x 4 are its own and those at x 5 must pass
		// IsPlaceable.
		for (int x = rect.xMin; x <= rect.xMax; x++)
		{
			for (int y = rect.yMin; y <= rect.yMax; y++)
			{
				bool own = x >= this.originRect.xMin && x <= this.originRect.xMax && y >= this.originRect.yMin && y <= this.originRect.yMax;
				if (!own && !grids.IsPlaceable(true, new GridRect(x, x, y, y)))
				{
					return false;
				}
				// A cell the object already covers only has to exist, because the object itself is
				// what occupies it.
				if (own && grids.GetGrid(true, new GridPos(x, y)) == null)
				{
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// The controller of the placed thing that the object belongs to, found by its identity.
	/// </summary>
	private static GridObjectController FindController(GameObject go)
	{
		// The Identity is searched on the object and its ancestors, so a hit on a child mesh still
		// finds its owner.
		Identity identity = go.GetComponentInParent<Identity>();
		if (identity == null)
		{
			return null;
		}
		InstanceID id = identity.instanceID;
		switch (id.idType)
		{
		case IdentifierType.Farm:
			return ManagerBase<FarmManager>.Instance.FindController(id);
		case IdentifierType.Tree:
			return ManagerBase<TreeManager>.Instance.FindController(id);
		case IdentifierType.Ranch:
			return ManagerBase<RanchManager>.Instance.FindController(id);
		case IdentifierType.Factory:
			return ManagerBase<FactoryManager>.Instance.FindController(id);
		case IdentifierType.Facility:
			return ManagerBase<FacilityManager>.Instance.FindController(id);
		case IdentifierType.FieldDeco:
			return ManagerBase<FieldDecoManager>.Instance.FindController(id);
		case IdentifierType.NamePlate:
			return ManagerBase<NamePlateManager>.Instance.FindController(id);
		case IdentifierType.SpecialtyMaker:
			return ManagerBase<SpecialtyMakerManager>.Instance.FindController(id);
		case IdentifierType.House:
		// Every building type is looked up in BuildingManager.
		case IdentifierType.Shop:
		case IdentifierType.WareHouse:
		case IdentifierType.Aquarium:
		case IdentifierType.Laboratory:
		case IdentifierType.CraftShop:
		case IdentifierType.BeautyShop:
			return ManagerBase<BuildingManager>.Instance.FindController(id);
		}
		// For any other type, Select gets null and ignores the tap.
		return null;
	}
}
