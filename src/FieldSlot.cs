using QuavaRix.Blueprint;
using UnityEngine;

/// <summary>
/// A marker of the outdoor map: a slot of the FieldSlot table (a site, a beach spot for shellfish
/// ...) placed where it stands, facing direction.
/// </summary>
public class FieldSlot : MonoBehaviour
{
	public int slotIndex;
	public Direction direction;

	/// <summary>
	/// The grid cell under the marker.
	/// </summary>
	public GridPos GetGridPos()
	{
		return new GridPos(MathFunctions.GetLogicPosByPhysicPos(true, transform.position));
	}
}
