/*
 * A tutorial cutscene that walks the player through feeding each hungry animal in one ranch.
 * Prepare moves the player outdoors, waits for idle, places Wiz and Pierre and turns the player
 * toward Wiz. Play has Wiz speak, then loops. Each pass picks a hungry animal and offers the ranch
 * as the touch target. When the target action widget opens, it starts PlayAnimation as a finger
 * hint. A pass ends when the UI leaves the Tutorial state. Once no hungry animal remains, the
 * tutorial is closed on the server and Play waits for the save callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Core;
using Reactive;
using UnityEngine;
using Talkative;

public class T_FeedLivestock : TutorialBase, ICutscene
{
	public IEnumerator Prepare()
	{
		if(!ManagerBase<DataManager>.Instance.IsOutdoor()) {
			Warp exitWarp = SceneHelper.FindExitWarp();
			exitWarp.OnWarp();
			yield return NTAgentHelper.WaitUntil(() => ManagerBase<DataManager>.Instance.IsOutdoor() && ManagerBase<UIManager>.Instance.GetCurrentState() != UIState.Transition);
		}
		{
			PlayerCharacter player = PlayerHelper.GetPlayer();
			yield return NTAgentHelper.WaitUntil(()=> player.GetCurrentCharacterState() == E_CHARACTER_STATE.IDLE);
			NTAgentHelper.SetPosition(NTAgentHelper.GetAgent(NpcRefID_Wiz), new Vector2(-28.0f, 17f));
			NTAgentHelper.SetPosition(NTAgentHelper.GetAgent(NpcRefID_Pierre), new Vector2(-33.0f, 10.5f));
			PlayerHelper.LookAt(true, new TargetNpc(NpcRefID_Wiz));
		}
		GameManager.Scene.CameraController.SetLookAtTarget(PlayerHelper.GetPlayer().transform);
		yield return new WaitForSeconds(1f);
	}

	/// <summary>
	/// True while the controller's data reports hungry; the ranch is offered as a selection only
	/// while the chosen animal still needs feeding.
	/// </summary>
	bool IsValidTarget(LivestockController livestockCtrl)
	{
		LivestockData livestockData = livestockCtrl.GetData();
		return livestockData.IsHungry() == true;
	}
	
	public IEnumerator Play()
	{
		PlayerCharacter player = PlayerHelper.GetPlayer();
		// Running is enabled and any movement is reset before the camera settles on the player.
		PlayerHelper.GetPlayer().canRun = true;
		PlayerHelper.GetPlayer().ResetMove();
		yield return new WaitForSeconds(1f);
		GameManager.Scene.CameraController.SetLookAtTarget(player.transform);
		yield return new WaitForSeconds(1f);
		
		AgentData wiz = NTAgentHelper.GetAgent(NpcRefID_Wiz);
		yield return NTAgentHelper.TalkAndWait(wiz, "t5_feed_chicken", true);
		yield return new WaitForSeconds(1f);
		RanchController ranchCtrl = ManagerBase<RanchManager>.Instance.FindController(obj => obj.GetData().RanchRef.ID == RanchRefID);
		// This list is taken once, before the loop. It sets the initial camera zoom and is passed
		// to PlayAnimation, which uses its first entry's ranch. It is not refreshed as animals are
		// fed.
		List<LivestockData> livestockDatas = ranchCtrl.GetData().FindLivestocks(obj=>obj.IsHungry());
		yield return new WaitForSeconds(1f);
		// If the list is null or empty, the camera is not moved to the ranch and the loop below
		// exits on its first check.
		if(livestockDatas != null && livestockDatas.Count > 0) {
			GameManager.Scene.CameraController.SetLookAtGround(ranchCtrl.GetGameObject().transform.position);
			GameManager.Scene.CameraController.SetZoomRate(1.6f);
		}
		while(true) {
			yield return new WaitForSeconds(1f);
			// The ranch is queried again on each pass, so the loop ends once FindLivestock returns
			// null.
			LivestockData livestockData = ranchCtrl.GetData().FindLivestock(obj => obj.IsHungry());
			if(livestockData == null)
				break;
			LivestockController chickenCtrl = ManagerBase<LivestockManager>.Instance.FindController(livestockData.RanchNo, livestockData.AnimalNo);
			
			GameManager.Scene.CameraController.SetLookAtGround(ranchCtrl.GetGameObject().transform.position);
			// showTarget records whether the ranch is currently offered as the single selection,
			// so each branch below acts only once per change of UI state.
			bool showTarget = false;
			// The body runs until the UI state is no longer Tutorial. When the action widget opens
			// after a selection, exclusive touch is cleared and the hint starts. In multi-select
			// or any other state the hint stops, and the ranch is selected again only if the
			// animal is still hungry.
			yield return NTAgentHelper.DoUntil(() => {
				if(ManagerBase<WidgetManager>.Instance.IsWidgetActive("Target Action Widget") == true) {
					if(showTarget == true) {
						ManagerBase<UIManager>.Instance.ClearExclusiveTouchTarget();
						showTarget = false;
						StartAnim(PlayAnimation(livestockDatas));
					}

				} else if(ManagerBase<UIManager>.Instance.GetCurrentState() == UIState.SelectMultiTarget) {
					StopAnim();
				} else {
					StopAnim();
					if(showTarget == false && IsValidTarget(chickenCtrl) == true) {
						ManagerBase<UIManager>.Instance.TryToUpdateSingleTargetSelection(ranchCtrl.GetGameObject());
						showTarget = true;
					}
				}
			}, ()=>ManagerBase<UIManager>.Instance.GetCurrentState() != UIState.Tutorial);
			// After each pass the hint, touch restriction and selection are cleared, so the next
			// animal starts with nothing left over.
			StopAnim();
			ManagerBase<UIManager>.Instance.ClearExclusiveTouchTarget();
			ManagerBase<UIManager>.Instance.DeselectObject();
			
			yield return NTAgentHelper.WaitUntilBasicUIState();
		}
		yield return new WaitForSeconds(1f);
		bool isLock = true;
		NetworkHelper.SendTutorialSave(0, QuavaRix.TutorialState.Closed, ()=>{isLock = false;});
		yield return NTAgentHelper.WaitUntil(()=>!isLock);
	}
	
	/// <summary>
	/// The first loop waits for the target action widget and then for it to expand, starting over
	/// if it has not. The finger then presses the RT/Anim child of the first entry's ranch, so
	/// livestockDatas must hold at least one entry.
	/// </summary>
	public IEnumerator PlayAnimation(List<LivestockData> livestockDatas)
	{
		bool bStop = false;
		bool bTargetAppeared = false;
		
		TargetActionWidget targetWidget = null;
		bool IsWidgetExpanded() { return targetWidget.GetComponent<WidgetBaseEx>().IsExpanded(); }
		while(true) {
			yield return Yielders.WaitUntil(()=>ManagerBase<WidgetManager>.Instance.IsWidgetActive("Target Action Widget"));
			targetWidget = ManagerBase<WidgetManager>.Instance.GetWidget<TargetActionWidget>("Target Action Widget");
			yield return Yielders.WaitUntil(false, 0.7f, IsWidgetExpanded);
			// If the wait above ended without the widget expanded, the outer loop waits for the
			// widget again.
			if(IsWidgetExpanded() == true) break;
		}

		FingerWidget finger = null;
		bool IsTargetChanged() { return finger.selfTarget == null || finger.oldTarget == null; }
		try {
			yield return Yielders.DoUntil(()=>{
				if(bTargetAppeared == false) {
					finger = ManagerBase<WidgetManager>.Instance.GetWidget<FingerWidget>("Finger Widget");
					finger.messageToResetCutScene = CONST.MESSAGES.INTERPLAY_RESET;
					finger.SetMode(FingerWidget.EMode.PRESS);
					Transform tx = ManagerBase<RanchManager>.Instance.FindController(livestockDatas[0].RanchNo).GetGameObject().transform.Find("RT/Anim");
					// If the ranch has no RT/Anim child, the finger gets a null target.
					finger.SetTarget(tx != null ? tx.gameObject : null, Vector3.zero, true);
					bTargetAppeared = true;
				} else if(IsTargetChanged() == true) {
					if(finger != null)
						finger.release();
					bTargetAppeared = false;
				}
			}, ()=>bStop);
		} finally {
			// The finally block releases the finger and hides its widget when the iterator
			// completes or is disposed.
			if(finger != null)
				finger.release();
			ManagerBase<WidgetManager>.Instance.HideWidget("Finger Widget");
		}
	}
}
