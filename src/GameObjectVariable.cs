/*
 * Wraps a scene object so behaviour-tree scripts can read its Name and Active properties by
 * string; other property names fall through to the base variable.
 */
using BehaviorTree;
using UnityEngine;

/// <summary>
/// Exposes a scene object to behaviour-tree scripts.
/// </summary>
public class GameObjectVariable : BlackboardVariableBase
{
	private GameObject gameObject;

	public GameObjectVariable(GameObject gameObject) : base(BComplexType.GameObject)
	{
		this.gameObject = gameObject;
	}

	public GameObject GameObject
	{
		get { return gameObject; }
	}

	public override IBValue GetProperty(string property)
	{
		switch(property)
		{
		case "Name":
			return new StringValue(gameObject.name);
		case "Active":
			// activeInHierarchy is false when any parent is inactive, even if the object's own
			// flag is on.
			return gameObject.activeInHierarchy ? Const.True : Const.False;
		default:
			return base.GetProperty(property);
		}
	}
}
