using System.Collections.Generic;
using QuavaRix;
using UnityEngine;

/// <summary>
/// A ranch of the player's own town whose livestock have their product ready: the button is
/// dragged onto the ranch, and letting go collects every ready product into storage.
/// </summary>
public class RanchActionGather : TargetActionBase, ITargetActionDraggable
{
	public override ActionButtonID ButtonID
	{
		get { return ActionButtonID.RanchGather; }
	}

	protected override bool IsAvailable()
	{
		RanchController ranch = ManagerBase<RanchManager>.Instance.FindController(GetComponent<Identity>().instanceID);
		return ManagerBase<DataManager>.Instance.IsInMyTown() && ranch != null && !ranch.Locked
			&& ranch.GetData().FindLivestock(a => a.HasProduct()) != null;
	}

	public override ITargetActionDraggable GetDraggable()
	{
		return this;
	}

	public void DragStart()
	{
	}

	public void DragMove(Transform item)
	{
	}

	public void DragRelease(GameObject surface)
	{
		RanchController ranch = ManagerBase<RanchManager>.Instance.FindController(GetComponent<Identity>().instanceID);
		List<RanchLiveStock> targets = new List<RanchLiveStock>();
		Dictionary<int, int> qtys = new Dictionary<int, int>();
		foreach (LivestockData livestock in ranch.GetData().FindLivestocks(a => a.HasProduct()))
		{
			targets.Add(new RanchLiveStock { RanchNo = livestock.RanchNo, LivestockNo = livestock.AnimalNo });
			int count;
			qtys.TryGetValue(livestock.LivestockRef.ID, out count);
			qtys[livestock.LivestockRef.ID] = count + 1;
		}
		ranch.Locked = true;
		ManagerBase<UIManager>.Instance.DeselectObject();
		NetworkHelper.SendLivestockProductCollect(new AssetBasketData(), targets, qtys, result => { ranch.Locked = false; });
	}
}
