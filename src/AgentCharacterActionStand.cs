/// <summary>
/// Stands where the character is; it may keep facing the player and step away from a player that
/// comes nearer than standRange.
/// </summary>
public class AgentCharacterActionStand : AgentCharacterActionBase
{
	public const float DefaultStandRange = 1.5f;

	private readonly bool lookAtPlayer;
	private readonly bool stepAwayFromPlayer;
	private readonly float standRange;

	public AgentCharacterActionStand(bool lookAtPlayer, bool stepAwayFromPlayer, float standRange) : base(AgentCharacterActions.Stand)
	{
		this.lookAtPlayer = lookAtPlayer;
		this.stepAwayFromPlayer = stepAwayFromPlayer;
		this.standRange = standRange;
	}

	public override void Apply(NpcData npcData, NPC npc)
	{
		npcData.SetStandMode(lookAtPlayer, stepAwayFromPlayer, standRange);
		if (npc != null)
			npc.StopPathMove();
	}
}
