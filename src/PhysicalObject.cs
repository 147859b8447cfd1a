using QuavaRix.Blueprint;
using UnityEngine;

/// <summary>
/// A world object standing on the town's logic plane: it keeps its logic position, height and
/// facing, and ForceUpdatePhysics moves its transform there.
/// </summary>
public class PhysicalObject : MonoBehaviour
{
	public bool isOutdoor;

	protected Vector2 logicPos;
	protected float height;
	protected float angle;

	protected virtual void Awake()
	{
		// Every world object carries an Identity, so touches can find what they hit.
		GOHelper.GetComponent<Identity>(gameObject);
	}

	public void SetPosition(Vector2 logicPos)
	{
		this.logicPos = logicPos;
	}

	public void SetHeight(float height)
	{
		this.height = height;
	}

	/// <summary>
	/// The facing in degrees about the vertical axis; 0 faces north.
	/// </summary>
	public void SetAngle(float angle)
	{
		this.angle = angle;
	}

	public void SetDirection(Direction direction)
	{
		switch (direction)
		{
			case Direction.North: angle = 0f; break;
			case Direction.East: angle = 90f; break;
			case Direction.South: angle = 180f; break;
			case Direction.West: angle = 270f; break;
		}
	}

	/// <summary>
	/// Puts the transform at the logic position, at the height set, and turns it to the facing.
	/// </summary>
	public void ForceUpdatePhysics()
	{
		Vector3 physicPos = MathFunctions.GetRayCastPhysicPosByLogicPos(isOutdoor, logicPos, LayerDef.maskForGroundHeight);
		physicPos.y = height;
		transform.position = physicPos;
		transform.rotation = Quaternion.Euler(0f, angle, 0f);
	}

	/// <summary>
	/// The point that cameras and pointers look at.
	/// </summary>
	public virtual Vector3 GetTargetLookAtPosition()
	{
		return transform.position;
	}
}
