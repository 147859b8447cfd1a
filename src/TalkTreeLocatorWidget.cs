/*
 * Places a marker that rotates toward an off-screen target while the camera is being dragged.
 * LateUpdate checks each frame whether a target applies, works out a clamped screen position and a
 * rotation, and passes a visible flag to UpdateVisibility. UpdateVisibility scales the Child in or
 * out with LeanTween and reports whether the marker should be placed. Start must run first, since
 * it caches the Child, the UI width and the radius that LateUpdate reads.
 */
using UnityEngine;

/// <summary>
/// 부화장 LockedPersonalRoom 찾는 용으로 만들어짐, 다른데 사람 가리키는 방으로 쓰려면
/// WidgetBase 대신 WidgetBaseNoState로 하고 state 지워야 함.
/// </summary>

public class TalkTreeLocatorWidget : WidgetBase
{
	/// <summary>
	/// Target the marker points at and the camera moves to on click; when it is null or inactive
	/// the marker hides.
	/// </summary>
	public Transform attachTo;
	public Transform bg;
	private Transform cachedTransform;
	private Transform child;
	private TraitVisibility traitVisible;
	private int manualWidth;
	private float circleRadius;
	/// <summary>
	/// LeanTween id of the running scale tween, 0 when none, kept so a new show or hide can cancel
	/// it.
	/// </summary>
	private int tweenID = 0;
	private bool isVisible = false;
	private const string normalBG = "Social_ProfBgLine2";

	protected override void Start()
	{
		base.Start();

		child = transform.Find("Child");
		manualWidth = ManagerBase<WidgetManager>.Instance.GetWidth();
		// Collider radius plus a 10-unit margin: a radius of 40 gives 50, so the target rect below
		// is 100 by 100 and the cast radius is 30 before scaling.
		circleRadius = bg.GetComponent<CircleCollider2D>().radius + 10;
		cachedTransform = transform;
		isVisible = false;
		child.localScale = Vector3.zero;
		child.gameObject.SetActive(false);
	}

	private bool ShouldShowWidget()
	{
		if (attachTo == null || !attachTo.gameObject.activeSelf)
		{
			return false;
		}
		
		// Refreshed on every call, so LateUpdate must call this method before it reads
		// traitVisible.
		traitVisible = attachTo.GetComponentInChildren<TraitVisibility>();
		if (traitVisible == null || !ManagerBase<UIManager>.Instance.IsAllowCameraMove())
		{
			return false;
		}
		
		return true;
	}
	
