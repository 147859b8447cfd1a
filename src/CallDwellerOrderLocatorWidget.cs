using UnityEngine;

// 드루에게 부르기 콜.
public class CallDwellerOrderLocatorWidget : WidgetBase
{
	/// <summary>
	/// This matches CallDwellerLocatorWidget line for line: it follows attachTo and shows only
	/// while the camera is being dragged and the target is off-screen.
	/// </summary>
	public Transform attachTo;
	public Transform bg;

	private Transform cachedTransform;
	private Transform child;
	private TraitVisibility traitVisible;
	private int manualWidth;
	private float circleRadius;
	private int tweenID;
	private bool isVisible;

	private const string normalBG = "Social_ProfBgLine2";

	// Use this for initialization
	protected override void Start()
	{
		base.Start();

		// 연출을 위해 필요한 오브젝트 캐시.
		child = transform.Find("Child");

		// W977, W793 지원 해상도에서 width 값으로 W977를 사용하도록 고정하기 위한 수동 값.
		manualWidth = WidgetManager.Instance.GetWidth();

		// 반지름이라서 여백만큼 더해서 원을 안을 벗어나지 않도록 한다.
		circleRadius = bg.GetComponent<CircleCollider2D>().radius + 10f;
		cachedTransform = transform;
		isVisible = false;
		child.localScale = Vector3.zero;
		child.gameObject.SetActive(false);
	}

	private bool ShouldShowWidget()
	{
		if (attachTo == null || !attachTo.gameObject.activeSelf)
			return false;

		// This is looked up again every frame because the target can change at runtime.
		this.traitVisible = attachTo.GetComponentInChildren<TraitVisibility>();
		if (this.traitVisible == null || !UIManager.Instance.IsAllowCameraMove())
			return false;

		return true;
	}

	// Update is called once per frame
	private void LateUpdate()
	{
		if (!ShouldShowWidget())
		{
			UpdateVisibility(false);
			return;
		}

		bool shouldShowWidget = false;
		Vector2 borderPos = Vector2.zero;
		float angle = 0f;

		// 카메라 드래그 중이고 받침대가 화면에 보이고 있지 않을 때.
		if (!this.traitVisible.isVisible && PlayerHelper.GetPlayer().IsCameraDragging())
		{
			// 바운드에 경계를 나타내 줄 위젯.
			Vector2 bottomCenterPos = GUIUtil.TownWorldToUIScreenPoint(this.attachTo.position + Vector3.up * 1.5f);
			// The safe rect is asked for using a box of the marker's own size, so the clamp keeps
			// the whole circle on screen.
			var targetRect = new Rect(bottomCenterPos.x - this.circleRadius, bottomCenterPos.y - this.circleRadius, this.circleRadius * 2f, this.circleRadius * 2f);
			var rect = WidgetManager.Instance.GetSafeRect(targetRect);
			borderPos.x = Mathf.Clamp(bottomCenterPos.x, rect.xMin, rect.xMax);
			borderPos.y = Mathf.Clamp(bottomCenterPos.y, rect.yMin, rect.yMax);

			// W977, W793 지원 해상도에서는 W977 기준으로 포지션 값을 계산한다.
			Vector2 borderScreenPos = GUIUtil.UIScreenPointToScreen(this.manualWidth, borderPos.x, borderPos.y);
			Vector2 origin = GUIUtil.UIScreenPointToScreen(this.manualWidth, 0f, 0f);

			// 캐릭터 위치에 가장 가깝지만 원에 거리에 맞는 원 밖의 위치.
			var camera = WidgetManager.Instance.GetCamera();
			var nearestWorldPos = camera.ScreenToWorldPoint(borderScreenPos);
			var borderWorldPos = camera.ScreenToWorldPoint(origin);

			// 원의 반지름에서 20픽셀 모자라게 Raycast해서 건물에 걸려 부딪히도록 한다. 그렇지 않으면 종횡비에 따라 직선이 아닌 대각선에 위치해질 수 있다.
			var contentScale = WidgetManager.Instance.GetUIRoot().transform.localScale.x;
			// The cast starts from the UI origin and moves toward the clamped point. The radius
			// and the 1600 distance are scaled by the UI root so they stay in UI pixels.
			var raycastHit = Physics2D.CircleCast(borderWorldPos, (this.circleRadius - 20f) * contentScale, (nearestWorldPos - borderWorldPos).normalized, 1600f * contentScale, LayerDef.maskForHUD);

			// 화살표에 닿지 않도록 조금 원 안쪽.
			if (raycastHit.collider != null)
			{
				// This steps back by one radius toward the origin from the hit point, then clamps
				// again, since the step can leave the rect.
				borderPos = GUIUtil.UIWorldToUIScreenPoint(raycastHit.point) + (-borderPos.normalized * this.circleRadius);
				borderPos.x = Mathf.Clamp(borderPos.x, rect.xMin, rect.xMax);
				borderPos.y = Mathf.Clamp(borderPos.y, rect.yMin, rect.yMax);
			}

			angle = MathFunctions.GetTargetAngle2D(borderPos, bottomCenterPos, new Vector2(0f, -1f));
			shouldShowWidget = true;
		}

		if (UpdateVisibility(shouldShowWidget))
		{
			// 닫히는 버튼 애니매이션 중일 때는 회전하지 않는다.
			bg.localRotation = Quaternion.Euler(0f, 0f, angle);

			Vector3 worldPos = new Vector3(borderPos.x, borderPos.y, 0f);
			if (this.cachedTransform.localPosition != worldPos)
				this.cachedTransform.localPosition = worldPos;
		}
	}

	/// <summary>
	/// This returns the visibility it was asked for. A running tween is cancelled first so a show
	/// and a hide never overlap. The object is deactivated only when the hide tween completes.
	/// </summary>
	private bool UpdateVisibility(bool visible)
	{
		if (isVisible == visible)
			return isVisible;

		isVisible = visible;
		if (tweenID != 0)
		{
			LeanTween.cancel(tweenID);
			tweenID = 0;
		}

		if (visible)
		{
			child.gameObject.SetActive(true);
			tweenID = LeanTween.scale(child.gameObject, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutExpo).setOnComplete(
				delegate()
				{
					tweenID = 0;
				}).id;
		}
		else
		{
			tweenID = LeanTween.scale(child.gameObject, Vector3.zero, 0.3f).setEase(LeanTweenType.easeInExpo).setOnComplete(
				delegate()
				{
					tweenID = 0;
					child.gameObject.SetActive(false);
				}).id;
		}

		return isVisible;
	}

	public void OnClick()
	{
		// LT 1838 [튜토리얼] 이전 및 이후 연출 중 캐릭터 클릭시 카메라 이동되는 이슈.
		// SW 3385 - 튜토리얼 팝업 혹은 연출 중 교감 가능 건물 선택 불가
		if (UIManager.Instance.IsTutorialMode())
			return;

		CameraController cameraController = GameManager.Scene.CameraController;
		// The camera focuses on the target's pivot, not on the point 1.5 units up that the marker
		// aims at.
		cameraController.SetLookAtTarget(attachTo.position);
	}
}
