using Reactive;

/// <summary>
/// While the player still has tutorials to play, the guides of the tutorials (Wiz and Pierre)
/// stand at their own spots in the player's town, facing the player, where the tutorials find
/// them.
/// </summary>
public static class BeginnerGuide
{
	private static readonly int[] GuideNpcRefIDs = { TutorialBase.NpcRefID_Wiz, TutorialBase.NpcRefID_Pierre };

	public static void SpawnBeginnerGuide()
	{
		if (!ManagerBase<DataManager>.Instance.IsInMyTown() || !ManagerBase<DataManager>.Instance.IsOutdoor())
			return;
		if (!ManagerBase<CutsceneManager>.Instance.HasTutorial())
			return;
		foreach (int npcRefID in GuideNpcRefIDs)
		{
			var agent = NTAgentHelper.GetAgent(npcRefID);
			if (!agent.isTargetExists || agent.character != null)
				continue;
			NTAgentHelper.SpawnAtOutdoor(agent, new TargetWaypoint("fixed", npcRefID), false);
			NTAgentHelper.Stand(agent, true, false);
		}
	}
}
