using UnityEngine;

/// <summary>
/// A marker of the outdoor map where a wild animal may stand: slotIndex names it, and it is used
/// only once the resident reaches levelLimit.
/// </summary>
public class AnimalSlot : MonoBehaviour
{
	public int slotIndex;
	public int levelLimit;

	/// <summary>
	/// The grid cell under the marker.
	/// </summary>
	public GridPos GetGridPos()
	{
		return new GridPos(MathFunctions.GetLogicPosByPhysicPos(true, transform.position));
	}
}
