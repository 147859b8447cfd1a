using System.Collections.Generic;

/// <summary>
/// Owns the factory controllers of the loaded town, keyed by instance id.
/// </summary>
public class FactoryManager : ManagerBase<FactoryManager>
{
	Dictionary<InstanceID, FactoryController> ctrls = new Dictionary<InstanceID, FactoryController>();

	public override void UnloadTown()
	{
		ClearAll();
	}

	public FactoryController CreateController(FactoryData data)
	{
		FactoryController ctrl = new FactoryController(data);
		ctrls[ctrl.ID] = ctrl;
		return ctrl;
	}

	public void DestroyController(long no)
	{
		InstanceID instanceID = new InstanceID(IdentifierType.Factory, no);
		FactoryController ctrl = FindController(instanceID);
		if (ctrl != null)
		{
			ctrl.Despawn();
			ctrls.Remove(instanceID);
		}
	}

	public FactoryController FindController(long no)
	{
		return FindController(new InstanceID(IdentifierType.Factory, no));
	}

	public FactoryController FindController(InstanceID instanceID)
	{
		FactoryController ctrl;
		return ctrls.TryGetValue(instanceID, out ctrl) ? ctrl : null;
	}

	/// <summary>
	/// The first placed factory of that table record (a placement copy, id 0, does not count), or
	/// null.
	/// </summary>
	public FactoryController FindControllerByRefID(int refID)
	{
		foreach (FactoryController ctrl in ctrls.Values)
		{
			if (ctrl.ID.id != 0 && ctrl.GetData().FactoryRef.ID == refID)
			{
				return ctrl;
			}
		}
		return null;
	}

	void ClearAll()
	{
		foreach (FactoryController ctrl in ctrls.Values)
		{
			ctrl.Despawn();
		}
		ctrls.Clear();
	}
}
