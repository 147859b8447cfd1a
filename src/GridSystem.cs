using Pathfinding;
using QuavaRix;
using QuavaRix.Blueprint;
using UnityEngine;

/// <summary>
/// The town's grids: the outdoor map and the grid of the room the player is in. Each cell keeps
/// what its ground allows (GridAttributes), which of its edges are walls (EdgeAttributes) and what
/// stands on it (GridOccupants). Grid x and y are the logic x and y of the cell.
/// </summary>
public class GridSystem : ManagerBase<GridSystem>
{
	// The outdoor map spans OutdoorMin..OutdoorMax on both axes; the town's own land (Estate) is
	// the middle part, the land that can be added to it (Estate2) the ring around it.
	const int OutdoorMin = -64;
	const int OutdoorMax = 63;
	const int EstateMin = -48;
	const int EstateMax = 47;

	// The room ceiling; nothing placed indoors may reach above it.
	const float IndoorCeiling = 3.0f;

	// How far the searches for free cells look around their start, in cells.
	const int SearchRadius = OutdoorMax - OutdoorMin;

	Grid[,] outdoorGrids;
	Grid[,] indoorGrids;

	// While a placement state shows the occupied cells, this holds which cells were occupied when
	// it was last updated.
	bool[,] occupantTexture;

	public override void UnloadTown()
	{
		outdoorGrids = null;
		indoorGrids = null;
		occupantTexture = null;
	}

	/// <summary>
	/// Builds a fresh outdoor map with no occupants; the objects mark their cells as they are
	/// placed.
	/// </summary>
	public void LoadOutdoor(int mapType)
	{
		int size = OutdoorMax - OutdoorMin + 1;
		outdoorGrids = new Grid[size, size];
		for (int x = OutdoorMin; x <= OutdoorMax; x++)
		{
			for (int y = OutdoorMin; y <= OutdoorMax; y++)
			{
				GridAttributes attr = GridAttributes.Walkable | GridAttributes.Droppable | GridAttributes.MatGrass;
				bool estate = x >= EstateMin && x <= EstateMax && y >= EstateMin && y <= EstateMax;
				attr |= estate ? GridAttributes.Estate : GridAttributes.Estate2;
				outdoorGrids[x - OutdoorMin, y - OutdoorMin] = new Grid(x, y, attr);
			}
		}
	}

	/// <summary>
	/// Builds the room's grid from its data: one byte of GridAttributes per cell, row by row, and
	/// one byte per cell for its edges, the low four bits the blocked sides and the high four the
	/// sides a wall item can hang on (bit k is the side of Direction k + 1).
	/// </summary>
	public void LoadIndoor(CData.GridByteData gridData, Vector2 gridSize, CData.GridByteData edgeData, Vector2 edgeSize)
	{
		int width = (int)gridSize.x;
		int height = (int)gridSize.y;
		indoorGrids = new Grid[width, height];
		for (int y = 0; y < height; y++)
		{
			for (int x = 0; x < width; x++)
			{
				indoorGrids[x, y] = new Grid(x, y, (GridAttributes)gridData.bytes[y * width + x]);
			}
		}

		int edgeWidth = (int)edgeSize.x;
		int edgeHeight = (int)edgeSize.y;
		for (int y = 0; y < edgeHeight && y < height; y++)
		{
			for (int x = 0; x < edgeWidth && x < width; x++)
			{
				byte edges = edgeData.bytes[y * edgeWidth + x];
				for (int k = 0; k < 4; k++)
				{
					Direction side = (Direction)(k + 1);
					if ((edges & (1 << k)) != 0)
						indoorGrids[x, y].SetEdgeAttribute(side, EdgeAttributes.Blocked);
					if ((edges & (1 << (k + 4))) != 0)
						indoorGrids[x, y].SetEdgeAttribute(side, EdgeAttributes.WallMountable);
				}
			}
		}
		occupantTexture = null;
	}

	/// <summary>
	/// Returns null for a cell off the grid.
	/// </summary>
	public Grid GetGrid(bool isOutdoor, GridPos gridPos)
	{
		return GetGrid(isOutdoor, gridPos.gridX, gridPos.gridY);
	}

