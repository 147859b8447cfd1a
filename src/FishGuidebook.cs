using UnityEngine;

/// <summary>
/// The fish guidebook stand by the water; touching it opens the Fish Guidebook Widget.
/// </summary>
[RequireComponent(typeof(TraitTouchable))]
public class FishGuidebook : MonoBehaviour
{
}
