using System.Collections.Generic;
using QuavaRix.Blueprint;

/// <summary>
/// The furniture storage: the furniture the avatar holds by furniture ref.
/// </summary>
public class StorageFurnitureData
{
	public StorageFurnitureData()
	{
		Items = new Dictionary<int, StorageFurnitureItemData>();
	}

	public StorageType StorageType { get; set; }
	public Dictionary<int, StorageFurnitureItemData> Items { get; private set; }

	public int FindItemByRefID(int furnitureRefID)
	{
		return FindItemByRefID(furnitureRefID, null);
	}

	/// <summary>
	/// How many of a furniture the storage holds; the item itself is added to found when given.
	/// </summary>
	public int FindItemByRefID(int furnitureRefID, List<StorageFurnitureItemData> found)
	{
		StorageFurnitureItemData item;
		if (!Items.TryGetValue(furnitureRefID, out item))
			return 0;
		if (found != null)
			found.Add(item);
		return item.ItemCount;
	}

	/// <summary>
	/// How many furniture of a type the storage holds; the items are added to found when given.
	/// </summary>
	public int FindItemByType(FurnitureType type, List<StorageFurnitureItemData> found)
	{
		int count = 0;
		foreach (StorageFurnitureItemData item in Items.Values)
		{
			if (item.FurnitureRef.Type != type)
				continue;
			count += item.ItemCount;
			if (found != null)
				found.Add(item);
		}
		return count;
	}

	/// <summary>
	/// Sets the count of a furniture; one with none left is dropped.
	/// </summary>
	public void SetItemCount(int furnitureRefID, int count)
	{
		StorageFurnitureItemData item;
		if (!Items.TryGetValue(furnitureRefID, out item))
		{
			item = new StorageFurnitureItemData { RefID = furnitureRefID, FurnitureRef = BlueprintStorage.Instance.Tables.Furniture[furnitureRefID] };
			Items.Add(furnitureRefID, item);
		}
		item.ItemCount = count;
		if (count <= 0)
			Items.Remove(furnitureRefID);
	}
}
