using System;
using QuavaRix;
using QuavaRix.Blueprint;

/// <summary>
/// A building put on a fixed slot of the town (a dock): its blueprint and when its building is
/// done.
/// </summary>
public class SlotBuildingData : BuildingData
{
	public QuavaRix.Blueprint.SlotBuilding BuildingRef { get; private set; }
	public DateTime BuildAt { get; private set; }

	public SlotBuildingData Set(int slotNo, int buildingRefID, GrPos pos, Direction direction)
	{
		base.Set(new InstanceID(IdentifierType.SlotBuilding, slotNo), InstanceID.InvalidID, pos, direction);
		BuildingRef = BlueprintStorage.Instance.Tables.SlotBuilding[buildingRefID];
		return this;
	}

	public void SetBuildAt(DateTime buildAt)
	{
		BuildAt = buildAt;
	}

	public bool IsWaitForBuildComplete()
	{
		return BuildAt <= ManagerBase<NetworkManager>.Instance.Now;
	}
}
