using System.Collections.Generic;

/// <summary>
/// Owns the facility controllers of the loaded town, keyed by instance id.
/// </summary>
public class FacilityManager : ManagerBase<FacilityManager>
{
	Dictionary<InstanceID, FacilityController> ctrls = new Dictionary<InstanceID, FacilityController>();

	public override void UnloadTown()
	{
		ClearAll();
	}

	public FacilityController CreateController(FacilityData data)
	{
		FacilityController ctrl = new FacilityController(data);
		ctrls[ctrl.ID] = ctrl;
		return ctrl;
	}

	public void DestroyController(long no)
	{
		InstanceID instanceID = new InstanceID(IdentifierType.Facility, no);
		FacilityController ctrl = FindController(instanceID);
		if (ctrl != null)
		{
			ctrl.Despawn();
			ctrls.Remove(instanceID);
		}
	}

	public FacilityController FindController(long no)
	{
		return FindController(new InstanceID(IdentifierType.Facility, no));
	}

	public FacilityController FindController(InstanceID instanceID)
	{
		FacilityController ctrl;
		return ctrls.TryGetValue(instanceID, out ctrl) ? ctrl : null;
	}

	/// <summary>
	/// The first placed facility of that table record (a placement copy, id 0, does not count), or
	/// null.
	/// </summary>
	public FacilityController FindControllerByRefID(int refID)
	{
		foreach (FacilityController ctrl in ctrls.Values)
		{
			if (ctrl.ID.id != 0 && ctrl.GetData().FacilityRef.ID == refID)
			{
				return ctrl;
			}
		}
		return null;
	}

	void ClearAll()
	{
		foreach (FacilityController ctrl in ctrls.Values)
		{
			ctrl.Despawn();
		}
		ctrls.Clear();
	}
}
