using UnityEngine;

/// <summary>
/// A full screen open over the town: the widget shows on Enter (onShow gets it first) and hides
/// on Leave, and the world takes no touch meanwhile. Default dims the town behind it; with
/// CloseOnTouchBG a touch beside the screen goes back to the basic state.
/// </summary>
public class UIStateGUIView : UIStateBase
{
	private readonly string widgetID;
	private readonly GUIViewOption option;
	private readonly Core.Action<WidgetBase> onShow;

	public UIStateGUIView(string widgetID, GUIViewOption option = GUIViewOption.Default, Core.Action<WidgetBase> onShow = null)
		: base(UIState.GUIView)
	{
		this.widgetID = widgetID;
		this.option = option;
		this.onShow = onShow;
	}

	public string WidgetID
	{
		get
		{
			return this.widgetID;
		}
	}

	public override void Enter()
	{
		base.Enter();
		ManagerBase<UIManager>.Instance.DeselectObject();
		ManagerBase<UIManager>.Instance.HideSideWidgets(false, false);
		WidgetBase widget = ManagerBase<WidgetManager>.Instance.GetWidget<WidgetBase>(this.widgetID);
		if (widget == null)
		{
			return;
		}
		if (this.onShow != null)
		{
			this.onShow(widget);
		}
		widget.Show();

		bool dim = (this.option & GUIViewOption.NoDim) == 0;
		GOAction touchHandler = null;
		if ((this.option & GUIViewOption.CloseOnTouchBG) != 0)
		{
			touchHandler = GOAction.New(this.GetUIStateHostage()).OnLive(() => ManagerBase<UIManager>.Instance.ChangeToBasicState());
		}
		ManagerBase<WidgetManager>.Instance.ShowBackscreen(NGUITools.FindInParents<UIPanel>(widget.gameObject), touchHandler, dim, false);
	}

	public override void Leave()
	{
		ManagerBase<WidgetManager>.Instance.HideBackscreen();
		ManagerBase<WidgetManager>.Instance.HideWidget(this.widgetID);
		base.Leave();
	}

	/// <summary>
	/// The screen closing itself (its close button shrinks it away) ends this state.
	/// </summary>
	public override bool OnMessage(EventBase msg)
	{
		if (msg is WidgetEvent && msg.MsgType == (int)E_WIDGET_EVENT.WIDGET_SHRINK_END)
		{
			WidgetBase widget = ManagerBase<WidgetManager>.Instance.GetWidget<WidgetBase>(this.widgetID);
			if (widget != null && (GameObject)msg.GetParam(0) == widget.gameObject)
			{
				ManagerBase<UIManager>.Instance.ChangeToBasicState();
				return true;
			}
		}
		return base.OnMessage(msg);
	}

	public override InputResult OnTouchBegin(GameObject hitObject, Ray ray, Vector3 screenPos)
	{
		return InputResult.OverrideAndReturn;
	}

	public override InputResult OnTouchMove(Ray ray, Vector3 screenPos)
	{
		return InputResult.OverrideAndReturn;
	}

	public override InputResult OnTouchEnd(Ray ray, Vector3 screenPos)
	{
		return InputResult.OverrideAndReturn;
	}

	public override InputResult OnZoom(float zoom_rate)
	{
		return InputResult.OverrideAndReturn;
	}

	public override InputResult OnRotate(float delta_angle)
	{
		return InputResult.OverrideAndReturn;
	}
}