	private void LateUpdate()
	{
		if (!ShouldShowWidget())
		{
			UpdateVisibility(false);
			return;
		}
		
		bool visible = false;
		Vector2 positionOnScreen = Vector2.zero;
		float targetRotationAngle = 0;
		
		// 타겟이 화면에 보이지 않고 카메라를 드래그 중인지 확인
		if (!traitVisible.isVisible && PlayerHelper.GetPlayer().IsCameraDragging())
		{
			// 타겟의 현재 월드 좌표
			Vector3 targetPositionOnWorld = attachTo.position + Vector3.up * 1.5f;
			
			// 타겟의 현재 스크린 좌표
			Vector2 targetPositionOnScreen = GUIUtil.TownWorldToUIScreenPoint(targetPositionOnWorld);
			// A marker-sized rect centred on the target, from which WidgetManager derives the area
			// the position is clamped into.
			Rect targetPositionRectOnScreen = new Rect(
				targetPositionOnScreen.x - circleRadius,
				targetPositionOnScreen.y - circleRadius,
				circleRadius * 2,
				circleRadius * 2);
			Rect safeRect = ManagerBase<WidgetManager>.Instance.GetSafeRect(targetPositionRectOnScreen);
			targetPositionOnWorld.x = Mathf.Clamp(targetPositionOnWorld.x, safeRect.xMin, safeRect.xMax);
			targetPositionOnWorld.y = Mathf.Clamp(targetPositionOnWorld.y, safeRect.yMin, safeRect.yMax);
			positionOnScreen.x = Mathf.Clamp(targetPositionOnScreen.x, safeRect.xMin, safeRect.xMax);
			positionOnScreen.y = Mathf.Clamp(targetPositionOnScreen.y, safeRect.yMin, safeRect.yMax);
			
			// 2D 게임상에서 화살표 표시
			Vector2 ui2DPositionOnScreen = GUIUtil.UIScreenPointToScreen(manualWidth, positionOnScreen.x, positionOnScreen.y);
			Vector2 screenZeroPosition = GUIUtil.UIScreenPointToScreen(manualWidth, 0, 0);
			
			Camera camera = ManagerBase<WidgetManager>.Instance.GetCamera();
			Vector3 ui2DPositionOnWorld2 = camera.ScreenToWorldPoint(ui2DPositionOnScreen);
			Vector3 screenZeroOnWorld = camera.ScreenToWorldPoint(screenZeroPosition);
			
			// The UI root's scale converts the UI-unit radius and the 1600-unit cast distance into
			// world units for Physics2D.
			float baseResolution = ManagerBase<WidgetManager>.Instance.GetUIRoot().transform.localScale.x;
			var hit = Physics2D.CircleCast(
				screenZeroOnWorld,
				(circleRadius - 20) * baseResolution,
				(ui2DPositionOnWorld2 - screenZeroOnWorld).normalized,
				1600 * baseResolution,		// distance
				LayerDef.maskForHUD);
				
			// When the cast from the screen origin toward the marker meets a HUD collider, the
			// marker moves to the hit point, shifted by one radius, and is clamped again.
			if (hit.collider != null)
			{
				positionOnScreen = GUIUtil.UIWorldToUIScreenPoint(hit.point) + (-positionOnScreen.normalized * circleRadius);
			
				positionOnScreen.x = Mathf.Clamp(positionOnScreen.x, safeRect.xMin, safeRect.xMax);
				positionOnScreen.y = Mathf.Clamp(positionOnScreen.y, safeRect.yMin, safeRect.yMax);
			}
			targetRotationAngle = MathFunctions.GetTargetAngle2D(positionOnScreen, targetPositionOnScreen, new Vector2(0,-1));
			visible = true;
		}
		
		// Placement happens only while the marker counts as visible, so during a hide tween the
		// last position is kept.
		if (UpdateVisibility(visible))
		{
			bg.localRotation = Quaternion.Euler(0, 0, targetRotationAngle);
			Vector3 localPosition = new Vector3(positionOnScreen.x, positionOnScreen.y, 0);
			
			if (cachedTransform.localPosition != localPosition)
			{
				cachedTransform.localPosition = localPosition;
			}
		}
	}

	private bool UpdateVisibility(bool visible)
	{
		// An unchanged flag returns at once, so a tween starts only on a transition, not every
		// frame.
		if (isVisible == visible)
		{
			return isVisible;
		}
		
		isVisible = visible;
		if (tweenID != 0)
		{
			LeanTween.cancel(tweenID);
			tweenID = 0;
		}
		
		if (visible)
		{
			child.gameObject.SetActive(true);
			tweenID = LeanTween.scale(child.gameObject, Vector3.one, 0.5f)
				.setEase(LeanTweenType.easeOutExpo)
				.setOnComplete(()=>{tweenID = 0;}).id;
			
		}
		else
		{
			// The Child is deactivated only when the shrink finishes, so the hide animation stays
			// on screen.
			tweenID = LeanTween.scale(child.gameObject, Vector3.zero, 0.3f)
				.setEase(LeanTweenType.easeInExpo)
				.setOnComplete(()=>
				{
					tweenID=0;
					child.gameObject.SetActive(false);
				}).id;
		}
		
		return isVisible;
	}
	
	/// <summary>
	/// 인형이 있으면 카메라를 그리로 이동시킨다.
	/// </summary>
	public void OnClick()
	{
		// Ignored in tutorial mode; otherwise the camera is sent to the target's position.
		if (ManagerBase<UIManager>.Instance.IsTutorialMode() == true) return;
		
		CameraController camCtrl = GameManager.Scene.CameraController;
		camCtrl.SetLookAtTarget(attachTo.position);
	}

	
}
