using UnityEngine;

/// <summary>
/// A specialty maker: in the player's own town a finished product is collected into storage,
/// else the button opens the maker (Specialty Widget), where a visitor lends a hand.
/// </summary>
public class SpecialtyMakerActionSelect : TargetActionBase
{
	public override ActionButtonID ButtonID
	{
		get { return ActionButtonID.SpecialtyMakerSelect; }
	}

	protected override bool IsAvailable()
	{
		return ManagerBase<SpecialtyMakerManager>.Instance.FindController(GetComponent<Identity>().instanceID) != null;
	}

	public override void Run()
	{
		int specialtyNo = (int)GetComponent<Identity>().instanceID.id;
		SpecialtyMakerData data = ManagerBase<DataManager>.Instance.GetSpecialtyMaker(specialtyNo);
		ManagerBase<UIManager>.Instance.DeselectObject();
		if (ManagerBase<DataManager>.Instance.IsInMyTown() && data.FinishAt <= ManagerBase<NetworkManager>.Instance.Now)
		{
			NetworkHelper.SendSpecialtyMakerCollect(specialtyNo, data.SpecialtyMakerRef.ID, transform.position, () => { });
			return;
		}
		ManagerBase<UIManager>.Instance.ChangeToGUIView<SpecialtyWidget>("Specialty Widget", GUIViewOption.Default, widget => widget.specialtyMakerNo = specialtyNo);
	}
}
