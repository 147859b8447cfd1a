/*
 * Answers behaviour-tree property reads for one character from its Identity and its live
 * CharacterBase, working each value out at read time. Names it does not know go to
 * BlackboardVariableBase.
 */
using BehaviorTree;

/// <summary>
/// Exposes a spawned character to behaviour-tree scripts.
/// </summary>
public class CharacterVariable : BlackboardVariableBase
{
	private Identity identity;
	private CharacterBase character;

	public CharacterVariable(Identity identity, CharacterBase character) : base(BComplexType.Character)
	{
		this.identity = identity;
		this.character = character;
	}

	public override IBValue GetProperty(string property)
	{
		// Each read builds a fresh value from the current state, so a script sees changes on its
		// next read. Booleans reuse Const.True and Const.False.
		switch(property)
		{
		case "InstanceID":
			return new InstanceIDVariable(identity.instanceID);
		case "RefID":
			return new IntValue(identity.refID);
		case "State":
			return new StringValue(character.GetCurrentCharacterState().ToString());
		case "IsArrived":
			return character.IsArrived() ? Const.True : Const.False;
		case "IsVisible":
			return character.IsVisible() ? Const.True : Const.False;
		case "IsOutdoor":
			return character.isOutdoor ? Const.True : Const.False;
		default:
			return base.GetProperty(property);
		}
	}
}
