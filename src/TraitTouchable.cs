using UnityEngine;

/// <summary>
/// Marks an object that answers touches: the input code looks for it on what the touch ray hits.
/// </summary>
public class TraitTouchable : MonoBehaviour
{
}
