/*
 * Keeps the specialty maker controllers of the current town in a map keyed by instance id.
 * CreateController builds and registers one. DestroyController and ClearAll despawn a controller
 * before dropping it from the map, and unloading the town clears them all.
 */
using System.Collections.Generic;

/// <summary>
/// Owns the specialty maker controllers of the loaded town, keyed by instance id.
/// </summary>
public class SpecialtyMakerManager : ManagerBase<SpecialtyMakerManager>
{
	Dictionary<InstanceID, SpecialtyMakerController> ctrls = new Dictionary<InstanceID, SpecialtyMakerController>();

	public override void UnloadTown()
	{
		ClearAll();
	}

	public SpecialtyMakerController CreateController(SpecialtyMakerData data)
	{
		SpecialtyMakerController ctrl = new SpecialtyMakerController(data);
		// A controller whose ID is already present replaces the earlier entry in the map.
		ctrls[ctrl.ID] = ctrl;
		return ctrl;
	}

	public void DestroyController(long no)
	{
		// The number is turned into a SpecialtyMaker instance id, the same key the constructor
		// builds; an unknown number does nothing.
		InstanceID instanceID = new InstanceID(IdentifierType.SpecialtyMaker, no);
		SpecialtyMakerController ctrl = FindController(instanceID);
		if (ctrl != null)
		{
			ctrl.Despawn();
			ctrls.Remove(instanceID);
		}
	}

	public SpecialtyMakerController FindController(long no)
	{
		return FindController(new InstanceID(IdentifierType.SpecialtyMaker, no));
	}

	public SpecialtyMakerController FindController(InstanceID instanceID)
	{
		SpecialtyMakerController ctrl;
		return ctrls.TryGetValue(instanceID, out ctrl) ? ctrl : null;
	}

	void ClearAll()
	{
		foreach (SpecialtyMakerController ctrl in ctrls.Values)
		{
			ctrl.Despawn();
		}
		// The map is cleared after the loop, because removing entries while enumerating Values is
		// not allowed.
		ctrls.Clear();
	}
}
