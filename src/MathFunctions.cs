using System;
using UnityEngine;
using QuavaRix;
using QuavaRix.Blueprint;

/// <summary>
/// The world's geometry and the UI's curves. A logic position (x, y) is the ground position of
/// the world position (x, height, y); grid cells are whole logic positions. Heights are found by
/// casting a ray down onto the given layers.
/// </summary>
public static class MathFunctions
{
	private const float RayStartHeight = 1000f;

	public static Vector2 GetLogicPosByPhysicPos(bool isOutdoor, Vector3 physicPos)
	{
		return new Vector2(physicPos.x, physicPos.z);
	}

	public static Vector2 GetLogicPosByGridPos(GridPos gridPos)
	{
		return new Vector2(gridPos.gridX, gridPos.gridY);
	}

	public static float GetWorldHeightByPhysicPos(bool isOutdoor, Vector3 physicPos)
	{
		return physicPos.y;
	}

	/// <summary>
	/// The height of the highest hit under the position, or 0 where the ray hits nothing.
	/// </summary>
	public static float GetRaycastHeightByLogicPos(bool isOutdoor, Vector2 logicPos, int layerMask)
	{
		Vector3 origin = new Vector3(logicPos.x, RayStartHeight, logicPos.y);
		float height = 0f;
		float nearest = float.MaxValue;
		foreach (RaycastHit hit in Physics.RaycastAll(origin, Vector3.down, RayStartHeight * 2f, layerMask))
		{
			if (hit.distance < nearest)
			{
				nearest = hit.distance;
				height = hit.point.y;
			}
		}
		return height;
	}

	public static float GetRaycastHeightByGridPos(bool isOutdoor, GridPos gridPos, int layerMask)
	{
		return GetRaycastHeightByLogicPos(isOutdoor, GetLogicPosByGridPos(gridPos), layerMask);
	}

	public static Vector3 GetRayCastPhysicPosByLogicPos(bool isOutdoor, Vector2 logicPos, int layerMask)
	{
		return new Vector3(logicPos.x, GetRaycastHeightByLogicPos(isOutdoor, logicPos, layerMask), logicPos.y);
	}

	public static Vector3 GetRayCastPhysicPosByPhysicPos(bool isOutdoor, Vector3 physicPos, int layerMask)
	{
		return GetRayCastPhysicPosByLogicPos(isOutdoor, GetLogicPosByPhysicPos(isOutdoor, physicPos), layerMask);
	}

	/// <summary>
	/// The cell under a dragged point. The item stays on its cell until the point is more than
	/// 0.6 cells away from it, so it does not flicker between two cells at their border.
	/// </summary>
	public static GridPos GetDragGridPos(bool isOutdoor, GridPos current, Vector3 hitPos)
	{
		Vector2 logicPos = GetLogicPosByPhysicPos(isOutdoor, hitPos);
		if (Math.Abs(logicPos.x - current.gridX) <= 0.6f && Math.Abs(logicPos.y - current.gridY) <= 0.6f)
		{
			return current;
		}
		return new GridPos(logicPos);
	}

	/// <summary>
	/// The cells an item of the given size covers when its pivot stands on (gridX, gridY) and it
	/// faces the direction; South is the unturned footprint, each next direction turns it a
	/// quarter clockwise.
	/// </summary>
	public static GridRect GetGridRectBySize(int gridX, int gridY, Direction direction, GrSize area, Vector2 pivotOffset)
	{
		int turns = direction == Direction.Undefined ? 0 : (int)direction - (int)Direction.South;
		float[] xs = { -pivotOffset.x, area.Width - 1 - pivotOffset.x };
		float[] ys = { -pivotOffset.y, area.Height - 1 - pivotOffset.y };

		GridRect rect = new GridRect(int.MaxValue, int.MinValue, int.MaxValue, int.MinValue);
		foreach (float x in xs)
		{
			foreach (float y in ys)
			{
				float rx = x;
				float ry = y;
				for (int i = 0; i < turns; ++i)
				{
					float t = rx;
					rx = ry;
					ry = -t;
				}
				int cx = gridX + Mathf.RoundToInt(rx);
				int cy = gridY + Mathf.RoundToInt(ry);
				rect.xMin = Math.Min(rect.xMin, cx);
				rect.xMax = Math.Max(rect.xMax, cx);
				rect.yMin = Math.Min(rect.yMin, cy);
				rect.yMax = Math.Max(rect.yMax, cy);
			}
		}
		return rect;
	}

	/// <summary>
	/// The direction a quarter turn on: South, West, North, East, then South again.
	/// </summary>
	public static Direction GetNextDirection(Direction direction)
	{
		return direction == Direction.East || direction == Direction.Undefined ? Direction.South : direction + 1;
	}

	/// <summary>
	/// The angle in degrees, counterclockwise, from baseDirection to the direction from one point
	/// to the other, between -180 and 180; e.g. for an arrow image that points along baseDirection.
	/// </summary>
	public static float GetTargetAngle2D(Vector2 from, Vector2 to, Vector2 baseDirection)
	{
		double target = Math.Atan2(to.y - from.y, to.x - from.x);
		double baseAngle = Math.Atan2(baseDirection.y, baseDirection.x);
		double degrees = (target - baseAngle) * 180.0 / Math.PI;
		while (degrees > 180.0)
		{
			degrees -= 360.0;
		}
		while (degrees <= -180.0)
		{
			degrees += 360.0;
		}
		return (float)degrees;
	}

	/// <summary>
	/// The point at t (0 to 1) on the quadratic curve from start to end bent towards control.
	/// </summary>
	public static Vector3 GetPointOnBezierCurve(Vector3 start, Vector3 control, Vector3 end, float t)
	{
		float u = 1f - t;
		return start * (u * u) + control * (2f * u * t) + end * (t * t);
	}

	/// <summary>
	/// The value at t (0 to 1) between from and to along the ease curve.
	/// </summary>
	public static float TweenCurve(LeanTweenType type, float from, float to, float t)
	{
		return from + (to - from) * Ease(type, t);
	}

	private static float Ease(LeanTweenType type, float t)
	{
		const float back = 1.70158f;
		switch (type)
		{
			case LeanTweenType.easeInQuad:
				return t * t;
			case LeanTweenType.easeOutQuad:
				return t * (2f - t);
			case LeanTweenType.easeInOutQuad:
				return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
			case LeanTweenType.easeInCubic:
				return t * t * t;
			case LeanTweenType.easeOutCubic:
				return 1f - (1f - t) * (1f - t) * (1f - t);
			case LeanTweenType.easeOutQuart:
				return 1f - (1f - t) * (1f - t) * (1f - t) * (1f - t);
			case LeanTweenType.easeInExpo:
				return t <= 0f ? 0f : (float)Math.Pow(2.0, 10.0 * (t - 1f));
			case LeanTweenType.easeOutExpo:
				return t >= 1f ? 1f : 1f - (float)Math.Pow(2.0, -10.0 * t);
			case LeanTweenType.easeInBack:
				return t * t * ((back + 1f) * t - back);
			case LeanTweenType.easeOutBack:
				t -= 1f;
				return t * t * ((back + 1f) * t + back) + 1f;
			case LeanTweenType.easeInOutBack:
				return t < 0.5f ? 2f * t * t * ((back * 1.525f + 1f) * 2f * t - back * 1.525f) : 1f + 2f * (t - 1f) * (t - 1f) * ((back * 1.525f + 1f) * 2f * (t - 1f) + back * 1.525f);
			case LeanTweenType.pingPong:
				return t < 0.5f ? t * 2f : (1f - t) * 2f;
			default:
				return t;
		}
	}
}
