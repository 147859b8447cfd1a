/*
 * Flies a mail icon from its spawn point along a curve to the main HUD mailbox target, reading
 * that target's position each frame. Play clears the label, waits for the optional delay and
 * attaches the sub-menu effect to the mailbox target. It then plays the sprite animation and scale
 * curve and moves the icon without rotating it. DoFinalize plays a sound, releases the effect
 * handle, calls the optional handler, detaches the effect and destroys the object after the
 * finalize offset in seconds.
 */
using System.Collections;

using UnityEngine;

using Core;

public class MagnetMailBox : MonoBehaviour
{
    // Internal
    Vector3 startPosition;
    /// <summary>
    /// Middle control point of the flight curve, startPosition plus controlPointOffset1, fixed once
    /// the delay has passed.
    /// </summary>
    Vector3 cp1;

    // Params
    public LeanTweenType accelCurveType;

    public float speed;
    public float rotationSpeed;
    public Vector3 controlPointOffset1;
    /// <summary>
    /// Zero means no effect is held; DoFinalize resets it after release so OnDestroy skips it.
    /// </summary>
    public long fxID;

    public AnimationCurve scaleCurve;
    public float scaleSpeed;

    public float startDelayInSec;

    public float finalizeTimeOffset;


    Transform iconTransform;
    Action finalizeHandler;


    void Start()
    {
        iconTransform = transform.Find("Icon");
        // The label is shown from the start, and Play clears its text before the delay.
        transform.Find("Label").gameObject.SetActive(true);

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
        // Set Default Text
        transform.Find("Label").GetComponent<UILabel>().text = string.Empty;

        // Wait to play.
        if (0 < startDelayInSec)
        {
            transform.Find("Icon").gameObject.SetActive(false);
            yield return new WaitForSeconds(startDelayInSec);
        }

        // Check main HUD.
        var hud = ManagerBase<WidgetManager>.Instance.GetWidget<MainHUDWidget>("Main HUD Widget");
        if (hud != null)
        {
            startPosition = transform.position;

            hud.GetSubMenu().AttachSubMenuFX(hud.GetSubMenu().GetMailBoxTarget());

            cp1 = startPosition + controlPointOffset1;
        }
        else
        {
            // Without the HUD there is no mailbox target, so the object finalizes at once with no
            // destroy delay.
            yield return StartCoroutine(DoFinalize(0.0f));
            yield break;
        }

        
        iconTransform.gameObject.SetActive(true);

        UISpriteAnimation spriteAnim = null;
        spriteAnim = transform.Find("Sprite").GetComponent<UISpriteAnimation>();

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

            if (1f == time)
            {
                // The check comes after the yield, so the final scale is shown for one frame;
                // scaleSpeed must be positive for the loop to end.
                break;
            }
        }

        // Move to mailbox position.
        time = 0.0f;
        while (true)
        {

            time = Mathf.Clamp01(time + (Time.deltaTime * speed));

            // The mailbox target position is read every frame, so the curve ends wherever the
            // target is now.
            var posTweenedTime = MathFunctions.TweenCurve(accelCurveType, 0.0f, 1.0f, time);

            // Move.
            Vector3 targetPos = MathFunctions.GetPointOnBezierCurve(startPosition, cp1, hud.GetSubMenu().GetMailBoxTarget().position, posTweenedTime);
            transform.position = targetPos;

            // Finalize.
            if (time >= 1f - Mathf.Abs(finalizeTimeOffset))
            {
                // The check runs before the yield, so the last position is applied; an offset of
                // 0.3 stops at progress 0.7 and destroys the object 0.3 seconds after finalizing.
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
    /// Runs the handler before the wait, while the object still exists, and detaches the effect
    /// from the same mailbox target that Play attached it to.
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

        var hud = ManagerBase<WidgetManager>.Instance.GetWidget<MainHUDWidget>("Main HUD Widget");
        if (hud != null)
        {
            hud.GetSubMenu().DetachSubMenuFX(hud.GetSubMenu().GetMailBoxTarget());
        }

        yield return new WaitForSeconds(destroyDelay);

        Destroy(gameObject);
    }
}
