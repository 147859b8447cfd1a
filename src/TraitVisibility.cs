using UnityEngine;

/// <summary>
/// Tells whether the object is on screen, from the main camera, once a frame.
/// </summary>
public class TraitVisibility : MonoBehaviour
{
	public bool isVisible;

	void LateUpdate()
	{
		Camera cam = Camera.main;
		if (cam == null)
		{
			isVisible = false;
			return;
		}
		Vector3 p = cam.WorldToScreenPoint(transform.position);
		isVisible = p.z > 0f && p.x >= 0f && p.x <= Screen.width && p.y >= 0f && p.y <= Screen.height;
	}
}
