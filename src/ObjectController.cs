/// <summary>
/// Owns one world object (or a group of them) by its instance id, with the object's place on the
/// logic grid.
/// </summary>
public class ObjectController
{
	protected InstanceID instanceID;
	protected PosLogicData pData;

	/// <summary>
	/// Set while a request about the object waits for the server, so it is not sent twice.
	/// </summary>
	public bool Locked { get; set; }

	public InstanceID ID
	{
		get { return instanceID; }
	}

	public PosLogicData GetPosData()
	{
		return pData;
	}

	/// <summary>
	/// Moves the object back onto its logic position after the world has moved; a controller that
	/// owns no object has nothing to move.
	/// </summary>
	public virtual void ResetPhysics()
	{
	}
}
