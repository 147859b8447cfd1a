/*
 * Puts an NPC into move-to mode. Only for the Fixed move type, it then turns the target's physical
 * position into a logic position, pulls that position short toward the NPC by the distance, stores
 * it as the waypoint, and has the live NPC apply it.
 */
using Reactive;
using UnityEngine;

/// <summary>
/// Walks or runs to a target; a positive distance stops that far short of it.
/// </summary>
public class AgentCharacterActionMoveTo : AgentCharacterActionBase
{
	private readonly bool run;
	private readonly bool lookAtPlayer;
	private readonly TargetBase target;
	private readonly float distance;

	public AgentCharacterActionMoveTo(bool run, bool lookAtPlayer, TargetBase target, float distance) : base(AgentCharacterActions.MoveTo)
	{
		this.run = run;
		this.lookAtPlayer = lookAtPlayer;
		this.target = target;
		this.distance = distance;
	}

	public override void Apply(NpcData npcData, NPC npc)
	{
		Vector3 physicPos;
		npcData.SetMoveToMode(run, lookAtPlayer, target, out physicPos);
		if (npcData.moveType != CharacterBase.MoveType.Fixed)
			return;

		bool outdoor = ManagerBase<DataManager>.Instance.IsOutdoor();
		Vector2 dest = MathFunctions.GetLogicPosByPhysicPos(outdoor, physicPos);
		if (distance > 0f && npc != null)
		{
			Vector2 d = dest - npc.currentPosition;
			// Example: with the NPC at (0,0), the target at (10,0) and a distance of 4, d is
			// (10,0) with magnitude 10, so the waypoint is (6,0). If the NPC is already within 4,
			// it keeps its own position.
			dest = d.magnitude > distance ? dest - d.normalized * distance : npc.currentPosition;
		}
		npcData.SetWaypoint(new Vector3(dest.x, dest.y, physicPos.y));
		if (npc != null)
			npc.ApplyMoveMode();
	}
}
