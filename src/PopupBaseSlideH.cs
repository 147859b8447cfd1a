/*
 * Slides a popup's view in and out along the local X axis with linear LeanTween moves.
 * OnSetupViewTransform restores the start X captured in Awake, shifts it by the safe-area offset
 * of the side it comes from, and places the view there. UpdateWidgetState acts only while the
 * widget is Expanded, Shrinked or ShrinkProgress. An expand request tweens the view to slideToX,
 * and a shrink request tweens it back to slideFromX. A widget that reaches Shrinked with
 * autoDestruct set is released from WidgetManager and destroyed.
 */
using UnityEngine;

public class PopupBaseSlideH : WidgetBaseEx
{
	public int slideFromX;
	public int slideToX;

	/// <summary>
	/// Holds the unadjusted slideFromX, so every setup applies the safe-area offset to the original
	/// value and not to an already shifted one.
	/// </summary>
	private int originalSlideFromX;

	protected float expandDuration = 0.5f;
	protected float shrinkDuration = 0.5f;


	protected override void Awake()
	{
		originalSlideFromX = slideFromX;
	}

	protected override void OnSetupViewTransform()
	{
		// Without this reset, repeated setups would stack the offset. For example, -800 with a
		// left offset of 40 gives -760 on every call, not -720 on the second one.
		slideFromX = originalSlideFromX;

		// A negative start is treated as coming from the left edge. Zero and positive values use
		// the right-edge offset.
		if(slideFromX < 0)
		{
			slideFromX += (int)GUIUtil.GetPixelOffsetOfSafeArea(gameObject, TAnchor.Side.Left).x;
		}
		else
		{
			slideFromX -= (int)GUIUtil.GetPixelOffsetOfSafeArea(gameObject, TAnchor.Side.Right).x;
		}

		viewTransform.localPosition = new Vector3(slideFromX, 0.0f, 0.0f);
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

				// Clearing the request before tweening consumes it once, so later updates with no
				// new request fall to the default branch.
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

				OnBeginExpand();

                // 트윈 시작 이벤트
                ManagerBase<WorldEventManager>.Instance.SendEvent(E_WIDGET_EVENT.WIDGET_EXPAND_BEGIN, new object[] { this.gameObject });

                LeanTween.moveLocalX(viewTransform.gameObject, slideToX, expandDuration)
                    .setEase(LeanTweenType.linear)
                    .setOnComplete(OnExpanded);

				break;

			case WidgetState.Shrinked:

				reqState = WidgetState.Undefined;
				currentState = WidgetState.ShrinkProgress;

				OnBeginShrink();

                // The shrink tween starts from the view's current X. Its id is kept in
                // shrinkTweenID.
                shrinkTweenID = LeanTween.moveLocalX(viewTransform.gameObject, slideFromX, shrinkDuration)
                .setEase(LeanTweenType.linear)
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

			// This runs after the switch, so a pending expand request has already moved
			// currentState to ExpandProgress and blocks destruction.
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
