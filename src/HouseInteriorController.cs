/*
 * Controls the shown house's interior room. The base room is built from the house the data manager
 * returns, not from the passed data. ApplyRoomDeco lays that data's wallpaper, floor and partition
 * lists on the room's HouseInterior component, then creates a furniture controller for each
 * decoration.
 */
using QuavaRix;
using QuavaRix.Blueprint;

/// <summary>
/// The room of the shown town's house: its coverings (HouseInterior) and its furniture.
/// </summary>
public class HouseInteriorController : InteriorController
{
	HouseInteriorData data;

	public HouseInteriorController(HouseInteriorData data)
		: base(ManagerBase<DataManager>.Instance.GetHouse().InteriorId,
			ManagerBase<DataManager>.Instance.GetHouse().HouseRef.BundleNumberInterior,
			ManagerBase<DataManager>.Instance.GetHouse().HouseRef.InteriorName)
	{
		this.data = data;
	}

	public HouseInteriorData GetData()
	{
		return data;
	}

	HouseInterior Room
	{
		// The component is fetched again on every access, so the room's game object must exist
		// before any covering method runs.
		get { return GOHelper.GetComponent<HouseInterior>(GetGameObject()); }
	}

	/// <summary>
	/// Puts the data's coverings on the room and its decorations in it.
	/// </summary>
	public void ApplyRoomDeco()
	{
		SetWallpaper(data.WallpaperList);
		SetLinoleum(data.LinoleumList);
		SetPartition(data.PartitionList);
		// Coverings are still applied when there are no decorations.
		if (data.DecoList == null)
		{
			return;
		}
		foreach (DecoItem item in data.DecoList)
		{
			FurnitureData furnitureData = new FurnitureData();
			// Each decoration's furniture id is built from its item number, and its blueprint
			// reference comes from ItemRef.
			furnitureData.Set(new InstanceID(IdentifierType.Furniture, item.ItemNo), item.ItemRef);
			furnitureData.SetPos(item.Pos, item.Direction);
			FurnitureController ctrl = ManagerBase<FurnitureManager>.Instance.CreateController(furnitureData);
			// After creation, the item's grid position, direction and height are copied into the
			// controller's position data as its origin.
			ctrl.GetPosData().SetOriginData(furnitureData.GridPos, furnitureData.Direction);
			ctrl.GetPosData().SetOriginHeight(furnitureData.PlaceHeight);
		}
	}

	public void SetWallpaper(System.Collections.Generic.List<WallPaper> list)
	{
		Room.SetWallpaper(list);
	}

	public void SetLinoleum(System.Collections.Generic.List<Linoleum> list)
	{
		Room.SetLinoleum(list);
	}

	public void SetPartition(System.Collections.Generic.List<Partition> list)
	{
		Room.SetPartition(list);
	}

	public void SetWallpaperAll(int furnitureRefID)
	{
		// The blueprint record supplies the bundle and name used to cover every wall with this
		// furniture item.
		Furniture furniture = BlueprintStorage.Instance.Tables.Furniture[furnitureRefID];
		Room.SetWallpaperAll(furniture.BundleNumber, furniture.Name, furnitureRefID);
	}

	public void SetLinoleumAll(int furnitureRefID)
	{
		Furniture furniture = BlueprintStorage.Instance.Tables.Furniture[furnitureRefID];
		Room.SetLinoleumAll(furniture.BundleNumber, furniture.Name, furnitureRefID);
	}
}
