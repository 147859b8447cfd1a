using UnityEngine;

/// <summary>
/// The scroll view of a recycling list: its content is the UIReuseGrid under it, which holds only
/// the cells in sight, so the scroll limits come from the grid's item count rather than from the
/// widgets under the panel.
/// </summary>
public class UIReuseScrollView : UIScrollView
{
	private UIReuseGrid grid;

	public UIReuseGrid Grid
	{
		get
		{
			if (this.grid == null)
			{
				this.grid = this.GetComponentInChildren<UIReuseGrid>(true);
			}
			return this.grid;
		}
	}

	/// <summary>
	/// Shows the start of the list.
	/// </summary>
	public new void ResetPosition()
	{
		this.DisableSpring();
		this.ScrollToLine(0);
	}

	/// <summary>
	/// Scrolls so that the given line of cells is the first in sight, as far as the list reaches:
	/// at once, or springing there.
	/// </summary>
	public void ScrollToLine(int line, bool spring = false)
	{
		UIReuseGrid reuseGrid = this.Grid;
		if (reuseGrid == null || this.panel == null)
		{
			return;
		}
		line = Mathf.Clamp(line, 0, reuseGrid.GetLastStartLine());
		Vector4 clip = this.panel.finalClipRegion;
		Vector3 gridPos = reuseGrid.transform.localPosition;
		Vector3 shift = Vector3.zero;
		if (this.movement == Movement.Horizontal)
		{
			float wantLeft = gridPos.x - reuseGrid.cellWidth * 0.5f + line * reuseGrid.cellWidth;
			shift.x = (clip.x - clip.z * 0.5f) - wantLeft;
		}
		else
		{
			float wantTop = gridPos.y + reuseGrid.cellHeight * 0.5f - line * reuseGrid.cellHeight;
			shift.y = (clip.y + clip.w * 0.5f) - wantTop;
		}
		if (spring)
		{
			SpringPanel.Begin(this.gameObject, this.transform.localPosition + shift, 8f);
			return;
		}
		this.MoveRelative(shift);
		reuseGrid.UpdateAll();
	}
}
