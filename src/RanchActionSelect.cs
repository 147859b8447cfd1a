using UnityEngine;

/// <summary>
/// A ranch of the player's own town being built: the button shows the time left and the crystals
/// that finish it (UnderConstruction Widget), or once its build time is over completes it.
/// </summary>
public class RanchActionSelect : TargetActionBase
{
	public override ActionButtonID ButtonID
	{
		get { return ActionButtonID.RanchSelect; }
	}

	protected override bool IsAvailable()
	{
		RanchController ranch = ManagerBase<RanchManager>.Instance.FindController(GetComponent<Identity>().instanceID);
		return ManagerBase<DataManager>.Instance.IsInMyTown() && ranch != null
			&& (ranch.GetData().IsWaitForBuild() || ranch.GetData().IsWaitForBuildComplete());
	}

	public override void Run()
	{
		RanchController ranch = ManagerBase<RanchManager>.Instance.FindController(GetComponent<Identity>().instanceID);
		if (ranch.GetData().IsWaitForBuildComplete())
		{
			ManagerBase<UIManager>.Instance.DeselectObject();
			NetworkHelper.SendRanchComplete((int)GetComponent<Identity>().instanceID.id, () => { });
			return;
		}
		ManagerBase<UIManager>.Instance.ActionCtrl.HideActionMenu();
		UnderconstructionWidget widget = ManagerBase<WidgetManager>.Instance.GetWidget<UnderconstructionWidget>("UnderConstruction Widget");
		widget.SetBuildTimeData(GetComponent<Identity>(), ranch.GetData().BuildAt);
		ManagerBase<WidgetManager>.Instance.ShowWidget("UnderConstruction Widget", transform);
	}
}
