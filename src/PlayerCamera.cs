using UnityEngine;

/// <summary>
/// The town camera's way of moving: the camera state applies its preset, and a drag pans the camera
/// over the ground so that the ground point under the finger stays under it.
/// </summary>
public class PlayerCamera : MonoBehaviour
{
	public void ChangeState(CameraStateBase state)
	{
		state.Enter(GameManager.Scene.CameraController);
	}

	/// <summary>
	/// Back to the camera of the place: outdoor or indoor.
	/// </summary>
	public void ResetState()
	{
		GameManager.Scene.CameraController.ApplyPreset(ManagerBase<DataManager>.Instance.IsOutdoor() ? E_CAMERA_STATE.Outdoor : E_CAMERA_STATE.Indoor);
	}

	/// <summary>
	/// Pans by the ground distance between the two screen points.
	/// </summary>
	public void TouchMoveDelta(Vector3 fromScreenPos, Vector3 toScreenPos)
	{
		Camera cam = this.GetComponent<Camera>();
		if (cam == null)
		{
			return;
		}
		GameManager.Scene.CameraController.ReleaseLookAtTarget();
		this.transform.position += GroundPoint(cam, fromScreenPos) - GroundPoint(cam, toScreenPos);
	}

	private static Vector3 GroundPoint(Camera cam, Vector3 screenPos)
	{
		Ray ray = cam.ScreenPointToRay(screenPos);
		if (Mathf.Abs(ray.direction.y) < 0.0001f)
		{
			return ray.origin;
		}
		return ray.GetPoint(-ray.origin.y / ray.direction.y);
	}
}
