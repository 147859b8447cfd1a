using UnityEngine;
using QuavaRix;

/// <summary>
/// A new facility of the player's own town: the button opens its materials and completion
/// (Facility Widget).
/// </summary>
public class FacilityActionSelect : TargetActionBase
{
	public override ActionButtonID ButtonID
	{
		get { return ActionButtonID.FacilitySelect; }
	}

	protected override bool IsAvailable()
	{
		FacilityData data = ManagerBase<DataManager>.Instance.GetFacility((int)GetComponent<Identity>().instanceID.id);
		return ManagerBase<DataManager>.Instance.IsInMyTown() && data != null && !data.IsLocked() && data.FacilityState == FacilityState.New;
	}

	public override void Run()
	{
		FacilityData data = ManagerBase<DataManager>.Instance.GetFacility((int)GetComponent<Identity>().instanceID.id);
		Transform target = transform;
		ManagerBase<UIManager>.Instance.DeselectObject();
		ManagerBase<UIManager>.Instance.ChangeToGUIView<FacilityWidget>("Facility Widget", GUIViewOption.Default, widget =>
		{
			widget.facilityData = data;
			widget.target = target;
		});
	}
}
