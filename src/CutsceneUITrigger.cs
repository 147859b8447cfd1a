using UnityEngine;

/// <summary>
/// Lets a cutscene make one UI object the only thing the player can touch, optionally pointing at
/// it with the finger widget.
/// </summary>
public static class CutsceneUITrigger
{
	private static GameObject exclusiveTarget;
	private static GameObject dummyTarget;

	public static GameObject ExclusiveTarget
	{
		get { return exclusiveTarget; }
	}

	/// <summary>
	/// Setting the same target again does nothing, so a cutscene may call this every frame. The
	/// finger is turned by fingerAngle degrees; with tapOnly it presses the target rather than
	/// dragging from it; onTouched runs when the target is touched.
	/// </summary>
	public static void SetExclusiveTouchTarget(GameObject target, bool showFinger = true, float fingerAngle = 0f, bool tapOnly = true, Core.Action onTouched = null)
	{
		if (exclusiveTarget == target)
			return;

		exclusiveTarget = target;
		ManagerBase<UIManager>.Instance.SetExclusiveTouchTarget(target);

		if (showFinger)
		{
			var finger = ManagerBase<WidgetManager>.Instance.ShowWidget("Finger Widget").GetComponent<FingerWidget>();
			finger.target = target.transform;
			finger.dragMode = !tapOnly;
			finger.transform.localEulerAngles = new Vector3(0f, 0f, fingerAngle);
		}
		else
		{
			ManagerBase<WidgetManager>.Instance.HideWidget("Finger Widget");
		}

		if (onTouched != null)
			EventDelegate.Add(GOHelper.GetComponent<UIEventTrigger>(target).onClick, () => onTouched());
	}

	/// <summary>
	/// Blocks every touch: nothing in the scene is the target.
	/// </summary>
	public static void SetDummyExclusiveTouchTarget()
	{
		if (dummyTarget == null)
			dummyTarget = new GameObject("Cutscene Dummy Target");
		SetExclusiveTouchTarget(dummyTarget, false);
	}

	/// <summary>
	/// Gives touches back. Unless immediately, the finger stays a moment longer, so a tap on the
	/// target still shows it pressing.
	/// </summary>
	public static void ClearExclusiveTouchTarget(bool immediately = false)
	{
		exclusiveTarget = null;
		ManagerBase<UIManager>.Instance.ClearExclusiveTouchTarget();
		if (immediately)
			ManagerBase<WidgetManager>.Instance.HideWidget("Finger Widget");
		else
			LeanTween.delayedCall(0.3f, () =>
			{
				if (exclusiveTarget == null)
					ManagerBase<WidgetManager>.Instance.HideWidget("Finger Widget");
			});
	}

	/// <summary>
	/// Clears the touch target and any finger or effect the cutscene left on screen.
	/// </summary>
	public static void ClearTrigger(bool immediately)
	{
		ClearExclusiveTouchTarget(immediately);
		ManagerBase<WidgetManager>.Instance.HideWidget("Finger Widget");
		ManagerBase<WidgetManager>.Instance.HideWidget("Effect Widget");
	}
}
