using UnityEngine;

/// <summary>
/// A ripe crop of the player's own town: the button is dragged over the ripe fields, and letting
/// go harvests every field passed over (UIStateCropHarvest).
/// </summary>
public class FarmActionHarvest : TargetActionBase, ITargetActionDraggable
{
	UIStateCropHarvest state;

	public override ActionButtonID ButtonID
	{
		get { return ActionButtonID.FarmHarvest; }
	}

	protected override bool IsAvailable()
	{
		FarmController farm = ManagerBase<FarmManager>.Instance.FindController(GetComponent<Identity>().instanceID);
		return ManagerBase<DataManager>.Instance.IsInMyTown() && farm != null && !farm.Locked && farm.GetData().HasCrop() && farm.GetData().CanHavest();
	}

	public override ITargetActionDraggable GetDraggable()
	{
		return this;
	}

	public void DragStart()
	{
		state = new UIStateCropHarvest(gameObject);
		ManagerBase<UIManager>.Instance.ChangeState(state);
		state.TryToUpdateMultiTargetSelection(gameObject);
	}

	/// <summary>
	/// Picks the field under the dragged button.
	/// </summary>
	public void DragMove(Transform item)
	{
		state.OnItemDragMove(item);
	}

	public void DragRelease(GameObject surface)
	{
		state.TryAllTargets();
	}
}
