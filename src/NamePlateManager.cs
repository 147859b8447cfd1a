/*
 * Keeps every live name plate controller in one dictionary keyed by its InstanceID.
 * CreateController registers each new one, lookups by number rebuild a NamePlate-typed id, and
 * both destroy and town unload despawn a controller before dropping its entry.
 */
using System.Collections.Generic;

/// <summary>
/// Owns the name plate controllers of the loaded town, keyed by instance id.
/// </summary>
public class NamePlateManager : ManagerBase<NamePlateManager>
{
	Dictionary<InstanceID, NamePlateController> ctrls = new Dictionary<InstanceID, NamePlateController>();

	public override void UnloadTown()
	{
		ClearAll();
	}

	public NamePlateController CreateController(NamePlateData data)
	{
		NamePlateController ctrl = new NamePlateController(data);
		// Indexer assignment overwrites any controller already stored under the same ID rather
		// than throwing.
		ctrls[ctrl.ID] = ctrl;
		return ctrl;
	}

	public void DestroyController(long no)
	{
		InstanceID instanceID = new InstanceID(IdentifierType.NamePlate, no);
		NamePlateController ctrl = FindController(instanceID);
		if (ctrl != null)
		{
			ctrl.Despawn();
			ctrls.Remove(instanceID);
		}
	}

	public NamePlateController FindController(long no)
	{
		return FindController(new InstanceID(IdentifierType.NamePlate, no));
	}

	public NamePlateController FindController(InstanceID instanceID)
	{
		NamePlateController ctrl;
		// Returns null for an unknown id, which lets DestroyController quietly ignore numbers that
		// were never registered.
		return ctrls.TryGetValue(instanceID, out ctrl) ? ctrl : null;
	}

	void ClearAll()
	{
		foreach (NamePlateController ctrl in ctrls.Values)
		{
			ctrl.Despawn();
		}
		// Cleared only after the loop, since removing entries while enumerating Values would
		// throw.
		ctrls.Clear();
	}
}
