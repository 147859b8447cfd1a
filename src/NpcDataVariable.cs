using BehaviorTree;

/// <summary>
/// Exposes an NPC's live data (where it is and how it moves) to behaviour-tree scripts.
/// </summary>
public class NpcDataVariable : BlackboardVariableBase
{
	private NpcData npcData;

	public NpcDataVariable(NpcData npcData) : base(BComplexType.NpcData)
	{
		this.npcData = npcData;
	}

	public override IBValue GetProperty(string property)
	{
		switch(property)
		{
		case "InstanceID":
			return new InstanceIDVariable(npcData.id);
		case "MoveType":
			return new StringValue(npcData.moveType.ToString());
		case "SpokeGreeting":
			return npcData.spokeGreeting ? Const.True : Const.False;
		case "HasPath":
			return npcData.allocatedWaypoints != null ? Const.True : Const.False;
		default:
			return base.GetProperty(property);
		}
	}
}