	Grid GetGrid(bool isOutdoor, int x, int y)
	{
		Grid[,] grids = isOutdoor ? outdoorGrids : indoorGrids;
		if (grids == null)
		{
			return null;
		}
		int offset = isOutdoor ? OutdoorMin : 0;
		int ix = x - offset;
		int iy = y - offset;
		if (ix < 0 || iy < 0 || ix >= grids.GetLength(0) || iy >= grids.GetLength(1))
		{
			return null;
		}
		return grids[ix, iy];
	}

	public void SetOccupied(bool isOutdoor, GridPos gridPos, Direction direction, GrSize area, Vector2f pivotOffset, GridOccupants occupant)
	{
		GridRect rect = MathFunctions.GetGridRectBySize(gridPos.gridX, gridPos.gridY, direction, area, pivotOffset.ToUnityVector2());
		ForEachGrid(isOutdoor, rect, grid => grid.SetOccupant(occupant));
	}

	public void UnsetOccupied(bool isOutdoor, GridPos gridPos, Direction direction, GrSize area, Vector2f pivotOffset, GridOccupants occupant)
	{
		GridRect rect = MathFunctions.GetGridRectBySize(gridPos.gridX, gridPos.gridY, direction, area, pivotOffset.ToUnityVector2());
		ForEachGrid(isOutdoor, rect, grid => grid.UnsetOccupant(occupant));
	}

	void ForEachGrid(bool isOutdoor, GridRect rect, System.Action<Grid> action)
	{
		for (int x = rect.xMin; x <= rect.xMax; x++)
		{
			for (int y = rect.yMin; y <= rect.yMax; y++)
			{
				Grid grid = GetGrid(isOutdoor, x, y);
				if (grid != null)
				{
					action(grid);
				}
			}
		}
	}

	/// <summary>
	/// True when every cell of the rect lies on the town's land and nothing stands on it.
	/// </summary>
	public bool IsPlaceable(bool isOutdoor, GridRect rect)
	{
		for (int x = rect.xMin; x <= rect.xMax; x++)
		{
			for (int y = rect.yMin; y <= rect.yMax; y++)
			{
				Grid grid = GetGrid(isOutdoor, x, y);
				if (grid == null || grid.HasOccupant())
					return false;
				if (isOutdoor && !grid.TestGridAttribute(GridAttributes.Estate))
					return false;
			}
		}
		return true;
	}

	public bool FindEmptyOutdoorGrid(int width, int height)
	{
		GridPos found;
		return FindEmptyRect(new GridPos(0, 0), width, height, out found);
	}

	/// <summary>
	/// The free spot of that size nearest to the start, or the start itself when there is none.
	/// </summary>
	public GridPos GetRecommendPos(GridPos start, int width, int height)
	{
		GridPos found;
		return FindEmptyRect(start, width, height, out found) ? found : start;
	}

	bool FindEmptyRect(GridPos start, int width, int height, out GridPos found)
	{
		for (int r = 0; r <= SearchRadius; r++)
		{
			for (int dx = -r; dx <= r; dx++)
			{
				for (int dy = -r; dy <= r; dy++)
				{
					// Only the ring at distance r; the inner rings were tried before.
					if (Mathf.Abs(dx) != r && Mathf.Abs(dy) != r)
						continue;
					int x = start.gridX + dx;
					int y = start.gridY + dy;
					if (IsPlaceable(true, new GridRect(x, x + width - 1, y, y + height - 1)))
					{
						found = new GridPos(x, y);
						return true;
					}
				}
			}
		}
		found = start;
		return false;
	}

