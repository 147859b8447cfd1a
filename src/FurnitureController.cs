using QuavaRix;
using QuavaRix.Blueprint;
using UnityEngine;

/// <summary>
/// A piece of furniture in a room: it stands on the floor, lies on it as a carpet, or hangs on a
/// wall at its place height. Its cells are marked as Prop, FloorTile (carpets) or Building (wall
/// items), which is what GridSystem's indoor placement tests look at.
/// </summary>
public class FurnitureController : GridObjectController
{
	FurnitureData data;
	bool placed;

	public FurnitureController(FurnitureData data)
	{
		instanceID = data.FurnitureID;
		this.data = data;
		pData = new PosLogicData(false, data.GridPos, data.Direction);
		pData.SetSizeOffset(new GrSize { Width = data.FurnitureRef.Area.X, Height = data.FurnitureRef.Area.Y }, data.FurnitureRef.PivotOffset);

		GameObject go = ResourceHelper.SpawnPrefab(E_BUNDLE_TYPE.Furniture, data.FurnitureRef.BundleNumber, data.FurnitureRef.Name, null);
		physicalObject = GOHelper.GetComponent<FurnitureObject>(go);
		Identity id = GOHelper.GetComponent<Identity>(go);
		id.instanceID = instanceID;
		id.refID = data.FurnitureRef.ID;
		GOHelper.GetComponent<TraitTouchable>(go);

		UpdatePlacePhysics(false, data.PlaceHeight);
		if (instanceID.id != 0)
		{
			SetGridOccupant();
		}
	}

	GridOccupants Occupant
	{
		get
		{
			if (data.FurnitureRef.Placement == DecoPlaceType.GROUND)
				return GridOccupants.FloorTile;
			if (data.FurnitureRef.Fillter == FurnitureFillterType.WallFurniture || data.FurnitureRef.Fillter == FurnitureFillterType.Window)
				return GridOccupants.Building;
			return GridOccupants.Prop;
		}
	}

	public FurnitureData GetData()
	{
		return data;
	}

	public FurnitureObject GetObject()
	{
		return (FurnitureObject)physicalObject;
	}

	public override void UpdatePhysics(bool placing = true)
	{
		UpdatePlacePhysics(placing, data.PlaceHeight);
	}

	/// <summary>
	/// Puts the piece at its drag position (placing) or its cell, at the height given.
	/// </summary>
	public void UpdatePlacePhysics(bool placing, float height)
	{
		Vector2 logicPos = placing ? pData.PlacePos : pData.GetLogicPos();
		physicalObject.isOutdoor = false;
		physicalObject.SetPosition(logicPos);
		physicalObject.SetHeight(height);
		physicalObject.SetDirection(pData.Direction);
		physicalObject.ForceUpdatePhysics();
	}

	public override void SetGridOccupant()
	{
		if (!placed)
		{
			ManagerBase<GridSystem>.Instance.SetOccupied(false, pData.GridPos, pData.Direction, pData.AreaSize, pData.PivotOffset, Occupant);
			placed = true;
		}
	}

	/// <summary>
	/// Frees the cells the piece marks on the room's grid (a move the server refused leaves them
	/// marked).
	/// </summary>
	public void RemoveIndoorPlaceGrid()
	{
		UnsetGridOccupant();
	}

	void UnsetGridOccupant()
	{
		if (placed)
		{
			ManagerBase<GridSystem>.Instance.UnsetOccupied(false, pData.GridPos, pData.Direction, pData.AreaSize, pData.PivotOffset, Occupant);
			placed = false;
		}
	}

	/// <summary>
	/// Moves the piece to the cell and facing of its data, at the data's height.
	/// </summary>
	public void Relocate(GridPos gridPos)
	{
		UnsetGridOccupant();
		pData.SetGridPos(gridPos);
		pData.SetDirection(data.Direction);
		pData.SetGridPosToPlacePos();
		UpdatePlacePhysics(false, data.PlaceHeight);
		SetGridOccupant();
	}

	public void Despawn()
	{
		UnsetGridOccupant();
		if (physicalObject != null)
		{
			Object.Destroy(physicalObject.gameObject);
			physicalObject = null;
		}
	}
}
