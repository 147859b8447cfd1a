/*
 * Holds two public GameObject references, assigned in the Inspector or by other code.
 */
using UnityEngine;

public class HUDSetup : MonoBehaviour
{
	public GameObject uiRoot;
	public GameObject uiRootOverlay;
}
