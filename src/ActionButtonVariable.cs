/*
 * Exposes an action button's identifier to behavior-tree blackboard scripts as a complex variable.
 * Reading the ButtonID property returns the identifier, and every other property or method call
 * falls through to the base class.
 */
using System.Xml.Serialization;
using BehaviorTree;
using UnityEngine;
using BOOL = BehaviorTree.BooleanValue;
using FLOAT = BehaviorTree.FloatValue;
using INT = BehaviorTree.IntValue;
using STRING = BehaviorTree.StringValue;

public class ActionButtonVariable : BlackboardVariableBase
{
	private ActionButtonID buttonID;

	private ActionButtonVariable()
	{
	}

	public ActionButtonVariable(ActionButtonID buttonID, UIContextActionButton uiContext) : base(BComplexType.ActionButton)
	{
		this.buttonID = buttonID;
	}

	public override IBValue GetProperty(string property)
	{
		switch(property)
		{
		case "ButtonID":
			// The identifier reaches scripts only as its ToString text, so scripts must compare
			// against that text.
			return new STRING(buttonID.ToString());
		default:
			return base.GetProperty(property);
		}
	}

	public override MethodResult CallMethod(Blackboard blackboard, string method, ref IBValue returnVal, params IBValue[] parameters)
	{
		return base.CallMethod(blackboard, method, ref returnVal, parameters);
	}
}
