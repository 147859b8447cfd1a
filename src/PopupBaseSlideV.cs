/*
 * Slides a popup's view vertically, from one full range below its rest position up to rest.
 * OnSetupViewTransform loads the expand and shrink curves from Resources and takes the travel
 * range from WidgetManager.GetWidth. It then parks the view at the expand curve's starting offset.
 * On expand, a LeanTween value runs from -1 to 0 under expandCurve, and each step sets local Y to
 * that value times the range. Shrink drives the same -1 to 0 value under shrinkCurve. Once the
 * widget is Shrinked with autoDestruct set, it is released and destroyed.
 */
using UnityEngine;

public class PopupBaseSlideV : WidgetBaseEx
{
	/// <summary>
	/// Travel distance in local units, read from WidgetManager.GetWidth during setup. Every tween
	/// step multiplies its normalized value by this number.
	/// </summary>
	protected float heightRange;

	protected AnimationCurve expandCurve;
	protected AnimationCurve shrinkCurve;

	protected float expandDuration = 0.95f;
	protected float shrinkDuration = 0.7f;


	protected override void OnSetupViewTransform()
	{
		expandCurve = (Resources.Load( "AnimCurves/PopupExpandSlideV", typeof(TAnimationCurve) ) as TAnimationCurve).curve;
		shrinkCurve = (Resources.Load( "AnimCurves/PopupShrinkSlideV", typeof(TAnimationCurve) ) as TAnimationCurve).curve;

		heightRange = ManagerBase<WidgetManager>.Instance.GetWidth();

		// Y equals range times (curve(0) - 1). If curve(0) is 0, the view sits one full range
		// below rest. If curve(0) is 1, it sits at y = 0.
		viewTransform.localPosition = new Vector3( 0.0f, heightRange * ( expandCurve.Evaluate( 0.0f ) - 1.0f ), 0.0f );
	}

	/// <summary>
	/// Sealed, so subclasses keep this expand and shrink sequence and cannot replace it.
	/// </summary>
	protected sealed override void UpdateWidgetState()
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

				// Vertical 오프셋 조절
				viewTransform.localPosition = new Vector3( 0.0f, -1.0f * heightRange, 0.0f );

				OnBeginExpand();

                // 트윈 시작 이벤트
                ManagerBase<WorldEventManager>.Instance.SendEvent(E_WIDGET_EVENT.WIDGET_EXPAND_BEGIN, new object[] { this.gameObject });

                // For example, with a range of 1280, v = -0.5 places the view at y = -640. If
                // expandCurve overshoots, v passes 0 and Y goes briefly positive.
                LeanTween.value(gameObject, (float v) => { viewTransform.localPosition = new Vector3(0, v * heightRange, 0); }, -1.0f, 0.0f, expandDuration)
                    .setEase(expandCurve)
                    .setOnComplete(OnExpanded);

				break;

			case WidgetState.Shrinked:

				reqState = WidgetState.Undefined;
				currentState = WidgetState.ShrinkProgress;

				OnBeginShrink();

                // The same -1 to 0 range is used here, so shrinkCurve's shape alone decides where
                // the view travels. This lambda also writes v into Z.
                shrinkTweenID = LeanTween.value(gameObject, (float v) => { viewTransform.localPosition = new Vector3(0, v * heightRange, v); }, -1.0f, 0.0f, shrinkDuration)
                .setEase(shrinkCurve)
                .setOnComplete(OnShrinked)
                .uniqueId;
				break;

			default:

				if( currentState == WidgetState.Expanded )
				{
					OnUpdateState();
				}
				break;
			}

			// Destruction happens only on an update where the state is already Shrinked and no
			// expand request moved it away in the switch above.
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
