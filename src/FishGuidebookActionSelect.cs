using UnityEngine;
using QuavaRix.Blueprint;

/// <summary>
/// The fish guidebook stand: the button opens the Fish Guidebook Widget.
/// </summary>
public class FishGuidebookActionSelect : TargetActionBase
{
	public override ActionButtonID ButtonID
	{
		get { return ActionButtonID.FishGuidebookSelect; }
	}

	public override int LevLimit
	{
		get { return BlueprintStorage.Instance.GetActionPermitLevel(PermitActionType.Fishing); }
	}

	protected override bool IsAvailable()
	{
		return true;
	}

	public override void Run()
	{
		ManagerBase<UIManager>.Instance.ActionCtrl.HideActionMenu();
		ManagerBase<UIManager>.Instance.ChangeToGUIView("Fish Guidebook Widget");
	}
}
