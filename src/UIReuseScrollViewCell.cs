using UnityEngine;

/// <summary>
/// A cell of a recycling list: the UIReuseGrid moves it to the place of an item and hands it the
/// item to show with UpdateData; the same cell shows other items as the list scrolls.
/// </summary>
public abstract class UIReuseScrollViewCell : MonoBehaviour
{
	/// <summary>
	/// Index of the item the cell shows now.
	/// </summary>
	public int CellDataIndex { get; set; }

	public abstract void UpdateData(IReuseCellData cellData);
}
