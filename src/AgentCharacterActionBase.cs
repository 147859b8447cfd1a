/// <summary>
/// What an agent told its character to do (stand, walk somewhere, look at something). The agent
/// keeps the actions in force (AgentData.characterContext), so a character spawned later, or again
/// after a scene load, takes them up. Apply sets the NPC's data and, when the NPC stands in the
/// place, its character.
/// </summary>
public abstract class AgentCharacterActionBase
{
	public readonly AgentCharacterActions action;

	protected AgentCharacterActionBase(AgentCharacterActions action)
	{
		this.action = action;
	}

	/// <summary>
	/// Whether the action decides where the character goes (and so replaces another such action).
	/// </summary>
	public bool IsMove
	{
		get { return action != AgentCharacterActions.LookAt && action != AgentCharacterActions.ChangeState; }
	}

	public abstract void Apply(NpcData npcData, NPC npc);
}
