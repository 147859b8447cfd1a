/*
 * Shows a popup by fading its NGUI UIPanel in while scaling its view up, and hides it by fading
 * out. RequireComponent guarantees the panel exists. Setup sets the view to shrinkScale and the
 * panel alpha to 0. On expand, alpha tweens from 0 to 1 with easeOutExpo while the view scales to
 * expandScale with easeOutCubic. Both tweens use expandDuration, and OnExpanded is hooked only to
 * the scale tween. On shrink, only alpha tweens to 0, and the view keeps its expanded scale.
 */
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class PopupBaseType0 : WidgetBaseEx
{
	/// <summary>
	/// Cached panel, assigned in setup and again in the shrink branch. The expand branch uses its
	/// own local instead.
	/// </summary>
	private UIPanel panel;

	protected Vector3 shrinkScale	= new Vector3( 0.5f, 0.5f, 0.5f );
	protected Vector3 expandScale	= new Vector3( 1.0f, 1.0f, 1.0f );

	protected float shrinkDuration	= 0.3f;
	protected float expandDuration	= 0.3f;
	
	protected override void OnSetupViewTransform()
	{
		viewTransform.localScale = shrinkScale;

		panel = GetComponent<UIPanel>();
		panel.alpha = 0.0f;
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

				// Every expand starts from half size, e.g. 0.5 growing to 1.0 over 0.3 s.
				viewTransform.localScale = shrinkScale;

				OnBeginExpand();

                // 트윈 시작 이벤트
                ManagerBase<WorldEventManager>.Instance.SendEvent(E_WIDGET_EVENT.WIDGET_EXPAND_BEGIN, new object[] { this.gameObject });

                // This local hides the field, so the fade lambda captures this panel reference
                // rather than the field.
                UIPanel panel = GetComponent<UIPanel>();
                LeanTween.value(gameObject, (float v) => { panel.alpha = v; }, 0.0f, 1.0f, expandDuration)
                    .setEase(LeanTweenType.easeOutExpo);

                // Both tweens share expandDuration, so the completion callback fires when the fade
                // also ends.
                LeanTween.scale(viewTransform.gameObject, expandScale, expandDuration)
                    .setEase(LeanTweenType.easeOutCubic)
                    .setOnComplete(OnExpanded);
                break;

			case WidgetState.Shrinked:

				reqState = WidgetState.Undefined;
				currentState = WidgetState.ShrinkProgress;

				OnBeginShrink();

                panel = GetComponent<UIPanel>();
                // The fade always starts at alpha 1 and reaches 0 with easeInCubic. OnShrinked
                // fires at the end, and the tween id is kept in shrinkTweenID.
                shrinkTweenID = LeanTween.value(gameObject, (float v) => { panel.alpha = v; }, 1.0f, 0.0f, shrinkDuration)
                .setEase(LeanTweenType.easeInCubic)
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
