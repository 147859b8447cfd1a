using System.Collections;
using UnityEngine;

/// <summary>
/// The base of the modes that place or move things in the town and in the house: the HUD shrinks
/// while they run, a drag beside the target pans the camera, the move widget ("MoveOutdoor Widget"
/// or "MoveIndoor Widget") offers its buttons over the target and follows it while needUpdate is
/// set, and a placement plays its dust effect. ExitMode (the exit button, ExitPlaceModeButton) goes
/// back to the plain town mode.
/// </summary>
public class UIStatePlaceBase : UIStateBase
{
	public const string MoveOutdoorWidgetID = "MoveOutdoor Widget";
	public const string MoveIndoorWidgetID = "MoveIndoor Widget";
	public const string ExitPlaceModeButtonID = "Exit Place Mode Button";

	private const float PlaceFxSeconds = 1.5f;

	/// <summary>
	/// Whether the mode was opened from a button of the HUD; it carries over between the modes.
	/// </summary>
	protected readonly bool buttonMode;

	/// <summary>
	/// The object being placed or moved.
	/// </summary>
	protected GameObject targetObj;

	/// <summary>
	/// The instance id of the target (0 for one not yet placed).
	/// </summary>
	protected InstanceID targetInstance;

	/// <summary>
	/// While set, the move widget follows the target every frame.
	/// </summary>
	protected bool needUpdate;

	private string shownMoveWidget;

	public UIStatePlaceBase(UIState state, bool buttonMode = false)
		: base(state)
	{
		this.buttonMode = buttonMode;
	}

	public bool GetButtonMode()
	{
		return this.buttonMode;
	}

	public override void Enter()
	{
		base.Enter();
		ManagerBase<UIManager>.Instance.DeselectObject();
		MainHUDWidget hud = ManagerBase<WidgetManager>.Instance.GetWidget<MainHUDWidget>("Main HUD Widget");
		if (hud != null)
		{
			hud.ShrinkAll();
		}
		ManagerBase<WidgetManager>.Instance.ShowWidget(ExitPlaceModeButtonID);
	}

	public override void Leave()
	{
		ManagerBase<WidgetManager>.Instance.HideWidget(ExitPlaceModeButtonID);
		this.HideMoveWidget();
		base.Leave();
	}

	public override void Update()
	{
		if (this.needUpdate)
		{
			this.FollowTarget();
		}
	}

	/// <summary>
	/// Leaves the placing modes for the plain town mode.
	/// </summary>
	public void ExitMode()
	{
		ManagerBase<UIManager>.Instance.ChangeToBasicState();
	}

	protected override float GetMaxTouchDistance()
	{
		return 200f;
	}

	/// <summary>
	/// Placed things and the ground, and the target drawn over everything while it is placed.
	/// </summary>
	protected override int GetTouchLayerMask()
	{
		return LayerDef.maskForTouch | LayerDef.maskForProp | LayerDef.maskForGround | 1 << LayerDef.overlay;
	}

	/// <summary>
	/// Pans the camera by the drag from the last touch position; a short drag is still a tap.
	/// </summary>
	protected void DragCamera(Vector3 screenPos)
	{
		if (ManagerBase<InputManager>.Instance.TouchDragDistance < 25f)
		{
			return;
		}
		PlayerCamera playerCamera = Camera.main != null ? Camera.main.GetComponent<PlayerCamera>() : null;
		if (playerCamera != null)
		{
			playerCamera.TouchMoveDelta(ManagerBase<InputManager>.Instance.LastTouchDragPos, screenPos);
		}
	}

	/// <summary>
	/// The nearest point that the ray hits on the layers, skipping the target and the objects that
	/// go with it (touchExcludes).
	/// </summary>
	protected bool RaycastExcluding(Ray ray, int layerMask, out Vector3 point)
	{
		point = Vector3.zero;
		float nearest = float.PositiveInfinity;
		foreach (RaycastHit hit in Physics.RaycastAll(ray.origin, ray.direction, 100f, layerMask))
		{
			if (hit.transform != null && this.touchExcludes.Find(t => t != null && (hit.transform == t || hit.transform.IsChildOf(t))) != null)
			{
				continue;
			}
			if (hit.distance < nearest)
			{
				nearest = hit.distance;
				point = hit.point;
			}
		}
		return nearest < float.PositiveInfinity;
	}

	/// <summary>
	/// Offers the buttons of the outdoor move widget over the target: place (enabled only where the
	/// target fits), rotate, put in storage and sell.
	/// </summary>
	protected void ShowMoveOutdoor(bool rotatable, bool placeable, bool storable, bool sellable)
	{
		WidgetBase widget = this.ShowMoveWidget(MoveOutdoorWidgetID);
		this.SetButton(widget, "00_Place", true, placeable);
		this.SetButton(widget, "01_Rotate", rotatable, true);
		this.SetButton(widget, "02_Store", storable, true);
		this.SetButton(widget, "03_Sell", sellable, true);
		this.RepositionButtons(widget);
	}

