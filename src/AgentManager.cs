using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the agents of the town: each NPC agent is in one state (an INTAgentState) whose routine
/// plays on the manager's runner. State changes are queued on the agent and carried out on the
/// next update.
/// </summary>
public class AgentManager : ManagerBase<AgentManager>, IUpdatable
{
	private readonly Dictionary<InstanceID, AgentData> agents = new Dictionary<InstanceID, AgentData>();
	private readonly Dictionary<AgentData, Coroutine> routines = new Dictionary<AgentData, Coroutine>();
	private JobRunner runner;

	private JobRunner Runner
	{
		get
		{
			if (runner == null)
			{
				var go = new GameObject("Agent Runner");
				Object.DontDestroyOnLoad(go);
				runner = GOHelper.GetComponent<JobRunner>(go);
			}
			return runner;
		}
	}

	/// <summary>
	/// The state of that ID, or null when no state class plays it.
	/// </summary>
	public static INTAgentState CreateState(string stateID)
	{
		if (stateID == NTAgentStateHairDesigner_Default.StateID)
			return new NTAgentStateHairDesigner_Default();
		if (NTAgentStateOutdoorFixed.Plays(stateID))
			return new NTAgentStateOutdoorFixed(stateID);
		return null;
	}

	public override void UnloadTown()
	{
		foreach (var agent in agents.Values)
			StopState(agent);
		agents.Clear();
		routines.Clear();
	}

	public override void UnloadGame()
	{
		UnloadTown();
	}

	public void Update()
	{
		foreach (var agent in GetAgents())
		{
			while (agent.pendingTaskQ.Count > 0)
				agent.pendingTaskQ.Dequeue().Execute(this, agent);
			if (agent.currentExec != null)
			{
				agent.currentExec.frameCount++;
				agent.currentExec.lastUpdateTime = Time.time;
			}
		}
	}

	/// <summary>
	/// The agent of the NPC, made on first use.
	/// </summary>
	public AgentData GetAgent(InstanceID id)
	{
		AgentData agent;
		if (!agents.TryGetValue(id, out agent))
		{
			agent = new AgentData { agentID = id };
			agent.isTargetExists = ManagerBase<NPCManager>.Instance.GetData(id) != null;
			agents[id] = agent;
			if (agent.isTargetExists)
				agent.blackboard.SetVar("Agent", new AgentVariable(agent));
			var npc = ManagerBase<NPCManager>.Instance.GetNPC(id);
			if (npc != null)
				OnSpawned(agent, npc);
		}
		return agent;
	}

	/// <summary>
	/// The agent of the NPC if it has one, else null.
	/// </summary>
	public AgentData FindAgent(InstanceID id)
	{
		AgentData agent;
		return agents.TryGetValue(id, out agent) ? agent : null;
	}

	public List<AgentData> GetAgents()
	{
		return new List<AgentData>(agents.Values);
	}

	/// <summary>
	/// Gives the NPC an agent that starts in the state, unless it has one in a state already.
	/// </summary>
	public void Register(InstanceID id, string stateID)
	{
		var agent = GetAgent(id);
		if (agent.currentExec == null && agent.pendingTaskQ.Count == 0)
			ChangeState(id, stateID);
	}

	public void ChangeState(InstanceID id, string stateID)
	{
		GetAgent(id).pendingTaskQ.Enqueue(new AgentStateTaskChangeState(stateID));
	}

	public void Despawn(AgentData agent)
	{
		agent.pendingTaskQ.Enqueue(new AgentStateTaskDespawn());
	}

	/// <summary>
	/// Stops the agent's state and plays the new one.
	/// </summary>
	public void StartState(AgentData agent, INTAgentState state)
	{
		StopState(agent);
		agent.SetCurrentState(new AgentState { nt = state });
		var context = new NTAgentStateContext { pending = true };
		agent.context = new AgentStateContext { nt = context };
		agent.currentContext = agent.context;
		context.ctrl = state.Run(agent);
		routines[agent] = Runner.StartCoroutine(Play(agent, context));
	}

	public void StopState(AgentData agent)
	{
		Coroutine routine;
		if (routines.TryGetValue(agent, out routine))
		{
			if (routine != null && runner != null)
				runner.StopCoroutine(routine);
			routines.Remove(agent);
		}
		if (agent.context != null && agent.context.nt != null)
			agent.context.nt.Clear();
	}

	/// <summary>
	/// The NPC's character now stands in the place: the agent takes it and applies the actions in
	/// force to it.
	/// </summary>
	public void OnSpawned(AgentData agent, NPC npc)
	{
		agent.character = npc;
		agent.isTargetActive = true;
		var data = npc.GetNpcData();
		foreach (var action in agent.characterContext)
			action.Apply(data, npc);
	}

	public void OnDespawned(AgentData agent)
	{
		agent.character = null;
		agent.isTargetActive = false;
	}

	/// <summary>
	/// Tells the character to do the action and keeps it in force: a move replaces the move
	/// before, a look the look before.
	/// </summary>
	public void Do(AgentData agent, AgentCharacterActionBase action)
	{
		agent.characterContext.RemoveAll(a => a.IsMove == action.IsMove);
		agent.characterContext.Add(action);
		var data = ManagerBase<NPCManager>.Instance.GetData(agent.agentID);
		if (data != null)
			action.Apply(data, agent.character as NPC);
	}

	private IEnumerator Play(AgentData agent, NTAgentStateContext context)
	{
		context.SetRunning();
		context.current = context.ctrl;
		yield return context.ctrl;
		context.Clear();
		routines.Remove(agent);
	}
}
