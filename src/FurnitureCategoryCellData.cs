using QuavaRix.Blueprint;

/// <summary>
/// A row of the furniture collection list: the collection and whether its reward was taken.
/// </summary>
public class FurnitureCategoryCellData : IReuseCellData
{
	public FurnitureCategoryCellData(int index, FurnitureCollection data, bool rewarded)
	{
		Index = index;
		Data = data;
		Rewarded = rewarded;
	}

	public int Index { get; set; }
	public FurnitureCollection Data { get; set; }
	public bool Rewarded { get; set; }
}
