// Stand-in for LeanTween's LTDescr and LeanTweenType: one running tween, its settings (ease, delay,
// loops) and callbacks, and the easing curves that it applies.
using System;
using UnityEngine;

public enum LeanTweenType
{
    linear,
    easeOutQuad,
    easeInQuad,
    easeInOutQuad,
    easeInCubic,
    easeOutCubic,
    easeOutQuart,
    easeInExpo,
    easeOutExpo,
    easeInBack,
    easeOutBack,
    easeInOutBack,
    pingPong
}

public class LTDescr
{
    internal enum Kind
    {
        ValueFloat,
        ValueColor,
        ValueVector3,
        Scale,
        MoveLocal,
        MoveLocalX,
        MoveLocalY,
        RotateY,
        Color,
        Delay
    }

    /// <summary>Legs left to run: 0 runs once, a negative count loops until cancelled.</summary>
    public int loopCount;
    /// <summary>pingPong runs the legs forth and back; otherwise each loop restarts.</summary>
    public LeanTweenType loopType;

    readonly int tweenId;
    readonly Kind kind;
    readonly float time;
    internal readonly GameObject target;
    internal readonly bool hasTarget;
    internal bool removed;

    readonly float[] from = new float[4];
    readonly float[] to = new float[4];
    bool fromSet;
    bool started;
    float delay;
    float passed;
    bool reverse;
    LeanTweenType ease = LeanTweenType.linear;
    AnimationCurve curve;

    internal Action<float> onUpdateFloat;
    internal Action<Color> onUpdateColor;
    Action<Vector3> onUpdateVector3;
    Action onComplete;
    Action<object> onCompleteObject;

    internal LTDescr(int id, GameObject target, Kind kind, float time)
    {
        tweenId = id;
        this.target = target;
        hasTarget = !ReferenceEquals(target, null);
        this.kind = kind;
        this.time = time;
    }

    public int id
    {
        get { return tweenId; }
    }

    public int uniqueId
    {
        get { return tweenId; }
    }

    public LTDescr setEase(LeanTweenType easeType)
    {
        ease = easeType;
        curve = null;
        return this;
    }

    public LTDescr setEase(AnimationCurve easeCurve)
    {
        curve = easeCurve;
        return this;
    }

    public LTDescr setEaseOutCubic()
    {
        return setEase(LeanTweenType.easeOutCubic);
    }

    public LTDescr setDelay(float delay)
    {
        this.delay = delay;
        return this;
    }

    public LTDescr setLoopPingPong()
    {
        loopType = LeanTweenType.pingPong;
        // This always sets loopCount to -1, losing any count set earlier. LeanTween keeps a
        // nonzero count and sets -1 only when the count is 0.
        loopCount = -1;
        return this;
    }

    public LTDescr setOnUpdate(Action<Vector3> onUpdate)
    {
        onUpdateVector3 = onUpdate;
        return this;
    }

    public LTDescr setOnUpdateVector3(Action<Vector3> onUpdate)
    {
        onUpdateVector3 = onUpdate;
        return this;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }

    public LTDescr setOnComplete(Action<object> onComplete)
    {
        onCompleteObject = onComplete;
        return this;
    }

    internal void SetFrom(float a, float b, float c, float d)
    {
        from[0] = a; from[1] = b; from[2] = c; from[3] = d;
        fromSet = true;
    }

    internal void SetTo(float a, float b, float c, float d)
    {
        to[0] = a; to[1] = b; to[2] = c; to[3] = d;
    }

    internal void CallOnComplete()
    {
        onComplete?.Invoke();
        // The object callback always receives null here. LeanTween passes the value set through
        // setOnCompleteParam, which this class does not have.
        onCompleteObject?.Invoke(null);
    }

    /// <summary>Advances the tween by dt seconds and applies its value; true once it has ended.</summary>
    internal bool Step(float dt)
    {
        if (delay > 0f)
        {
            delay -= dt;
            if (delay > 0f)
            {
                return false;
            }
            dt = -delay;
        }
        if (!started)
        {
            started = true;
            if (!fromSet)
            {
                ReadFrom();
            }
        }
        if (kind == Kind.Delay)
        {
            return true;
        }

        passed += dt;
        while (true)
        {
            float ratio = time > 0f ? Mathf.Clamp01(passed / time) : 1f;
            Apply(reverse ? 1f - ratio : ratio);
            if (ratio < 1f)
            {
                return false;
            }
            if (loopCount == 0 || (loopCount > 0 && --loopCount == 0))
            {
                return true;
            }
            passed = time > 0f ? passed - time : 0f;
            if (loopType == LeanTweenType.pingPong)
            {
                reverse = !reverse;
            }
            if (time <= 0f || passed <= 0f)
            {
                // The next leg starts from the end just applied.
                return false;
            }
        }
    }

