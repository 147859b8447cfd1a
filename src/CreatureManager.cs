using System.Collections.Generic;

/// <summary>
/// Owns the creatures that cutscenes and props spawn for a while (the lemur workers, the dragon's
/// rider), each under a number of its own.
/// </summary>
public class CreatureManager : ManagerBase<CreatureManager>
{
	Dictionary<InstanceID, CreatureController> ctrls = new Dictionary<InstanceID, CreatureController>();
	long lastNo;

	public override void UnloadTown()
	{
		foreach (CreatureController ctrl in ctrls.Values)
		{
			ctrl.Despawn();
		}
		ctrls.Clear();
	}

	/// <summary>
	/// A controller with a new id and no creature yet; Spawn brings the creature in.
	/// </summary>
	public CreatureController CreateController()
	{
		CreatureController ctrl = new CreatureController(new InstanceID(IdentifierType.Creature, ++lastNo));
		ctrls[ctrl.ID] = ctrl;
		return ctrl;
	}

	public void DestroyController(InstanceID instanceID)
	{
		CreatureController ctrl;
		if (ctrls.TryGetValue(instanceID, out ctrl))
		{
			ctrl.Despawn();
			ctrls.Remove(instanceID);
		}
	}
}
