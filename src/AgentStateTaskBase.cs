/// <summary>
/// A change of an agent's state machine, queued on the agent (AgentData.pendingTaskQ) and carried
/// out by AgentManager on its next update, so states are never switched from inside a running
/// state.
/// </summary>
public abstract class AgentStateTaskBase
{
	public readonly AgentStateTasks task;

	protected AgentStateTaskBase(AgentStateTasks task)
	{
		this.task = task;
	}

	public abstract void Execute(AgentManager manager, AgentData agent);
}
