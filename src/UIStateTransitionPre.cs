/// <summary>
/// The screen is fading out before a scene change: the HUD and the open screens close, the
/// selection is dropped, and the world takes no touch.
/// </summary>
public class UIStateTransitionPre : UIStateTransition
{
	public override void Enter()
	{
		base.Enter();
		ManagerBase<UIManager>.Instance.DeselectObject();
		ManagerBase<UIManager>.Instance.HideHudTips();
		ManagerBase<UIManager>.Instance.HideSideWidgets(true);
		MainHUDWidget hud = ManagerBase<WidgetManager>.Instance.GetWidget<MainHUDWidget>("Main HUD Widget");
		if (hud != null)
		{
			hud.ShrinkAll();
		}
	}
}
