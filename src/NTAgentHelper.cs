using System;
using System.Collections;
using Reactive;
using UnityEngine;

/// <summary>
/// What scripted scenes (tutorials, movies) and the code-written agent states do with NPC agents:
/// find them, spawn, place and send them, make them talk, and wait for the world. The waits are
/// routines to yield; the commands take effect at once or, for a character that is not in the
/// place, when it spawns.
/// </summary>
public class NTAgentHelper
{
	public const string DialogWidgetID = "Dialog Widget";
	public const string ArrowPrefab = "ICON_3D_ArrowBackA01";
	public const string TrainSpawnPoint = "TrainStation";

	//--------------------------------------------------
	// Agents
	//--------------------------------------------------
	public static AgentData GetAgent(int npcRefID)
	{
		return ManagerBase<AgentManager>.Instance.GetAgent(new InstanceID(IdentifierType.Npc, npcRefID));
	}

	public static void SpawnAtOutdoor(AgentData agent, TargetBase target, bool immediatePartsLoading = true)
	{
		Spawn(agent, new AgentLocation { indoor = false, interiorID = InstanceID.InvalidID, targetPos = target, immediatePartsLoading = immediatePartsLoading });
	}

	public static void SpawnAtIndoor(AgentData agent, InstanceID interiorID, TargetBase target, bool immediatePartsLoading)
	{
		Spawn(agent, new AgentLocation { indoor = true, interiorID = interiorID, targetPos = target, immediatePartsLoading = immediatePartsLoading });
	}

	/// <summary>
	/// Takes the NPC out of the town until it is spawned again.
	/// </summary>
	public static void Despawn(AgentData agent)
	{
		var data = ManagerBase<NPCManager>.Instance.GetData(agent.agentID);
		if (data != null)
			data.spawnLoc = null;
		agent.characterContext.RemoveAll(a => a.IsMove);
		ManagerBase<NPCManager>.Instance.Despawn(agent.agentID);
	}

	/// <summary>
	/// Puts the NPC on the spot at once, standing; an NPC not in the place is spawned there.
	/// </summary>
	public static void SetPosition(AgentData agent, Vector2 logicPos)
	{
		var npc = agent.character as NPC;
		if (npc == null)
		{
			SpawnAtOutdoor(agent, new TargetPos(logicPos.x, logicPos.y));
			return;
		}
		agent.characterContext.RemoveAll(a => a.IsMove);
		npc.ResetMove();
		float height = MathFunctions.GetRaycastHeightByLogicPos(npc.isOutdoor, logicPos, LayerDef.maskForGroundHeight);
		npc.SetPosition(logicPos);
		npc.SetHeight(height);
		npc.ForceUpdatePhysics();
		npc.GetNpcData().SetPosition(logicPos, height, npc.currentAngle);
	}

	/// <summary>
	/// A train passenger steps off at the station and stands there.
	/// </summary>
	public static void OffTrain(AgentData agent)
	{
		SpawnAtOutdoor(agent, new TargetSpawnPoint(TrainSpawnPoint));
		Stand(agent, true, true);
	}

	//--------------------------------------------------
	// Character actions
	//--------------------------------------------------
	/// <summary>
	/// A positive distance stops that far short of the target.
	/// </summary>
	public static void MoveTo(AgentData agent, bool run, bool lookAtPlayer, TargetBase target, float distance = 0f)
	{
		ManagerBase<AgentManager>.Instance.Do(agent, new AgentCharacterActionMoveTo(run, lookAtPlayer, target, distance));
	}

	public static void Stand(AgentData agent, bool lookAtPlayer, bool stepAwayFromPlayer)
	{
		ManagerBase<AgentManager>.Instance.Do(agent, new AgentCharacterActionStand(lookAtPlayer, stepAwayFromPlayer, AgentCharacterActionStand.DefaultStandRange));
	}

	public static void LookAt(AgentData agent, bool smooth, TargetBase target)
	{
		ManagerBase<AgentManager>.Instance.Do(agent, new AgentCharacterActionLookAt(smooth, target));
	}

	/// <summary>
	/// Dresses the NPC as its Npc record does.
	/// </summary>
	public static void ResetOutfit(AgentData agent)
	{
		var data = ManagerBase<NPCManager>.Instance.GetData(agent.agentID);
		var npcRef = data.npcRef;
		var appearence = data.appearence;
		appearence.Initialize();
		appearence.Gender = npcRef.Gender;
		appearence.SetHairColor(npcRef.HairColorID);
		appearence.SetSkinColor(npcRef.SkinColorID);
		foreach (int part in new[] { npcRef.Hair, npcRef.Face, npcRef.Body, npcRef.HeadAcc, npcRef.BodyAcc, npcRef.RightHand, npcRef.LeftHand })
			appearence.SetEquipment(part);
		if (agent.character != null)
			CharacterHelper.ApplyOutfit(appearence, agent.character);
	}

