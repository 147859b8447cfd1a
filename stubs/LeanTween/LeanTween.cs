// Stand-in for the LeanTween library: the tweens that the game starts (move, scale, rotate, color,
// value, delayed calls) are stepped frame by frame with Time.deltaTime by a hidden MonoBehaviour,
// apply their values to the target and call their update and completion callbacks.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class LeanTween
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();
    static int lastId;
    static LeanTweenRunner runner;

    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
    {
        var d = Add(gameObject, LTDescr.Kind.ValueFloat, time);
        d.SetFrom(from, 0f, 0f, 0f);
        d.SetTo(to, 0f, 0f, 0f);
        d.onUpdateFloat = callOnUpdate;
        return d;
    }

    public static LTDescr value(GameObject gameObject, Action<Color> callOnUpdate, Color from, Color to, float time)
    {
        var d = Add(gameObject, LTDescr.Kind.ValueColor, time);
        d.SetFrom(from.r, from.g, from.b, from.a);
        d.SetTo(to.r, to.g, to.b, to.a);
        d.onUpdateColor = callOnUpdate;
        return d;
    }

    public static LTDescr value(GameObject gameObject, Vector3 from, Vector3 to, float time)
    {
        var d = Add(gameObject, LTDescr.Kind.ValueVector3, time);
        d.SetFrom(from.x, from.y, from.z, 0f);
        d.SetTo(to.x, to.y, to.z, 0f);
        return d;
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        var d = Add(gameObject, LTDescr.Kind.Scale, time);
        d.SetTo(to.x, to.y, to.z, 0f);
        return d;
    }

    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
    {
        var d = Add(gameObject, LTDescr.Kind.MoveLocal, time);
        d.SetTo(to.x, to.y, to.z, 0f);
        return d;
    }

    public static LTDescr moveLocalX(GameObject gameObject, float to, float time)
    {
        var d = Add(gameObject, LTDescr.Kind.MoveLocalX, time);
        d.SetTo(to, 0f, 0f, 0f);
        return d;
    }

    public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
    {
        var d = Add(gameObject, LTDescr.Kind.MoveLocalY, time);
        d.SetTo(to, 0f, 0f, 0f);
        return d;
    }

    public static LTDescr rotateY(GameObject gameObject, float to, float time)
    {
        var d = Add(gameObject, LTDescr.Kind.RotateY, time);
        d.SetTo(to, 0f, 0f, 0f);
        return d;
    }

    public static LTDescr color(GameObject gameObject, Color to, float time)
    {
        var d = Add(gameObject, LTDescr.Kind.Color, time);
        d.SetTo(to.r, to.g, to.b, to.a);
        return d;
    }

    public static LTDescr delayedCall(float delayTime, Action callback)
    {
        var d = Add(null, LTDescr.Kind.Delay, 0f);
        d.setDelay(delayTime);
        d.setOnComplete(callback);
        return d;
    }

    /// <summary>Stops the tween with this id without calling its completion.</summary>
    public static void cancel(int uniqueId)
    {
        cancel(null, uniqueId, false);
    }

    /// <summary>Stops the tween with this id; ids are never reused, so the object is not checked.</summary>
    public static void cancel(GameObject gameObject, int uniqueId, bool callOnComplete)
    {
        for (int i = 0; i < tweens.Count; i++)
        {
            var d = tweens[i];
            if (d.uniqueId != uniqueId)
            {
                continue;
            }
            tweens.RemoveAt(i);
            d.removed = true;
            if (callOnComplete)
            {
                d.CallOnComplete();
            }
            return;
        }
    }

    public static void cancelAll()
    {
        foreach (var d in tweens)
        {
            d.removed = true;
        }
        tweens.Clear();
    }

    static LTDescr Add(GameObject target, LTDescr.Kind kind, float time)
    {
        if (runner == null)
        {
            var go = new GameObject("~LeanTween");
            UnityEngine.Object.DontDestroyOnLoad(go);
            runner = go.AddComponent<LeanTweenRunner>();
        }
        lastId++;
        if (lastId <= 0)
        {
            lastId = 1;
        }
        var d = new LTDescr(lastId, target, kind, time);
        tweens.Add(d);
        return d;
    }

    /// <summary>Steps every running tween by one frame; the hidden runner calls it from Update.</summary>
    internal static void Update()
    {
        if (tweens.Count == 0)
        {
            return;
        }
        float dt = Time.deltaTime;
        // Callbacks may start or cancel tweens, so the frame works on a copy.
        var running = tweens.ToArray();
        foreach (var d in running)
        {
            if (d.removed)
            {
                continue;
            }
            if (d.hasTarget && d.target == null)
            {
                // The target was destroyed: the tween ends quietly.
                Remove(d);
                continue;
            }
            if (d.Step(dt))
            {
                Remove(d);
                d.CallOnComplete();
            }
        }
    }

    static void Remove(LTDescr d)
    {
        d.removed = true;
        tweens.Remove(d);
    }
}

/// <summary>The hidden behaviour on the "~LeanTween" object that steps the tweens each frame.</summary>
internal class LeanTweenRunner : MonoBehaviour
{
    void Update()
    {
        LeanTween.Update();
    }
}