	/// <summary>
	/// The droppable, unoccupied cell nearest to (x, y), or null when there is none.
	/// </summary>
	public Grid SearchLetterDroppableGrid(bool isOutdoor, int x, int y)
	{
		for (int r = 0; r <= SearchRadius; r++)
		{
			for (int dx = -r; dx <= r; dx++)
			{
				for (int dy = -r; dy <= r; dy++)
				{
					if (Mathf.Abs(dx) != r && Mathf.Abs(dy) != r)
						continue;
					Grid grid = GetGrid(isOutdoor, x + dx, y + dy);
					if (grid != null && grid.TestGridAttribute(GridAttributes.Droppable) && !grid.HasOccupant())
						return grid;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// The indoor cell nearest to (x, y) with a wall to hang on. The side already faced is
	/// preferred; direction is set to face away from the wall.
	/// </summary>
	public Grid GetIndoorClosestEdge(int x, int y, Direction current, ref Direction direction)
	{
		Grid best = null;
		float bestDist = float.MaxValue;
		for (int gx = 0; indoorGrids != null && gx < indoorGrids.GetLength(0); gx++)
		{
			for (int gy = 0; gy < indoorGrids.GetLength(1); gy++)
			{
				Grid grid = indoorGrids[gx, gy];
				for (int k = 1; k <= 4; k++)
				{
					Direction side = (Direction)k;
					if (!grid.TestEdgeAttribute(side, EdgeAttributes.WallMountable))
						continue;
					float dist = (gx - x) * (gx - x) + (gy - y) * (gy - y);
					// Facing away from the wall on `side` is the opposite side.
					Direction facing = Opposite(side);
					if (dist < bestDist || (dist == bestDist && facing == current))
					{
						best = grid;
						bestDist = dist;
						direction = facing;
					}
				}
			}
		}
		return best ?? new Grid(x, y);
	}

	static Direction Opposite(Direction side)
	{
		switch (side)
		{
			case Direction.South: return Direction.North;
			case Direction.North: return Direction.South;
			case Direction.West: return Direction.East;
			case Direction.East: return Direction.West;
		}
		return Direction.Undefined;
	}

	/// <summary>
	/// Floor furniture stands on the floor (height 0) on free walkable cells, under the ceiling.
	/// </summary>
	public bool IsPlaceableIndoor(GridRect rect, float objHeight, ref float checkHeight)
	{
		checkHeight = 0f;
		return objHeight <= IndoorCeiling && AllIndoor(rect, grid => grid.IsWalkable() && !grid.TestOccupant(GridOccupants.Prop));
	}

	/// <summary>
	/// Carpets lie under furniture, so only other carpets (floor tiles) block them.
	/// </summary>
	public bool IsPlaceableIndoorCarpet(GridRect rect)
	{
		return AllIndoor(rect, grid => grid.TestGridAttribute(GridAttributes.Walkable) && !grid.TestOccupant(GridOccupants.FloorTile));
	}

	/// <summary>
	/// Wall items hang at hangingHeight on cells along a wall and must stay under the ceiling.
	/// </summary>
	public bool IsPlaceableIndoorHangable(GridRect rect, float objHeight, float hangingHeight, ref float checkHeight)
	{
		checkHeight = hangingHeight;
		if (hangingHeight < 0f || hangingHeight + objHeight > IndoorCeiling)
		{
			return false;
		}
		bool onWall = false;
		bool free = AllIndoor(rect, grid =>
		{
			for (int k = 1; k <= 4; k++)
			{
				onWall |= grid.TestEdgeAttribute((Direction)k, EdgeAttributes.WallMountable);
			}
			return !grid.TestOccupant(GridOccupants.Building);
		});
		return free && onWall;
	}

	bool AllIndoor(GridRect rect, System.Func<Grid, bool> test)
	{
		for (int x = rect.xMin; x <= rect.xMax; x++)
		{
			for (int y = rect.yMin; y <= rect.yMax; y++)
			{
				Grid grid = GetGrid(false, x, y);
				if (grid == null || !test(grid))
					return false;
			}
		}
		return true;
	}

	public void OpenOccupantTexture()
	{
		UpdateOccupantTexture();
	}

	public void CloseOccupantTexture()
	{
		occupantTexture = null;
	}

	/// <summary>
	/// Takes a new picture of the occupied cells of the current scene's grid.
	/// </summary>
	public void UpdateOccupantTexture()
	{
		Grid[,] grids = ManagerBase<DataManager>.Instance.IsOutdoor() ? outdoorGrids : indoorGrids;
		if (grids == null)
		{
			occupantTexture = null;
			return;
		}
		occupantTexture = new bool[grids.GetLength(0), grids.GetLength(1)];
		for (int x = 0; x < grids.GetLength(0); x++)
		{
			for (int y = 0; y < grids.GetLength(1); y++)
			{
				occupantTexture[x, y] = grids[x, y].HasOccupant();
			}
		}
	}
}
