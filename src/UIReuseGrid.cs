using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A recycling list: it keeps every item (IReuseCellData) but only as many cells as the scroll
/// view's clip region shows, copied from the cell under the grid in the view. As the list scrolls,
/// each cell moves to the place of the item it now shows and gets that item with UpdateData.
/// Items go in lines along the scroll direction, maxPerLine to a line (1 when zero).
/// </summary>
public class UIReuseGrid : MonoBehaviour
{
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public int maxPerLine;

	public UIReuseScrollView m_ReuseScrollView;

	private readonly List<IReuseCellData> items = new List<IReuseCellData>();
	private readonly List<UIReuseScrollViewCell> cells = new List<UIReuseScrollViewCell>();
	private GameObject cellTemplate;
	private int firstLine = -1;

	public List<IReuseCellData> Items
	{
		get
		{
			return this.items;
		}
	}

	private int PerLine
	{
		get
		{
			return Mathf.Max(1, this.maxPerLine);
		}
	}

	private bool IsHorizontal
	{
		get
		{
			return this.ScrollView != null && this.ScrollView.movement == UIScrollView.Movement.Horizontal;
		}
	}

	private UIReuseScrollView ScrollView
	{
		get
		{
			if (this.m_ReuseScrollView == null)
			{
				this.m_ReuseScrollView = NGUITools.FindInParents<UIReuseScrollView>(this.gameObject);
			}
			return this.m_ReuseScrollView;
		}
	}

	private void Awake()
	{
		this.FindTemplate();
		if (this.m_ReuseScrollView == null)
		{
			this.m_ReuseScrollView = NGUITools.FindInParents<UIReuseScrollView>(this.gameObject);
		}
	}

	private void Update()
	{
		if (this.GetFirstVisibleLine() != this.firstLine || this.VisibleLines() * this.PerLine > this.cells.Count)
		{
			this.Refresh();
		}
	}

	public void AddItem(IReuseCellData item, bool update = true)
	{
		this.items.Add(item);
		if (update)
		{
			this.UpdateAll();
		}
	}

	public void ClearItem(bool update = true)
	{
		this.items.Clear();
		if (update)
		{
			this.UpdateAll();
		}
	}

	public IReuseCellData GetItem(int index)
	{
		return index >= 0 && index < this.items.Count ? this.items[index] : null;
	}

	/// <summary>
	/// Shows the item anew in the cell that shows it, if one does.
	/// </summary>
	public void UpdateItem(int index)
	{
		foreach (UIReuseScrollViewCell cell in this.ViewCells)
		{
			if (cell.CellDataIndex == index)
			{
				cell.UpdateData(this.items[index]);
			}
		}
	}

	/// <summary>
	/// The cells that show an item now.
	/// </summary>
	public List<UIReuseScrollViewCell> ViewCells
	{
		get
		{
			return this.cells.FindAll(cell => cell.gameObject.activeSelf);
		}
	}

	/// <summary>
	/// Lays the cells out anew and has each show its item.
	/// </summary>
	public void UpdateAll()
	{
		this.Refresh();
	}

	public void Reposition()
	{
		this.Refresh();
	}

	/// <summary>
	/// Scrolls to the start of the list.
	/// </summary>
	public void ResetPosition()
	{
		if (this.ScrollView != null)
		{
			this.ScrollView.ResetPosition();
		}
	}

	/// <summary>
	/// Scrolls so that the line of the item at index is the first in sight.
	/// </summary>
	public void SetPosition(int index)
	{
		if (this.ScrollView != null)
		{
			this.ScrollView.ScrollToLine(index / this.PerLine);
		}
	}

	/// <summary>
	/// As SetPosition, springing there.
	/// </summary>
	public void MoveToPosition(int index)
	{
		if (this.ScrollView != null)
		{
			this.ScrollView.ScrollToLine(index / this.PerLine, true);
		}
	}

	/// <summary>
	/// The furthest line that can be the first in sight with the list still filling the view.
	/// </summary>
	public int GetLastStartLine()
	{
		int lines = (this.items.Count + this.PerLine - 1) / this.PerLine;
		return Mathf.Max(0, lines - this.VisibleLines() + 2);
	}

	private void FindTemplate()
	{
		if (this.cellTemplate != null)
		{
			return;
		}
		UIReuseScrollViewCell cell = this.GetComponentInChildren<UIReuseScrollViewCell>(true);
		if (cell != null)
		{
			// The template leaves the grid, so that the grid's children are the cells that show
			// items (callers walk them and read each one's data).
			this.cellTemplate = cell.gameObject;
			this.cellTemplate.SetActive(false);
			this.cellTemplate.transform.SetParent(this.transform.parent, false);
		}
	}

	private Vector4 ClipRegion()
	{
		UIPanel panel = this.ScrollView != null ? this.ScrollView.panel : NGUITools.FindInParents<UIPanel>(this.gameObject);
		return panel != null ? panel.finalClipRegion : new Vector4(0f, 0f, this.cellWidth, this.cellHeight);
	}

	/// <summary>
	/// Lines of cells that the clip region can show at once, with one more on each side.
	/// </summary>
	private int VisibleLines()
	{
		Vector4 clip = this.ClipRegion();
		float size = this.IsHorizontal ? clip.z / this.cellWidth : clip.w / this.cellHeight;
		return Mathf.CeilToInt(size) + 2;
	}

	/// <summary>
	/// The line of items at the start of the clip region, one before it so that a cell half in
	/// sight is shown.
	/// </summary>
	private int GetFirstVisibleLine()
	{
		Vector4 clip = this.ClipRegion();
		Vector3 pos = this.transform.localPosition;
		float offset = this.IsHorizontal
			? (clip.x - clip.z * 0.5f) - (pos.x - this.cellWidth * 0.5f)
			: (pos.y + this.cellHeight * 0.5f) - (clip.y + clip.w * 0.5f);
		float cell = this.IsHorizontal ? this.cellWidth : this.cellHeight;
		return Mathf.Max(0, Mathf.FloorToInt(offset / cell) - 1);
	}

	private Vector3 CellPosition(int index)
	{
		int line = index / this.PerLine;
		int inLine = index % this.PerLine;
		return this.IsHorizontal
			? new Vector3(line * this.cellWidth, -inLine * this.cellHeight, 0f)
			: new Vector3(inLine * this.cellWidth, -line * this.cellHeight, 0f);
	}

	private void Refresh()
	{
		this.FindTemplate();
		if (this.cellTemplate == null)
		{
			return;
		}
		this.firstLine = this.GetFirstVisibleLine();
		int cellCount = this.VisibleLines() * this.PerLine;
		while (this.cells.Count < cellCount)
		{
			GameObject go = NGUITools.AddChild(this.gameObject, this.cellTemplate);
			go.name = this.cellTemplate.name + " " + this.cells.Count;
			this.cells.Add(go.GetComponent<UIReuseScrollViewCell>());
		}
		int start = this.firstLine * this.PerLine;
		for (int i = 0; i < this.cells.Count; i++)
		{
			UIReuseScrollViewCell cell = this.cells[i];
			int index = start + i;
			if (i >= cellCount || index >= this.items.Count)
			{
				cell.gameObject.SetActive(false);
				continue;
			}
			cell.transform.localPosition = this.CellPosition(index);
			cell.CellDataIndex = index;
			cell.gameObject.SetActive(true);
			cell.UpdateData(this.items[index]);
		}
	}
}
