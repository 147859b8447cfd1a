// Stand-in for NGUI's helpers NGUITools, NGUIText, NGUIMath, BetterList<T> and RealTime: child
// creation and lookups over the real Transform hierarchy, colour encoding, widget bounds measured
// from the widgets' sizes and local positions (rotation ignored), and real-time clocks.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
    // A new empty child of parent, on parent's layer, at the parent's origin.
    public static GameObject AddChild(GameObject parent)
    {
        GameObject go = new GameObject();
        Attach(parent, go);
        return go;
    }

    // A copy of prefab (named by Instantiate) as a child of parent, at the parent's origin.
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab);
        Attach(parent, go);
        return go;
    }

    static void Attach(GameObject parent, GameObject go)
    {
        if (parent == null)
        {
            return;
        }
        Transform t = go.transform;
        t.SetParent(parent.transform, false);
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        go.layer = parent.layer;
    }

    public static void DestroyChildren(this Transform t)
    {
        for (int i = t.childCount - 1; i >= 0; i--)
        {
            Transform child = t.GetChild(i);
            child.SetParent(null, false);
            Object.Destroy(child.gameObject);
        }
    }

    public static int CalculateNextDepth(GameObject go)
    {
        int depth = -1;
        foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>(true))
        {
            depth = Mathf.Max(depth, w.depth);
        }
        return depth + 1;
    }

    public static T FindInParents<T>(GameObject go) where T : Component
    {
        return go == null ? null : FindInParents<T>(go.transform);
    }

    public static T FindInParents<T>(Transform t) where T : Component
    {
        for (; t != null; t = t.parent)
        {
            T comp = t.GetComponent<T>();
            if (comp != null)
            {
                return comp;
            }
        }
        return null;
    }

    public static void SetLayer(GameObject go, int layer)
    {
        go.layer = layer;
        Transform t = go.transform;
        for (int i = 0; i < t.childCount; i++)
        {
            SetLayer(t.GetChild(i).gameObject, layer);
        }
    }

    // The camera of the UICamera on that layer, else of any UICamera, else the main camera.
    public static Camera FindCameraForLayer(int layer)
    {
        Camera any = null;
        foreach (UICamera uc in UICamera.list)
        {
            Camera cam = uc != null ? uc.cachedCamera : null;
            if (cam == null)
            {
                continue;
            }
            if (cam.gameObject.layer == layer)
            {
                return cam;
            }
            if (any == null)
            {
                any = cam;
            }
        }
        return any != null ? any : Camera.main;
    }
}

public static class NGUIText
{
    public enum Alignment
    {
        Automatic,
        Left,
        Center,
        Right,
        Justified,
    }

    // "RRGGBB" as NGUI's [RRGGBB] colour tags use it.
    public static string EncodeColor(Color c)
    {
        int r = Mathf.RoundToInt(Mathf.Clamp01(c.r) * 255f);
        int g = Mathf.RoundToInt(Mathf.Clamp01(c.g) * 255f);
        int b = Mathf.RoundToInt(Mathf.Clamp01(c.b) * 255f);
        return r.ToString("X2") + g.ToString("X2") + b.ToString("X2");
    }
}

public static class NGUIMath
{
    public static int RepeatIndex(int val, int max)
    {
        if (max < 1)
        {
            return 0;
        }
        val %= max;
        return val < 0 ? val + max : val;
    }

    // Offset of a pivot inside a rectangle: x 0 (left) to 1 (right), y 0 (bottom) to 1 (top).
    public static Vector2 GetPivotOffset(UIWidget.Pivot pv)
    {
        Vector2 v = Vector2.zero;
        if (pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Bottom)
        {
            v.x = 0.5f;
        }
        else if (pv == UIWidget.Pivot.TopRight || pv == UIWidget.Pivot.Right || pv == UIWidget.Pivot.BottomRight)
        {
            v.x = 1f;
        }
        if (pv == UIWidget.Pivot.Left || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Right)
        {
            v.y = 0.5f;
        }
        else if (pv == UIWidget.Pivot.TopLeft || pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.TopRight)
        {
            v.y = 1f;
        }
        return v;
    }

