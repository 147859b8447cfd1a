/*
 * Shows an indicator toward a target transform while the player drags the camera and the target is
 * not visible. Each LateUpdate first checks that the target is active, that it has a
 * TraitVisibility child and that camera movement is allowed. It then projects a point 1.5 units
 * above the target into UI space and clamps it into the safe rect. Where a circle cast against the
 * HUD mask hits a HUD element, the point is pulled back from it, and the background is rotated
 * toward the target. UpdateVisibility tweens the child in or out only when visibility changes, and
 * clicking points the camera at the target.
 */
using UnityEngine;

public class GachaLocatorWidget : WidgetBase
{
	public Transform attachTo = null;
	public UISprite icon = null;
	public Transform bg = null;

	private Transform cachedTransform = null;
	private Transform child = null;
	private TraitVisibility traitVisible = null;
	private int manualWidth = 0;
	private float circleRadius = 0f;

	private int tweenID = 0;
	private bool isVisible = false;

	private const string normalBG = "Social_ProfBgLine2";

	protected override void Start()
	{
		base.Start();

		child = base.transform.Find("Child");
		manualWidth = ManagerBase<WidgetManager>.Instance.GetWidth();
		// The collider radius plus a 10-unit margin sets the indicator's half-size; a radius of 50
		// gives 60, so the rect passed to GetSafeRect is 120 wide.
		circleRadius = bg.GetComponent<CircleCollider2D>().radius + 10;
		cachedTransform = transform;

		isVisible = false;

		// The child starts hidden at zero scale, so the first show tween grows it from nothing.
		child.localScale = Vector3.zero;
		child.gameObject.SetActive(false);
	}

	private bool ShouldShowWidget()
	{
		if (attachTo == null || attachTo.gameObject.activeSelf == false)
			return false;

		// TraitVisibilty 체크
		traitVisible = attachTo.GetComponentInChildren<TraitVisibility>();
		// The TraitVisibility lookup is repeated every frame, and its result is kept in
		// traitVisible for LateUpdate.
		if (traitVisible == null || !ManagerBase<UIManager>.Instance.IsAllowCameraMove())
			return false;

		return true;
	}

	private void LateUpdate()
	{
		if (!ShouldShowWidget())
		{
			UpdateVisibility(false);
			return;
		}

		bool shouldShowWidget = false;
		Vector2 adjustPos = Vector2.zero;
		float angle = 0f;

		// The indicator shows only while the target is not visible and the camera is being
		// dragged; otherwise shouldShowWidget stays false and the widget tweens out.
		if (!traitVisible.isVisible && PlayerHelper.GetPlayer().IsCameraDragging())
		{
			Vector3 worldPosition = attachTo.position + (Vector3.up * 1.5f);

			Vector2 uiPosition = GUIUtil.TownWorldToUIScreenPoint(worldPosition);
			Rect originRect = new Rect(uiPosition.x - circleRadius, uiPosition.y - circleRadius, circleRadius * 2, circleRadius * 2);
			Rect rect = ManagerBase<WidgetManager>.Instance.GetSafeRect(originRect);

			worldPosition.x = Mathf.Clamp(worldPosition.x, rect.xMin, rect.xMax);
			worldPosition.y = Mathf.Clamp(worldPosition.y, rect.yMin, rect.yMax);

			adjustPos.x = Mathf.Clamp(uiPosition.x, rect.xMin, rect.xMax);
			adjustPos.y = Mathf.Clamp(uiPosition.y, rect.yMin, rect.yMax);

			// Both points go from UI coordinates to screen and then to UI-camera world space, so
			// the cast runs from the UI origin toward the indicator's position.
			Vector2 screenPointFromManualWidth = GUIUtil.UIScreenPointToScreen(manualWidth, adjustPos.x, adjustPos.y);
			Vector2 zeroPointFromManualWidth = GUIUtil.UIScreenPointToScreen(manualWidth, 0, 0);

			Camera uiCamera = ManagerBase<WidgetManager>.Instance.GetCamera();
			Vector3 screenPoint = uiCamera.ScreenToWorldPoint(screenPointFromManualWidth);
			Vector3 zeroPoint = uiCamera.ScreenToWorldPoint(zeroPointFromManualWidth);

			float scale = ManagerBase<WidgetManager>.Instance.GetUIRoot().transform.localScale.x;
			// The cast radius is 20 less than circleRadius, and both radius and distance are
			// multiplied by the UI root scale to match world units.
			RaycastHit2D hit = Physics2D.CircleCast(zeroPoint, (circleRadius - 20f) * scale, (screenPoint - zeroPoint).normalized, 1600 * scale, LayerDef.maskForHUD);
			if (hit.collider != null)
			{
				// On a hit, the position moves to the hit point, pulled back by circleRadius in
				// the direction of the UI origin, and is then clamped into the safe rect again.
				adjustPos = GUIUtil.UIWorldToUIScreenPoint(hit.point) + (adjustPos.normalized * -circleRadius);
				adjustPos.x = Mathf.Clamp(adjustPos.x, rect.xMin, rect.xMax);
				adjustPos.y = Mathf.Clamp(adjustPos.y, rect.yMin, rect.yMax);
			}

			// The angle runs from the indicator toward the target's UI position and is measured
			// from straight down.
			angle = MathFunctions.GetTargetAngle2D(adjustPos, uiPosition, new Vector2(0f, -1f));

			shouldShowWidget = true;
		}

		// When hiding, UpdateVisibility returns false, so position and rotation stay as they were
		// while the child shrinks.
		if (UpdateVisibility(shouldShowWidget))
		{
			bg.localRotation = Quaternion.Euler(0f, 0f, angle);

			Vector3 updatedPosition = new Vector3(adjustPos.x, adjustPos.y, 0f);
			if (cachedTransform.localPosition != updatedPosition)
			{
				cachedTransform.localPosition = updatedPosition;
			}
		}
	}

	private bool UpdateVisibility(bool visible)
	{
		// An unchanged state returns early, so the tween is not restarted every frame; the return
		// value tells LateUpdate whether to position the indicator.
		if (this.isVisible == visible)
		{
			return this.isVisible;
		}

		this.isVisible = visible;

		// Cancels a tween still in progress, so a show and a hide do not run at the same time.
		if (tweenID != 0)
		{
			LeanTween.cancel(tweenID);
			tweenID = 0;
		}

		if (visible)
		{
			child.gameObject.SetActive(true);
			// Activates the child before it grows to full scale over 0.5 seconds; on completion
			// tweenID is cleared.
			tweenID = LeanTween.scale(child.gameObject, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutExpo).setOnComplete(() => {
				tweenID = 0;
			}).id;
		}
		else
		{
			// The child shrinks over 0.3 seconds and is deactivated only when the shrink
			// completes.
			tweenID = LeanTween.scale(child.gameObject, Vector3.zero, 0.3f).setEase(LeanTweenType.easeInExpo).setOnComplete(() => {
				tweenID = 0;
				child.gameObject.SetActive(false);
			}).id;
		}

		return this.isVisible;
	}

	public void OnClick()
	{
		if (ManagerBase<UIManager>.Instance.IsTutorialMode()) return;

		CameraController cameraController = GameManager.Scene.CameraController;
		// Points the camera at the target's current world position.
		cameraController.SetLookAtTarget(attachTo.position);
	}
}
