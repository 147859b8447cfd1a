using UnityEngine;

/// <summary>
/// The coverable slots of a house's room model: the children "Wall_N", "Floor_N" and
/// "Partition_N" (N the slot number) each hold the model of the covering put on that slot.
/// </summary>
public class HouseInterior : MonoBehaviour
{
	const string WallSlot = "Wall_";
	const string FloorSlot = "Floor_";
	const string PartitionSlot = "Partition_";

	/// <summary>
	/// Covers the walls with the list's wallpapers; the other wall slots, or all of them when the
	/// list is null, are left bare.
	/// </summary>
	public void SetWallpaper(System.Collections.Generic.List<QuavaRix.WallPaper> list)
	{
		ClearSlots(WallSlot);
		if (list != null)
		{
			list.ForEach(a => CoverSlot(WallSlot + a.SlotNo, a.FurnitureRef));
		}
	}

	public void SetLinoleum(System.Collections.Generic.List<QuavaRix.Linoleum> list)
	{
		ClearSlots(FloorSlot);
		if (list != null)
		{
			list.ForEach(a => CoverSlot(FloorSlot + a.SlotNo, a.FurnitureRef));
		}
	}

	public void SetPartition(System.Collections.Generic.List<QuavaRix.Partition> list)
	{
		ClearSlots(PartitionSlot);
		if (list != null)
		{
			list.ForEach(a => CoverSlot(PartitionSlot + a.SlotNo, a.FurnitureRef));
		}
	}

	public void SetWallpaperAll(int bundleNumber, string name, int furnitureRefID)
	{
		CoverAll(WallSlot, bundleNumber, name, furnitureRefID);
	}

	public void SetLinoleumAll(int bundleNumber, string name, int furnitureRefID)
	{
		CoverAll(FloorSlot, bundleNumber, name, furnitureRefID);
	}

	void CoverSlot(string slotName, int furnitureRefID)
	{
		Transform slot = transform.Find(slotName);
		if (slot != null)
		{
			QuavaRix.Blueprint.Furniture furniture = BlueprintStorage.Instance.Tables.Furniture[furnitureRefID];
			Cover(slot, furniture.BundleNumber, furniture.Name, furnitureRefID);
		}
	}

	void CoverAll(string prefix, int bundleNumber, string name, int furnitureRefID)
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform slot = transform.GetChild(i);
			if (slot.name.StartsWith(prefix))
			{
				Cover(slot, bundleNumber, name, furnitureRefID);
			}
		}
	}

	static void Cover(Transform slot, int bundleNumber, string name, int furnitureRefID)
	{
		Clear(slot);
		GameObject go = ResourceHelper.SpawnPrefab(E_BUNDLE_TYPE.Furniture, bundleNumber, name, slot);
		GOHelper.GetComponent<Identity>(go).refID = furnitureRefID;
	}

	void ClearSlots(string prefix)
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform slot = transform.GetChild(i);
			if (slot.name.StartsWith(prefix))
			{
				Clear(slot);
			}
		}
	}

	static void Clear(Transform slot)
	{
		for (int i = slot.childCount - 1; i >= 0; i--)
		{
			Destroy(slot.GetChild(i).gameObject);
		}
	}
}
