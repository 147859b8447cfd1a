/*
 * Popup whose hide request runs the base hide, then forces hiding.
 */
using UnityEngine;

public class NetworkAlertWidget : WidgetBase
{
	protected override void Start()
	{
		base.Start();
	}

	protected override bool OnHide()
	{
		base.OnHide();
		ForceHide();
		return false;
	}
}
