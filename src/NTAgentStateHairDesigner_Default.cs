using System.Collections;
using Reactive;

/// <summary>
/// The hair designer at work: she stands at the "HairDesigner" spawn point inside the beauty shop
/// of her Npc record's building and turns to the customer who comes near.
/// </summary>
public class NTAgentStateHairDesigner_Default : INTAgentState
{
	public const string StateID = "HairDesigner_Default";
	public const string SpawnPoint = "HairDesigner";

	public string ID
	{
		get { return StateID; }
	}

	public string GroupID
	{
		get { return "HairDesigner"; }
	}

	public int Level
	{
		get { return 0; }
	}

	public EventBits WaitEventMask
	{
		get { return EventBits.PlayerNear | EventBits.Talked; }
	}

	public IEnumerator Run(AgentData agent)
	{
		var data = ManagerBase<NPCManager>.Instance.GetData(agent.agentID);
		var interiorID = new InstanceID(IdentifierType.BeautyShopInterior, data.npcRef.BuildingID);
		NTAgentHelper.SpawnAtIndoor(agent, interiorID, new TargetSpawnPoint(SpawnPoint), false);
		NTAgentHelper.Stand(agent, true, false);
		// The state holds until another replaces it.
		while (true)
			yield return null;
	}
}
