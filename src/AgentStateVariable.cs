/*
 * Lets blackboard scripts read the agent's currently executing state. GroupID and ID come from the
 * current state, FrameCount comes from the current execution, and other names fall back to the
 * base class. Each read goes through agentData on every call, so it always reflects the state
 * running at that moment.
 */
using System.Xml.Serialization;
using BehaviorTree;
using UnityEngine;
using BOOL = BehaviorTree.BooleanValue;
using FLOAT = BehaviorTree.FloatValue;
using INT = BehaviorTree.IntValue;
using STRING = BehaviorTree.StringValue;

public class AgentStateVariable : BlackboardVariableBase
{
	private AgentData agentData;

	private AgentStateVariable()
	{
	}

	public AgentStateVariable(AgentData agentData) : base(BComplexType.AgentState)
	{
		this.agentData = agentData;
	}

	public override IBValue GetProperty(string property)
	{
		switch(property)
		{
		case "GroupID":
			string groupID = agentData.currentExec.currentState.GroupID;
			// A null or empty group ID comes back as the shared Const.EmptyString instead of a new
			// string value, so scripts get one consistent empty value for both cases.
			if(string.IsNullOrEmpty(groupID) == true)
				return Const.EmptyString;
			else
				return new STRING(groupID);
		case "ID":
			return new STRING(agentData.currentExec.currentState.ID);
		case "FrameCount":
			return new INT(agentData.currentExec.frameCount);
		default:
			return base.GetProperty(property);
		}
	}

	public override MethodResult CallMethod(Blackboard blackboard, string method, ref IBValue returnVal, params IBValue[] parameters)
	{
		return base.CallMethod(blackboard, method, ref returnVal, parameters);
	}
}
