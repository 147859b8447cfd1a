using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What the NPCs perceive of the player: each frame it notes which NPCs the player has come near
/// (Approach) or gone away from (Leave) and hands that to the TriggerManager; an NPC that keeps
/// its distance steps back from a player closer than its stand range.
/// </summary>
public class PerceptionManager : ManagerBase<PerceptionManager>, IUpdatable
{
	public const float PerceptionRange = 3f;
	public const float StepAwayMargin = 0.5f;

	private readonly HashSet<InstanceID> near = new HashSet<InstanceID>();

	public override void UnloadTown()
	{
		near.Clear();
	}

	public void Update()
	{
		if (!GameManager.IsTownConfigured())
			return;
		var player = ManagerBase<AvatarManager>.Instance.GetPlayerCharacter();
		foreach (var npc in ManagerBase<NPCManager>.Instance.GetNPCList())
		{
			var id = npc.identity.instanceID;
			float distance = Vector2.Distance(player.currentPosition, npc.currentPosition);
			if (distance <= PerceptionRange && near.Add(id))
				ManagerBase<TriggerManager>.Instance.OnPerceived(npc, Talkative.EventBits.Approach);
			else if (distance > PerceptionRange && near.Remove(id))
				ManagerBase<TriggerManager>.Instance.OnPerceived(npc, Talkative.EventBits.Leave);

			var data = npc.GetNpcData();
			if (data.stepAwayFromPlayer && !npc.IsMoving && distance < data.standRange)
			{
				Vector2 away = distance > 0f ? (npc.currentPosition - player.currentPosition).normalized : new Vector2(0f, 1f);
				npc.MoveTo(npc.currentPosition + away * (data.standRange - distance + StepAwayMargin), false, null);
			}
		}
	}

	/// <summary>
	/// Forgets who is near, so the NPCs near the player perceive it again as coming.
	/// </summary>
	public void ResetRanges()
	{
		near.Clear();
	}
}
