/// <summary>
/// One item of a recycling list (UIReuseGrid): Index is its place in the list, which the cell that
/// shows it gets together with the item.
/// </summary>
public interface IReuseCellData
{
	int Index { get; set; }
}
