using System.Collections.Generic;
using QuavaRix;

/// <summary>
/// What a house's room holds: its decorations (furniture placed in it) and the coverings of its
/// wall, floor and partition slots, each a furniture ref on a slot number.
/// </summary>
public class HouseInteriorData
{
	public HouseInteriorData()
	{
		WallpaperList = new List<WallPaper>();
		LinoleumList = new List<Linoleum>();
		PartitionList = new List<Partition>();
	}

	public List<DecoItem> DecoList { get; private set; }
	public List<WallPaper> WallpaperList { get; private set; }
	public List<Linoleum> LinoleumList { get; private set; }
	public List<Partition> PartitionList { get; private set; }

	public void SetDecoItems(List<DecoItem> items)
	{
		DecoList = items;
	}

	/// <summary>
	/// Each given covering replaces the one on its slot.
	/// </summary>
	public void AddWallpapers(List<WallPaper> list)
	{
		foreach (WallPaper item in list)
		{
			WallpaperList.RemoveAll(a => a.SlotNo == item.SlotNo);
			WallpaperList.Add(item);
		}
	}

	/// <summary>
	/// Every wall slot takes the furniture.
	/// </summary>
	public void SetAllWallpaperByRef(int furnitureRef)
	{
		WallpaperList.ForEach(a => a.FurnitureRef = furnitureRef);
	}

	public void RemoveWallpaperByRef(int furnitureRef)
	{
		WallpaperList.RemoveAll(a => a.FurnitureRef == furnitureRef);
	}

	public void AddLinoleums(List<Linoleum> list)
	{
		foreach (Linoleum item in list)
		{
			LinoleumList.RemoveAll(a => a.SlotNo == item.SlotNo);
			LinoleumList.Add(item);
		}
	}

	public void SetAllLinoleumByRef(int furnitureRef)
	{
		LinoleumList.ForEach(a => a.FurnitureRef = furnitureRef);
	}

	public void RemoveLinoleumByRef(int furnitureRef)
	{
		LinoleumList.RemoveAll(a => a.FurnitureRef == furnitureRef);
	}

	public void AddParitions(List<Partition> list)
	{
		foreach (Partition item in list)
		{
			PartitionList.RemoveAll(a => a.SlotNo == item.SlotNo);
			PartitionList.Add(item);
		}
	}

	public void RemoveParitionByRef(int furnitureRef)
	{
		PartitionList.RemoveAll(a => a.FurnitureRef == furnitureRef);
	}
}
