/*
 * Flies an icon from its spawn point along a curve to one of two destinations. With targetObj set
 * it goes to the position targetObj had when the flight began; without it, it goes to the HUD
 * money heart target and follows it each frame. Play waits for the optional delay with the icon
 * and sprite hidden, then shows them, plays the sprite animation and scale curve, and moves and
 * rotates the icon. DoFinalize plays a sound, releases the effect handle, calls the optional
 * handler and destroys the object after the finalize offset in seconds.
 */
using System.Collections;

using UnityEngine;

using Core;

public class MagnetRaftLine : MonoBehaviour
{
    // Internal
    Vector3 startPosition;
    /// <summary>
    /// Assigned only when targetObj is null; when non-null it takes precedence over targetPosition
    /// during the flight.
    /// </summary>
    Transform targetTransform;
    /// <summary>
    /// Captured once from targetObj after the delay, so later movement of targetObj is not
    /// followed.
    /// </summary>
    Vector3 targetPosition;
    Vector3 cp1;

    // Params
    public Transform targetObj;

    public LeanTweenType accelCurveType;

    public float speed;
    public float rotationSpeed;
    public Vector3 controlPointOffset1;
    /// <summary>
    /// Zero means no effect is held; both release points reset it so it is released only once.
    /// </summary>
    public long fxID;

    public AnimationCurve scaleCurve;
    public float scaleSpeed;

    public float startDelayInSec;

    /// <summary>
    /// Its absolute value is both the progress cutoff, at 1 minus it, and the destroy delay in
    /// seconds.
    /// </summary>
    public float finalizeTimeOffset;


    Transform iconTransform;
    Action finalizeHandler;


    void Start()
    {
        iconTransform = transform.Find("Icon");
        StartCoroutine(Play());
    }

    void OnDestroy()
    {
        if (fxID != 0)
        {
            ManagerBase<AssetChangesetManager>.Instance.UnassignFX(fxID);
            fxID = 0;
        }
    }

    IEnumerator Play()
    {
        // Wait to play.
        if (0 < startDelayInSec)
        {
            transform.Find("Icon").gameObject.SetActive(false);
            transform.Find("Sprite").gameObject.SetActive(false);

            yield return new WaitForSeconds(startDelayInSec);
        }

        if (targetObj == null)
        {
            var hud = ManagerBase<WidgetManager>.Instance.GetWidget<MainHUDWidget>("Main HUD Widget");
            if (hud != null)
            {
                startPosition = transform.position;
                targetTransform = hud.GetMoney().GetHeartTarget();

                cp1 = startPosition + controlPointOffset1;
            }
            else
            {
                // With no targetObj and no HUD there is no destination, so the object finalizes
                // immediately with zero delay.
                yield return StartCoroutine(DoFinalize(0.0f));
                yield break;
            }
        }
        else
        {
            startPosition = transform.position;
            targetPosition = targetObj.position;

            cp1 = startPosition + controlPointOffset1;
        }


        iconTransform.gameObject.SetActive(true);

        UISpriteAnimation spriteAnim = transform.Find("Sprite").GetComponent<UISpriteAnimation>();
        spriteAnim.gameObject.SetActive(true);
        spriteAnim.Play();

        // Animate scale.
        float time = 0.0f;
        while (true)
        {
            time = Mathf.Clamp01(time + (Time.deltaTime * scaleSpeed));

            float scale = scaleCurve.Evaluate(time);
            iconTransform.localScale = new Vector3(scale, scale, scale);

            yield return null;

            // Checked after the yield, so the final scale is shown for one frame; scaleSpeed must
            // be positive or this loop never ends.
            if (1f == time)
            {
                break;
            }
        }

        // Move to Heart position.
        time = 0.0f;
        while (true)
        {

            time = Mathf.Clamp01(time + (Time.deltaTime * speed));

            var posTweenedTime = MathFunctions.TweenCurve(accelCurveType, 0.0f, 1.0f, time);
            // Rotation eases in cubically, so the icon turns slowly at first and would reach
            // rotationSpeed degrees about z at progress 1.
            var scaleTweenedTime = MathFunctions.TweenCurve(LeanTweenType.easeInCubic, 0.0f, 1.0f, time);

            // Move.
            Vector3 targetPos = MathFunctions.GetPointOnBezierCurve(startPosition, cp1, (targetTransform != null) ? targetTransform.position : targetPosition, posTweenedTime);
            transform.position = targetPos;

            // Rotate.
            iconTransform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, scaleTweenedTime * rotationSpeed));

            // Finalize.
            if (time >= 1f - Mathf.Abs(finalizeTimeOffset))
            {
                // The check runs before the yield, so the last position is applied; an offset of
                // 0.2 stops at progress 0.8 and the object is destroyed 0.2 seconds later.
                break;
            }
            yield return null;
        }

        yield return StartCoroutine(DoFinalize(Mathf.Abs(finalizeTimeOffset)));
    }

    public void SetFinalizeHandler(Action handler)
    {
        finalizeHandler = handler;
    }

    /// <summary>
    /// The handler runs before the wait, while the object still exists.
    /// </summary>
    IEnumerator DoFinalize(float destroyDelay)
    {
        ManagerBase<SoundManager>.Instance.PlayUI(-1, "2D-Asset-Arrive", 0.2f, false);
        if (fxID != 0)
        {
            ManagerBase<AssetChangesetManager>.Instance.UnassignFX(fxID);
            fxID = 0;
        }

        if (finalizeHandler != null)
            finalizeHandler();

        yield return new WaitForSeconds(destroyDelay);

        Destroy(gameObject);
    }
}
