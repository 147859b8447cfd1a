using UnityEngine;

/// <summary>
/// Keeps a UI object over a world object: each frame it goes to the screen point of the target,
/// height above it, seen by the main camera. It stays where it is while isPositionFixed is set or
/// there is no target.
/// </summary>
public class TFollowObject : MonoBehaviour
{
	public float height = 2f;
	public bool isPositionFixed;

	private Transform target;

	public Transform Target
	{
		get
		{
			return this.target;
		}
		set
		{
			this.target = value;
			this.Follow();
		}
	}

	private void LateUpdate()
	{
		this.Follow();
	}

	private void Follow()
	{
		if (this.target == null || this.isPositionFixed || GameManager.Scene == null || GameManager.Scene.MainCamera == null)
		{
			return;
		}
		Vector3 screenPos = GameManager.Scene.MainCamera.WorldToScreenPoint(this.target.position + Vector3.up * this.height);
		Vector3 uiPos = ManagerBase<WidgetManager>.Instance.GetCamera().ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, 0f));
		this.transform.position = new Vector3(uiPos.x, uiPos.y, this.transform.position.z);
	}
}
