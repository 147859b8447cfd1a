using System.Collections.Generic;
using QuavaRix;

/// <summary>
/// One order on the order board: its slot, its state and the materials it asks for. Locked while
/// a request on it is under way.
/// </summary>
public class BoardOrderItemData
{
	public BoardOrderItemData(BoardOrderItem item)
	{
		SlotNo = item.SlotNo;
		State = item.State;
		MaterialList = item.MaterialList ?? new List<MaterialItem>();
	}

	public short SlotNo { get; private set; }
	public BoardOrderItemState State { get; set; }
	public List<MaterialItem> MaterialList { get; private set; }
	public bool Locked { get; set; }
}
