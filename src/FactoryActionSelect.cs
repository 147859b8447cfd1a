using UnityEngine;

/// <summary>
/// A factory of the player's own town: the button opens its production (Factory Widget), or while
/// it is being built the time left and the crystals that finish it (UnderConstruction Widget), or
/// once its build time is over completes it.
/// </summary>
public class FactoryActionSelect : TargetActionBase
{
	public override ActionButtonID ButtonID
	{
		get { return ActionButtonID.FactorySelect; }
	}

	protected override bool IsAvailable()
	{
		FactoryController factory = ManagerBase<FactoryManager>.Instance.FindController(GetComponent<Identity>().instanceID);
		return ManagerBase<DataManager>.Instance.IsInMyTown() && factory != null && !factory.Locked;
	}

	public override void Run()
	{
		long factoryId = GetComponent<Identity>().instanceID.id;
		FactoryData data = ManagerBase<DataManager>.Instance.GetFactory(factoryId);
		if (data.IsWaitForBuild())
		{
			ManagerBase<UIManager>.Instance.ActionCtrl.HideActionMenu();
			UnderconstructionWidget widget = ManagerBase<WidgetManager>.Instance.GetWidget<UnderconstructionWidget>("UnderConstruction Widget");
			widget.SetBuildTimeData(GetComponent<Identity>(), data.BuildAt);
			ManagerBase<WidgetManager>.Instance.ShowWidget("UnderConstruction Widget", transform);
			return;
		}
		ManagerBase<UIManager>.Instance.DeselectObject();
		if (data.IsWaitForBuildComplete())
		{
			NetworkHelper.SendFactoryComplete(factoryId, () => { });
			return;
		}
		ManagerBase<UIManager>.Instance.ChangeToGUIView<FactoryWidget>("Factory Widget", GUIViewOption.Default, widget => widget.ChangeFactoryStatus(factoryId));
	}
}
