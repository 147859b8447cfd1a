using UnityEngine;

/// <summary>
/// A touched world object together with its identity.
/// </summary>
public class InputTarget
{
	public GameObject target;
	public Identity identity;
}
