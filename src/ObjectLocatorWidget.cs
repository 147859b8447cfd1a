/*
 * Draws an off-screen marker for a building or guest. While the camera is being dragged and the
 * target is not in view, a badge sits inside the UI's safe area, is rotated toward the target, and
 * on tap moves the camera to it. Start caches the target's visibility trait, the UI width and the
 * collider radius, and leaves the badge hidden. LateUpdate works out position and rotation every
 * frame. UpdateVisibility tweens the Child scale in or out and tells LateUpdate whether to place
 * the badge.
 */
using UnityEngine;
using Core;

public class ObjectLocatorWidget : WidgetBase
{
    public Transform attachTo;	// 해당 인스턴스 (건물 or 손님)

    public UISprite icon;	// 아이콘 imageName 변경하기 위해
    public Transform bg;	// bg's position == ObjectLocatorWidget transform's localPosition

    private Transform cachedTransform;
    private Transform child;
    private TraitVisibility traitVisible;

    private int manualWidth;
    /// <summary>
    /// This is the bg collider radius plus a 10 unit margin. It is the half-size of the box kept
    /// inside the safe rect and also the distance the badge is pulled back from a raycast hit.
    /// </summary>
    private float circleRadius;

    /// <summary>
    /// Holds the LeanTween id of the running scale tween, or 0 when none is running; each tween's
    /// completion callback resets it to 0.
    /// </summary>
    private int tweenID;
    private bool isVisible;

    private const string normalBG = "Social_ProfBgLine2";
    private const string specialBG = "Social_ProfBgLine2Special";

    protected override void Start()
    {
        base.Start();
        child = transform.Find("Child");

        Identity identity = attachTo.gameObject.GetComponent<Identity>();
        
        // The icon sprite is named after the target's ID type, so the atlas needs a sprite with
        // exactly that name.
        icon.spriteName = identity.instanceID.idType.ToString();

        traitVisible = attachTo.GetComponentInChildren<TraitVisibility>();
        manualWidth = ManagerBase<WidgetManager>.Instance.GetWidth();
        circleRadius = bg.GetComponent<CircleCollider2D>().radius + 10;	// don't get width. UIRoot is scaled

        cachedTransform = transform;
        isVisible = false;
        // Starting at zero scale and inactive matches isVisible being false, so the first
        // UpdateVisibility(true) grows the badge from nothing.
        child.localScale = Vector3.zero;
        child.gameObject.SetActive(false);
    }

    private bool ShouldShowWidget()
    {
        // The badge is hidden when the target is gone or inactive, when it has no TraitVisibility,
        // or when the UI manager disallows camera movement.
        if (attachTo == null || attachTo.gameObject.activeSelf == false)
            return false;

        if (traitVisible == null || ManagerBase<UIManager>.Instance.IsAllowCameraMove() == false)
            return false;

        return true;
    }