	public static void ChangeOutfit(AgentData agent, int equipmentRefID)
	{
		var data = ManagerBase<NPCManager>.Instance.GetData(agent.agentID);
		data.appearence.SetEquipment(equipmentRefID);
		if (agent.character != null)
			CharacterHelper.ApplyOutfit(data.appearence, agent.character);
	}

	//--------------------------------------------------
	// Talk
	//--------------------------------------------------
	/// <summary>
	/// Opens the dialog with the NPC's line (the UI string of talkID) and waits until the player
	/// ends it. With useDialogState the town goes into the dialog mode (talk camera, HUD away);
	/// without, or while a screen is open (GUIView: the lesson goes on on that screen), the dialog
	/// shows over it. With faceEachOther the NPC and the player turn to each other first.
	/// </summary>
	public static IEnumerator TalkAndWait(AgentData agent, string talkID, bool useDialogState = true, bool faceEachOther = false)
	{
		var npc = agent.character;
		var player = ManagerBase<AvatarManager>.Instance.GetPlayerCharacter();
		if (faceEachOther && npc != null)
		{
			npc.TurnTo(player.transform.position, null, null);
			player.TurnTo(npc.transform.position, null, null);
		}

		int speakerRefID = (int)agent.agentID.id;
		Identity talker = npc != null ? npc.identity : null;
		if (useDialogState && ManagerBase<UIManager>.Instance.GetCurrentState() != UIState.GUIView)
			ManagerBase<UIManager>.Instance.ChangeState(new UIStateDialog(npc != null ? npc.GetComponent<Talk>() : null, talker, speakerRefID));
		else
			ManagerBase<WidgetManager>.Instance.ShowWidget(DialogWidgetID);

		var dialog = ManagerBase<WidgetManager>.Instance.GetWidget<DialogWidget>(DialogWidgetID);
		dialog.talker = talker;
		dialog.speakerRefID = speakerRefID;
		dialog.SetTalker(speakerRefID, talker, false);
		dialog.SetEmptyView();
		dialog.SetText(StringUtil.GetUIString(talkID));

		var listener = new DialogEndListener();
		ManagerBase<WorldEventManager>.Instance.AddEventListener(listener);
		while (!listener.ended && ManagerBase<WidgetManager>.Instance.IsWidgetActive(DialogWidgetID))
			yield return null;
		ManagerBase<WorldEventManager>.Instance.RemoveEventListener(listener);

		if (useDialogState && ManagerBase<UIManager>.Instance.GetCurrentState() == UIState.Dialog)
			ManagerBase<UIManager>.Instance.ChangeToBasicState();
		else
			ManagerBase<WidgetManager>.Instance.HideWidget(DialogWidgetID);
	}

	/// <summary>
	/// A speech bubble with the line over the NPC; the scene goes on at once.
	/// </summary>
	public static void Speak(AgentData agent, string talkID)
	{
		if (agent.character != null)
			ManagerBase<DialogManager>.Instance.Speak(agent.character, StringUtil.GetUIString(talkID));
	}

	/// <summary>
	/// Like Speak, and waits until the bubble is gone.
	/// </summary>
	public static IEnumerator SpeakAndWait(AgentData agent, string talkID)
	{
		if (agent.character == null)
			yield break;
		var bubble = ManagerBase<DialogManager>.Instance.Speak(agent.character, StringUtil.GetUIString(talkID));
		while (bubble.IsOpen)
			yield return null;
	}

	//--------------------------------------------------
	// Waits
	//--------------------------------------------------
	public static IEnumerator WaitUntil(Func<bool> condition)
	{
		while (!condition())
			yield return null;
	}

	/// <summary>
	/// Runs the action every frame, the first time at once, until the condition holds after it.
	/// </summary>
	public static IEnumerator DoUntil(Action action, Func<bool> condition)
	{
		while (true)
		{
			action();
			if (condition())
				yield break;
			yield return null;
		}
	}

	/// <summary>
	/// Waits for the NPC to be in the place and at the end of its walk; with checkTurn also turned
	/// the way it was sent.
	/// </summary>
	public static IEnumerator WaitUntilArrive(AgentData agent, bool checkTurn = true)
	{
		while (agent.character == null || !agent.character.IsArrived(checkTurn))
			yield return null;
	}

	public static IEnumerator WaitUntilCharacterIdle(CharacterBase character)
	{
		while (character.GetCurrentCharacterState() != E_CHARACTER_STATE.IDLE)
			yield return null;
	}

	public static IEnumerator WaitUntilBasicUIState()
	{
		while (!ManagerBase<UIManager>.Instance.IsBasicState())
			yield return null;
	}

