/*
 * Draws a message above its parent panel, replays its scale tween on start, and forwards clicks on
 * the message to the callback given to SetOnClickHandler.
 */
using UnityEngine;

public class CrystalUseConfirmWidget : MonoBehaviour
{
	void Start()
	{
		// Make the widget shown always in front of UI.
		var parentPanel = NGUITools.FindInParents<UIPanel>(gameObject);
		// Every child widget, inactive ones included, is offset by the parent's next free depth,
		// so their relative order is kept.
		int depth = NGUITools.CalculateNextDepth(parentPanel.gameObject);
		UIWidget[] widgets = GetComponentsInChildren<UIWidget>(true);
		if (widgets != null)
		{
			for (int i = 0; i < widgets.Length; i++)
			{
				widgets[i].depth += depth;
			}
		}
		
		// Reset animation
		var animation = transform.Find("Child/Msg").GetComponent<TweenScale>();
		animation.ResetToBeginning();
		animation.PlayForward();
	}

	public void SetOnClickHandler(EventDelegate.Callback onClick)
	{
		// Set replaces any handler registered earlier.
		EventDelegate.Set(transform.Find("Child/Msg").GetComponent<UIEventTrigger>().onClick, onClick);
	}
}
