using UnityEngine;
using QuavaRix;
using QuavaRix.Blueprint;

/// <summary>
/// Where a field or room object stands on the grid: its cell, facing, footprint and pivot, and
/// while it is being placed the free logic position it follows (PlacePos). The origin is the
/// place the server last confirmed, kept to put the object back when a placement is cancelled.
/// </summary>
public class PosLogicData
{
	/// <summary>
	/// An outdoor place at the grid origin facing south, to be set up with the Set methods.
	/// </summary>
	public PosLogicData()
		: this(true, new GridPos(0, 0), Direction.South)
	{
	}

	public PosLogicData(bool isOutdoor, GridPos gridPos, Direction direction)
	{
		IsOutdoor = isOutdoor;
		GridPos = gridPos;
		Direction = direction;
		AreaSize = new GrSize { Width = 1, Height = 1 };
		PivotOffset = new Vector2f();
		SetOriginData(gridPos, direction);
		SetGridPosToPlacePos();
	}

	public bool IsOutdoor { get; private set; }
	public GridPos GridPos { get; private set; }
	public Direction Direction { get; private set; }
	public GrSize AreaSize { get; private set; }
	public Vector2f PivotOffset { get; private set; }
	public Vector2 PlacePos { get; private set; }

	public GridPos OriginGridPos { get; private set; }
	public Direction OriginDirection { get; private set; }
	public float OriginHeight { get; private set; }

	public void SetIsOutdoor(bool isOutdoor)
	{
		IsOutdoor = isOutdoor;
	}

	public void SetGridPos(GridPos gridPos)
	{
		GridPos = gridPos;
	}

	public void SetDirection(Direction direction)
	{
		Direction = direction;
	}

	public void SetSizeOffset(GrSize area, Vector2f pivotOffset)
	{
		AreaSize = area;
		PivotOffset = pivotOffset;
	}

	public void SetPlacePos(Vector2 placePos)
	{
		PlacePos = placePos;
	}

	/// <summary>
	/// Snaps the placing position back onto the object's cell.
	/// </summary>
	public void SetGridPosToPlacePos()
	{
		PlacePos = GetLogicPos();
	}

	public void SetOriginData(GridPos gridPos, Direction direction)
	{
		OriginGridPos = gridPos;
		OriginDirection = direction;
	}

	public void SetOriginHeight(float height)
	{
		OriginHeight = height;
	}

	/// <summary>
	/// The logic position of the object's origin: its cell less the pivot as the object faces.
	/// </summary>
	public Vector2 GetLogicPos()
	{
		return MathFunctions.GetLogicPosByGridPos(GridPos) - GetRotatedPivotOffset();
	}

	/// <summary>
	/// The pivot offset turned with the facing: South is unturned, each next direction a quarter
	/// turn clockwise, as MathFunctions.GetGridRectBySize turns the footprint.
	/// </summary>
	public Vector2 GetRotatedPivotOffset()
	{
		Vector2 offset = new Vector2((float)PivotOffset.X, (float)PivotOffset.Y);
		int turns = Direction == Direction.Undefined ? 0 : (int)Direction - (int)Direction.South;
		for (int i = 0; i < turns; ++i)
		{
			offset = new Vector2(offset.y, -offset.x);
		}
		return offset;
	}

	public GrPos GetGrPosbyGrid()
	{
		return new GrPos { X = (short)GridPos.gridX, Y = (short)GridPos.gridY };
	}
}
