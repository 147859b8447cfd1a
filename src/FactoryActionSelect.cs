using UnityEngine;

/// <summary>
/// A built factory of the player's own town: the button opens its production (Factory Widget).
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
		ManagerBase<UIManager>.Instance.DeselectObject();
		ManagerBase<UIManager>.Instance.ChangeToGUIView<FactoryWidget>("Factory Widget", GUIViewOption.Default, widget => widget.ChangeFactoryStatus(factoryId));
	}
}
