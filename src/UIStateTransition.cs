using UnityEngine;

/// <summary>
/// A scene change is under way: the world takes no touch, zoom or rotation.
/// </summary>
public class UIStateTransition : UIStateBase
{
	public UIStateTransition()
		: base(UIState.Transition)
	{
	}

	public override InputResult OnTouchBegin(GameObject hitObject, Ray ray, Vector3 screenPos)
	{
		return InputResult.OverrideAndReturn;
	}

	public override InputResult OnTouchMove(Ray ray, Vector3 screenPos)
	{
		return InputResult.OverrideAndReturn;
	}

	public override InputResult OnTouchEnd(Ray ray, Vector3 screenPos)
	{
		return InputResult.OverrideAndReturn;
	}

	public override InputResult OnZoom(float zoom_rate)
	{
		return InputResult.OverrideAndReturn;
	}

	public override InputResult OnRotate(float delta_angle)
	{
		return InputResult.OverrideAndReturn;
	}
}
