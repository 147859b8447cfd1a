/*
 * A tooltip with no dynamic content. Expanding shows a backscreen in the nearest parent UIPanel
 * whose callback hides the tooltip, and shrinking removes that backscreen.
 */
using UnityEngine;

public class HudtipFieldPoint : PopupBaseTooltip
{
	protected override void Start()
	{
		base.Start();

		SetupViewTransform(transform.Find("Child"));
	}

	protected override void OnBeginExpand()
	{
		ManagerBase<WidgetManager>.Instance.ShowBackscreen(NGUITools.FindInParents<UIPanel>(gameObject), GOAction.New(gameObject).OnLive(() =>
		{
			Hide();
		}));
	}

	protected override void OnBeginShrink()
	{
		ManagerBase<WidgetManager>.Instance.HideBackscreen();
	}

	protected override void OnUpdateView()
	{

	}
}