    /// <summary>A tween on an object starts from the object's value when its delay is over.</summary>
    void ReadFrom()
    {
        Transform t = hasTarget ? target.transform : null;
        switch (kind)
        {
            case Kind.Scale:
                SetFrom(t.localScale.x, t.localScale.y, t.localScale.z, 0f);
                break;
            case Kind.MoveLocal:
                SetFrom(t.localPosition.x, t.localPosition.y, t.localPosition.z, 0f);
                break;
            case Kind.MoveLocalX:
                SetFrom(t.localPosition.x, 0f, 0f, 0f);
                break;
            case Kind.MoveLocalY:
                SetFrom(t.localPosition.y, 0f, 0f, 0f);
                break;
            case Kind.RotateY:
                float y = t.eulerAngles.y;
                SetFrom(y, 0f, 0f, 0f);
                // The rotation takes the shorter way round.
                if (to[0] - y > 180f)
                {
                    to[0] -= 360f;
                }
                else if (y - to[0] > 180f)
                {
                    to[0] += 360f;
                }
                break;
            case Kind.Color:
                Color c = GetColor();
                SetFrom(c.r, c.g, c.b, c.a);
                break;
        }
    }

    float Value(int i, float ratio)
    {
        float f = curve != null ? curve.Evaluate(ratio) : Ease(ease, ratio);
        return from[i] + (to[i] - from[i]) * f;
    }

    void Apply(float ratio)
    {
        Transform t = hasTarget ? target.transform : null;
        switch (kind)
        {
            case Kind.ValueFloat:
                onUpdateFloat?.Invoke(Value(0, ratio));
                break;
            case Kind.ValueColor:
                onUpdateColor?.Invoke(new Color(Value(0, ratio), Value(1, ratio), Value(2, ratio), Value(3, ratio)));
                break;
            case Kind.ValueVector3:
                break;
            case Kind.Scale:
                t.localScale = new Vector3(Value(0, ratio), Value(1, ratio), Value(2, ratio));
                break;
            case Kind.MoveLocal:
                t.localPosition = new Vector3(Value(0, ratio), Value(1, ratio), Value(2, ratio));
                break;
            case Kind.MoveLocalX:
                t.localPosition = new Vector3(Value(0, ratio), t.localPosition.y, t.localPosition.z);
                break;
            case Kind.MoveLocalY:
                t.localPosition = new Vector3(t.localPosition.x, Value(0, ratio), t.localPosition.z);
                break;
            case Kind.RotateY:
                Vector3 e = t.eulerAngles;
                t.eulerAngles = new Vector3(e.x, Value(0, ratio), e.z);
                break;
            case Kind.Color:
                SetColor(new Color(Value(0, ratio), Value(1, ratio), Value(2, ratio), Value(3, ratio)));
                break;
        }
        if (onUpdateVector3 != null)
        {
            onUpdateVector3(new Vector3(Value(0, ratio), Value(1, ratio), Value(2, ratio)));
        }
    }

    /// <summary>The color of an NGUI widget on the target, or else of its renderer's material.</summary>
    Color GetColor()
    {
        var widget = target.GetComponent<UIWidget>();
        if (widget != null)
        {
            return widget.color;
        }
        var renderer = target.GetComponent<Renderer>();
        return renderer != null ? renderer.material.color : new Color(1f, 1f, 1f, 1f);
    }

    void SetColor(Color c)
    {
        var widget = target.GetComponent<UIWidget>();
        if (widget != null)
        {
            widget.color = c;
            return;
        }
        var renderer = target.GetComponent<Renderer>();
        if (renderer != null)
        {
            renderer.material.color = c;
        }
    }

    /// <summary>The eased share (0 to 1, beyond for back eases) of the way at ratio t.</summary>
    internal static float Ease(LeanTweenType type, float t)
    {
        const float back = 1.70158f;
        switch (type)
        {
            case LeanTweenType.easeInQuad:
                return t * t;
            case LeanTweenType.easeOutQuad:
                return t * (2f - t);
            case LeanTweenType.easeInOutQuad:
                return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
            case LeanTweenType.easeInCubic:
                return t * t * t;
            case LeanTweenType.easeOutCubic:
                return 1f - (1f - t) * (1f - t) * (1f - t);
            case LeanTweenType.easeOutQuart:
                return 1f - (1f - t) * (1f - t) * (1f - t) * (1f - t);
            case LeanTweenType.easeInExpo:
                return t <= 0f ? 0f : (float)Math.Pow(2.0, 10.0 * (t - 1.0));
            case LeanTweenType.easeOutExpo:
                return t >= 1f ? 1f : 1f - (float)Math.Pow(2.0, -10.0 * t);
            case LeanTweenType.easeInBack:
                return t * t * ((back + 1f) * t - back);
            case LeanTweenType.easeOutBack:
                float u = t - 1f;
                return u * u * ((back + 1f) * u + back) + 1f;
            case LeanTweenType.easeInOutBack:
                const float b2 = back * 1.525f;
                if (t < 0.5f)
                {
                    float s = 2f * t;
                    return 0.5f * s * s * ((b2 + 1f) * s - b2);
                }
                float r = 2f * t - 2f;
                return 0.5f * (r * r * ((b2 + 1f) * r + b2) + 2f);
            default:
                return t;
        }
    }
}
