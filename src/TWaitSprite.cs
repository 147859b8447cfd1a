/*
 * Shows a spinning sprite on a child object that PrepareSprite creates on first use and keeps
 * inactive until Play. Play activates it, fades its alpha from 0 to 1 over one second and switches
 * the linked button enabler off. Stop fades from the current alpha to 0 over 0.3 seconds,
 * deactivates the child when that fade is done and switches the enabler back on. Update spins the
 * sprite only while playing.
 */
using UnityEngine;

public class TWaitSprite : MonoBehaviour
{
    public int depth;
    public TButtonEnabler buttonEnabler;

    Transform targetTransform;
    UISprite targetWidget;

    bool playing;
    int tweenID = 0;

    private void PrepareSprite()
    {
        // depth is read only here, so changing it later does not reach a sprite that already
        // exists.
        targetTransform = (new GameObject("__Wait")).transform;
        targetTransform.SetParent(this.transform, false);
        targetWidget = GOHelper.GetComponent<UISprite>(targetTransform.gameObject);
        targetWidget.atlas = ResourceHelper.GetUIAtlas("AtlasMain");
        targetWidget.spriteName = "Loading2_01";
        targetWidget.depth = depth;
        targetWidget.MakePixelPerfect();
        NGUITools.SetLayer(targetTransform.gameObject, LayerDef.gui);

        targetTransform.gameObject.SetActive(false);
    }

    public void Play()
    {
        if (targetTransform == null)
        {
            PrepareSprite();
        }

        // Cancels any running fade so that two tweens never write alpha at the same time.
        if (tweenID != 0)
        {
            LeanTween.cancel(tweenID);
            tweenID = 0;
        }

        playing = true;
        targetTransform.gameObject.SetActive(true);
        targetWidget.alpha = 0f;

        LTDescr descr = LeanTween.value(gameObject, (float value) =>
        {
            targetWidget.alpha = value;
        }, 0f, 1f, 1f).setEase(LeanTweenType.easeInExpo);
        tweenID = descr.id;

        if (buttonEnabler != null)
        {
            buttonEnabler.enableButton = false;
        }
    }

    public void Stop()
    {
        if (targetTransform == null)
        {
            PrepareSprite();
        }

        if (tweenID != 0)
        {
            LeanTween.cancel(tweenID);
            tweenID = 0;
        }

        playing = false;

        LTDescr descr = LeanTween.value(gameObject, (float value) =>
        {
            targetWidget.alpha = value;
        }, targetWidget.alpha, 0f, 0.3f).setEase(LeanTweenType.easeOutExpo);
        descr.setOnComplete((object obj) => {
            targetTransform.gameObject.SetActive(false);
        });
        tweenID = descr.id;

        if (buttonEnabler != null)
        {
            buttonEnabler.enableButton = true;
        }
    }
	
	void Update ()
    {
        if (playing)
        {
            Vector3 eulerAngle = targetTransform.localEulerAngles;
            // Turns 180 degrees per second about z, which is about 3 degrees per frame at 60
            // frames per second; the spin stops as soon as Stop runs, so the sprite holds still
            // while it fades out.
            targetTransform.localEulerAngles = new Vector3(eulerAngle.x, eulerAngle.y, eulerAngle.z - (Time.deltaTime * 180));
        }
	}
}
