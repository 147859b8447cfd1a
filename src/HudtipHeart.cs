/*
 * A tooltip with no dynamic view. Expanding places a backscreen in the nearest parent UIPanel
 * whose callback hides the tooltip, and shrinking removes it.
 */
using UnityEngine;

public class HudtipHeart : PopupBaseTooltip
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
