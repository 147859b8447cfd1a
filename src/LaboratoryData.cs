using System;
using QuavaRix;
using QuavaRix.Blueprint;

/// <summary>
/// A laboratory of the town: its blueprint and when its building is done. Until a state is set
/// (BuildingState null) it is under construction.
/// </summary>
public class LaboratoryData : BuildingData
{
	public QuavaRix.Blueprint.Laboratory LaboratoryRef { get; private set; }
	public DateTime BuildAt { get; private set; }
	public LaboratoryState? BuildingState { get; private set; }

	/// <summary>
	/// The number becomes the instance ID; a placement copy has number 0.
	/// </summary>
	public LaboratoryData Set(int laboratoryNo, int laboratoryRefID, GrPos pos, Direction direction)
	{
		base.Set(new InstanceID(IdentifierType.Laboratory, laboratoryNo), InstanceID.InvalidID, pos, direction);
		LaboratoryRef = BlueprintStorage.Instance.Tables.Laboratory[laboratoryRefID];
		return this;
	}

	public bool IsWaitForBuild()
	{
		return BuildingState == null && BuildAt > ManagerBase<NetworkManager>.Instance.Now;
	}

	public bool IsWaitForBuildComplete()
	{
		return BuildingState == null && BuildAt <= ManagerBase<NetworkManager>.Instance.Now;
	}

	public void SetBuildingState(DateTime buildAt, LaboratoryState? state)
	{
		BuildAt = buildAt;
		BuildingState = state;
	}
}
