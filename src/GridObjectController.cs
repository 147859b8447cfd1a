using UnityEngine;

/// <summary>
/// A controller whose object takes up cells of the grid and can be moved by the placement states:
/// UpdatePhysics follows the position data, SetGridOccupant marks the cells once it is put down.
/// </summary>
public class GridObjectController : ObjectController
{
	/// <summary>
	/// The object that the base positions; set by the controller when it loads its object.
	/// </summary>
	protected PhysicalObject physicalObject;

	int layerBeforeOverlay;
	bool overlay;

	public GameObject GetGameObject()
	{
		return physicalObject != null ? physicalObject.gameObject : null;
	}

	/// <summary>
	/// While placing, the object follows the free drag position; otherwise it stands on its grid
	/// cell.
	/// </summary>
	public virtual void UpdatePhysics(bool placing = true)
	{
		if (physicalObject == null)
		{
			return;
		}
		Vector2 logicPos = placing ? pData.PlacePos : pData.GetLogicPos();
		physicalObject.isOutdoor = pData.IsOutdoor;
		physicalObject.SetPosition(logicPos);
		physicalObject.SetHeight(MathFunctions.GetRaycastHeightByLogicPos(pData.IsOutdoor, logicPos, LayerDef.maskForGroundHeight));
		physicalObject.SetDirection(pData.Direction);
		physicalObject.ForceUpdatePhysics();
	}

	public override void ResetPhysics()
	{
		UpdatePhysics(false);
	}

	public virtual void SetGridOccupant()
	{
	}

	/// <summary>
	/// Draws the object over everything else while it is being placed, and puts it back on its
	/// own layer after.
	/// </summary>
	public void SetOverlayRenderMode(bool on)
	{
		GameObject go = GetGameObject();
		if (go == null || on == overlay)
		{
			return;
		}
		if (on)
		{
			layerBeforeOverlay = go.layer;
		}
		GOHelper.SetLayerRecursively(go, on ? LayerDef.overlay : layerBeforeOverlay);
		overlay = on;
	}
}
