using Reactive;
using UnityEngine;

/// <summary>
/// Turns to a target, over time or (smooth false) at once. Looking at the player keeps the NPC
/// facing the player while it stands.
/// </summary>
public class AgentCharacterActionLookAt : AgentCharacterActionBase
{
	private readonly bool smooth;
	private readonly TargetBase target;

	public AgentCharacterActionLookAt(bool smooth, TargetBase target) : base(AgentCharacterActions.LookAt)
	{
		this.smooth = smooth;
		this.target = target;
	}

	public override void Apply(NpcData npcData, NPC npc)
	{
		npcData.lookAtPlayer = target.targetType == Targets.Player;
		if (npc == null)
			return;

		Vector3 physicPos;
		if (!NTAgentHelper.TryGetPhysicPos(target, npc.isOutdoor, out physicPos))
			return;
		npc.TurnTo(physicPos, null, null);
		if (!smooth)
			npc.SetAngle(npc.targetAngle);
	}
}
