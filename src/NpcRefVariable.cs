/*
 * Wraps a blueprint Npc record as a blackboard variable of type NpcRef. Property reads are
 * answered by name with int or string values, and unknown names go to the base class.
 */
using BehaviorTree;
using QuavaRix.Blueprint;

/// <summary>
/// Exposes an NPC's blueprint record to behaviour-tree scripts.
/// </summary>
public class NpcRefVariable : BlackboardVariableBase
{
	private Npc npcRef;

	public NpcRefVariable(Npc npcRef) : base(BComplexType.NpcRef)
	{
		this.npcRef = npcRef;
	}

	public override IBValue GetProperty(string property)
	{
		switch(property)
		{
		case "ID":
			return new IntValue(npcRef.ID);
		case "Name":
			return new StringValue(npcRef.Name);
		case "Gender":
			// Gender is returned as the text of its enum name, not as a number.
			return new StringValue(npcRef.Gender.ToString());
		case "BuildingID":
			return new IntValue(npcRef.BuildingID);
		case "DefaultAgentState":
			return new StringValue(npcRef.DefaultAgentState);
		default:
			return base.GetProperty(property);
		}
	}
}
