using System.Collections.Generic;
using QuavaRix;
using QuavaRix.Blueprint;

/// <summary>
/// A quest the avatar holds (main, side or event): its blueprint's rewards and actions, the
/// action it is at (1-based), and the flags screens keep on it. What an NPC says about it follows
/// from its state and its current action.
/// </summary>
public abstract class QuestData
{
	public int refId;
	public int currentActionId;
	/// <summary>
	/// The current action has been met and waits to be reported.
	/// </summary>
	public bool isAction;
	/// <summary>
	/// Held while a request on the quest is under way, so refreshes leave it alone.
	/// </summary>
	public bool isLock;
	public bool isNew;

	public abstract short Coin { get; }
	public abstract short Crystal { get; }
	public abstract short Exp { get; }
	public abstract short Heart { get; }
	public abstract int Fame { get; }
	public abstract int OpenNpcID { get; }
	public abstract List<RewardItem> FurnitureReward { get; }
	public abstract List<RewardItem> EquipmentReward { get; }
	public abstract List<RewardItem> StuffReward { get; }
	public abstract List<RewardItem> ArtifactReward { get; }
	public abstract List<RewardItem> TicketReward { get; }

	public abstract bool IsClosable();
	public abstract bool IsOpenable();
	public abstract bool IsOpened();
	public abstract bool IsItemSupply(int actionId);
	/// <summary>
	/// The action's kind as text, its target ref, the count it needs and the NPC it is done with.
	/// </summary>
	public abstract void GetActionData(int actionNo, out string strAction, out int refId, out int count, out int npcId);
	public abstract int GetActionSuccessCount(int actionNo);
	public abstract void SetClose();
	public abstract string GetTalkString(QuestTalkState talkState);

	/// <summary>
	/// What the NPC says about this quest: the opening line from its opener, the current action's
	/// line from the action's NPC (a supply action closes once the items are there), the closing
	/// line from the opener once all is done, and nothing otherwise.
	/// </summary>
	public QuestTalkState GetTalkState(int npcId)
	{
		if (IsOpenable())
			return npcId == OpenNpcID ? QuestTalkState.Open : QuestTalkState.None;
		if (IsClosable())
			return npcId == OpenNpcID ? QuestTalkState.Complete : QuestTalkState.None;
		if (!IsOpened())
			return QuestTalkState.None;

		string strAction;
		int itemRef, count, actionNpcId;
		GetActionData(currentActionId, out strAction, out itemRef, out count, out actionNpcId);
		if (actionNpcId != npcId)
			return QuestTalkState.None;
		if (IsItemSupply(currentActionId))
			return isAction ? QuestTalkState.ItemSupplyClose : QuestTalkState.ItemSupplyNotEnough;
		return QuestTalkState.NpcTalk;
	}

	/// <summary>
	/// The quest's NPC is not in the scene, so it talks by phone.
	/// </summary>
	public bool IsPhone()
	{
		return ManagerBase<NPCManager>.Instance.GetNPC(OpenNpcID) == null;
	}
}
