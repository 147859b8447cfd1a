using System.Collections.Generic;
using QuavaRix;
using QuavaRix.Blueprint;

/// <summary>
/// The avatar's side quest: one action done one after another; after the last one
/// (current action 2) it waits to be closed at its opener.
/// </summary>
public class SideQuestData : QuestData
{
	public QuavaRix.SideQuestState state;
	public int value1;

	public QuavaRix.Blueprint.SideQuest QuestRef { get; set; }

	public override short Coin { get { return QuestRef.Coin; } }
	public override short Crystal { get { return QuestRef.Crystal; } }
	public override short Exp { get { return QuestRef.Exp; } }
	public override short Heart { get { return QuestRef.Heart; } }
	public override int Fame { get { return QuestRef.Fame; } }
	public override int OpenNpcID { get { return QuestRef.OpenNpcID; } }
	public override List<RewardItem> FurnitureReward { get { return QuestRef.FurnitureReward; } }
	public override List<RewardItem> EquipmentReward { get { return QuestRef.EquipmentReward; } }
	public override List<RewardItem> StuffReward { get { return QuestRef.StuffReward; } }
	public override List<RewardItem> ArtifactReward { get { return QuestRef.ArtifactReward; } }
	public override List<RewardItem> TicketReward { get { return QuestRef.TicketReward; } }

	public void SetCurrentAction(int currentAction, int value1)
	{
		currentActionId = currentAction;
		this.value1 = value1;
	}

	/// <summary>
	/// The quest comes opened from the server; it has no state before that.
	/// </summary>
	public override bool IsOpenable()
	{
		return false;
	}

	public override bool IsOpened()
	{
		return state == QuavaRix.SideQuestState.Opened && currentActionId <= 1;
	}

	public override bool IsClosable()
	{
		return state == QuavaRix.SideQuestState.Opened && currentActionId > 1;
	}

	public override void SetClose()
	{
		state = QuavaRix.SideQuestState.Closed;
	}

	SideQuestActionType GetAction(int actionNo, out int param1, out int param2)
	{
		switch (actionNo)
		{
			case 1:
				param1 = QuestRef.Action1Param1;
				param2 = QuestRef.Action1Param2;
				return QuestRef.Action1;
		}
		param1 = 0;
		param2 = 0;
		return SideQuestActionType.Undefined;
	}

	/// <summary>
	/// Side quest actions are all possessions and deliveries done elsewhere; none is a supply.
	/// </summary>
	public override bool IsItemSupply(int actionId)
	{
		return false;
	}

	/// <summary>
	/// Param1 is the action's target ref (the NPC to talk to for NpcTalk) and Param2 the count.
	/// </summary>
	public override void GetActionData(int actionNo, out string strAction, out int refId, out int count, out int npcId)
	{
		SideQuestActionType action = GetAction(actionNo, out refId, out count);
		strAction = action == SideQuestActionType.Undefined ? string.Empty : action.ToString();
		npcId = OpenNpcID;
	}

	public override int GetActionSuccessCount(int actionNo)
	{
		switch (actionNo)
		{
			case 1:
				return value1;
			default:
				return 0;
		}
	}

	/// <summary>
	/// The lines come from the UI strings "SideQuest_{ref}_Open", "_Action{n}", "_Action{n}Close"
	/// and "_Complete".
	/// </summary>
	public override string GetTalkString(QuestTalkState talkState)
	{
		string key = "SideQuest_" + refId + "_";
		switch (talkState)
		{
			case QuestTalkState.Open:
				return BlueprintStorage.Instance.GetUIString(key + "Open");
			case QuestTalkState.NpcTalk:
			case QuestTalkState.ItemSupplyNotEnough:
				return BlueprintStorage.Instance.GetUIString(key + "Action" + currentActionId);
			case QuestTalkState.ItemSupplyClose:
				return BlueprintStorage.Instance.GetUIString(key + "Action" + currentActionId + "Close");
			case QuestTalkState.Complete:
				return BlueprintStorage.Instance.GetUIString(key + "Complete");
		}
		return null;
	}
}
