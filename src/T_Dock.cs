/*
 * A tutorial cutscene that makes sure the player is outdoors and then, if the ground has a dock
 * object, has Wiz talk the player through the raft dock while the camera moves between Wiz, the
 * dock and the player. Play finishes by closing the tutorial on the server and waits until the
 * save callback has run.
 */
using UnityEngine;
using System.Collections;
using Talkative;

public class T_Dock : TutorialBase, ICutscene
{
	/// <summary>
	/// Returns true on every call, with both outputs set to Vector3.zero.
	/// </summary>
	public bool GetPlayerSpawnPointOnGameStart(out Vector3 pos, out Vector3 eulerAngles)
	{
		// 홈에 진입하자마자 Dock쪽으로 텔레포트
		pos = Vector3.zero;
		eulerAngles = Vector3.zero;
		return true;
	}
	
	public IEnumerator Prepare()
	{
		// Only when indoors: the exit warp is triggered, then the wait lasts until the data
		// manager reports outdoor and the UI has left the Transition state.
		if(!ManagerBase<DataManager>.Instance.IsOutdoor()) {
			Warp exitWarp = SceneHelper.FindExitWarp();
			exitWarp.OnWarp();
			yield return NTAgentHelper.WaitUntil(() => ManagerBase<DataManager>.Instance.IsOutdoor() && ManagerBase<UIManager>.Instance.GetCurrentState() != UIState.Transition);
		}
	}
	
	public IEnumerator Play()
	{
		AgentData wiz = NTAgentHelper.GetAgent(NpcRefID_Wiz);
		// Wiz is placed at a fixed outdoor position before any wait, so it is already there when
		// the sequence starts.
		NTAgentHelper.SetPosition(wiz, new Vector2(-38.5f, -22.5f));
		
		PlayerCharacter player = PlayerHelper.GetPlayer();
		yield return NTAgentHelper.WaitUntilBasicUIState();
		yield return NTAgentHelper.WaitUntilCharacterIdle(player);
		yield return NTAgentHelper.WaitUntilCharacterIdle(wiz.character);
		// The sequence waits for basic UI, for both characters to be idle and for no open dialog,
		// so it does not overlap a running conversation.
		yield return NTAgentHelper.WaitUntil(() => !ManagerBase<WidgetManager>.Instance.IsWidgetActive("Dialog Widget"));
		
		GameObject raft = GameManager.Scene.Ground.GetComponent<Ground>().dock;
		// With no dock object, the talk and camera sequence is skipped and only the UI reset and
		// the save run.
		if(raft != null) {
			yield return NTAgentHelper.TalkAndWait(wiz, "g_raftdock_comeon", false);
			GameManager.Scene.CameraController.SetLookAtTarget(wiz.character.transform);
			yield return new WaitForSeconds(2f);
			yield return NTAgentHelper.TalkAndWait(wiz, "g_raftdock_fix", true);
			GameManager.Scene.CameraController.SetLookAtTarget(raft.gameObject.transform);
			yield return new WaitForSeconds(3f);
			GameManager.Scene.CameraController.SetLookAtTarget(PlayerHelper.GetPlayer().transform);
			yield return new WaitForSeconds(1f);
			yield return NTAgentHelper.TalkAndWait(wiz, "g_raftdock_bye", false);
			
			// Wiz is sent back to its fixed waypoint, keyed by its agent id; the move is not
			// awaited.
			NTAgentHelper.MoveTo(wiz, true, true, new Reactive.TargetWaypoint("fixed", (int)wiz.agentID.id));
		}
		
		ManagerBase<UIManager>.Instance.ChangeToBasicState();
		
		// The save callback clears isLock, and the wait below keeps Play from finishing until that
		// callback has run.
		bool isLock = true;
		NetworkHelper.SendTutorialSave(0, QuavaRix.TutorialState.Closed, () => {
			isLock = false;
		});
		
		yield return NTAgentHelper.WaitUntil(() => !isLock);
	}
}
