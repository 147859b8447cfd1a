using UnityEngine;

/// <summary>
/// The plain town mode (the tutorial's mode while a tutorial plays): the HUD shows, a tap on a
/// world object selects it (a touch effect takes its own tap), a tap on nothing deselects, and a
/// drag moves the camera.
/// </summary>
public class UIStateNormal : UIStateBase
{
	/// <summary>
	/// Squared screen distance under which a touch is a tap.
	/// </summary>
	private const float TapDistanceSq = 25f;

	private GameObject touchedObject;

	public UIStateNormal()
		: base(ManagerBase<UIManager>.Instance.IsTutorialMode() ? UIState.Tutorial : UIState.Normal)
	{
	}

	public override void Enter()
	{
		base.Enter();
		// The HUD comes up with the first plain mode of the town, once the town's data is in (its
		// Awake caches the avatar and the town); the other modes only shrink and expand it.
		MainHUDWidget hud = ManagerBase<WidgetManager>.Instance.GetWidget<MainHUDWidget>("Main HUD Widget");
		if (hud != null)
		{
			hud.Show();
			hud.ExpandAll();
		}
		// The quest list slides out beside it, the quests held at login as its slots.
		QuestWidget quest = ManagerBase<WidgetManager>.Instance.GetWidget<QuestWidget>("Quest Widget");
		if (quest != null && quest.IsExpanded() == false)
		{
			quest.Show();
		}
		ManagerBase<InputManager>.Instance.SetParams(this.GetTouchTarget(), this.GetMaxTouchDistance(), this.GetTouchLayerMask());
	}

	/// <summary>
	/// A tapped button of the target action widget runs its action.
	/// </summary>
	public override bool OnMessage(EventBase msg)
	{
		if (msg is WidgetEvent && msg.MsgType == (int)E_WIDGET_EVENT.USER_ACTION_BUTTON_CLICKED)
		{
			ITargetAction action = msg.GetParam(0) as ITargetAction;
			if (action != null)
			{
				action.Run();
				return true;
			}
		}
		return base.OnMessage(msg);
	}

	public override InputResult OnTouchBegin(GameObject hitObject, Ray ray, Vector3 screenPos)
	{
		this.touchedObject = hitObject;
		return InputResult.Override;
	}

	public override InputResult OnTouchMove(Ray ray, Vector3 screenPos)
	{
		InputManager input = ManagerBase<InputManager>.Instance;
		if (input.TouchDragDistance < TapDistanceSq)
		{
			return InputResult.Override;
		}
		this.touchedObject = null;
		// A slot dragged out into the world (an emote) moves the touch, not the camera.
		if (!ManagerBase<UIManager>.Instance.IsAllowCameraMove() || ManagerBase<UIManager>.Instance.IsItemDragging())
		{
			return InputResult.Override;
		}
		PlayerCamera playerCamera = Camera.main != null ? Camera.main.GetComponent<PlayerCamera>() : null;
		if (playerCamera != null)
		{
			playerCamera.TouchMoveDelta(input.LastTouchDragPos, screenPos);
		}
		return InputResult.Override;
	}

	public override InputResult OnTouchEnd(Ray ray, Vector3 screenPos)
	{
		// A touch effect (TouchableFX) handles its own tap.
		TouchableFX fx = this.touchedObject != null ? this.touchedObject.GetComponentInParent<TouchableFX>() : null;
		if (fx != null)
		{
			fx.OnClick();
		}
		else if (this.touchedObject != null)
		{
			ManagerBase<UIManager>.Instance.TryToUpdateSingleTargetSelection(this.touchedObject);
		}
		else if (ManagerBase<InputManager>.Instance.TouchDragDistance < TapDistanceSq)
		{
			ManagerBase<UIManager>.Instance.DeselectObject();
		}
		this.touchedObject = null;
		return InputResult.Override;
	}
}
