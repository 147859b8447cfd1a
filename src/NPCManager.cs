using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The NPCs of the town: one NpcData for each record of the Npc table, and a character for each
/// NPC whose spawn location is in the place on screen. Where an NPC goes is set by its agent
/// (NTAgentHelper.SpawnAtOutdoor and kin); Load puts the characters back after a scene load.
/// </summary>
public class NPCManager : ManagerBase<NPCManager>
{
	private readonly Dictionary<InstanceID, NpcData> datas = new Dictionary<InstanceID, NpcData>();
	private readonly Dictionary<InstanceID, NPC> npcs = new Dictionary<InstanceID, NPC>();
	private readonly WaypointPool waypointPool = new WaypointPool();

	public override void UnloadTown()
	{
		DestroyCharacters();
		waypointPool.Clear();
		foreach (var data in datas.Values)
			data.allocatedWaypoints = null;
	}

	public override void UnloadGame()
	{
		DestroyCharacters();
		waypointPool.Clear();
		datas.Clear();
	}

	/// <summary>
	/// Reads the scene's paths, makes the NPC data on first use and spawns the NPCs whose spawn
	/// location is in this place.
	/// </summary>
	public void Load()
	{
		DestroyCharacters();
		var world = ManagerBase<DataManager>.Instance.GetWorldScene();
		bool outdoor = ManagerBase<DataManager>.Instance.IsOutdoor();
		waypointPool.Load(world.InteriorRefID, outdoor, GameManager.Scene != null ? GOHelper.FindChild(GameManager.Scene.gameObject, "Waypoints") : null);

		if (datas.Count == 0)
		{
			foreach (var npcRef in BlueprintStorage.Instance.Tables.Npc.Records.Values)
			{
				var id = new InstanceID(IdentifierType.Npc, npcRef.ID);
				datas[id] = new NpcData(id, npcRef);
			}
		}

		foreach (var data in datas.Values)
		{
			data.allocatedWaypoints = null;
			if (data.spawnLoc != null)
				Spawn(data);
		}
	}

	/// <summary>
	/// Gives every NPC with a default agent state an agent running it.
	/// </summary>
	public void RegisterAgents()
	{
		foreach (var data in datas.Values)
		{
			if (!string.IsNullOrEmpty(data.npcRef.DefaultAgentState))
				ManagerBase<AgentManager>.Instance.Register(data.id, data.npcRef.DefaultAgentState);
		}
	}

	public NpcData GetData(InstanceID id)
	{
		NpcData data;
		return datas.TryGetValue(id, out data) ? data : null;
	}

	public NPC GetNPC(int npcRefID)
	{
		return GetNPC(new InstanceID(IdentifierType.Npc, npcRefID));
	}

	/// <summary>
	/// The NPC's character while it stands in the place on screen, else null.
	/// </summary>
	public NPC GetNPC(InstanceID id)
	{
		NPC npc;
		return npcs.TryGetValue(id, out npc) && npc != null && npc.gameObject.activeSelf ? npc : null;
	}

	public List<NPC> GetNPCList()
	{
		var list = new List<NPC>();
		foreach (var npc in npcs.Values)
		{
			if (npc != null && npc.gameObject.activeSelf)
				list.Add(npc);
		}
		return list;
	}

	public NPC FindNearestNPC(Vector2 logicPos)
	{
		NPC nearest = null;
		float best = float.MaxValue;
		foreach (var npc in GetNPCList())
		{
			float d = Vector2.Distance(logicPos, npc.currentPosition);
			if (d < best)
			{
				best = d;
				nearest = npc;
			}
		}
		return nearest;
	}

	/// <summary>
	/// Where the NPC stands when it is at home outdoors: the first point of its "fixed" path, or
	/// else the scene's spawn point "Npc_&lt;id&gt;".
	/// </summary>
	public Vector3 GetOutdoorSpawnLoc(int npcRefID)
	{
		var fixedPath = waypointPool.Find(ManagerBase<DataManager>.Instance.GetWorldScene().InteriorRefID, "fixed", npcRefID);
		if (fixedPath != null)
			return MathFunctions.GetRayCastPhysicPosByLogicPos(true, new Vector2(fixedPath.data[0].x, fixedPath.data[0].y), LayerDef.maskForGroundHeight);
		Vector3 physicPos;
		float angle;
		SceneHelper.FindSpawnPoint("Npc_" + npcRefID, out physicPos, out angle);
		return physicPos;
	}

