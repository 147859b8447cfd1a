using QuavaRix;

/// <summary>
/// A cell of the closet cabinet grid: the clothes kept in it (null for the empty cell at the
/// end).
/// </summary>
public class ClosetCabinetItemData : IReuseCellData
{
	public ClosetCabinetItemData(int index, ClothCabinetItem data)
	{
		Index = index;
		Data = data;
	}

	public int Index { get; set; }
	public ClothCabinetItem Data { get; set; }
}
