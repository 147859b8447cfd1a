using System.Collections;

/// <summary>
/// A state an agent (an NPC) can be in, written in code: its ID (the name the data and quests use,
/// e.g. "OutdoorFixed_EventQuest"), its group and level, the events that wake it, and the routine
/// that plays it. AgentManager runs Run while the state is current.
/// </summary>
public interface INTAgentState
{
	string ID { get; }

	string GroupID { get; }

	int Level { get; }

	Reactive.EventBits WaitEventMask { get; }

	IEnumerator Run(AgentData agent);
}
