using UnityEngine;

/// <summary>
/// An empty field of the player's own town: the button opens the seed widget over it, whose seeds
/// are dragged onto the fields (FarmActionSeedCropDrag).
/// </summary>
public class FarmActionSeed : TargetActionBase
{
	public override ActionButtonID ButtonID
	{
		get { return ActionButtonID.FarmSeed; }
	}

	protected override bool IsAvailable()
	{
		FarmController farm = ManagerBase<FarmManager>.Instance.FindController(GetComponent<Identity>().instanceID);
		return ManagerBase<DataManager>.Instance.IsInMyTown() && farm != null && !farm.Locked && !farm.GetData().HasCrop();
	}

	public override void Run()
	{
		ManagerBase<UIManager>.Instance.ActionCtrl.HideActionMenu();
		ManagerBase<WidgetManager>.Instance.ShowWidget("Crop Seed Widget", transform);
	}
}
