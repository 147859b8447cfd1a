/*
 * Presents an agent to blackboard scripts as a complex variable. Its properties give the instance
 * ID, character, NPC blueprint row, NPC data, distance from the player, visibility and existence.
 * For NPC agents the constructor looks up the NPC data and blueprint row once and caches wrapper
 * variables for them. The SelectIndoorSequence method picks an index that stays fixed within an
 * hour for a given town. Unknown properties and methods go to the base class.
 */
using System.Xml.Serialization;

using BehaviorTree;

using UnityEngine;

using Random = System.Random;
using STRING = BehaviorTree.StringValue;
using INT = BehaviorTree.IntValue;
using BOOL = BehaviorTree.BooleanValue;
using FLOAT = BehaviorTree.FloatValue;

public class AgentVariable : BlackboardVariableBase
{
	private AgentData agentData;
	private NpcData npcData;
	private NpcRefVariable npcRefVar;
	private NpcDataVariable npcDataVar;

	private AgentVariable()
	{
	}

	public AgentVariable(AgentData agentData) : base(BComplexType.AgentState)
	{
		this.agentData = agentData;

		// Only NPC agents get the cached wrappers; for any other agent npcRefVar and npcDataVar
		// stay null, so NpcRef and Data return null for them.
		if(this.agentData.agentID.idType == IdentifierType.Npc)
		{
			npcData = ManagerBase<NPCManager>.Instance.GetData(this.agentData.agentID);
			npcRefVar = new NpcRefVariable(BlueprintStorage.Instance.Tables.Npc[(int)this.agentData.agentID.id]);
			npcDataVar = new NpcDataVariable(npcData);
		}
	}

	public InstanceID InstanceID
	{
		get
		{
			return agentData.agentID;
		}
	}
	
	public CharacterBase Character
	{
		get
		{
			return agentData.character;
		}
	}
	
	public override IBValue GetProperty(string property)
	{
		switch(property)
		{
		case "InstanceID":
			return new InstanceIDVariable(agentData.agentID);
			
		case "NpcRef":
			return npcRefVar;

		case "Character":
			// A missing character is reported as Const.Null instead of a wrapper around null.
			if(agentData.character == null)
				return Const.Null;

			return new CharacterVariable(agentData.character.identity, agentData.character);

		case "DistanceFromPlayer":
			// Both characters are looked up on every read, and the distance is taken in 2D between
			// their current positions.
			AvatarCharacter playerChar = ManagerBase<AvatarManager>.Instance.GetPlayerCharacter();
			NpcCharacter targetChar = ManagerBase<NPCManager>.Instance.GetNPC(agentData.agentID);
			
			float dist = Vector2.Distance(playerChar.currentPosition, targetChar.currentPosition);
			return new FLOAT(dist);
			
		case "IsVisible":
			NpcCharacter npcChar = ManagerBase<NPCManager>.Instance.GetNPC(agentData.agentID);
			
			bool isVisible = npcChar.IsVisible();
			return isVisible ? Const.True : Const.False;
			
		case "Exists":
			return agentData.isTargetExists ? Const.True : Const.False;
			
		case "Data":
			return npcDataVar;
		}

		return base.GetProperty(property);
	}

	public override MethodResult CallMethod(Blackboard blackboard, string method, ref IBValue returnVal, params IBValue[] parameters)
	{
		
		if(method == "SelectIndoorSequence")
		{
			if(parameters.Length == 2)
			{
				IntValue val1 = GetInt(parameters[0]);
				IntValue val2 = GetInt(parameters[1]);
				
				// The seed adds the server hour, the date's ticks cast to int, and the town ID.
				// Within one hour of one day the same town always gets the same seed, so repeated
				// calls return the same pick.
				Random rand = new Random(ManagerBase<NetworkManager>.Instance.Now.Hour + (int)ManagerBase<NetworkManager>.Instance.Now.Date.Ticks + (int)ManagerBase<DataManager>.Instance.GetWorldScene().TownID);
				
				// Picks from the inclusive range val1 to val2. For example, 2 and 5 give range 4,
				// and Next() % 4 + 2 yields a value from 2 to 5. If val1 is larger than val2, val1
				// is returned as it is.
				if(val1.Value <= val2.Value)
				{
					int range = val2.Value - val1.Value + 1;
					returnVal = new IntValue(rand.Next() % range + val1.Value);
				}
				else
					returnVal = new IntValue(val1.Value);
				
				return MethodResult.Success;
			}
			else
			{
				// Any parameter count other than two sets the return value to Const.Null and
				// reports InvalidParameter.
				returnVal = Const.Null;
				return MethodResult.InvalidParameter;
			}
		}
		
		return base.CallMethod(blackboard, method, ref returnVal, parameters);
	}
}
