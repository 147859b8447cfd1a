using UnityEngine;

/// <summary>
/// Tags a scene object with the world object it shows, so touches and raycasts lead back to the
/// controller that owns it.
/// </summary>
public class Identity : MonoBehaviour
{
	public InstanceID instanceID;
	public int refID;
}
