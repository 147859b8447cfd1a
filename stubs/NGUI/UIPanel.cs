// Stand-in for NGUI's UIPanel, UIRoot, UIScrollView, UIDragScrollView and SpringPanel: a panel
// keeps its alpha, depth and clip region; scrolling really moves the panel and shifts its clip
// offset the opposite way, as NGUI does; the root scales itself to its height. Nothing is drawn.
using UnityEngine;

public class UIPanel : UIRect
{
    float mAlpha = 1f;
    int mDepth;
    Vector2 mClipOffset = Vector2.zero;

    // Centre x, y and size w, h of the clip region in the panel's own space, before the offset.
    public Vector4 baseClipRegion = new Vector4(0f, 0f, 300f, 200f);

    public override float alpha
    {
        get { return mAlpha; }
        set { mAlpha = Mathf.Clamp01(value); }
    }

    public int depth
    {
        get { return mDepth; }
        set { mDepth = value; }
    }

    public Vector2 clipOffset
    {
        get { return mClipOffset; }
        set { mClipOffset = value; }
    }

    // The clip region as it now stands, with the offset: centre x, y and size w, h.
    public Vector4 finalClipRegion
    {
        get { return new Vector4(baseClipRegion.x + mClipOffset.x, baseClipRegion.y + mClipOffset.y, baseClipRegion.z, baseClipRegion.w); }
    }

    // The nearest panel above this one.
    public UIPanel parentPanel
    {
        get
        {
            Transform p = cachedTransform.parent;
            return p != null ? NGUITools.FindInParents<UIPanel>(p) : null;
        }
    }

    // Puts the clip region's lower left corner at x, y with the given size.
    public void SetRect(float x, float y, float width, float height)
    {
        baseClipRegion = new Vector4(x + width * 0.5f, y + height * 0.5f, width, height);
    }

    // NGUI rebuilds its draw calls here; nothing is drawn.
    public void RebuildAllDrawCalls()
    {
    }
}

public class UIRoot : MonoBehaviour
{
    public int manualHeight = 720;

    public int activeHeight
    {
        get { return manualHeight; }
    }

    void Start()
    {
        UpdateScale();
    }

    void Update()
    {
        UpdateScale();
    }

    // The root scales its content so that activeHeight units fill the screen's height of 2 units.
    void UpdateScale()
    {
        float size = 2f / activeHeight;
        transform.localScale = new Vector3(size, size, size);
    }
}

public class UIScrollView : MonoBehaviour
{
    public enum Movement
    {
        Horizontal,
        Vertical,
        Unrestricted,
    }

    public delegate void OnDragNotification();

    public Movement movement = Movement.Horizontal;
    public bool restrictWithinPanel = true;
    public OnDragNotification onDragFinished;

    UIPanel mPanel;

    public UIPanel panel
    {
        get
        {
            if (mPanel == null)
            {
                mPanel = GetComponent<UIPanel>();
            }
            return mPanel;
        }
    }

    // Shows the start of the content: its top left corner at the clip region's top left.
    public void ResetPosition()
    {
        DisableSpring();
        SetDragAmount(0f, 0f, false);
    }

    // 0 puts the content's left (top) edge at the clip's left (top) edge, 1 its right (bottom)
    // edge at the clip's right (bottom) edge.
    public void SetDragAmount(float x, float y, bool updateScrollbars)
    {
        UIPanel p = panel;
        Bounds b = NGUIMath.CalculateRelativeWidgetBounds(transform, transform);
        if (p == null || b.size.x == 0f && b.size.y == 0f)
        {
            return;
        }
        Vector4 cr = p.baseClipRegion;
        float cx = cr.x + p.clipOffset.x;
        float cy = cr.y + p.clipOffset.y;
        float hx = cr.z * 0.5f;
        float hy = cr.w * 0.5f;
        Vector3 shift = Vector3.zero;
        if (movement != Movement.Vertical)
        {
            float wantX = Mathf.Lerp(b.min.x + hx, b.max.x - hx, x);
            shift.x = cx - wantX;
        }
        if (movement != Movement.Horizontal)
        {
            float wantY = Mathf.Lerp(b.max.y - hy, b.min.y + hy, y);
            shift.y = cy - wantY;
        }
        MoveRelative(shift);
    }

    // Moves the content by delta on screen: the panel moves and its clip offset goes back.
    public void MoveRelative(Vector3 relative)
    {
        transform.localPosition = transform.localPosition + relative;
        UIPanel p = panel;
        if (p != null)
        {
            Vector2 co = p.clipOffset;
            co.x -= relative.x;
            co.y -= relative.y;
            p.clipOffset = co;
        }
    }

    public void DisableSpring()
    {
        SpringPanel sp = GetComponent<SpringPanel>();
        if (sp != null)
        {
            sp.enabled = false;
        }
    }
}

// Forwards drags on a widget to the scroll view that shows it.
public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;
    bool mDragging;

    void OnDrag(Vector2 delta)
    {
        if (scrollView == null || !scrollView.enabled)
        {
            return;
        }
        mDragging = true;
        Vector3 d = new Vector3(delta.x, delta.y, 0f);
        if (scrollView.movement == UIScrollView.Movement.Horizontal)
        {
            d.y = 0f;
        }
        else if (scrollView.movement == UIScrollView.Movement.Vertical)
        {
            d.x = 0f;
        }
        scrollView.MoveRelative(d);
    }

    void OnPress(bool pressed)
    {
        if (!pressed && mDragging)
        {
            mDragging = false;
            if (scrollView != null && scrollView.onDragFinished != null)
            {
                scrollView.onDragFinished();
            }
        }
    }
}

// Springs a panel to a target position, shifting its clip offset the opposite way.
public class SpringPanel : MonoBehaviour
{
    public Vector3 target = Vector3.zero;
    public float strength = 10f;

    UIPanel mPanel;

    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = go.GetComponent<SpringPanel>();
        if (sp == null)
        {
            sp = go.AddComponent<SpringPanel>();
        }
        sp.target = pos;
        sp.strength = strength;
        sp.enabled = true;
        return sp;
    }

    void Update()
    {
        if (mPanel == null)
        {
            mPanel = GetComponent<UIPanel>();
        }
        Transform t = transform;
        Vector3 before = t.localPosition;
        float f = 1f - (float)System.Math.Exp(-strength * RealTime.deltaTime);
        Vector3 after = before + (target - before) * f;
        bool done = (target - after).sqrMagnitude < 0.01f;
        if (done)
        {
            after = target;
        }
        t.localPosition = after;
        if (mPanel != null)
        {
            Vector2 co = mPanel.clipOffset;
            co.x -= after.x - before.x;
            co.y -= after.y - before.y;
            mPanel.clipOffset = co;
        }
        if (done)
        {
            enabled = false;
        }
    }
}
