/*
 * Enums for count changes, frame timing, main-thread dispatch stages and notification kinds.
 * Members number from zero in declaration order, so each enum's first member is its default.
 */
using System;

namespace UniRx
{
	public enum CountChangedStatus
	{
		Increment,
		Decrement,
		Empty,
		Max
	}

	public enum FrameCountType
	{
		Update,
		FixedUpdate,
		EndOfFrame
	}

	public enum MainThreadDispatchType
	{
		Update,
		FixedUpdate,
		EndOfFrame,
		GameObjectUpdate,
		LateUpdate,
		[Obsolete]
		AfterUpdate
	}

	public enum NotificationKind
	{
		OnNext,
		OnError,
		OnCompleted
	}
}
