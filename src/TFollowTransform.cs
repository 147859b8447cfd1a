using UnityEngine;

/// <summary>
/// Keeps a UI object on another UI object (e.g. a pointing arrow on a button) as that one moves.
/// </summary>
public class TFollowTransform : MonoBehaviour
{
	public Transform target;

	private void LateUpdate()
	{
		if (this.target != null)
		{
			this.transform.position = this.target.position;
		}
	}
}
