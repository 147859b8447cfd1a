using UnityEngine;

/// <summary>
/// Sowing a seed by dragging it from the seed widget over the fields: the drag starts the sowing
/// state on the touched field, every field passed over is picked, and letting go sows them all.
/// </summary>
public class FarmActionSeedCropDrag : ITargetAction, ITargetActionDraggable
{
	InputTarget target;
	int stuffRefID;
	UIStateCropSeed state;

	public FarmActionSeedCropDrag(InputTarget target, int stuffRefID)
	{
		this.target = target;
		this.stuffRefID = stuffRefID;
		UpdateState();
	}

	public ActionButtonID ButtonID
	{
		get { return ActionButtonID.FarmSeed; }
	}

	/// <summary>
	/// The seed is dragged from its own widget, not from a button of the action menu.
	/// </summary>
	public object Context
	{
		get { return null; }
	}

	public ActionState State { get; private set; }

	public ActionInactiveReason InactiveReason { get; private set; }

	public int LevLimit
	{
		get { return BlueprintStorage.Instance.Tables.Stuff[stuffRefID].LevLimit; }
	}

	/// <summary>
	/// The seed can be sown while the avatar has its level.
	/// </summary>
	public void UpdateState()
	{
		bool levelOk = ManagerBase<DataManager>.Instance.GetMyAvatar().Level >= LevLimit;
		State = levelOk ? ActionState.Active : ActionState.Inactive;
		InactiveReason = levelOk ? ActionInactiveReason.None : ActionInactiveReason.NotEnoughLevel;
	}

	public ITargetActionDraggable GetDraggable()
	{
		return this;
	}

	public void Run()
	{
	}

	public void DragStart()
	{
		state = new UIStateCropSeed(target.target, stuffRefID);
		ManagerBase<UIManager>.Instance.ChangeState(state);
		state.TryToUpdateMultiTargetSelection(target.target);
	}

	/// <summary>
	/// Picks the field under the dragged seed.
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
