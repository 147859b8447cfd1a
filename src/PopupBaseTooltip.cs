/*
 * Pops a tooltip open by scaling its view and closes it without animation. OnSetupViewTransform
 * loads an expand curve from Resources and stores the curve's value at time 0 as a uniform
 * starting scale. On expand, the view is reset to that scale and tweened to Vector3.one under the
 * curve. On shrink, OnShrinked is called at once instead of starting a tween. After that, a
 * Shrinked widget with autoDestruct set is released and destroyed.
 */
using UnityEngine;

public class PopupBaseTooltip : WidgetBaseEx
{
	private Vector3 initialScale;

	private AnimationCurve expandCurve;
	private float expandDuration = 0.3f;

	protected override void OnSetupViewTransform()
	{
		expandCurve = (Resources.Load( "AnimCurves/PopupExpandScale", typeof(TAnimationCurve) ) as TAnimationCurve).curve;

		// For example, a curve starting at 0 makes the tooltip begin at zero scale, which is
		// invisible.
		float scale = expandCurve.Evaluate( 0.0f );
		initialScale = new Vector3( scale, scale, scale );
		viewTransform.localScale = initialScale;
	}

	protected override void UpdateWidgetState()
	{
		if( currentState == WidgetState.Expanded
		|| currentState == WidgetState.Shrinked
		|| currentState == WidgetState.ShrinkProgress )
		{
			switch( reqState )
			{
			case WidgetState.Expanded:

				reqState = WidgetState.Undefined;
				currentState = WidgetState.ExpandProgress;

				gameObject.SetActive( true );

				if( attachTarget != null )
				{
					GetComponent<TFollowObject>().Target = attachTarget;
				}

				viewTransform.gameObject.SetActive( true );

				if( updateView == true )
				{
					OnUpdateView();
					updateView = false;
				}

				// Resetting here means each expand grows from the same starting scale, even if the
				// view was left at full size.
				viewTransform.localScale = initialScale;

				OnBeginExpand();

                // 트윈 시작 이벤트
                ManagerBase<WorldEventManager>.Instance.SendEvent(E_WIDGET_EVENT.WIDGET_EXPAND_BEGIN, new object[] { this.gameObject });

                LeanTween.scale(viewTransform.gameObject, Vector3.one, expandDuration)
                    .setEase(expandCurve)
                    .setOnComplete(OnExpanded);

				break;

			case WidgetState.Shrinked:

				reqState = WidgetState.Undefined;
				currentState = WidgetState.ShrinkProgress;

				OnBeginShrink();

				// Passes gameObject, the same argument shape the tween completion callbacks
				// receive in the other popups, so closing is immediate.
				OnShrinked( gameObject );
				break;

			default:

				if( currentState == WidgetState.Expanded )
				{
					OnUpdateState();
				}
				break;
			}

			// When OnShrinked has already moved the state to Shrinked, this check can destroy the
			// tooltip in the same update that handled the shrink request.
			if( currentState == WidgetState.Shrinked && autoDestruct == true )
			{
				if( !string.IsNullOrEmpty( widgetID ) == true )
				{
					ManagerBase<WidgetManager>.Instance.ReleaseWidget( widgetID, gameObject );
				}

				GameObject.Destroy( gameObject );
			}
		}
	}
}
