/// <summary>
/// Stops the agent's state and takes its character out of the place.
/// </summary>
public class AgentStateTaskDespawn : AgentStateTaskBase
{
	public AgentStateTaskDespawn() : base(AgentStateTasks.Despawn)
	{
	}

	public override void Execute(AgentManager manager, AgentData agent)
	{
		manager.StopState(agent);
		NpcData data = ManagerBase<NPCManager>.Instance.GetData(agent.agentID);
		if (data != null)
			data.spawnLoc = null;
		ManagerBase<NPCManager>.Instance.Despawn(agent.agentID);
	}
}
