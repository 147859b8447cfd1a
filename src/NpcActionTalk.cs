using UnityEngine;

/// <summary>
/// A quest giver of the player's own town with something to say about a quest held (its opening,
/// a step done with it, or its completion): the button opens its dialog.
/// </summary>
public class NpcActionTalk : TargetActionBase
{
	public override ActionButtonID ButtonID
	{
		get { return ActionButtonID.Talk; }
	}

	protected override bool IsAvailable()
	{
		if (!ManagerBase<DataManager>.Instance.IsInMyTown())
		{
			return false;
		}
		int npcId = GetComponent<Identity>().refID;
		QuestManager quests = ManagerBase<QuestManager>.Instance;
		if (HasTalk(quests.MainQuestData, npcId) || HasTalk(quests.SideQuestData, npcId))
		{
			return true;
		}
		return quests.EventQuestDataList.Exists(q => HasTalk(q, npcId));
	}

	private static bool HasTalk(QuestData data, int npcId)
	{
		return data != null && data.GetTalkState(npcId) != QuestTalkState.None;
	}

	public override void Run()
	{
		ManagerBase<UIManager>.Instance.ActionCtrl.HideActionMenu();
		ManagerBase<QuestManager>.Instance.TryQuestTalk(GetComponent<Identity>());
	}
}
