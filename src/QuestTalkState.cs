/// <summary>
/// What a quest NPC is saying: which line of the quest's strings GetTalkString returns.
/// </summary>
public enum QuestTalkState
{
	None,
	Open,
	NpcTalk,
	ItemSupplyNotEnough,
	ItemSupplyClose,
	Complete,
}
