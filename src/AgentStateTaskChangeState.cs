/// <summary>
/// Puts the agent in the state of that ID, stopping the one it was in.
/// </summary>
public class AgentStateTaskChangeState : AgentStateTaskBase
{
	private readonly string stateID;

	public AgentStateTaskChangeState(string stateID) : base(AgentStateTasks.ChangeState)
	{
		this.stateID = stateID;
	}

	public override void Execute(AgentManager manager, AgentData agent)
	{
		INTAgentState state = AgentManager.CreateState(stateID);
		if (state == null)
		{
			DCon.LogError("[Agent:" + agent.agentID + "] Unknown state: " + stateID);
			return;
		}
		manager.StartState(agent, state);
	}
}
