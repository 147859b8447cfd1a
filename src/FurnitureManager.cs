using System.Collections.Generic;

/// <summary>
/// Owns the controllers of the furniture of the room the player is in, keyed by instance id.
/// </summary>
public class FurnitureManager : ManagerBase<FurnitureManager>
{
	Dictionary<InstanceID, FurnitureController> ctrls = new Dictionary<InstanceID, FurnitureController>();

	public override void UnloadTown()
	{
		foreach (FurnitureController ctrl in ctrls.Values)
		{
			ctrl.Despawn();
		}
		ctrls.Clear();
	}

	public FurnitureController CreateController(FurnitureData data)
	{
		FurnitureController ctrl = new FurnitureController(data);
		ctrls[ctrl.ID] = ctrl;
		return ctrl;
	}

	public void DestroyController(InstanceID instanceID)
	{
		FurnitureController ctrl = FindController(instanceID);
		if (ctrl != null)
		{
			ctrl.Despawn();
			ctrls.Remove(instanceID);
		}
	}

	public FurnitureController FindController(InstanceID instanceID)
	{
		FurnitureController ctrl;
		return ctrls.TryGetValue(instanceID, out ctrl) ? ctrl : null;
	}

	/// <summary>
	/// The first placed piece of that table record, or null.
	/// </summary>
	public FurnitureController FindController(int furnitureRefID)
	{
		foreach (FurnitureController ctrl in ctrls.Values)
		{
			if (ctrl.ID.id != 0 && ctrl.GetData().FurnitureRef.ID == furnitureRefID)
			{
				return ctrl;
			}
		}
		return null;
	}

	/// <summary>
	/// The placed pieces whose model carries a T (an action point to sit or lie on ...).
	/// </summary>
	public List<FurnitureController> FindControllersWith<T>() where T : UnityEngine.Component
	{
		List<FurnitureController> list = new List<FurnitureController>();
		foreach (FurnitureController ctrl in ctrls.Values)
		{
			if (ctrl.ID.id != 0 && ctrl.GetGameObject() != null && ctrl.GetGameObject().GetComponentInChildren<T>() != null)
			{
				list.Add(ctrl);
			}
		}
		return list;
	}

	public void HideAllFurniture()
	{
		SetAllVisible(false);
	}

	public void ShowAllFurniture()
	{
		SetAllVisible(true);
	}

	void SetAllVisible(bool visible)
	{
		foreach (FurnitureController ctrl in ctrls.Values)
		{
			if (ctrl.GetGameObject() != null)
			{
				ctrl.GetGameObject().SetActive(visible);
			}
		}
	}
}
