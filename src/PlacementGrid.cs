using UnityEngine;

/// <summary>
/// The flat grid shown under an object being placed: it covers the object's cells at the placing
/// height, green where the object may be put and red where it may not.
/// </summary>
public class PlacementGrid : MonoBehaviour
{
	static readonly Color PlaceableColor = new Color(0f, 1f, 0f, 0.5f);
	static readonly Color BlockedColor = new Color(1f, 0f, 0f, 0.5f);

	public void SetArea(GridRect rect, float height, bool isPlaceable, bool visible)
	{
		gameObject.SetActive(visible);
		FitToRect(transform, rect, height, 1f);
		Renderer r = GetComponentInChildren<Renderer>();
		if (r != null)
		{
			r.material.color = isPlaceable ? PlaceableColor : BlockedColor;
		}
	}

	/// <summary>
	/// Centres the transform over the rect's cells at height and sizes it to them; ySize is the
	/// vertical scale.
	/// </summary>
	public static void FitToRect(Transform t, GridRect rect, float height, float ySize)
	{
		t.position = new Vector3((rect.xMin + rect.xMax) * 0.5f, height, (rect.yMin + rect.yMax) * 0.5f);
		t.localScale = new Vector3(rect.sizeX, ySize, rect.sizeY);
	}
}
