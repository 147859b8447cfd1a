using UnityEngine;

/// <summary>
/// A growing crop in a friend's town that no one has helped yet: the button waters it.
/// </summary>
public class FarmActionWater : TargetActionBase
{
	public override ActionButtonID ButtonID
	{
		get { return ActionButtonID.FarmWater; }
	}

	protected override bool IsAvailable()
	{
		FarmController farm = ManagerBase<FarmManager>.Instance.FindController(GetComponent<Identity>().instanceID);
		return !ManagerBase<DataManager>.Instance.IsInMyTown() && farm != null && !farm.Locked
			&& farm.GetData().HasCrop() && !farm.GetData().CanHavest() && farm.GetData().HelperId == 0;
	}

	public override void Run()
	{
		ManagerBase<UIManager>.Instance.DeselectObject();
		NetworkHelper.SendFarmCropWater((int)GetComponent<Identity>().instanceID.id, transform.position);
	}
}
