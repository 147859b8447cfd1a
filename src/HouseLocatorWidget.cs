/*
 * Keeps a locator icon for the player's house on screen. OnUpdateView caches the UI width, a
 * padded circle radius and the house's icon. OnUpdateState recomputes the position only while the
 * camera is being dragged. UpdatePosition clamps the house's UI point into a safe rectangle, pulls
 * the widget back from any HUD element a circle cast hits, and turns the background toward the
 * house. A click moves the camera to the house and hides the locator, which also cancels a pending
 * hide timer.
 */
using UnityEngine;
using QuavaRix.Blueprint;

public class HouseLocatorWidget : PopupBaseType0
{
	public Transform attachTr;
	public Transform bg;
	public Transform icon;
	private Transform cachedTransform;

	private int manualWidth;
	private float circleRadius;
	private bool isVisible;

	protected override void Awake()
	{
		base.Awake();

		SetupViewTransform(transform.Find("Child"));
	}

	protected override void OnUpdateView()
	{
		manualWidth = ManagerBase<WidgetManager>.Instance.GetWidth();
		// Adds 10 of padding to the collider radius. For example, a radius of 50 gives 60, so the
		// clamp rectangle is 120 wide and the widget is pulled back 60 after a HUD hit.
		circleRadius = bg.GetComponent<CircleCollider2D>().radius + 10f;
		cachedTransform = transform;
		House house = ManagerBase<DataManager>.Instance.GetHouse().HouseRef;
		icon.GetComponent<UITexture>().mainTexture = ResourceHelper.GetBuildingExteriorIconTextureByName((int)house.BundleNumber, house.Name);
	}

	protected override void OnUpdateState()
	{
		// After camera moves that are not drags, the widget stays where it was.
		if (PlayerHelper.GetPlayer().IsCameraDragging())
		{
			UpdatePosition();
		}
	}

	public void UpdatePosition()
	{
		if (attachTr == null)
		{
			return;
		}

		Vector2 targetPos = Vector2.zero;
		Vector3 worldPos = attachTr.position + (Vector3.up * 1.5f);
		Vector2 attachPos = GUIUtil.TownWorldToUIScreenPoint(worldPos);
		Rect circleRect = new Rect(attachPos.x - circleRadius, attachPos.y - circleRadius, circleRadius * 2, circleRadius * 2);
		Rect safeRect = ManagerBase<WidgetManager>.Instance.GetSafeRect(circleRect);

		worldPos.x = Mathf.Clamp(worldPos.x, safeRect.xMin, safeRect.xMax);
		worldPos.y = Mathf.Clamp(worldPos.y, safeRect.yMin, safeRect.yMax);
		targetPos.x = Mathf.Clamp(attachPos.x, safeRect.xMin, safeRect.xMax);
		targetPos.y = Mathf.Clamp(attachPos.y, safeRect.yMin, safeRect.yMax);

		Vector2 uiCenter = GUIUtil.UIScreenPointToScreen(manualWidth, targetPos.x, targetPos.y);
		Vector2 screenDir = GUIUtil.UIScreenPointToScreen(manualWidth, 0, 0);
		Camera cam = ManagerBase<WidgetManager>.Instance.GetCamera();
		Vector3 center = cam.ScreenToWorldPoint(uiCenter);
		Vector3 dir = cam.ScreenToWorldPoint(screenDir);
		float uiScale = ManagerBase<WidgetManager>.Instance.GetUIRoot().transform.localScale.x;
		// The cast goes from the UI screen origin toward the clamped center and only checks the
		// HUD layer mask. With circleRadius 60 the cast radius is 40, and both the radius and the
		// 1600 distance are multiplied by the UI root's scale.
		RaycastHit2D rayHit = Physics2D.CircleCast(dir, (circleRadius - 20f) * uiScale, (center - dir).normalized, 1600.0f * uiScale, LayerDef.maskForHUD);

		if (rayHit.collider != null)
		{
			// A hit point is converted back to UI screen space and moved circleRadius units
			// opposite to targetPos's direction, which is toward the origin. It is then clamped
			// again, so the widget sits beside the HUD element rather than on top of it.
			targetPos = GUIUtil.UIWorldToUIScreenPoint(rayHit.point) + (-targetPos.normalized * circleRadius);
			targetPos.x = Mathf.Clamp(targetPos.x, safeRect.xMin, safeRect.xMax);
			targetPos.y = Mathf.Clamp(targetPos.y, safeRect.yMin, safeRect.yMax);
		}

		// Measures the angle from targetPos to attachPos against straight down, so the
		// background's pointer faces the house.
		float dirRadius = MathFunctions.GetTargetAngle2D(targetPos, attachPos, new Vector2(0, -1));
		bg.localRotation = Quaternion.Euler(0, 0, dirRadius);
		Vector3 targetWidgetLocalPosition = new Vector3(targetPos.x, targetPos.y, 0);

		if (cachedTransform.localPosition != targetWidgetLocalPosition)
		{
			cachedTransform.localPosition = targetWidgetLocalPosition;
		}
	}

	public void SetHideTimer(float time)
	{
		StartCoroutine(HideLocator(time));
	}

	System.Collections.IEnumerator HideLocator(float time)
	{
		yield return new WaitForSeconds(time);
		Hide();
	}

	public void OnClick()
	{
		if (ManagerBase<UIManager>.Instance.IsTutorialMode())
		{
			return;
		}

		if (attachTr == null)
		{
			return;
		}

		if (ManagerBase<WidgetManager>.Instance.IsWidgetActive("Gacha Widget"))
		{
			return;
		}

		CameraController camController = GameManager.Scene.CameraController;
		camController.SetLookAtTarget(attachTr.position);

		// Stops a HideLocator coroutine started by SetHideTimer, so that timer cannot call Hide
		// again later.
		StopAllCoroutines();
		Hide();
	}
}
