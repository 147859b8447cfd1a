/*
 * Records where an agent is: inside an interior and building, or outdoors. It also keeps a target
 * position, a facing angle and a parts-loading flag. ToString renders "interiorID@target" or
 * "Outdoor@target".
 */
using UnityEngine;

public class AgentLocation
{
	#region Fields

	public bool							indoor;
	public InstanceID					interiorID;
	public InstanceID					buildingID;
	public Reactive.TargetBase			targetPos;
	public float						targetAngle;
	public bool 						immediatePartsLoading;

	#endregion // Fields

	#region Public Methods

	public bool IsOutdoor()
	{
		return !indoor;
	}

	public override string ToString()
	{
		if( indoor )
		{
			return string.Format( "{0}@{1}", interiorID.ToString(), targetPos.ToString() );
		}
		else
		{
			return string.Format( "{0}@{1}", "Outdoor", targetPos.ToString() );
		}
	}

	#endregion // Public Methods
}
