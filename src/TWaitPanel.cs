/*
 * Fades a wait panel in and out above another UIPanel. Start places it one depth above belowPanel,
 * which is looked up among the parents when unassigned. Play enables the panel and its Sprite and
 * Collider children, then fades alpha from 0 to 1 over one second. Stop fades from the current
 * alpha to 0 over 0.3 seconds and disables everything when that fade completes. tweenID holds the
 * running LeanTween id, with 0 meaning none, so each new fade cancels the previous one.
 */
using UnityEngine;

public class TWaitPanel : MonoBehaviour
{
    public UIPanel belowPanel;

    private UIPanel panel;
    private bool playing;
    private int tweenID;

	// Use this for initialization
	void Awake()
    {
        panel = GetComponent<UIPanel>();
        panel.enabled = false;
    }

    void Start()
    {
        if (belowPanel == null)
        {
            belowPanel = NGUITools.FindInParents<UIPanel>(transform.parent.gameObject);
        }
        panel.depth = belowPanel.depth + 1;
    }
	
    void EnablePanel()
    {
        panel.enabled = true;
        panel.alpha = 0;

        // Children named Sprite and Collider must exist; otherwise Find returns null and this line
        // throws.
        transform.Find("Sprite").gameObject.SetActive(true);
        transform.Find("Collider").gameObject.SetActive(true);
    }

    void DisablePanel()
    {
        panel.enabled = false;

        transform.Find("Sprite").gameObject.SetActive(false);
        transform.Find("Collider").gameObject.SetActive(false);
    }

    public bool IsPlaying()
    {
        return playing;
    }

    public void Play()
    {
        if (playing)
        {
            return;
        }

        // A Play during a Stop fade cancels that fade, so its completion handler never disables
        // the panel.
        if (tweenID != 0)
        {
            LeanTween.cancel(tweenID);
            tweenID = 0;
        }

        playing = true;
        EnablePanel();

        LTDescr descr = LeanTween.value(gameObject, (float value) =>
        {
            panel.alpha = value;
        }, 0f, 1f, 1f).setEase(LeanTweenType.easeInExpo);
        descr.setOnComplete((object obj) => {
            tweenID = 0;
        });
        tweenID = descr.id;
    }

    public void Stop()
    {
        // When already stopped, everything is turned off at once with no fade.
        if (!playing)
        {
            DisablePanel();
            return;
        }

        if (tweenID != 0)
        {
            LeanTween.cancel(tweenID);
            tweenID = 0;
        }

        LTDescr descr = LeanTween.value(gameObject, (float value) =>
        {
            panel.alpha = value;
        }, panel.alpha, 0f, 0.3f).setEase(LeanTweenType.easeOutExpo);
        descr.setOnComplete((object obj) => {
            DisablePanel();
            tweenID = 0;
        });
        playing = false;
        tweenID = descr.id;
    }
}
