/*
 * Plays a one-shot pickup effect and then removes itself. After an optional delay, the icon grows
 * along scaleCurve, then the Child group slides down 30 units while the icon and label fade out.
 * The finalize step releases the assigned FX, calls the handler set through SetFinalizeHandler,
 * and destroys the object. fxID is reset to 0 once released, so finalizing and OnDestroy never
 * release it twice.
 */
using UnityEngine;
using System.Collections;
using QuavaRix;

public class SinkItem : MonoBehaviour
{
    private Vector3 startPosition;
    private Vector3 targetPosition;

    public LeanTweenType accelCurveType;

    /// <summary>
    /// Progress per second of the slide-and-fade phase; 1 makes it last one second and 2 half a
    /// second.
    /// </summary>
    public float speed;

    public string value;

    public bool useCoin;

    public long fxID = 0;

    public AnimationCurve scaleCurve;

    public float scaleSpeed;

    public float startDelayInSec = 0.0f;

    /// <summary>
    /// Its absolute value is used twice: the slide ends early at progress 1 minus it, and the
    /// object is destroyed that many seconds after finalizing. With 0.2 the slide stops at 0.8 and
    /// destruction follows 0.2 s later.
    /// </summary>
    public float finalizeTimeOffset = 0.0f;

    private Transform iconTransform;
    private Transform coinTransform;

    private void Start()
    {
        iconTransform = transform.Find("Child/Icon");
        coinTransform = transform.Find("Child/Coin");

        StartCoroutine(Play());
    }

    private void OnDestroy()
    {
        if (fxID != 0)
        {
            ManagerBase<AssetChangesetManager>.Instance.UnassignFX(fxID);
            fxID = 0;
        }
    }

    public void SetItemTexture(Texture texture, QuavaRix.Blueprint.StuffType stuffType)
    {
        transform.Find("Child/Icon").GetComponent<UITexture>().mainTexture = texture;
    }

    private IEnumerator Play()
    {
        // The icon is hidden during the delay and shown once it ends.
        if(this.startDelayInSec > 0.0f)
        {
            transform.Find("Child/Icon").gameObject.SetActive(false);
            yield return new WaitForSeconds(this.startDelayInSec);
        }

        iconTransform.gameObject.SetActive(true);

        if (useCoin == true)
        {
            coinTransform.gameObject.SetActive(true);
        }

        float t = 0.0f;

        while (true)
        {
            // t advances by scaleSpeed per second and is clamped at 1, so the loop runs one more
            // frame after reaching 1 and the final curve value is applied before it exits.
            t = Mathf.Clamp01(t + Time.deltaTime * scaleSpeed);

            float scale = scaleCurve.Evaluate(t);
            iconTransform.localScale = new Vector3(scale, scale, scale);

            yield return null;

            if(t == 1.0f)
            {
                break;
            }
        }

        t = 0.0f;

        Transform child = transform.Find("Child");
        UIWidget iconWidget = iconTransform.gameObject.GetComponent<UIWidget>();
        UIWidget labelWidget = child.Find("Label").gameObject.GetComponent<UIWidget>();

        while (true)
        {
            t = Mathf.Clamp01(t + Time.deltaTime * speed);

            // The downward offset rises from 0 to 30 along accelCurveType, while the alpha of the
            // icon and label falls linearly to 1 - t.
            float posTweenedTime = MathFunctions.TweenCurve(this.accelCurveType, 0.0f, 30f, t);
            Vector3 childPos = new Vector3(0f, -posTweenedTime, 0f);
            child.localPosition = childPos;

            iconWidget.alpha = 1f - t;
            labelWidget.alpha = 1f - t;

            if (t >= (1.0f - Mathf.Abs(this.finalizeTimeOffset)))
            {
                break;
            }
            yield return null;
        }

        yield return StartCoroutine(DoFinalize(Mathf.Abs(this.finalizeTimeOffset)));
    }

    public void SetFinalizeHandler(Core.Action handler)
    {
        this.finalizeHandler = handler;
    }

    private IEnumerator DoFinalize(float destroyDelay)
    {
        if (fxID != 0)
        {
            ManagerBase<AssetChangesetManager>.Instance.UnassignFX(fxID);
            fxID = 0;
        }

        if (this.finalizeHandler != null)
        {
            this.finalizeHandler();
        }

        yield return new WaitForSeconds(destroyDelay);

        Destroy(this.gameObject);
    }

    private Core.Action finalizeHandler = null;
}
