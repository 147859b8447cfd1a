using System.Collections;
using Reactive;
using UnityEngine;

/// <summary>
/// The states of an NPC that lives at its own spot outdoors, the first point of its "fixed" path
/// (group "OutdoorFixed"):
///   OutdoorFixed_Default stands there, turning to the player who comes near;
///   OutdoorFixed_EventQuest stands there facing the player while it has an event quest to give;
///   OutdoorFixed_RunAndDisappear runs off away from the player and leaves the town;
///   OutdoorFixed_Walk walks to and fro beside its spot (a resident at work).
/// </summary>
public class NTAgentStateOutdoorFixed : INTAgentState
{
	public const string Group = "OutdoorFixed";
	public const string Default = Group + "_Default";
	public const string EventQuest = Group + "_EventQuest";
	public const string RunAndDisappear = Group + "_RunAndDisappear";
	public const string Walk = Group + "_Walk";
	public const float RunAwayDistance = 8f;
	public const float WalkDistance = 4f;

	private readonly string id;

	public NTAgentStateOutdoorFixed(string id)
	{
		this.id = id;
	}

	public static bool Plays(string stateID)
	{
		return stateID == Default || stateID == EventQuest || stateID == RunAndDisappear || stateID == Walk;
	}

	public string ID
	{
		get { return id; }
	}

	public string GroupID
	{
		get { return Group; }
	}

	public int Level
	{
		get { return 0; }
	}

	public EventBits WaitEventMask
	{
		get { return id == RunAndDisappear ? EventBits.Arrived : EventBits.PlayerNear | EventBits.Talked; }
	}

	public IEnumerator Run(AgentData agent)
	{
		if (id == RunAndDisappear)
		{
			yield return RunAway(agent);
			yield break;
		}

		var data = ManagerBase<NPCManager>.Instance.GetData(agent.agentID);
		if (data.spawnLoc == null || data.spawnLoc.indoor)
			NTAgentHelper.SpawnAtOutdoor(agent, new TargetWaypoint("fixed", (int)agent.agentID.id), false);
		if (id == Walk)
		{
			yield return WalkToAndFro(agent);
			yield break;
		}
		NTAgentHelper.Stand(agent, true, false);
		if (id == EventQuest)
			NTAgentHelper.LookAt(agent, true, new TargetPlayer());
		// The state holds until another replaces it.
		while (true)
			yield return null;
	}

	private IEnumerator WalkToAndFro(AgentData agent)
	{
		while (agent.character == null)
			yield return null;
		Vector2 home = agent.character.currentPosition;
		while (true)
		{
			NTAgentHelper.MoveTo(agent, false, false, new TargetPos(home.x + WalkDistance, home.y));
			yield return NTAgentHelper.WaitUntilArrive(agent, false);
			NTAgentHelper.MoveTo(agent, false, false, new TargetPos(home.x, home.y));
			yield return NTAgentHelper.WaitUntilArrive(agent, false);
		}
	}

	private IEnumerator RunAway(AgentData agent)
	{
		var npc = agent.character;
		if (npc != null)
		{
			var player = ManagerBase<AvatarManager>.Instance.GetPlayerCharacter();
			Vector2 away = npc.currentPosition - player.currentPosition;
			away = away.sqrMagnitude > 0f ? away.normalized : new Vector2(0f, 1f);
			Vector2 dest = npc.currentPosition + away * RunAwayDistance;
			NTAgentHelper.MoveTo(agent, true, false, new TargetPos(dest.x, dest.y));
			yield return NTAgentHelper.WaitUntilArrive(agent, false);
		}
		ManagerBase<AgentManager>.Instance.Despawn(agent);
	}
}