	/// <summary>
	/// Offers the buttons of the indoor move widget over the target: place (enabled only where the
	/// piece fits), rotate, up and down (for a piece on the wall), put in storage, sell, flip,
	/// change colour and show its information.
	/// </summary>
	protected void ShowMoveIndoor(bool rotatable, bool upDown, bool placeable, bool storable, bool sellable, bool flippable, bool colorable, bool info)
	{
		WidgetBase widget = this.ShowMoveWidget(MoveIndoorWidgetID);
		this.SetButton(widget, "00_Place", true, placeable);
		this.SetButton(widget, "01_Rotate", rotatable, true);
		this.SetButton(widget, "02_Up", upDown, true);
		this.SetButton(widget, "03_Down", upDown, true);
		this.SetButton(widget, "04_Store", storable, true);
		this.SetButton(widget, "05_Sell", sellable, true);
		this.SetButton(widget, "06_Flip", flippable, true);
		this.SetButton(widget, "07_Color", colorable, true);
		this.SetButton(widget, "08_Info", info, true);
		this.RepositionButtons(widget);
	}

	protected void HideMoveWidget()
	{
		if (this.shownMoveWidget != null)
		{
			ManagerBase<WidgetManager>.Instance.HideWidget(this.shownMoveWidget);
			this.shownMoveWidget = null;
		}
	}

	/// <summary>
	/// The dust of a placement at the position (the target's when none is given), as wide as the
	/// placed thing, until it settles.
	/// </summary>
	protected IEnumerator PlaceFx(int width, Vector3 position)
	{
		if (position == Vector3.zero && this.targetObj != null)
		{
			position = this.targetObj.transform.position;
		}
		GameObject fx = ResourceHelper.SpawnPrefab(E_BUNDLE_TYPE.FX, "FX_PlaceDust");
		if (fx == null)
		{
			yield break;
		}
		fx.transform.position = position;
		fx.transform.localScale = Vector3.one * Mathf.Max(1, width);
		yield return new WaitForSeconds(PlaceFxSeconds);
		Object.Destroy(fx);
	}

	private WidgetBase ShowMoveWidget(string widgetID)
	{
		if (this.shownMoveWidget != null && this.shownMoveWidget != widgetID)
		{
			this.HideMoveWidget();
		}
		WidgetBase widget = ManagerBase<WidgetManager>.Instance.GetWidget<WidgetBase>(widgetID);
		if (widget == null)
		{
			return null;
		}
		if (!widget.gameObject.activeSelf)
		{
			widget.Show();
		}
		this.shownMoveWidget = widgetID;
		this.FollowTarget();
		return widget;
	}

	private void SetButton(WidgetBase widget, string name, bool shown, bool enabled)
	{
		Transform button = widget != null ? this.FindButton(widget.transform, name) : null;
		if (button == null)
		{
			return;
		}
		button.gameObject.SetActive(shown);
		UIButton uiButton = button.GetComponent<UIButton>();
		if (uiButton != null)
		{
			uiButton.isEnabled = enabled;
		}
	}

	private Transform FindButton(Transform root, string name)
	{
		if (root.name == name)
		{
			return root;
		}
		foreach (Transform child in root)
		{
			Transform found = this.FindButton(child, name);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	private void RepositionButtons(WidgetBase widget)
	{
		Transform place = widget != null ? this.FindButton(widget.transform, "00_Place") : null;
		UIGrid grid = place != null && place.parent != null ? place.parent.GetComponent<UIGrid>() : null;
		if (grid != null)
		{
			grid.repositionNow = true;
		}
	}

	/// <summary>
	/// Puts the move widget at the screen point of the target.
	/// </summary>
	private void FollowTarget()
	{
		if (this.shownMoveWidget == null || this.targetObj == null || GameManager.Scene == null || GameManager.Scene.MainCamera == null)
		{
			return;
		}
		WidgetBase widget = ManagerBase<WidgetManager>.Instance.GetWidget<WidgetBase>(this.shownMoveWidget);
		if (widget == null)
		{
			return;
		}
		Vector3 screenPos = GameManager.Scene.MainCamera.WorldToScreenPoint(this.targetObj.transform.position);
		Vector3 uiPos = ManagerBase<WidgetManager>.Instance.GetCamera().ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, 0f));
		widget.transform.position = new Vector3(uiPos.x, uiPos.y, widget.transform.position.z);
	}
}
