using UnityEngine;

/// <summary>
/// Turns a sign over a world object to face the main camera each frame (a billboard).
/// </summary>
public class LookAtCamera : MonoBehaviour
{
	private void LateUpdate()
	{
		Camera cam = Camera.main;
		if (cam != null)
		{
			this.transform.rotation = cam.transform.rotation;
		}
	}
}
