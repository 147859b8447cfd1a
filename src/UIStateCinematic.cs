/*
 * Holds the UI still during a cinematic. Enter hides the dialog, shrinks the HUD when it exists,
 * hides the side widgets and hands the input manager this state's touch settings. Every touch
 * phase returns OverrideAndReturn.
 */
using UnityEngine;

public class UIStateCinematic : UIStateBase
{
	public UIStateCinematic()
		: base(UIState.Cinematic)
	{
	}

	public override void Enter()
	{
		base.Enter();
		ManagerBase<WidgetManager>.Instance.HideWidget("Dialog Widget");
		MainHUDWidget widget = ManagerBase<WidgetManager>.Instance.GetWidget<MainHUDWidget>("Main HUD Widget");
		// The HUD is checked before shrinking, so its absence is tolerated here.
		if (widget != null)
		{
			widget.ShrinkAll();
		}
		ManagerBase<UIManager>.Instance.HideSideWidgets(false, false);
		ManagerBase<InputManager>.Instance.SetParams(GetTouchTarget(), GetMaxTouchDistance(), GetTouchLayerMask());
	}

	public override void Leave()
	{
		base.Leave();
	}

	public override void Update()
	{
		base.Update();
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
}
