using UnityEngine;

/// <summary>
/// A wild animal of the player's own town: the button kicks it; it runs off and its reward comes
/// in (AnimalCollectReq).
/// </summary>
public class AnimalActionKick : TargetActionBase
{
	public override ActionButtonID ButtonID
	{
		get { return ActionButtonID.WildAnimalSelect; }
	}

	protected override bool IsAvailable()
	{
		InstanceID instanceID = GetComponent<Identity>().instanceID;
		return ManagerBase<DataManager>.Instance.IsInMyTown() && ManagerBase<DataManager>.Instance.Animals.ContainsKey(instanceID.id);
	}

	public override void Run()
	{
		InstanceID instanceID = GetComponent<Identity>().instanceID;
		ManagerBase<UIManager>.Instance.DeselectObject();
		ManagerBase<AnimalManager>.Instance.GetAnimalGroupController().KickSuccess(instanceID);
		NetworkHelper.SendAnimalKick(instanceID.id, transform.position);
	}
}
