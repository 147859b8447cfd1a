/*
 * Animates a collected furniture icon from where it spawns to a destination chosen by where the
 * player is. Inside the player's own house it flies to the home decoration target, outdoors in the
 * player's town to the house holder position, and elsewhere to the storage target on the main HUD.
 * Start resolves the child objects and fixes those two location flags, then runs Play. Play waits,
 * shows the label and a sprite animation, holds for a set time or until OnClickReward, plays a
 * scale curve, flies along a curve and hands over to DoFinalize. DoFinalize plays a sound,
 * releases the effect, invokes the optional handler and destroys the object after a delay.
 */
using System.Collections;

using UnityEngine;

using Core;

public class MagnetFurniture : MonoBehaviour
{
    // Internal
    Vector3 startPosition;
    /// <summary>
    /// Middle control point of the flight curve, set in Play to startPosition plus
    /// controlPointOffset1 once the start delay has passed.
    /// </summary>
    Vector3 cp1;

    // Params
    public LeanTweenType accelCurveType;

    public float speed;
    public float rotationSpeed;
    public Vector3 controlPointOffset1;
    public int value;
    /// <summary>
    /// Effect handle that is released on finalize or on destroy; zero means none is held, and both
    /// release points reset it to zero so it is released only once.
    /// </summary>
    public long fxID;

    public AnimationCurve scaleCurve;
    public float scaleSpeed;

    public float startDelayInSec;

    /// <summary>
    /// Its absolute value is used twice: the flight stops once progress reaches 1 minus it, and the
    /// object is destroyed that many seconds after finalizing, so 0.25 ends the flight at progress
    /// 0.75 and then waits 0.25 seconds.
    /// </summary>
    public float finalizeTimeOffset;

    public bool rewardEffect;


    Transform iconTransform;
    Action finalizeHandler;


    void Start()
    {
        iconTransform = transform.Find("Icon");
        // The count label is shown only for values above one.
        transform.Find("Label").gameObject.SetActive(value > 1);
        transform.Find("Desc").gameObject.SetActive(false);
        transform.Find("Sprite").gameObject.SetActive(false);
        transform.Find("SpriteReward").gameObject.SetActive(false);

        // Both flags are fixed here for the object's lifetime; Play and DoFinalize read them to
        // pick the destination and to decide whether the HUD sub-menu effect is attached and later
        // detached.
        isInMyHouse = ManagerBase<DataManager>.Instance.IsInMyTown() && (ManagerBase<DataManager>.Instance.GetHouse().InteriorId == ManagerBase<DataManager>.Instance.GetWorldScene().InteriorID);
        isMyTownOutdoor = ManagerBase<DataManager>.Instance.IsInMyTown() && ManagerBase<DataManager>.Instance.IsOutdoor();
        StartCoroutine(Play());
    }

    void OnDestroy()
    {
        if(fxID != 0)
        {
            ManagerBase<AssetChangesetManager>.Instance.UnassignFX(fxID);
            fxID = 0;
        }
    }

    /// <summary>
    /// Turns on both sprite objects; Play later activates and plays the one selected by
    /// rewardEffect.
    /// </summary>
    public void SetFurnitureTexture(Texture texture)
    {
        transform.Find("Icon").GetComponent<UITexture>().mainTexture = texture;

        transform.Find("Sprite").gameObject.SetActive(true);
        transform.Find("SpriteReward").gameObject.SetActive(true);
    }