    public static Bounds CalculateRelativeWidgetBounds(Transform content)
    {
        return CalculateRelativeWidgetBounds(content, content, false);
    }

    public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content)
    {
        return CalculateRelativeWidgetBounds(relativeTo, content, false);
    }

    // Box around the rectangles of the widgets under content, in relativeTo's local space.
    public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content, bool considerInactive)
    {
        if (content == null || relativeTo == null)
        {
            return new Bounds(Vector3.zero, Vector3.zero);
        }
        bool any = false;
        Vector3 min = Vector3.zero;
        Vector3 max = Vector3.zero;
        foreach (UIWidget w in content.GetComponentsInChildren<UIWidget>(considerInactive))
        {
            if (!considerInactive && !w.enabled)
            {
                continue;
            }
            Vector2 po = GetPivotOffset(w.pivot);
            Vector3 scale;
            Vector3 origin = RelativePoint(relativeTo, w.transform, out scale);
            float x0 = origin.x - po.x * w.width * scale.x;
            float y0 = origin.y - po.y * w.height * scale.y;
            float x1 = x0 + w.width * scale.x;
            float y1 = y0 + w.height * scale.y;
            Vector3 a = new Vector3(Mathf.Min(x0, x1), Mathf.Min(y0, y1), origin.z);
            Vector3 b = new Vector3(Mathf.Max(x0, x1), Mathf.Max(y0, y1), origin.z);
            if (!any)
            {
                min = a;
                max = b;
                any = true;
            }
            else
            {
                min = Vector3.Min(min, a);
                max = Vector3.Max(max, b);
            }
        }
        if (!any)
        {
            return new Bounds(Vector3.zero, Vector3.zero);
        }
        return new Bounds((min + max) * 0.5f, max - min);
    }

    // Where t's origin lies in relativeTo's local space, and the scale between them, walking up
    // the parents by local position and scale. A t outside relativeTo is measured from the root.
    internal static Vector3 RelativePoint(Transform relativeTo, Transform t, out Vector3 scale)
    {
        Vector3 p = Vector3.zero;
        scale = Vector3.one;
        for (Transform c = t; c != null && c != relativeTo; c = c.parent)
        {
            p = Vector3.Scale(p, c.localScale) + c.localPosition;
            scale = Vector3.Scale(scale, c.localScale);
        }
        return p;
    }
}

// NGUI's growable list: the game reads size and indexes it directly.
public class BetterList<T> : IEnumerable<T>
{
    public T[] buffer = new T[0];
    public int size;

    public T this[int i]
    {
        get { return buffer[i]; }
        set { buffer[i] = value; }
    }

    public void Add(T item)
    {
        if (size == buffer.Length)
        {
            System.Array.Resize(ref buffer, size == 0 ? 8 : size * 2);
        }
        buffer[size++] = item;
    }

    public bool Remove(T item)
    {
        EqualityComparer<T> cmp = EqualityComparer<T>.Default;
        for (int i = 0; i < size; i++)
        {
            if (cmp.Equals(buffer[i], item))
            {
                size--;
                System.Array.Copy(buffer, i + 1, buffer, i, size - i);
                buffer[size] = default(T);
                return true;
            }
        }
        return false;
    }

    public IEnumerator<T> GetEnumerator()
    {
        for (int i = 0; i < size; i++)
        {
            yield return buffer[i];
        }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}

// NGUI's clock that ignores Time.timeScale: deltaTime is the real time between this frame and
// the one before.
public static class RealTime
{
    static int mFrame = -1;
    static float mLastTime;
    static float mDelta;

    public static float time
    {
        get { return Time.realtimeSinceStartup; }
    }

    public static float deltaTime
    {
        get
        {
            int frame = Time.frameCount;
            if (frame != mFrame)
            {
                float now = Time.realtimeSinceStartup;
                if (frame == mFrame + 1)
                {
                    mDelta = now - mLastTime;
                }
                else
                {
                    mDelta = Time.timeScale > 0f ? Time.deltaTime / Time.timeScale : 0f;
                }
                mFrame = frame;
                mLastTime = now;
            }
            return mDelta;
        }
    }
}
