/*
 * Keeps the avatar's main quest as the server sends it: the open or closed state, the number of
 * the current action and the success count of each of the three actions. Rewards, the opener NPC
 * and each action's kind and parameters are read from the blueprint record in QuestRef, so
 * QuestRef must be set before any of these are read. GetAction turns an action number into that
 * record's fields, and IsItemSupply and GetActionData build on it. The current action number
 * decides both the quest phase and which talk line GetTalkString picks.
 */
using System.Collections.Generic;
using QuavaRix;
using QuavaRix.Blueprint;

/// <summary>
/// The avatar's main quest: three actions done one after another; after the last one
/// (current action 4) it waits to be closed at its opener.
/// </summary>
public class MainQuestData : QuestData
{
	/// <summary>
	/// IsOpened and IsClosable both need Opened; SetClose is the only method here that changes it.
	/// </summary>
	public QuavaRix.MainQuestState state;
	/// <summary>
	/// The success counts of actions 1, 2 and 3, returned by GetActionSuccessCount.
	/// </summary>
	public int value1;
	public int value2;
	public int value3;

	public QuavaRix.Blueprint.MainQuest QuestRef { get; set; }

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

	/// <summary>
	/// Progress is replaced as a whole; e.g. currentAction 4 makes IsOpened false and IsClosable
	/// true.
	/// </summary>
	public void SetCurrentAction(int currentAction, int value1, int value2, int value3)
	{
		currentActionId = currentAction;
		this.value1 = value1;
		this.value2 = value2;
		this.value3 = value3;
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
		return state == QuavaRix.MainQuestState.Opened && currentActionId <= 3;
	}

	public override bool IsClosable()
	{
		return state == QuavaRix.MainQuestState.Opened && currentActionId > 3;
	}

	public override void SetClose()
	{
		state = QuavaRix.MainQuestState.Closed;
	}

	/// <summary>
	/// Any number outside 1 to 3, such as 4 after the last action, gives Undefined with both
	/// parameters 0.
	/// </summary>
	MainQuestActionType GetAction(int actionNo, out int param1, out int param2)
	{
		switch (actionNo)
		{
			case 1:
				param1 = QuestRef.Action1Param1;
				param2 = QuestRef.Action1Param2;
				return QuestRef.Action1;
			case 2:
				param1 = QuestRef.Action2Param1;
				param2 = QuestRef.Action2Param2;
				return QuestRef.Action2;
			case 3:
				param1 = QuestRef.Action3Param1;
				param2 = QuestRef.Action3Param2;
				return QuestRef.Action3;
		}
		param1 = 0;
		param2 = 0;
		return MainQuestActionType.Undefined;
	}

	public override bool IsItemSupply(int actionId)
	{
		int param1, param2;
		return GetAction(actionId, out param1, out param2) == MainQuestActionType.FixedNpcOrderSupply;
	}

	/// <summary>
	/// Param1 is the action's target ref (the NPC to talk to for NpcTalk) and Param2 the count.
	/// </summary>
	public override void GetActionData(int actionNo, out string strAction, out int refId, out int count, out int npcId)
	{
		MainQuestActionType action = GetAction(actionNo, out refId, out count);
		// An Undefined action gives an empty string rather than the enum's name.
		strAction = action == MainQuestActionType.Undefined ? string.Empty : action.ToString();
		// For NpcTalk the NPC is the action's own target; every other action points back to the
		// quest's opener.
		npcId = action == MainQuestActionType.NpcTalk ? refId : OpenNpcID;
	}

	public override int GetActionSuccessCount(int actionNo)
	{
		switch (actionNo)
		{
			case 1:
				return value1;
			case 2:
				return value2;
			case 3:
				return value3;
			default:
				return 0;
		}
	}

	/// <summary>
	/// The lines come from the UI strings "MainQuest_{ref}_Open", "_Action{n}", "_Action{n}Close"
	/// and "_Complete".
	/// </summary>
	public override string GetTalkString(QuestTalkState talkState)
	{
		// E.g. with refId 12 and current action 2, NpcTalk and ItemSupplyNotEnough both read
		// "MainQuest_12_Action2".
		string key = "MainQuest_" + refId + "_";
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
		// Any other talk state has no line and gives null.
		return null;
	}
}
