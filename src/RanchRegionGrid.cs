using UnityEngine;

/// <summary>
/// Marks, while placing livestock, a ranch that can take it: it covers the ranch's cells
/// (gridRect) at the height it was put at, while they are still marked with gridOccupant.
/// </summary>
public class RanchRegionGrid : MonoBehaviour
{
	public GridOccupants gridOccupant;
	public GridRect gridRect;

	void Start()
	{
		Grid grid = ManagerBase<GridSystem>.Instance.GetGrid(true, new GridPos(gridRect.xMin, gridRect.yMin));
		gameObject.SetActive(grid != null && grid.TestOccupant(gridOccupant));
		PlacementGrid.FitToRect(transform, gridRect, transform.position.y, 1f);
	}
}
