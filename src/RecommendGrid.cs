using UnityEngine;

/// <summary>
/// The grid that marks a recommended spot for an object: it covers the spot's cells, and the
/// arrow over it comes down to its height.
/// </summary>
public class RecommendGrid : MonoBehaviour
{
	GridRect area;
	float originHeight;

	public void SetRecommendArea(GridRect rect, float height)
	{
		area = rect;
		originHeight = height;
		PlacementGrid.FitToRect(transform, rect, height, 1f);
	}

	public float GetOriginHeight()
	{
		return originHeight;
	}

	/// <summary>
	/// True when the logic position lies on one of the spot's cells.
	/// </summary>
	public bool IsInRectByPos(Vector2 pos)
	{
		int x = Mathf.RoundToInt(pos.x);
		int y = Mathf.RoundToInt(pos.y);
		return area.IsInRect(new GridRect(x, x, y, y));
	}
}
