using UnityEngine;
using QuavaRix;

/// <summary>
/// Conversions between the engine's vectors and the protocol's positions. Heights travel as whole
/// hundredths of a world unit, e.g. 1.25 as 125.
/// </summary>
public static class VectorExtensions
{
	private const float HeightScale = 100f;

	public static float ToHeightFloat(this short height)
	{
		return height / HeightScale;
	}

	public static short ToHeightShort(this float height)
	{
		return (short)Mathf.RoundToInt(height * HeightScale);
	}

	public static GridPos ToGridPos(this GrPos pos)
	{
		return new GridPos(pos.X, pos.Y);
	}

	public static Vector2 ToUnityVector2(this Vector2f v)
	{
		return new Vector2(v.X, v.Y);
	}

	public static GrPos ToProtocolPos(this GridPos pos)
	{
		return new GrPos { X = (short)pos.gridX, Y = (short)pos.gridY };
	}

	public static Vector2f ToProtocolVector2(this Vector2 v)
	{
		return new Vector2f { X = v.x, Y = v.y };
	}
}
