using System;
using System.Collections.Generic;

/// <summary>
/// The silo (crops) or the barn (stuff): the items by stuff ref, the capacity the warehouse grade
/// gives, and the total the HUD shows (FxTotalCount follows TotalCount when the effects are done).
/// </summary>
public class StorageStuffData
{
	public StorageStuffData()
	{
		Items = new Dictionary<int, StorageStuffItemData>();
		ChangedAt = DateTime.Now;
	}

	public StorageType StorageType { get; set; }
	public int TotalCount { get; set; }
	public int FxTotalCount { get; set; }
	public int Capacity { get; set; }
	public int WareHouseRef { get; set; }
	/// <summary>
	/// Set while a capacity upgrade is asked of the server.
	/// </summary>
	public bool CapacityLocked { get; set; }
	/// <summary>
	/// When the items last changed; screens recheck their needs when it moves.
	/// </summary>
	public DateTime ChangedAt { get; private set; }
	public Dictionary<int, StorageStuffItemData> Items { get; private set; }

	public int FindItemByRefID(int stuffRefID)
	{
		return FindItemByRefID(stuffRefID, null);
	}

	/// <summary>
	/// How many of a stuff the storage holds; the item itself is added to found when given.
	/// </summary>
	public int FindItemByRefID(int stuffRefID, List<StorageStuffItemData> found)
	{
		StorageStuffItemData item;
		if (!Items.TryGetValue(stuffRefID, out item))
			return 0;
		if (found != null)
			found.Add(item);
		return item.Count;
	}

	public bool HasItem(int stuffRefID, int count)
	{
		return FindItemByRefID(stuffRefID) >= count;
	}

	public bool CanInsertToStorage(int count)
	{
		return TotalCount + count <= Capacity;
	}

	/// <summary>
	/// Sets the count of a stuff (an item with none left is dropped) and keeps the total.
	/// </summary>
	public void SetItemCount(int stuffRefID, int count)
	{
		StorageStuffItemData item;
		if (!Items.TryGetValue(stuffRefID, out item))
		{
			item = new StorageStuffItemData { StuffRef = BlueprintStorage.Instance.Tables.Stuff[stuffRefID] };
			Items.Add(stuffRefID, item);
		}
		TotalCount += count - item.Count;
		item.Count = count;
		if (count <= 0)
			Items.Remove(stuffRefID);
		ChangedAt = DateTime.Now;
	}

	public void ResetFX()
	{
		FxTotalCount = TotalCount;
	}
}
