using System;
using System.Collections.Generic;
using QuavaRix.Blueprint;

/// <summary>
/// Owns the ranch controllers of the loaded town, keyed by instance id.
/// </summary>
public class RanchManager : ManagerBase<RanchManager>
{
	Dictionary<InstanceID, RanchController> ctrls = new Dictionary<InstanceID, RanchController>();

	public override void UnloadTown()
	{
		ClearAll();
	}

	public RanchController CreateController(RanchData data)
	{
		RanchController ctrl = new RanchController(data);
		ctrls[ctrl.ID] = ctrl;
		return ctrl;
	}

	public void DestroyController(long ranchNo)
	{
		InstanceID instanceID = new InstanceID(IdentifierType.Ranch, ranchNo);
		RanchController ctrl = FindController(instanceID);
		if (ctrl != null)
		{
			ctrl.Despawn();
			ctrls.Remove(instanceID);
		}
	}

	public RanchController FindController(long ranchNo)
	{
		return FindController(new InstanceID(IdentifierType.Ranch, ranchNo));
	}

	public RanchController FindController(InstanceID instanceID)
	{
		RanchController ctrl;
		return ctrls.TryGetValue(instanceID, out ctrl) ? ctrl : null;
	}

	/// <summary>
	/// The first ranch that passes the test, or null.
	/// </summary>
	public RanchController FindController(Predicate<RanchController> match)
	{
		foreach (RanchController ctrl in ctrls.Values)
		{
			if (match(ctrl))
			{
				return ctrl;
			}
		}
		return null;
	}

	/// <summary>
	/// The number of the placed ranch for that kind of livestock whose fenced area holds the whole
	/// rect, or 0 when there is none.
	/// </summary>
	public long IsInRectRanchId(GridRect gridRect, RanchType livestockType)
	{
		foreach (RanchController ctrl in ctrls.Values)
		{
			RanchData data = ctrl.GetData();
			if (data.RanchID == 0 || data.RanchRef.Type != livestockType)
			{
				continue;
			}
			PosLogicData pos = ctrl.GetPosData();
			GridRect ranchRect = MathFunctions.GetGridRectBySize(pos.GridPos.gridX, pos.GridPos.gridY, pos.Direction, pos.AreaSize, pos.PivotOffset.ToUnityVector2());
			if (ranchRect.IsInRect(gridRect))
			{
				return data.RanchID;
			}
		}
		return 0;
	}

	/// <summary>
	/// Makes sure every ranch has its model before the livestock are put in it.
	/// </summary>
	public void EnsureModelLoaded()
	{
		foreach (RanchController ctrl in ctrls.Values)
		{
			ctrl.EnsureModelLoaded();
		}
	}

	void ClearAll()
	{
		foreach (RanchController ctrl in ctrls.Values)
		{
			ctrl.Despawn();
		}
		ctrls.Clear();
	}
}
