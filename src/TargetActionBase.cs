using UnityEngine;

/// <summary>
/// An action component of a world object (ITargetAction): its button shows in the target action
/// menu while IsAvailable holds, locked below LevLimit; a tap on the button runs Run, and a
/// dragged action gives its drag.
/// </summary>
public abstract class TargetActionBase : MonoBehaviour, ITargetAction
{
	public abstract ActionButtonID ButtonID { get; }

	public virtual object Context
	{
		get { return null; }
	}

	public ActionState State { get; private set; }

	public ActionInactiveReason InactiveReason { get; private set; }

	public virtual int LevLimit
	{
		get { return 0; }
	}

	public void UpdateState()
	{
		bool levelOk = ManagerBase<DataManager>.Instance.GetMyAvatar().Level >= LevLimit;
		// An object destroyed while its menu hides (a cut tree) offers nothing.
		if (this == null || !IsAvailable())
		{
			State = ActionState.Unavailable;
		}
		else
		{
			State = levelOk ? ActionState.Active : ActionState.Inactive;
		}
		InactiveReason = State == ActionState.Inactive ? ActionInactiveReason.NotEnoughLevel : ActionInactiveReason.None;
	}

	public virtual ITargetActionDraggable GetDraggable()
	{
		return null;
	}

	public virtual void Run()
	{
	}

	/// <summary>
	/// Whether the object offers the action in its present state.
	/// </summary>
	protected abstract bool IsAvailable();
}
