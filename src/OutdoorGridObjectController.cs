using QuavaRix.Blueprint;
using UnityEngine;

/// <summary>
/// An outdoor grid object that is spawned in two steps: its object is loaded (OnLoad), then put on
/// the field and marked on the grid (OnPlace). Despawn undoes both. Loaded and Placed keep each
/// step from running twice. The default steps serve a controller whose object is physicalObject
/// and whose cells are its position data's area, marked as Occupant; an id of 0 (the copy that a
/// placement state drags around) never marks the grid until SetGridOccupant is called.
/// </summary>
public class OutdoorGridObjectController : GridObjectController
{
	protected bool Loaded { get; set; }
	protected bool Placed { get; set; }

	/// <summary>
	/// What the object's cells are marked as.
	/// </summary>
	protected virtual GridOccupants Occupant
	{
		get { return GridOccupants.Prop; }
	}

	public void Spawn()
	{
		if (!Loaded)
		{
			OnLoad();
		}
		OnPlace();
	}

	public void Despawn()
	{
		OnUnplace();
		if (Loaded)
		{
			OnFree();
		}
	}

	public override void ResetPhysics()
	{
		if (Loaded)
		{
			OnPlace();
		}
	}

	public override void SetGridOccupant()
	{
		if (!Placed)
		{
			OnSetGridOccupant();
			Placed = true;
		}
	}

	public void Relocate(GridPos gridPos)
	{
		Relocate(gridPos, pData.Direction);
	}

	/// <summary>
	/// Moves the object to another cell: its old cells are freed and the new ones marked.
	/// </summary>
	public void Relocate(GridPos gridPos, Direction direction)
	{
		OnUnplace();
		pData.SetGridPos(gridPos);
		pData.SetDirection(direction);
		pData.SetGridPosToPlacePos();
		if (Loaded)
		{
			OnPlace();
		}
	}

	/// <summary>
	/// Settles the object where the server moved it: relocated, and that place kept as its origin.
	/// </summary>
	public void RelocateAsOrigin(GridPos gridPos, Direction direction)
	{
		Relocate(gridPos, direction);
		pData.SetOriginData(gridPos, direction);
	}

	/// <summary>
	/// Builds the object from a prefab of the bundle under the wild group, tags it with this
	/// controller's id and the ref id, and makes it the object the base positions.
	/// </summary>
	protected T LoadObject<T>(E_BUNDLE_TYPE bundleType, int bundleNumber, string prefabName, int refID) where T : PhysicalObject
	{
		GameObject go = ResourceHelper.SpawnPrefab(bundleType, bundleNumber, prefabName, GameManager.Scene.WildGroup.transform);
		T obj = GOHelper.GetComponent<T>(go);
		Identity id = GOHelper.GetComponent<Identity>(go);
		id.instanceID = instanceID;
		id.refID = refID;
		physicalObject = obj;
		Loaded = true;
		return obj;
	}

	protected virtual void OnLoad()
	{
	}

	protected virtual void OnFree()
	{
		if (physicalObject != null)
		{
			Object.Destroy(physicalObject.gameObject);
			physicalObject = null;
		}
		Loaded = false;
	}

	protected virtual void OnPlace()
	{
		UpdatePhysics(false);
		if (physicalObject != null)
		{
			physicalObject.gameObject.SetActive(true);
		}
		if (instanceID.id != 0)
		{
			SetGridOccupant();
		}
	}

	protected virtual void OnUnplace()
	{
		if (physicalObject != null)
		{
			physicalObject.gameObject.SetActive(false);
		}
		if (Placed)
		{
			OnUnsetGridOccupant();
			Placed = false;
		}
	}

	protected virtual void OnSetGridOccupant()
	{
		ManagerBase<GridSystem>.Instance.SetOccupied(pData.IsOutdoor, pData.GridPos, pData.Direction, pData.AreaSize, pData.PivotOffset, Occupant);
	}

	protected virtual void OnUnsetGridOccupant()
	{
		ManagerBase<GridSystem>.Instance.UnsetOccupied(pData.IsOutdoor, pData.GridPos, pData.Direction, pData.AreaSize, pData.PivotOffset, Occupant);
	}
}
