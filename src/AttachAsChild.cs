using UnityEngine;

/// <summary>
/// Makes the object a child of Target, placed at targetOffset from it. Setting Target re-parents
/// the object at once.
/// </summary>
public class AttachAsChild : MonoBehaviour
{
	public Vector3 targetOffset;

	Transform target;

	public Transform Target
	{
		get { return target; }
		set
		{
			target = value;
			if (target != null)
			{
				transform.parent = target;
				transform.localPosition = targetOffset;
			}
		}
	}

	void LateUpdate()
	{
		// The offset may be set after the target, so it is applied every frame.
		if (target != null)
		{
			transform.localPosition = targetOffset;
		}
	}
}
