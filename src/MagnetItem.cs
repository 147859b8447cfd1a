/*
 * Flies a collected item icon from its spawn point to the storage target on the main HUD,
 * following that target each frame. When a stuff type is set, Play also shows the storage info
 * widget, hands it the effect handle and lines the widget up horizontally with the storage target.
 * SetItemTexture supplies the texture, type and rarity that Play reads. Rare items get their own
 * sprite and a hold of up to 3.2 seconds with a scale tween and particle, which OnClickReward can
 * cut short. DoFinalize plays a sound, releases the effect, calls the optional handler, detaches
 * the HUD effect and destroys the object after a delay.
 */
using System.Collections;

using UnityEngine;

using Core;

public class MagnetItem : MonoBehaviour
{
    // Internal
    Vector3 startPosition;
    Vector3 cp1;

    // Params
    public LeanTweenType accelCurveType;

    public float speed;
    public float rotationSpeed;
    public Vector3 controlPointOffset1;
    public int value;
    /// <summary>
    /// Zero means no effect is held; the release in DoFinalize resets it so OnDestroy does not
    /// release it a second time.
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
    /// <summary>
    /// Both are set by SetItemTexture; if they stay at their defaults, Play skips the storage
    /// widget steps and the rare hold.
    /// </summary>
    QuavaRix.Blueprint.StuffType stuffType;
    QuavaRix.Blueprint.StuffRare stuffRare;


