using UnityEngine;

/// <summary>
/// A growing crop of the player's own town: the button opens the crop's info, its time left and
/// the crystals that finish it now.
/// </summary>
public class FarmActionSelect : TargetActionBase
{
	public override ActionButtonID ButtonID
	{
		get { return ActionButtonID.FarmSelect; }
	}

	protected override bool IsAvailable()
	{
		FarmController farm = ManagerBase<FarmManager>.Instance.FindController(GetComponent<Identity>().instanceID);
		return ManagerBase<DataManager>.Instance.IsInMyTown() && farm != null && farm.GetData().HasCrop() && !farm.GetData().CanHavest();
	}

	public override void Run()
	{
		ManagerBase<UIManager>.Instance.ActionCtrl.HideActionMenu();
		ManagerBase<WidgetManager>.Instance.ShowWidget("Crop Info Widget", transform);
	}
}
