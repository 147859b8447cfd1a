using System.Collections.Generic;
using QuavaRix;
using UnityEngine;

/// <summary>
/// A ranch of the player's own town with hungry livestock: the button is dragged onto the ranch,
/// and letting go feeds every hungry animal of it (the feed leaves the barn, the product timers run).
/// </summary>
public class RanchActionFeed : TargetActionBase, ITargetActionDraggable
{
	public override ActionButtonID ButtonID
	{
		get { return ActionButtonID.RanchFeed; }
	}

	protected override bool IsAvailable()
	{
		RanchController ranch = ManagerBase<RanchManager>.Instance.FindController(GetComponent<Identity>().instanceID);
		return ManagerBase<DataManager>.Instance.IsInMyTown() && ranch != null && !ranch.Locked
			&& ranch.GetData().FindLivestock(a => a.IsHungry()) != null;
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
		foreach (LivestockData livestock in ranch.GetData().FindLivestocks(a => a.IsHungry()))
		{
			targets.Add(new RanchLiveStock { RanchNo = livestock.RanchNo, LivestockNo = livestock.AnimalNo });
		}
		ranch.Locked = true;
		ManagerBase<UIManager>.Instance.DeselectObject();
		NetworkHelper.SendLivestockFeedPut(new AssetBasketData(), ranch.GetData().RanchRef.ID, targets, () => { ranch.Locked = false; });
	}
}