    IEnumerator Play()
    {
        // Wait to play.
        if (0 < startDelayInSec)
        {
            // The icon stays hidden during the start delay and is shown again before the sprite
            // animation starts.
            transform.Find("Icon").gameObject.SetActive(false);
            yield return new WaitForSeconds(startDelayInSec);
        }

        var hud = ManagerBase<WidgetManager>.Instance.GetWidget<MainHUDWidget>("Main HUD Widget");
        if (hud == null)
        {
            // Without the main HUD there is no destination, so the object finalizes at once with
            // no destroy delay.
            yield return StartCoroutine(DoFinalize(0.0f));
            yield break;
        }

        if(isMyTownOutdoor)
        {
            var home = ManagerBase<BuildingManager>.Instance.FindHouseController();
            if(home != null)
            {
                home.ShowHouseLocator();
            }
        }

        startPosition = transform.position;
        // The storage effect is attached only when neither location flag is set, which matches the
        // detach condition in DoFinalize.
        if(false == isInMyHouse && false == isMyTownOutdoor)
        {
            hud.GetSubMenu().AttachSubMenuFX(hud.GetSubMenu().GetStorageTarget());
        }

        cp1 = startPosition + controlPointOffset1;

        transform.Find("Label").GetComponent<UILabel>().text = string.Concat("+", NumberExternsions.ToNumberString(value));
        transform.Find("Desc").gameObject.SetActive(true);

        iconTransform.gameObject.SetActive(true);

        UISpriteAnimation spriteAnim = null;
        if(rewardEffect)
        {
            spriteAnim = transform.Find("SpriteReward").GetComponent<UISpriteAnimation>();

        }
        else
        {
            spriteAnim = transform.Find("Sprite").GetComponent<UISpriteAnimation>();
        }
        spriteAnim.gameObject.SetActive(true);
        spriteAnim.Play();

        if (rewardEffect)
        {
            TweenScale tween = GetComponent<TweenScale>();
            tween.enabled = true;

            transform.Find("SpriteReward/Particle").gameObject.SetActive(true);

            float deltaTime = 0f;
            // Holds for up to 3.2 seconds of frame time while the scale tween runs; OnClickReward
            // ends the wait on the next frame, and if it was called earlier the loop is skipped
            // entirely.
            while (!stopEffect && deltaTime < 3.2f)
            {
                yield return null;
                deltaTime += Time.deltaTime;
            }

            tween.enabled = false;

            transform.Find("SpriteReward/Particle").gameObject.SetActive(false);
        }
        else
        {
            float deltaTime = 0f;
            // Plain icons hold for up to 1.5 seconds, which OnClickReward can also cut short.
            while (!stopEffect && deltaTime < 1.5f)
            {
                yield return null;
                deltaTime += Time.deltaTime;
            }
        }
        transform.Find("Desc").gameObject.SetActive(false);

        // Animate scale.
        float time = 0.0f;
        while (true)
        {
            // Progress is clamped to 1, and the frame at 1 is rendered before the loop exits;
            // scaleSpeed must be positive, or time never reaches 1 and the coroutine stays in this
            // loop.
            time = Mathf.Clamp01(time + (Time.deltaTime * scaleSpeed));

            float scale = scaleCurve.Evaluate(time);
            iconTransform.localScale = new Vector3(scale, scale, scale);

            yield return null;

            if (1f == time)
            {
                break;
            }
        }

        // Stays at zero when no home controller is found outdoors, and zero skips the flight; a
        // target lying exactly at the world origin is treated the same way.
        Vector3 posT = Vector3.zero;
        if(isInMyHouse)
        {
            posT = hud.GetHomeDecoTarget().position;
        }
        else if(isMyTownOutdoor)
        {
            var home = ManagerBase<BuildingManager>.Instance.FindHouseController();
            if(home != null)
            {
                posT = home.GetHolderPos();
            }
        }
        else
        {
            posT = hud.GetSubMenu().GetStorageTarget().position;
        }

        if(posT != Vector3.zero)
        {


            // Move to target position.
            time = 0.0f;
            while (true)
            {

                time = Mathf.Clamp01(time + (Time.deltaTime * speed));

                // Position follows accelCurveType, while rotation uses an ease-in-cubic of the
                // same progress, so the icon turns slowly at first and would reach rotationSpeed
                // degrees about z at progress 1.
                var posTweenedTime = MathFunctions.TweenCurve(accelCurveType, 0.0f, 1.0f, time);
                var scaleTweenedTime = MathFunctions.TweenCurve(LeanTweenType.easeInCubic, 0.0f, 1.0f, time);

                // Move.
                Vector3 targetPos = MathFunctions.GetPointOnBezierCurve(startPosition, cp1, posT, posTweenedTime);
                transform.position = targetPos;

                // Rotate.
                iconTransform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, scaleTweenedTime * rotationSpeed));

                // Finalize.
                if (time >= 1f - Mathf.Abs(finalizeTimeOffset))
                {
                    // The check runs before the yield, so the last position is applied on the
                    // frame the cutoff is reached; posT was read once, so a destination that moves
                    // afterwards is not followed.
                    break;
                }
                yield return null;
            }
        }


        yield return StartCoroutine(DoFinalize(Mathf.Abs(finalizeTimeOffset)));
    }

    public void SetFinalizeHandler(Action handler)
    {
        finalizeHandler = handler;
    }

    /// <summary>
    /// Calls finalizeHandler before the wait, while the object still exists; the HUD is looked up
    /// again because this also runs from the early exit in Play where none was found.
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

        if(false == isInMyHouse && false == isMyTownOutdoor)
        {
            var hud = ManagerBase<WidgetManager>.Instance.GetWidget<MainHUDWidget>("Main HUD Widget");
            if (hud != null)
            {
                hud.GetSubMenu().DetachSubMenuFX(hud.GetSubMenu().GetStorageTarget());
            }
        }

        yield return new WaitForSeconds(destroyDelay);

        Destroy(gameObject);
    }

    bool stopEffect;
    /// <summary>
    /// The flag is never cleared, so a single click ends the hold for the rest of the object's
    /// lifetime.
    /// </summary>
    public void OnClickReward()
    {
        stopEffect = true;
    }

    bool isInMyHouse;
    bool isMyTownOutdoor;
}
