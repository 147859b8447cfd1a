// Stand-in for NGUI's tweens (UITweener, TweenPosition, TweenScale, TweenRotation, TweenAlpha,
// TweenColor), AnimationOrTween.Direction and TypewriterEffect: they really step each frame by the
// frame's time, apply the value to the transform or widget, and run onFinished at the end.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

namespace AnimationOrTween
{
    public enum Direction
    {
        Reverse = -1,
        Toggle = 0,
        Forward = 1,
    }
}

public abstract class UITweener : MonoBehaviour
{
    public enum Method
    {
        Linear,
        EaseIn,
        EaseOut,
        EaseInOut,
        BounceIn,
        BounceOut,
    }

    public enum Style
    {
        Once,
        Loop,
        PingPong,
    }

    public static UITweener current;

    const float Pi = (float)System.Math.PI;

    public Method method = Method.Linear;
    public Style style = Style.Once;
    public bool ignoreTimeScale = true;
    public float delay;
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    bool mStarted;
    float mDelayLeft;
    float mFactor;
    float mSign = 1f;

    // +1 playing forward (from towards to), -1 playing back.
    public AnimationOrTween.Direction direction
    {
        get { return mSign < 0f ? AnimationOrTween.Direction.Reverse : AnimationOrTween.Direction.Forward; }
    }

    void Update()
    {
        Step(ignoreTimeScale ? RealTime.deltaTime : Time.deltaTime);
    }

    void Step(float delta)
    {
        if (!mStarted)
        {
            mStarted = true;
            mDelayLeft = delay;
        }
        if (mDelayLeft > 0f)
        {
            mDelayLeft -= delta;
            if (mDelayLeft > 0f)
            {
                return;
            }
            delta = -mDelayLeft;
            mDelayLeft = 0f;
        }
        mFactor += duration > 0f ? mSign * delta / duration : mSign;
        if (style == Style.Loop)
        {
            if (mFactor > 1f)
            {
                mFactor -= Mathf.Floor(mFactor);
            }
            else if (mFactor < 0f)
            {
                mFactor += 1f - Mathf.Floor(mFactor + 1f);
            }
        }
        else if (style == Style.PingPong)
        {
            if (mFactor > 1f)
            {
                mFactor = 1f - (mFactor - Mathf.Floor(mFactor));
                mSign = -mSign;
            }
            else if (mFactor < 0f)
            {
                mFactor = -mFactor;
                mFactor -= Mathf.Floor(mFactor);
                mSign = -mSign;
            }
        }
        if (style == Style.Once && (duration <= 0f || mFactor > 1f || mFactor < 0f))
        {
            mFactor = Mathf.Clamp01(mFactor);
            Sample(mFactor, true);
            enabled = false;
            Finish();
        }
        else
        {
            Sample(mFactor, false);
        }
    }

    // Runs onFinished with current set; delegates added while it runs stay for the next time.
    void Finish()
    {
        if (current == this)
        {
            return;
        }
        UITweener before = current;
        current = this;
        try
        {
            List<EventDelegate> ran = new List<EventDelegate>(onFinished);
            onFinished.Clear();
            EventDelegate.Execute(ran);
            foreach (EventDelegate ed in ran)
            {
                if (ed != null && !onFinished.Contains(ed))
                {
                    onFinished.Add(ed);
                }
            }
        }
        finally
        {
            current = before;
        }
    }

    public void SetOnFinished(EventDelegate.Callback del)
    {
        EventDelegate.Set(onFinished, del);
    }

    public void Sample(float factor, bool isFinished)
    {
        float val = Mathf.Clamp01(factor);
        switch (method)
        {
            case Method.EaseIn:
                val = 1f - Mathf.Sin(0.5f * Pi * (1f - val));
                break;
            case Method.EaseOut:
                val = Mathf.Sin(0.5f * Pi * val);
                break;
            case Method.EaseInOut:
                val = val - Mathf.Sin(2f * Pi * val) / (2f * Pi);
                break;
            case Method.BounceIn:
                val = 1f - Bounce(1f - val);
                break;
            case Method.BounceOut:
                val = Bounce(val);
                break;
        }
        OnUpdate(val, isFinished);
    }

    // A ball dropped from 1 that bounces three times before settling at 1.
    static float Bounce(float t)
    {
        if (t < 1f / 2.75f)
        {
            return 7.5625f * t * t;
        }
        if (t < 2f / 2.75f)
        {
            t -= 1.5f / 2.75f;
            return 7.5625f * t * t + 0.75f;
        }
        if (t < 2.5f / 2.75f)
        {
            t -= 2.25f / 2.75f;
            return 7.5625f * t * t + 0.9375f;
        }
        t -= 2.625f / 2.75f;
        return 7.5625f * t * t + 0.984375f;
    }