    void Start()
    {
        iconTransform = transform.Find("Icon");
        transform.Find("Label").gameObject.SetActive(value > 1);
        // Both sprites start hidden here; Play turns on the one matching stuffRare before playing
        // it.
        transform.Find("Sprite").gameObject.SetActive(false);
        transform.Find("SpriteRare").gameObject.SetActive(false);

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

    /// <summary>
    /// Must be called before Start runs, because without a start delay Play reads stuffType and
    /// stuffRare on its first step inside Start.
    /// </summary>
    public void SetItemTexture(Texture texture, QuavaRix.Blueprint.StuffType stuffType, QuavaRix.Blueprint.StuffRare stuffRare)
    {
        transform.Find("Icon").GetComponent<UITexture>().mainTexture = texture;

        this.stuffRare = stuffRare;
        this.stuffType = stuffType;

        // Any rarity other than Undefined uses the rare sprite, and later the hold with the particle
        // effect.
        if (stuffRare != QuavaRix.Blueprint.StuffRare.Undefined)
        {
            transform.Find("Sprite").gameObject.SetActive(false);
            transform.Find("SpriteRare").gameObject.SetActive(true);
        }
        else
        {
            transform.Find("Sprite").gameObject.SetActive(true);
            transform.Find("SpriteRare").gameObject.SetActive(false);
        }
    }

    IEnumerator Play()
    {
        // Wait to play.
        if (0 < startDelayInSec)
        {
            transform.Find("Icon").gameObject.SetActive(false);
            transform.Find("Label").gameObject.SetActive(false);
            yield return new WaitForSeconds(startDelayInSec);
        }
        // The text is set even while the label is hidden for values of one or less.
        transform.Find("Label").GetComponent<UILabel>().text = string.Concat("+", NumberExternsions.ToNumberString(value));


        if (stuffType != default(QuavaRix.Blueprint.StuffType))
        {
            StorageInfoWidget ingredientStorageWidget = null;
            // Reuses the widget if it is already active, otherwise shows it, then hands it the
            // effect handle with a flag that is true only for the Silo type.
            if (ManagerBase<WidgetManager>.Instance.IsWidgetActive("Storage Info Widget"))
            {
                ingredientStorageWidget = ManagerBase<WidgetManager>.Instance.GetWidget<StorageInfoWidget>("Storage Info Widget");
            }
            else
            {
                ingredientStorageWidget = ManagerBase<WidgetManager>.Instance.ShowWidget("Storage Info Widget") as StorageInfoWidget;
            }

            ingredientStorageWidget.AddFX(stuffType == QuavaRix.Blueprint.StuffType.Silo, fxID);
        }

        // Check main HUD.
        var hud = ManagerBase<WidgetManager>.Instance.GetWidget<MainHUDWidget>("Main HUD Widget");
        if (hud != null)
        {
            startPosition = transform.position;

            hud.GetSubMenu().AttachSubMenuFX(hud.GetSubMenu().GetStorageTarget());
            if (stuffType != default(QuavaRix.Blueprint.StuffType))
            {
                StorageInfoWidget w = ManagerBase<WidgetManager>.Instance.GetWidget<StorageInfoWidget>("Storage Info Widget");
                if (w != null)
                {
                    Transform storage = hud.GetSubMenu().GetStorageTarget();
                    // Places the widget at the storage target's x, found by adding the parent's
                    // local x to the target's local x, so 100 and 20 give 120; the widget keeps
                    // its own y and z.
                    w.transform.localPosition = new Vector3(storage.parent.localPosition.x + storage.localPosition.x, w.transform.localPosition.y, w.transform.localPosition.z);
                }
            }

            cp1 = startPosition + controlPointOffset1;
        }
        else
        {
            // Without the main HUD there is no target, so the object finalizes at once with no
            // destroy delay.
            yield return StartCoroutine(DoFinalize(0.0f));
            yield break;
        }

        
        transform.Find("Icon").gameObject.SetActive(true);
        transform.Find("Label").gameObject.SetActive(value > 1);

        UISpriteAnimation spriteAnim = null;
        if (stuffRare != QuavaRix.Blueprint.StuffRare.Undefined)
        {
            spriteAnim = transform.Find("SpriteRare").GetComponent<UISpriteAnimation>();
        }
        else
        {
            spriteAnim = transform.Find("Sprite").GetComponent<UISpriteAnimation>();
        }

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

            // Checked after the yield, so the last scale is shown for one frame; scaleSpeed must
            // be positive for time to reach 1.
            if (1f == time)
            {
                break;
            }
        }

        // The rare hold runs after the scale-up, so the icon sits at full size while the tween and
        // particle play.
        if (stuffRare != QuavaRix.Blueprint.StuffRare.Undefined)
        {
            TweenScale tween = GetComponent<TweenScale>();
            tween.enabled = true;
            transform.Find("SpriteRare/Particle").gameObject.SetActive(true);
            transform.Find("SpriteRare/Particle").GetComponent<UISpriteAnimation>().Play();

            float deltaTime = 0f;
            // Ends after 3.2 seconds of frame time or on the frame after OnClickReward; if the
            // flag was already set, the loop is skipped.
            while (!stopEffect && deltaTime < 3.2f)
            {
                yield return null;
                deltaTime += Time.deltaTime;
            }

            tween.enabled = false;
            transform.Find("SpriteRare/Particle").gameObject.SetActive(false);
        }


        // Move to item bag position.
        time = 0.0f;
        while (true)
        {

            time = Mathf.Clamp01(time + (Time.deltaTime * speed));

            // The storage target position is read every frame, so the curve ends wherever the
            // target is now; rotation eases in cubically toward rotationSpeed degrees about z.
            var posTweenedTime = MathFunctions.TweenCurve(accelCurveType, 0.0f, 1.0f, time);
            var scaleTweenedTime = MathFunctions.TweenCurve(LeanTweenType.easeInCubic, 0.0f, 1.0f, time);

            // Move.
            Vector3 targetPos = MathFunctions.GetPointOnBezierCurve(startPosition, cp1, hud.GetSubMenu().GetStorageTarget().position, posTweenedTime);
            transform.position = targetPos;

            // Rotate.
            iconTransform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, scaleTweenedTime * rotationSpeed));

            // Finalize.
            if (time >= 1f - Mathf.Abs(finalizeTimeOffset))
            {
                // The check runs before the yield, so the last position is applied on the frame
                // the cutoff is met; an offset of 0.25 stops at progress 0.75.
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
    /// The handler runs before the wait, while the object still exists; the HUD is looked up again
    /// because this also runs from the early no-HUD exit in Play.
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
            hud.GetSubMenu().DetachSubMenuFX(hud.GetSubMenu().GetStorageTarget());
        }

        yield return new WaitForSeconds(destroyDelay);

        Destroy(gameObject);
    }

    bool stopEffect;
    /// <summary>
    /// Sets a flag that is never cleared; it only affects the rare hold.
    /// </summary>
    public void OnClickReward()
    {
        stopEffect = true;
    }
}
