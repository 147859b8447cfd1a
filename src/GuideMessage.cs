/*
 * Shows a yellow message that fades in, stays for a given real-time span, fades out and then
 * destroys its object. Disabling it earlier destroys it at once.
 */
using UnityEngine;
using System.Collections;

public class GuideMessage : MonoBehaviour
{
    /// <summary>
    /// Set before every Destroy call, so a disable during destruction does not call Destroy a
    /// second time.
    /// </summary>
    bool destroying = false;
    UILabel messageLabel;

    void Awake()
    {
        messageLabel = transform.Find("Message").GetComponent<UILabel>();
    }

    void OnDisable()
    {
        if (!destroying)
        {
            destroying = true;
            Destroy(gameObject);
        }
    }


    void SetMessage(string message)
    {
        messageLabel.color = Color.yellow;
        messageLabel.text = message;
    }

    public void Play(string stringID, float lifetimeInSec)
    {
        string message = StringUtil.GetUIString(stringID);
        PlayWithString(message, lifetimeInSec);
    }

    public void PlayWithString(string message, float lifetimeInSec)
    {
        SetMessage(message);
        StartCoroutine(PlayCurves(lifetimeInSec));
    }

    IEnumerator PlayCurves(float lifetime)
    {
        float t = 0;
        do
        {
            // t counts unscaled real seconds and is used directly as curve progress. Min clamps
            // alpha at 1, so the loop ends once the curve reaches full strength.
            messageLabel.alpha = Mathf.Min(MathFunctions.TweenCurve(LeanTweenType.easeOutExpo, 0, 1, t * 1), 1);
            yield return null;
            t += RealTime.deltaTime;
        }
        while (messageLabel.alpha < 1);

        yield return new WaitForSecondsRealtime(lifetime);

        t = 0;
        do
        {
            messageLabel.alpha = 1f - Mathf.Min(MathFunctions.TweenCurve(LeanTweenType.easeInExpo, 0, 1, t * 1), 1);
            yield return null;
            t += RealTime.deltaTime;
        }
        while (messageLabel.alpha > 0);

        destroying = true;
        Destroy(gameObject);
    }
}