    public void PlayForward()
    {
        Play(true);
    }

    /// <summary>
    /// NGUI's Play steps the tween once straight away. Here the first step waits for the next
    /// Update.
    /// </summary>
    public void Play(bool forward)
    {
        mSign = forward ? 1f : -1f;
        if (!enabled)
        {
            enabled = true;
            mStarted = false;
        }
    }

    // Plays back the way it came when it has moved from the start, else forward.
    public void Toggle()
    {
        mSign = mFactor > 0f ? -mSign : 1f;
        enabled = true;
    }

    // Back to the start of the current direction, with the delay to wait again.
    public void ResetToBeginning()
    {
        mStarted = false;
        mFactor = mSign < 0f ? 1f : 0f;
        Sample(mFactor, false);
    }

    protected abstract void OnUpdate(float factor, bool isFinished);

    protected static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if (comp == null)
        {
            comp = go.AddComponent<T>();
        }
        comp.mStarted = false;
        comp.duration = duration;
        comp.mFactor = 0f;
        comp.mSign = 1f;
        comp.style = Style.Once;
        comp.enabled = true;
        return comp;
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    public Vector3 value
    {
        get { return transform.localPosition; }
        set { transform.localPosition = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = from * (1f - factor) + to * factor;
    }

    // Tweens go's local position from where it is to pos; with no duration it is there at once.
    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        TweenPosition comp = Begin<TweenPosition>(go, duration);
        comp.from = comp.value;
        comp.to = pos;
        if (duration <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    public Vector3 value
    {
        get { return transform.localScale; }
        set { transform.localScale = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = from * (1f - factor) + to * factor;
    }
}

public class TweenRotation : UITweener
{
    // Euler angles in degrees.
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        transform.localRotation = Quaternion.Euler(from * (1f - factor) + to * factor);
    }
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    UIRect mRect;

    // The alpha of the widget or panel on this object, else of the first one below it.
    public float value
    {
        get
        {
            UIRect r = Rect();
            return r != null ? r.alpha : 1f;
        }
        set
        {
            UIRect r = Rect();
            if (r != null)
            {
                r.alpha = value;
            }
        }
    }

    UIRect Rect()
    {
        if (mRect == null)
        {
            mRect = GetComponent<UIRect>();
            if (mRect == null)
            {
                mRect = GetComponentInChildren<UIRect>();
            }
        }
        return mRect;
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Mathf.Lerp(from, to, factor);
    }
}

public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        // Only a UIWidget is coloured here. NGUI's TweenColor also colours a Light, a
        // SpriteRenderer or a material on the object.
        UIWidget w = GetComponent<UIWidget>();
        if (w != null)
        {
            w.color = new Color(Mathf.Lerp(from.r, to.r, factor), Mathf.Lerp(from.g, to.g, factor), Mathf.Lerp(from.b, to.b, factor), Mathf.Lerp(from.a, to.a, factor));
        }
    }
}

// Reveals the text of the label on this object a few characters at a time, colour tags whole.
public class TypewriterEffect : MonoBehaviour
{
    static readonly Regex Tag = new Regex(@"\G\[(?:[0-9A-Fa-f]{6}|[0-9A-Fa-f]{8}|-|/?[bisuc]|/?sub|/?sup|url=[^\]]*|/url)\]");

    public int charsPerSecond = 20;

    UILabel mLabel;
    string mFullText;
    int mShown;
    float mNext;
    bool mReset = true;
    bool mActive;

    public void ResetToBeginning()
    {
        mReset = true;
        mActive = true;
    }

    void OnEnable()
    {
        mReset = true;
        mActive = true;
    }

    void Update()
    {
        if (!mActive)
        {
            return;
        }
        if (mLabel == null)
        {
            mLabel = GetComponent<UILabel>();
            if (mLabel == null)
            {
                return;
            }
        }
        if (mReset)
        {
            mReset = false;
            mFullText = mLabel.text;
            mShown = 0;
            mNext = 0f;
        }
        mNext -= RealTime.deltaTime;
        while (mShown < mFullText.Length && mNext <= 0f)
        {
            Match m = Tag.Match(mFullText, mShown);
            mShown += m.Success ? m.Length : 1;
            if (!m.Success)
            {
                mNext += 1f / Mathf.Max(1, charsPerSecond);
            }
        }
        mLabel.text = mFullText.Substring(0, mShown);
        if (mShown >= mFullText.Length)
        {
            mActive = false;
        }
    }
}
