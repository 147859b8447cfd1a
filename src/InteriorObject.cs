using UnityEngine;

/// <summary>
/// The model of a room, carrying the room's grid: one byte of GridAttributes per cell and one
/// byte of edges per cell (see GridSystem.LoadIndoor), with their sizes in cells.
/// </summary>
public class InteriorObject : MonoBehaviour
{
	public CData.GridByteData gridData;
	public Vector2 gridSize;
	public CData.GridByteData edgeData;
	public Vector2 edgeSize;
}
