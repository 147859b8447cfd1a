using UnityEngine;

/// <summary>
/// The box shown around a piece of furniture being placed in a room: the cells it takes, from the
/// height it stands at up to its top, green where it may be put and red where it may not.
/// </summary>
public class PlacementCubeGrid : MonoBehaviour
{
	static readonly Color PlaceableColor = new Color(0f, 1f, 0f, 0.3f);
	static readonly Color BlockedColor = new Color(1f, 0f, 0f, 0.3f);

	public void SetArea(GridRect rect, float objHeight, float height, bool isPlaceable, bool visible)
	{
		gameObject.SetActive(visible);
		PlacementGrid.FitToRect(transform, rect, height + objHeight * 0.5f, objHeight);
		Renderer r = GetComponentInChildren<Renderer>();
		if (r != null)
		{
			r.material.color = isPlaceable ? PlaceableColor : BlockedColor;
		}
	}
}
