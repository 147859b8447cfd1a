/*
 * Scales a popup's view in and out using two animation curves loaded from Resources. Setup sets
 * the view to a uniform scale equal to the expand curve's value at time 0. On expand, the view is
 * reset to that scale and tweened to Vector3.one under expandCurve. On shrink, a LeanTween value
 * runs from 0 to 1 under shrinkCurve and is written to all three scale axes, so the curve's output
 * becomes the scale directly. A Shrinked widget with autoDestruct set is released from
 * WidgetManager and destroyed.
 */
using UnityEngine;

public class PopupBaseType1 : WidgetBaseEx
{
    private Vector3 initialScale;

    private AnimationCurve expandCurve;
    private AnimationCurve shrinkCurve;

    private float expandDuration = 0.45f;
    private float shrinkDuration = 0.3f;

    protected override void OnSetupViewTransform()
    {
        expandCurve = (Resources.Load("AnimCurves/PopupExpandScale", typeof(TAnimationCurve)) as TAnimationCurve).curve;
        shrinkCurve = (Resources.Load("AnimCurves/PopupShrinkScale", typeof(TAnimationCurve)) as TAnimationCurve).curve;

        // For example, an expand curve starting at 0.2 gives a starting scale of (0.2, 0.2, 0.2).
        float scale = expandCurve.Evaluate(0.0f);
        initialScale = new Vector3(scale, scale, scale);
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

				gameObject.SetActive(true);

				if( attachTarget != null )
				{
					GetComponent<TFollowObject>().Target = attachTarget;
				}

				viewTransform.gameObject.SetActive(true);

				if( updateView == true )
				{
					OnUpdateView();
					updateView = false;
				}

				// Resetting before the tween makes every expand begin from the curve's start, not
				// from wherever a previous shrink left the view.
				viewTransform.localScale = initialScale;

				OnBeginExpand();

                // 트윈 시작 이벤트
                ManagerBase<WorldEventManager>.Instance.SendEvent(E_WIDGET_EVENT.WIDGET_EXPAND_BEGIN, new object[] { gameObject });

                LeanTween.scale(viewTransform.gameObject, Vector3.one, expandDuration)
                    .setEase(expandCurve)
                    .setOnComplete(OnExpanded);

                break;

			case WidgetState.Shrinked:

				reqState = WidgetState.Undefined;
				currentState = WidgetState.ShrinkProgress;

				OnBeginShrink();

                // Because the range is 0 to 1, each eased step equals the scale. A shrinkCurve
                // running from 1 to 0 would take the view from full size to nothing.
                shrinkTweenID = LeanTween.value(gameObject, (float v) => 
                {
                    viewTransform.localScale = new Vector3(v, v, v);
                }, 0.0f, 1.0f, shrinkDuration)
                .setEase(shrinkCurve)
                .setOnComplete(OnShrinked)
                .uniqueId;
                
				break;

			default:

				if(	currentState == WidgetState.Expanded )
				{
					OnUpdateState();
				}
				break;
			}

			// Runs after the switch, so a pending expand request moves the state to ExpandProgress
			// first and prevents destruction.
			if( currentState == WidgetState.Shrinked && autoDestruct == true )
			{
				if( !string.IsNullOrEmpty(widgetID) == true )
				{
					ManagerBase<WidgetManager>.Instance.ReleaseWidget(widgetID, gameObject);
				}

				Destroy(gameObject);
			}
		}
	}
}
