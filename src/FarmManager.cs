using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Owns the farm (field) controllers of the loaded town, keyed by instance id.
/// </summary>
public class FarmManager : ManagerBase<FarmManager>
{
	Dictionary<InstanceID, FarmController> ctrls = new Dictionary<InstanceID, FarmController>();

	public override void UnloadTown()
	{
		ClearAll();
	}

	public FarmController CreateController(FarmData data)
	{
		FarmController ctrl = new FarmController(data);
		ctrls[ctrl.ID] = ctrl;
		return ctrl;
	}

	public void DestroyController(long farmNo)
	{
		InstanceID instanceID = new InstanceID(IdentifierType.Farm, farmNo);
		FarmController ctrl = FindController(instanceID);
		if (ctrl != null)
		{
			ctrl.Despawn();
			ctrls.Remove(instanceID);
		}
	}

	public FarmController FindController(long farmNo)
	{
		return FindController(new InstanceID(IdentifierType.Farm, farmNo));
	}

	public FarmController FindController(InstanceID instanceID)
	{
		FarmController ctrl;
		return ctrls.TryGetValue(instanceID, out ctrl) ? ctrl : null;
	}

	/// <summary>
	/// The farms that pass the filter (all when it is null), nearest to pos first.
	/// </summary>
	public List<FarmController> FindControllers(Vector3 pos, Predicate<FarmController> filter = null)
	{
		List<FarmController> list = new List<FarmController>();
		foreach (FarmController ctrl in ctrls.Values)
		{
			if (filter == null || filter(ctrl))
			{
				list.Add(ctrl);
			}
		}
		list.Sort((a, b) => DistanceTo(a, pos).CompareTo(DistanceTo(b, pos)));
		return list;
	}

	static float DistanceTo(FarmController ctrl, Vector3 pos)
	{
		GameObject go = ctrl.GetGameObject();
		return go != null ? (go.transform.position - pos).sqrMagnitude : float.MaxValue;
	}

	/// <summary>
	/// True when some farm grows the crop.
	/// </summary>
	public bool IsExistCrop(int cropRefID)
	{
		foreach (FarmController ctrl in ctrls.Values)
		{
			FarmData data = ctrl.GetData();
			if (data.HasCrop() && data.CropRef.ID == cropRefID)
			{
				return true;
			}
		}
		return false;
	}

	void ClearAll()
	{
		foreach (FarmController ctrl in ctrls.Values)
		{
			ctrl.Despawn();
		}
		ctrls.Clear();
	}
}
