using System.Collections.Generic;

/// <summary>
/// Owns the fruit tree controllers of the loaded town, keyed by instance id.
/// </summary>
public class TreeManager : ManagerBase<TreeManager>
{
	Dictionary<InstanceID, TreeController> ctrls = new Dictionary<InstanceID, TreeController>();

	public override void UnloadTown()
	{
		ClearAll();
	}

	public TreeController CreateController(TreeData data)
	{
		TreeController ctrl = new TreeController(data);
		ctrls[ctrl.ID] = ctrl;
		return ctrl;
	}

	public void DestroyController(long no)
	{
		InstanceID instanceID = new InstanceID(IdentifierType.Tree, no);
		TreeController ctrl = FindController(instanceID);
		if (ctrl != null)
		{
			ctrl.Despawn();
			ctrls.Remove(instanceID);
		}
	}

	public TreeController FindController(long no)
	{
		return FindController(new InstanceID(IdentifierType.Tree, no));
	}

	public TreeController FindController(InstanceID instanceID)
	{
		TreeController ctrl;
		return ctrls.TryGetValue(instanceID, out ctrl) ? ctrl : null;
	}

	/// <summary>
	/// The first placed tree of that table record (a placement copy, id 0, does not count), or
	/// null.
	/// </summary>
	public TreeController FindControllerByRefID(int refID)
	{
		foreach (TreeController ctrl in ctrls.Values)
		{
			if (ctrl.ID.id != 0 && ctrl.GetData().TreeRef.ID == refID)
			{
				return ctrl;
			}
		}
		return null;
	}

	void ClearAll()
	{
		foreach (TreeController ctrl in ctrls.Values)
		{
			ctrl.Despawn();
		}
		ctrls.Clear();
	}
}