    private void LateUpdate()
    {
        // 대상이 없거나, 대상이 비활성화되면 종료한다.
        if (ShouldShowWidget() == false)
        {
            UpdateVisibility(false);
            return;
        }

        // 상태에 따라 목표 위치를 구한다
        bool targetVisible = false;
        Vector2 targetUIPosition = Vector2.zero;
        float targetRotation = 0f;
        // The badge appears only while the target is off camera and the player is dragging the
        // camera; otherwise targetVisible stays false and the badge hides.
        if (traitVisible.isVisible == false && PlayerHelper.GetPlayer().IsCameraDragging())
        {
            // 위치
            Vector3 targetWorldPosition = attachTo.position + Vector3.up * 1.5f;
            // The point 1.5 units above the target is turned into UI coordinates, and a box of
            // circleRadius around it is passed to GetSafeRect.
            Vector2 targetScreenPosition = GUIUtil.TownWorldToUIScreenPoint(targetWorldPosition);	// 스크린좌표 = UI좌표
            Rect safeCircleRect = new Rect(targetScreenPosition.x - circleRadius, targetScreenPosition.y - circleRadius, circleRadius * 2, circleRadius * 2);
            Rect safeRect = ManagerBase<WidgetManager>.Instance.GetSafeRect(safeCircleRect);

            targetWorldPosition.x = Mathf.Clamp(targetWorldPosition.x, safeRect.xMin, safeRect.xMax);
            targetWorldPosition.y = Mathf.Clamp(targetWorldPosition.y, safeRect.yMin, safeRect.yMax);

            // Clamping to the safe rect pins the badge to the nearest allowed point; with xMax
            // 300, a target at x 520 gives x 300.
            targetUIPosition.x = Mathf.Clamp(targetScreenPosition.x, safeRect.xMin, safeRect.xMax);
            targetUIPosition.y = Mathf.Clamp(targetScreenPosition.y, safeRect.yMin, safeRect.yMax);

            // 3. 해당 점에서 카메라 화면 중앙으로 카메라 캐스팅하여 나온 지점 - 반지름만큼 오른점이 최종 위치
            Vector2 targetScreen = GUIUtil.UIScreenPointToScreen(manualWidth, targetUIPosition.x, targetUIPosition.y);
            Vector2 center = GUIUtil.UIScreenPointToScreen(manualWidth, 0, 0);
            Camera camera = ManagerBase<WidgetManager>.Instance.GetCamera();
            Vector3 start = camera.ScreenToWorldPoint(targetScreen);
            Vector3 end = camera.ScreenToWorldPoint(center);
            float radius_Scale = ManagerBase<WidgetManager>.Instance.GetUIRoot().transform.localScale.x;
            // A circle is cast from the screen centre toward the clamped point to find the first
            // HUD element in the way. Radius and reach are multiplied by the UI root's scale
            // because circleRadius is in unscaled UI units. The cast radius is circleRadius less
            // 20, and its reach is 1600 scaled units.
            RaycastHit2D raycast = Physics2D.CircleCast(end, (circleRadius - 20) * radius_Scale, (start - end).normalized, 1600 * radius_Scale, LayerDef.maskForHUD);
            if (raycast.collider != null)
            {
                // When a HUD element is hit, the badge goes to the hit point, pulled back toward
                // the centre by circleRadius along its own position's direction. It is then
                // clamped to the safe rect again.
                targetUIPosition = GUIUtil.UIWorldToUIScreenPoint(raycast.point) + (-targetUIPosition.normalized * circleRadius);
                targetUIPosition.x = Mathf.Clamp(targetUIPosition.x, safeRect.xMin, safeRect.xMax);
                targetUIPosition.y = Mathf.Clamp(targetUIPosition.y, safeRect.yMin, safeRect.yMax);
            }

            // 회전도
            targetRotation = MathFunctions.GetTargetAngle2D(targetUIPosition, targetScreenPosition, new Vector2(0, -1));

            // 화살표방향
            targetVisible = true;
        }

        // 트윈 적용
        if (UpdateVisibility(targetVisible))
        {
            // Rotation and position are applied only while UpdateVisibility reports visible, so a
            // hiding badge keeps its last spot while it shrinks.
            bg.localRotation = Quaternion.Euler(0, 0, targetRotation);

            Vector3 newPosition = new Vector3(targetUIPosition.x, targetUIPosition.y, 0f);
            if (cachedTransform.localPosition != newPosition)
            {
                cachedTransform.localPosition = newPosition;
            }
        }
    }

    private bool UpdateVisibility(bool visible)
    {
        // A call with the current state returns at once, so a tween starts only on a change.
        if (isVisible == visible)
            return isVisible;

        isVisible = visible;

        // Cancelling the running tween stops a half-finished grow or shrink from fighting the new
        // one. Without it, a shrink's callback could deactivate Child right after it was shown
        // again.
        if (tweenID != 0)
        {
            LeanTween.cancel(tweenID);
            tweenID = 0;
        }

        if (visible)
        {
            child.gameObject.SetActive(true);

            // The special background is used when the target has an OrderBoard with a special
            // order pending. It is chosen anew each time the badge appears.
            if (attachTo.GetComponent<OrderBoard>() != null && attachTo.GetComponent<OrderBoard>().isSpecialOrderExist)
            {
                bg.GetComponent<UISprite>().spriteName = specialBG;
            }
            else
            {
                bg.GetComponent<UISprite>().spriteName = normalBG;
            }

            tweenID = LeanTween.scale(child.gameObject, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutExpo)
                .setOnComplete(() => tweenID = 0).id;
        }
        else
        {
            // The shrink takes 0.3 seconds against the grow's 0.5, and Child is deactivated only
            // once the shrink completes.
            tweenID = LeanTween.scale(child.gameObject, Vector3.zero, 0.3f).setEase(LeanTweenType.easeInExpo)
                .setOnComplete(() =>
                {
                    tweenID = 0;
                    child.gameObject.SetActive(false);
                }).id;
        }

        return isVisible;
    }

    public void OnClick()
    {
        // Taps are ignored in tutorial mode; otherwise the scene camera is told to look at the
        // target's current position.
        if (ManagerBase<UIManager>.Instance.IsTutorialMode())
            return;

        CameraController controller = GameManager.Scene.CameraController;
        controller.SetLookAtTarget(attachTo.position);
    }
}