	/// <summary>
	/// Puts the NPC where its spawn location says, making its character on first use; an NPC whose
	/// spawn location is not in this place (indoors or out, or another shop) is taken away. The character's actions are applied
	/// again.
	/// </summary>
	public NPC Spawn(NpcData data)
	{
		if (data.spawnLoc.indoor == ManagerBase<DataManager>.Instance.IsOutdoor() || !data.UpdatePositionFromSpawnLoc(waypointPool))
		{
			Despawn(data.id);
			return null;
		}

		NPC npc;
		if (!npcs.TryGetValue(data.id, out npc) || npc == null)
		{
			var go = new GameObject(data.npcRef.Name);
			npc = go.AddComponent<NPC>();
			go.AddComponent<Talk>();
			go.AddComponent<CharacterFace>();
			go.AddComponent<CharacterWidgetHolder>();
			GOHelper.GetComponent<CharacterShadow>(go).InitShadow();
			go.AddComponent<CharacterFootDust>();
			// A tap on the character selects it and offers its talks.
			BoxCollider box = go.AddComponent<BoxCollider>();
			box.center = new Vector3(0f, 1f, 0f);
			box.size = new Vector3(1f, 2f, 1f);
			go.AddComponent<NpcActionTalk>();
			go.AddComponent<NpcActionTimeTalk>();
			npc.isOutdoor = !data.spawnLoc.indoor;
			npc.ImmediatePartsLoading = data.spawnLoc.immediatePartsLoading;
			npc.Setup(data);
			npc.InitBones("human", data.appearence.Gender);
			npc.InitAnimation("human");
			CharacterHelper.ApplyOutfit(data.appearence, npc);
			QualityController quality = Object.FindObjectOfType(typeof(QualityController)) as QualityController;
			CharacterHelper.ApplyQualitySetting(npc, quality);
			npcs[data.id] = npc;
		}

		npc.gameObject.SetActive(true);
		npc.ResetMove();
		npc.SetPosition(new Vector2(data.pos.x, data.pos.y));
		npc.SetHeight(data.pos.height);
		npc.SetAngle(data.pos.angle);
		npc.targetAngle = data.pos.angle;
		npc.ForceUpdatePhysics();
		data.spawnLocDirty = false;

		var agent = ManagerBase<AgentManager>.Instance.FindAgent(data.id);
		if (agent != null)
			ManagerBase<AgentManager>.Instance.OnSpawned(agent, npc);
		return npc;
	}

	/// <summary>
	/// Takes the NPC's character out of the place; its data stays.
	/// </summary>
	public void Despawn(InstanceID id)
	{
		NPC npc;
		if (npcs.TryGetValue(id, out npc))
		{
			if (npc != null)
				Object.Destroy(npc.gameObject);
			npcs.Remove(id);
		}
		var data = GetData(id);
		if (data != null && data.allocatedWaypoints != null)
		{
			waypointPool.Release(data.allocatedWaypoints.waypointID);
			data.allocatedWaypoints = null;
		}
		var agent = ManagerBase<AgentManager>.Instance.FindAgent(id);
		if (agent != null)
			ManagerBase<AgentManager>.Instance.OnDespawned(agent);
	}

	/// <summary>
	/// Casts the NPCs' shadows and raises their foot dust as the quality setting says.
	/// </summary>
	public void ApplyQualitySetting()
	{
		QualityController quality = Object.FindObjectOfType(typeof(QualityController)) as QualityController;
		foreach (var npc in npcs.Values)
		{
			if (npc != null)
				CharacterHelper.ApplyQualitySetting(npc, quality);
		}
	}

	private void DestroyCharacters()
	{
		foreach (var npc in npcs.Values)
		{
			if (npc != null)
				Object.Destroy(npc.gameObject);
		}
		npcs.Clear();
		foreach (var agent in ManagerBase<AgentManager>.Instance.GetAgents())
			ManagerBase<AgentManager>.Instance.OnDespawned(agent);
	}
}