	/// <summary>
	/// Points an arrow at the world object and lets touches reach only it until the condition
	/// holds; the arrow then goes (the touch target stays for the caller to clear). offsetY raises
	/// the arrow above the object's origin; delay waits before the arrow shows.
	/// </summary>
	public static IEnumerator ShowArrowBackAndWait(GameObject target, Func<bool> condition, float offsetY = 0f, float delay = 0f)
	{
		if (delay > 0f)
			yield return new WaitForSeconds(delay);

		ManagerBase<UIManager>.Instance.SetExclusiveTouchTarget(target);
		var arrow = ResourceHelper.SpawnPrefab(E_BUNDLE_TYPE.FX, ArrowPrefab, target.transform);
		if (arrow != null)
			arrow.transform.localPosition = new Vector3(0f, offsetY, 0f);

		while (!condition())
			yield return null;

		if (arrow != null)
			UnityEngine.Object.Destroy(arrow);
	}

	//--------------------------------------------------
	// Routines
	//--------------------------------------------------
	/// <summary>
	/// Plays the routine on the cutscene runner, so it lasts while the cutscene plays.
	/// </summary>
	public static Coroutine PlayAndWait(IEnumerator routine)
	{
		return ManagerBase<CutsceneManager>.Instance.Runner.StartCoroutine(routine);
	}

	public static void StopRoutine(Coroutine routine)
	{
		ManagerBase<CutsceneManager>.Instance.Runner.StopCoroutine(routine);
	}

	//--------------------------------------------------
	// Places
	//--------------------------------------------------
	/// <summary>
	/// The spot distance ahead of the player, on the ground.
	/// </summary>
	public static Vector3 GetPosNearPlayer(float distance)
	{
		var player = ManagerBase<AvatarManager>.Instance.GetPlayerCharacter();
		float rad = player.currentAngle * (float)(System.Math.PI / 180.0);
		Vector2 logicPos = player.currentPosition + new Vector2(Mathf.Sin(rad), Mathf.Cos(rad)) * distance;
		return MathFunctions.GetRayCastPhysicPosByLogicPos(player.isOutdoor, logicPos, LayerDef.maskForGroundHeight);
	}

	/// <summary>
	/// Where in the world a target is; false for a target that is not in the place.
	/// </summary>
	public static bool TryGetPhysicPos(TargetBase target, bool isOutdoor, out Vector3 physicPos)
	{
		physicPos = Vector3.zero;
		float angle;
		switch (target.targetType)
		{
		case Targets.Pos:
			var pos = (TargetPos)target;
			physicPos = MathFunctions.GetRayCastPhysicPosByLogicPos(isOutdoor, new Vector2(pos.x, pos.y), LayerDef.maskForGroundHeight);
			return true;
		case Targets.Grid:
			var grid = (TargetGrid)target;
			physicPos = MathFunctions.GetRayCastPhysicPosByLogicPos(isOutdoor, MathFunctions.GetLogicPosByGridPos(new GridPos(grid.x, grid.y)), LayerDef.maskForGroundHeight);
			return true;
		case Targets.Player:
			physicPos = ManagerBase<AvatarManager>.Instance.GetPlayerCharacter().transform.position;
			return true;
		case Targets.Npc:
			var npc = ManagerBase<NPCManager>.Instance.GetNPC(((TargetNpc)target).npcRefID);
			if (npc == null)
				return false;
			physicPos = npc.transform.position;
			return true;
		case Targets.SpawnPoint:
			return SceneHelper.FindSpawnPoint(((TargetSpawnPoint)target).name, out physicPos, out angle);
		case Targets.Object:
			var variable = ((TargetObject)target).objectRef as BehaviorTree.SharedVariable;
			var go = variable != null ? variable.GetReference() as GameObjectVariable : null;
			if (go == null || go.GameObject == null)
				return false;
			physicPos = go.GameObject.transform.position;
			return true;
		default:
			return false;
		}
	}

	private static void Spawn(AgentData agent, AgentLocation location)
	{
		var data = ManagerBase<NPCManager>.Instance.GetData(agent.agentID);
		if (data == null)
			return;
		agent.characterContext.RemoveAll(a => a.IsMove);
		data.spawnLoc = location;
		if (agent.currentExec != null)
			agent.currentExec.spawnLoc = location;
		ManagerBase<NPCManager>.Instance.Spawn(data);
	}

	/// <summary>
	/// Notes the end of a dialog page sequence (the End button), letting the event go on to the
	/// other listeners.
	/// </summary>
	private class DialogEndListener : EventListener
	{
		public bool ended;

		public bool OnMessage(EventBase msg)
		{
			if (msg is WidgetEvent && msg.MsgType == (int)E_WIDGET_EVENT.NPC_DIALOG_NEXT)
				ended = true;
			return false;
		}
	}
}
