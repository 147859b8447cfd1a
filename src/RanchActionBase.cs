using System.Collections.Generic;
using QuavaRix;
using UnityEngine;

/// <summary>
/// A ranch's action on the livestock that it picks (Picks), in the player's own town: the button
/// is dragged onto the ranch, and letting go sends the request for all of them (Send).
/// </summary>
public abstract class RanchActionBase : TargetActionBase, ITargetActionDraggable
{
	protected abstract bool Picks(LivestockData livestock);

	protected abstract void Send(RanchController ranch, List<RanchLiveStock> targets, List<LivestockData> picked);

	protected override bool IsAvailable()
	{
		RanchController ranch = ManagerBase<RanchManager>.Instance.FindController(GetComponent<Identity>().instanceID);
		return ManagerBase<DataManager>.Instance.IsInMyTown() && ranch != null && !ranch.Locked
			&& ranch.GetData().FindLivestock(Picks) != null;
	}

	public override ITargetActionDraggable GetDraggable()
	{
		return this;
	}

	/// <summary>
	/// The drag picks the ranch's livestock (the tutorial T_FeedLivestock waits for this state).
	/// </summary>
	public void DragStart()
	{
		ManagerBase<UIManager>.Instance.ChangeState(new UIStateBase(UIState.SelectMultiTarget));
	}

	public void DragMove(Transform item)
	{
	}

	public void DragRelease(GameObject surface)
	{
		RanchController ranch = ManagerBase<RanchManager>.Instance.FindController(GetComponent<Identity>().instanceID);
		List<RanchLiveStock> targets = new List<RanchLiveStock>();
		List<LivestockData> picked = ranch.GetData().FindLivestocks(Picks);
		foreach (LivestockData livestock in picked)
		{
			targets.Add(new RanchLiveStock { RanchNo = livestock.RanchNo, LivestockNo = livestock.AnimalNo });
		}
		ranch.Locked = true;
		ManagerBase<UIManager>.Instance.DeselectObject();
		ManagerBase<UIManager>.Instance.ChangeToBasicState();
		Send(ranch, targets, picked);
	}
}
