using UnityEngine;

/// <summary>
/// Awake does nothing, and sdkInstalled is never set here.
/// </summary>
public class UnityPRAdapter : MonoBehaviour
{
	private static bool sdkInstalled;

	// Use this for initialization
	void Awake ()
	{
	}
}
