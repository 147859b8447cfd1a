/*
 * Shows an NPC conversation. Enter saves the camera yaw, shrinks the HUD, hides the side widgets
 * and notification lines, shows the dialog widget with the talker and speaker, and switches to the
 * talk camera. Leave hides the widget and puts the yaw back.
 */
using UnityEngine;

public class UIStateDialog : UIStateBase
{
	private Identity talkerIdentify;

	private Talk talk;

	private float cameraYaw;

	private int speakerId;

	/// <summary>
	/// speakerId defaults to 0 and goes to the dialog widget as its speaker ref ID.
	/// </summary>
	public UIStateDialog(Talk talk, Identity talkerIdentify, int speakerId = 0)
		: base(UIState.Dialog)
	{
		this.talk = talk;
		this.talkerIdentify = talkerIdentify;
		this.speakerId = speakerId;
	}

	public override bool HasCameraStateControl()
	{
		return true;
	}

	public override void Enter()
	{
		base.Enter();
		this.cameraYaw = GameManager.Scene.CameraController.currentSetting.yaw.value;
		MainHUDWidget widget = ManagerBase<WidgetManager>.Instance.GetWidget<MainHUDWidget>("Main HUD Widget");
		if (widget != null)
		{
			widget.ShrinkAll();
		}
		ManagerBase<UIManager>.Instance.HideSideWidgets(false, false);
		ManagerBase<WidgetManager>.Instance.HideWidget("Line Noti Chat Widget");
		ManagerBase<WidgetManager>.Instance.HideWidget("Line Noti Gacha Widget");
		ManagerBase<WidgetManager>.Instance.HideWidget("Line Special Noti Chat Widget");
		ManagerBase<WidgetManager>.Instance.HideWidget("Line Noti Posy Widget");
		ManagerBase<WidgetManager>.Instance.HideWidget("Line Noti Specialty Widget");
		DialogWidget dialogWidget = ManagerBase<WidgetManager>.Instance.ShowWidget("Dialog Widget") as DialogWidget;
		dialogWidget.talker = this.talkerIdentify;
		dialogWidget.speakerRefID = this.speakerId;
		ManagerBase<UIManager>.Instance.DeselectObject();
		ManagerBase<DialogManager>.Instance.ResetRangeEvents();
		// The open event here and the close event in Leave are sent only when a talk is given, so
		// the two stay paired.
		if (this.talk != null)
		{
			ManagerBase<WorldEventManager>.Instance.SendEvent(E_WIDGET_EVENT.NPC_DIALOG_OPEN, new object[]
			{
				this.talk
			});
		}
		// The camera changes last, after the widget and the events are set up.
		GameManager.Scene.TownCamera.GetComponent<PlayerCamera>().ChangeState(new CameraStateTalk());
	}

	public override void Leave()
	{
		// The yaw is restored before base.Leave runs.
		GameManager.Scene.CameraController.currentSetting.yaw.value = this.cameraYaw;
		ManagerBase<WidgetManager>.Instance.HideWidget("Dialog Widget");
		if (this.talk != null)
		{
			ManagerBase<WorldEventManager>.Instance.SendEvent(E_WIDGET_EVENT.NPC_DIALOG_CLOSE, new object[]
			{
				this.talk
			});
		}
		base.Leave();
	}

	/// <summary>
	/// Zoom and rotate both return Override while the dialog is open.
	/// </summary>
	public override InputResult OnZoom(float zoom_rate)
	{
		return InputResult.Override;
	}

	public override InputResult OnRotate(float delta_angle)
	{
		return InputResult.Override;
	}
}
