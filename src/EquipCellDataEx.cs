using QuavaRix;

/// <summary>
/// A cell of the cloth bag grid: the clothes in it (null for the empty cell at the end), whether
/// they are worn, and how many of them are free to move to the cabinet.
/// </summary>
public class EquipCellDataEx : IReuseCellData
{
	public EquipCellDataEx(int index, ClothBagItem data)
	{
		Index = index;
		Data = data;
	}

	public int Index { get; set; }
	public ClothBagItem Data { get; set; }
	public bool IsEquipped { get; set; }
	public int UnusedCount { get; set; }
}
