/// <summary>
/// Lists agent character actions and the state tasks that can be requested.
/// </summary>
public enum AgentCharacterActions
{
	Stand,
	MoveTo,
	MoveAlong,
	Follow,
	LookAt,
	ChangeState,
}

public enum AgentStateTasks
{
	None,
	StartSequence,
	StopSequence,
	StopAllSequences,
	ChangeState,
	Despawn,
}
