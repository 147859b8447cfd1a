using System.Collections.Generic;
using QuavaRix;
using UnityEngine;

/// <summary>
/// A shellfish on a beach slot of the player's own town: the button gathers it; it fades out,
/// leaves the town's data and its reward goes to storage.
/// </summary>
public class ShellfishActionGather : TargetActionBase
{
	public override ActionButtonID ButtonID
	{
		get { return ActionButtonID.WildShellfishGather; }
	}

	public override int LevLimit
	{
		get
		{
			ShellfishController shellfish = ManagerBase<ShellfishManager>.Instance.FindController(GetComponent<Identity>().instanceID);
			return BlueprintStorage.Instance.Tables.Stuff[shellfish.GetData().ShellfishRef.Reward].LevLimit;
		}
	}

	protected override bool IsAvailable()
	{
		ShellfishController shellfish = ManagerBase<ShellfishManager>.Instance.FindController(GetComponent<Identity>().instanceID);
		return ManagerBase<DataManager>.Instance.IsInMyTown() && shellfish != null && !shellfish.Locked
			&& ManagerBase<DataManager>.Instance.Shellfishes.ContainsKey(shellfish.GetData().SlotId);
	}

	public override void Run()
	{
		InstanceID instanceID = GetComponent<Identity>().instanceID;
		ShellfishController shellfish = ManagerBase<ShellfishManager>.Instance.FindController(instanceID);
		shellfish.Locked = true;
		ManagerBase<UIManager>.Instance.DeselectObject();
		NetworkHelper.SendShellfishCollect(new List<int> { shellfish.GetData().SlotId }, ack =>
		{
			shellfish.Locked = false;
			if (ack.Result == ShellfishResult.Success)
			{
				shellfish.OnPickUpBeach();
				ManagerBase<DataManager>.Instance.Shellfishes.Remove(shellfish.GetData().SlotId);
			}
		});
	}
}
