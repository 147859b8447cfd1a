// Stand-in for NGUI's UIGrid and UITable: Reposition really lays out the children (the active ones
// unless hideInactive is off), in transform order or sorted, in fixed cells (grid) or in rows and
// columns sized by each child's widget bounds (table), then calls onReposition.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : UILayoutBase
{
    public enum Arrangement
    {
        Horizontal,
        Vertical,
    }

    public enum Sorting
    {
        None,
        Alphabetic,
        Horizontal,
        Vertical,
    }

    public Arrangement arrangement = Arrangement.Horizontal;
    public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;


    public override void Reposition()
    {
        repositionNow = false;
        List<Transform> list = GetChildList();
        int x = 0;
        int y = 0;
        int maxX = 0;
        int maxY = 0;
        Vector3[] cells = new Vector3[list.Count];
        for (int i = 0; i < list.Count; i++)
        {
            cells[i] = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * x, -cellHeight * y, 0f)
                : new Vector3(cellWidth * y, -cellHeight * x, 0f);
            maxX = Mathf.Max(maxX, x);
            maxY = Mathf.Max(maxY, y);
            if (++x >= maxPerLine && maxPerLine > 0)
            {
                x = 0;
                y++;
            }
        }

        // Shift so that the pivot of the laid-out block sits at the grid's origin.
        Vector2 po = NGUIMath.GetPivotOffset(pivot);
        float spanX = arrangement == Arrangement.Horizontal ? maxX * cellWidth : maxY * cellWidth;
        float spanY = arrangement == Arrangement.Horizontal ? maxY * cellHeight : maxX * cellHeight;
        float fx = Mathf.Lerp(0f, spanX, po.x);
        float fy = Mathf.Lerp(-spanY, 0f, po.y);
        for (int i = 0; i < list.Count; i++)
        {
            Transform t = list[i];
            Vector3 pos = t.localPosition;
            pos.x = cells[i].x - fx;
            pos.y = cells[i].y - fy;
            t.localPosition = pos;
        }
        if (onReposition != null)
        {
            onReposition();
        }
    }
}

public class UITable : UILayoutBase
{
    public enum Direction
    {
        Down,
        Up,
    }

    public int columns;
    public Direction direction = Direction.Down;
    public Vector2 padding = Vector2.zero;


    // Each child takes a cell as wide as the widest child of its column and as tall as the
    // tallest of its row, plus padding on every side; its widgets' box starts at the cell's
    // top left (bottom left going up).
    public override void Reposition()
    {
        repositionNow = false;
        List<Transform> list = GetChildList();
        int count = list.Count;
        int cols = columns > 0 ? columns : Mathf.Max(count, 1);
        int rows = (count + cols - 1) / cols;
        Vector3[] mins = new Vector3[count];
        Vector3[] maxs = new Vector3[count];
        float[] colWidth = new float[cols];
        float[] rowHeight = new float[Mathf.Max(rows, 1)];
        for (int i = 0; i < count; i++)
        {
            Transform t = list[i];
            Bounds b = NGUIMath.CalculateRelativeWidgetBounds(t, t, !hideInactive);
            mins[i] = Vector3.Scale(b.min, t.localScale);
            maxs[i] = Vector3.Scale(b.max, t.localScale);
            colWidth[i % cols] = Mathf.Max(colWidth[i % cols], maxs[i].x - mins[i].x);
            rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], maxs[i].y - mins[i].y);
        }
        float y = 0f;
        for (int r = 0; r < rows; r++)
        {
            float x = 0f;
            for (int c = 0; c < cols && r * cols + c < count; c++)
            {
                int i = r * cols + c;
                Transform t = list[i];
                Vector3 pos = t.localPosition;
                pos.x = x + padding.x - mins[i].x;
                pos.y = direction == Direction.Down
                    ? -(y + padding.y) - maxs[i].y
                    : y + padding.y - mins[i].y;
                t.localPosition = pos;
                x += colWidth[c] + padding.x * 2f;
            }
            y += rowHeight[r] + padding.y * 2f;
        }
        if (onReposition != null)
        {
            onReposition();
        }
    }
}

// What the grid and the table share: the children to lay out, and laying them out at Start and
// whenever repositionNow is set.
public abstract class UILayoutBase : MonoBehaviour
{
    public delegate void OnReposition();

    public UIGrid.Sorting sorting = UIGrid.Sorting.None;
    public bool hideInactive = true;
    public OnReposition onReposition;

    bool mReposition;

    public bool repositionNow
    {
        get { return mReposition; }
        set
        {
            mReposition = value;
            if (value)
            {
                enabled = true;
            }
        }
    }

    public List<Transform> GetChildList()
    {
        return NGUILayout.Children(transform, hideInactive, (int)sorting);
    }

    void Start()
    {
        Reposition();
    }

    void Update()
    {
        if (mReposition)
        {
            Reposition();
        }
    }

    public abstract void Reposition();
}

// Child lists shared by the grid and the table.
internal static class NGUILayout
{
    // sorting: 0 none, 1 by name, 2 by x, 3 by y from the top down.
    public static List<Transform> Children(Transform parent, bool activeOnly, int sorting)
    {
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform t = parent.GetChild(i);
            if (!activeOnly || t.gameObject.activeSelf)
            {
                list.Add(t);
            }
        }
        if (sorting == 1)
        {
            StableSort(list, (a, b) => string.CompareOrdinal(a.name, b.name));
        }
        else if (sorting == 2)
        {
            StableSort(list, (a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
        }
        else if (sorting == 3)
        {
            StableSort(list, (a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
        }
        return list;
    }

    static void StableSort(List<Transform> list, System.Comparison<Transform> cmp)
    {
        Transform[] sorted = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.OrderBy(list, t => t, Comparer<Transform>.Create(cmp)));
        list.Clear();
        list.AddRange(sorted);
    }
}
