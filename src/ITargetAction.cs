using UnityEngine;

/// <summary>
/// An action that a touched world object offers in the target action menu (UIManager gathers the
/// components of the object that are one): its button, whether it can be used now, and, for an
/// action done by dragging the button onto the world, its drag.
/// </summary>
public interface ITargetAction
{
	ActionButtonID ButtonID { get; }

	/// <summary>
	/// What the button shows beside its icon (a UIContextItemChooseButton for a pick of items), or
	/// null.
	/// </summary>
	object Context { get; }

	ActionState State { get; }

	ActionInactiveReason InactiveReason { get; }

	/// <summary>
	/// The avatar level the action opens at, shown on an inactive button.
	/// </summary>
	int LevLimit { get; }

	/// <summary>
	/// Works out State and InactiveReason anew.
	/// </summary>
	void UpdateState();

	/// <summary>
	/// The drag of the action, or null for an action done by a tap.
	/// </summary>
	ITargetActionDraggable GetDraggable();

	/// <summary>
	/// What a tap on the button does (its USER_ACTION_BUTTON_CLICKED); a dragged action does
	/// nothing on a tap.
	/// </summary>
	void Run();
}

/// <summary>
/// The drag of a target action: the button is picked up, moved over the world and let go on a
/// surface.
/// </summary>
public interface ITargetActionDraggable
{
	void DragStart();

	void DragMove(Transform item);

	void DragRelease(GameObject surface);
}
