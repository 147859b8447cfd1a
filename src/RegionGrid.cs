using QuavaRix.Blueprint;
using UnityEngine;

/// <summary>
/// Shows, while placing outdoors, the land whose cells have gridAttribute (the town's land or the
/// land it may grow into): it covers the span of those cells.
/// </summary>
public class RegionGrid : MonoBehaviour
{
	// How far from the map's centre the span is looked for, in cells.
	const int SearchRange = 128;

	public GridAttributes gridAttribute;

	void Start()
	{
		GridSystem grids = ManagerBase<GridSystem>.Instance;
		GridRect span = new GridRect(int.MaxValue, int.MinValue, int.MaxValue, int.MinValue);
		for (int x = -SearchRange; x < SearchRange; x++)
		{
			for (int y = -SearchRange; y < SearchRange; y++)
			{
				Grid grid = grids.GetGrid(true, new GridPos(x, y));
				if (grid != null && grid.TestGridAttribute(gridAttribute))
				{
					span.xMin = Mathf.Min(span.xMin, x);
					span.xMax = Mathf.Max(span.xMax, x);
					span.yMin = Mathf.Min(span.yMin, y);
					span.yMax = Mathf.Max(span.yMax, y);
				}
			}
		}
		gameObject.SetActive(span.xMin <= span.xMax);
		if (span.xMin <= span.xMax)
		{
			PlacementGrid.FitToRect(transform, span, 0f, 1f);
		}
	}
}
