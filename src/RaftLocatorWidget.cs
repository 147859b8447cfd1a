/*
 * Shows an arrow at the edge of the screen pointing toward an off-screen target (attachTo) while
 * the player drags the camera. Each LateUpdate first checks whether the marker applies at all. It
 * then projects the target into UI screen space and clamps the result to the safe rect. A circle
 * cast from the screen centre pulls the arrow back off any HUD element in the way.
 * UpdateVisibility tweens the marker in or out only when its state changes, and its return value
 * decides whether position and rotation are applied that frame. Clicking the marker moves the
 * camera to the target.
 */
using UnityEngine;

public class RaftLocatorWidget : WidgetBase
{
	public Transform attachTo;
	public UISprite icon;
	public Transform bg;

	private const string normalBG = "Social_ProfBgLine2";

	private Transform cachedTransform;
	private Transform child;
	private TraitVisibility traitVisible;
	private int manualWidth = 0;
	/// <summary>
	/// The background collider's radius plus 10 UI units; it sizes the clamping circle and, minus
	/// 20, the cast radius.
	/// </summary>
	private float circleRadius = 0;
	private int tweenID;
	private bool isVisible;
	
	protected override void Start()
	{
		base.Start();
		child = transform.Find("Child");
		manualWidth = ManagerBase<WidgetManager>.Instance.GetWidth();
		circleRadius = bg.GetComponent<CircleCollider2D>().radius + 10f;
		cachedTransform = transform;

		isVisible = false;
		// Starts shrunk and inactive so the first show tweens from zero scale.
		child.localScale = Vector3.zero;
		child.gameObject.SetActive(false);
	}

	bool ShouldShowWidget()
	{
		if (attachTo == null || attachTo.gameObject.activeSelf == false)
			return false;

		// Also refreshes the cached TraitVisibility that LateUpdate reads right after.
		traitVisible = attachTo.GetComponentInChildren<TraitVisibility>();
		if (traitVisible == null || ManagerBase<UIManager>.Instance.IsAllowCameraMove() == false)
			return false;

		return true;
	}

	void LateUpdate()
	{
		if (ShouldShowWidget() == false)
		{
			UpdateVisibility(false);
			return;
		}

		// arrow을 보여줘야 하는 경우
		bool arrowVisible = false;
		Vector2 pos = Vector2.zero;
		float angle = 0f;
		// The arrow shows only when the target is off screen and the camera is being dragged;
		// otherwise it fades out.
		if (!traitVisible.isVisible && PlayerHelper.GetPlayer().IsCameraDragging())
		{
			Vector2 arrowScreenPos;
			Vector3 arrowWorldPos = attachTo.position + Vector3.up * 1.5f;

			arrowScreenPos = GUIUtil.TownWorldToUIScreenPoint(arrowWorldPos);

			// A square the size of the arrow circle around the projected point, so the safe rect
			// keeps the whole circle on screen.
			Rect circleRect = new Rect(arrowScreenPos.x - circleRadius, arrowScreenPos.y - circleRadius, circleRadius * 2f, circleRadius * 2f);
			Rect safeRect = ManagerBase<WidgetManager>.Instance.GetSafeRect(circleRect);
			arrowWorldPos.x = Mathf.Clamp(arrowWorldPos.x, safeRect.xMin, safeRect.xMax);
			arrowWorldPos.y = Mathf.Clamp(arrowWorldPos.y, safeRect.yMin, safeRect.yMax);
			pos.x = Mathf.Clamp(arrowScreenPos.x, safeRect.xMin, safeRect.xMax);
			pos.y = Mathf.Clamp(arrowScreenPos.y, safeRect.yMin, safeRect.yMax);

			Vector2 targetWidthPos = GUIUtil.UIScreenPointToScreen(manualWidth, pos.x, pos.y);
			Vector2 centerWidthPos = GUIUtil.UIScreenPointToScreen(manualWidth, 0, 0);
			Camera mainCamera = ManagerBase<WidgetManager>.Instance.GetCamera();
			Vector3 targetUiPos = mainCamera.ScreenToWorldPoint(targetWidthPos);
			Vector3 centerUiPos = mainCamera.ScreenToWorldPoint(centerWidthPos);

			float scale = ManagerBase<WidgetManager>.Instance.GetUIRoot().transform.localScale.x;
			// Casts from the UI position of screen point (0,0) toward the arrow, over a distance
			// of 1600 scaled by the UI root scale, and only against HUD layers.
			RaycastHit2D circleHit2D = Physics2D.CircleCast(centerUiPos, (circleRadius - 20f) * scale, (Vector2)(targetUiPos - centerUiPos).normalized, 1600f * scale, LayerDef.maskForHUD);
			if (circleHit2D.collider != null)
			{
				// On a hit the arrow is placed at the hit point, moved one circle radius along
				// -pos.normalized, then clamped again.
				pos = GUIUtil.UIWorldToUIScreenPoint(circleHit2D.point) + (-pos.normalized) * circleRadius;
				pos.x = Mathf.Clamp(pos.x, safeRect.xMin, safeRect.xMax);
				pos.y = Mathf.Clamp(pos.y, safeRect.yMin, safeRect.yMax);
			}

			// The angle is measured against the downward vector (0,-1).
			angle = MathFunctions.GetTargetAngle2D(pos, arrowScreenPos, new Vector2(0f, -1f));
			arrowVisible = true;
		}

		// Position and rotation are not updated while the marker is hiding, so it shrinks in
		// place.
		if (UpdateVisibility(arrowVisible))
		{
			bg.localRotation = Quaternion.Euler(0, 0, angle);
			Vector3 trans = new Vector3(pos.x, pos.y, 0);
			if (cachedTransform.localPosition != trans)
			{
				cachedTransform.localPosition = trans;
			}
		}
	}

	bool UpdateVisibility(bool visible)
	{
		// Repeated calls with the same state do nothing, so the per-frame call starts a tween only
		// on a change.
		if (isVisible == visible)
			return isVisible;

		isVisible = visible;

		if (tweenID != 0)
		{
			// A tween still running in the other direction is cancelled so the two never fight
			// over the scale.
			LeanTween.cancel(tweenID);
			tweenID = 0;
		}

		if (visible)
		{
			child.gameObject.SetActive(true);
			tweenID = LeanTween.scale(child.gameObject, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutExpo).setOnComplete(
				() => {
					tweenID = 0;
				}).id;
		}
		else
		{
			// Hiding is faster (0.3 s against 0.5 s) and deactivates the child only once the
			// shrink finishes.
			tweenID = LeanTween.scale(child.gameObject, Vector3.zero, 0.3f).setEase(LeanTweenType.easeInExpo).setOnComplete(
				() => {
					tweenID = 0;
					child.gameObject.SetActive(false);
				}).id;
		}

		return isVisible;
	}
	public void OnClick()
	{
		// Camera jumps are ignored during the tutorial.
		if (ManagerBase<UIManager>.Instance.IsTutorialMode())
			return;

		CameraController camController = GameManager.Scene.CameraController;
		camController.SetLookAtTarget(attachTo.position);
	}
}
