using UnityEngine;

/// <summary>
/// A ranch of the player's own town being built: the button shows the time left and the crystals
/// that finish it (UnderConstruction Widget).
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
		return ManagerBase<DataManager>.Instance.IsInMyTown() && ranch != null && ranch.GetData().IsWaitForBuild();
	}

	public override void Run()
	{
		RanchController ranch = ManagerBase<RanchManager>.Instance.FindController(GetComponent<Identity>().instanceID);
		ManagerBase<UIManager>.Instance.ActionCtrl.HideActionMenu();
		UnderconstructionWidget widget = ManagerBase<WidgetManager>.Instance.GetWidget<UnderconstructionWidget>("UnderConstruction Widget");
		widget.SetBuildTimeData(GetComponent<Identity>(), ranch.GetData().BuildAt);
		ManagerBase<WidgetManager>.Instance.ShowWidget("UnderConstruction Widget", transform);
	}
}
