using System.Collections.Generic;
using QuavaRix.Blueprint;

/// <summary>
/// Owns the floor tile, fence and waterway controllers of the loaded town. Pieces of one type join
/// their neighbours: after pieces are added, moved or removed, ChangeFloorGrid gives every piece
/// of that type the shape that matches its neighbours.
/// </summary>
public class FloorTileManager : ManagerBase<FloorTileManager>
{
	Dictionary<InstanceID, FloorTileController> ctrls = new Dictionary<InstanceID, FloorTileController>();

	public override void UnloadTown()
	{
		ClearAll();
	}

	public FloorTileController CreateController(ArtifactData data)
	{
		FloorTileController ctrl = new FloorTileController(data);
		ctrls[ctrl.ID] = ctrl;
		return ctrl;
	}

	public void DestroyController(long fieldDecoNo)
	{
		InstanceID instanceID = new InstanceID(IdentifierType.FieldDeco, fieldDecoNo);
		FloorTileController ctrl = FindController(instanceID);
		if (ctrl != null)
		{
			ctrl.Despawn();
			ctrls.Remove(instanceID);
		}
	}

	public FloorTileController FindController(long fieldDecoNo)
	{
		return FindController(new InstanceID(IdentifierType.FieldDeco, fieldDecoNo));
	}

	public FloorTileController FindController(InstanceID instanceID)
	{
		FloorTileController ctrl;
		return ctrls.TryGetValue(instanceID, out ctrl) ? ctrl : null;
	}

	public void ClearAllByRefID(int artifactRefID)
	{
		List<InstanceID> removed = new List<InstanceID>();
		foreach (KeyValuePair<InstanceID, FloorTileController> pair in ctrls)
		{
			if (pair.Value.GetData().ArtifactRef.ID == artifactRefID)
			{
				pair.Value.Despawn();
				removed.Add(pair.Key);
			}
		}
		foreach (InstanceID instanceID in removed)
		{
			ctrls.Remove(instanceID);
		}
	}

	public void ClearAll()
	{
		foreach (FloorTileController ctrl in ctrls.Values)
		{
			ctrl.Despawn();
		}
		ctrls.Clear();
	}

	public void ChangeAllFloorGrid()
	{
		ChangeFloorGrid(ArtifactType.FloorTile);
		ChangeFloorGrid(ArtifactType.Fence);
		ChangeFloorGrid(ArtifactType.Waterway);
	}

	/// <summary>
	/// Gives each placed piece of the type the bits of the sides (North 1, East 2, South 4, West 8)
	/// on which a piece of the same type stands.
	/// </summary>
	public void ChangeFloorGrid(ArtifactType type)
	{
		Dictionary<GridPos, FloorTileController> cells = new Dictionary<GridPos, FloorTileController>();
		foreach (FloorTileController ctrl in ctrls.Values)
		{
			if (ctrl.ID.id != 0 && ctrl.GetData().ArtifactRef.Type == type)
			{
				cells[ctrl.GetPosData().GridPos] = ctrl;
			}
		}
		foreach (KeyValuePair<GridPos, FloorTileController> pair in cells)
		{
			int x = pair.Key.gridX;
			int y = pair.Key.gridY;
			int mask = 0;
			if (cells.ContainsKey(new GridPos(x, y + 1))) mask |= 1;
			if (cells.ContainsKey(new GridPos(x + 1, y))) mask |= 2;
			if (cells.ContainsKey(new GridPos(x, y - 1))) mask |= 4;
			if (cells.ContainsKey(new GridPos(x - 1, y))) mask |= 8;
			pair.Value.SetNeighbours(mask);
		}
	}
}
