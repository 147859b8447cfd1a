/*
 * A tutorial cutscene that guides the player to pick the cart decoration from the shop, place it
 * and finish its construction. The guide is skipped when a cart is already in the Normal state, or
 * when no cart exists and no empty outdoor area fits one. Prepare moves the player outdoors, or
 * places Wiz if the player is already there. Play polls once per frame and limits touch to the
 * next control of whichever widget is open, scrolling the prop grid to the cart slot and running
 * PlayAnimation as a finger hint. A second loop then steers the player through construction until
 * the facility leaves the New state, and Play ends by closing the tutorial on the server.
 */
using System;
using System.Collections;
using Core;
using QuavaRix;
using Reactive;
using UnityEngine;
using Talkative;

public class T_FieldDeco : TutorialBase, ICutscene
{
	/// <summary>
	/// Returns true on every call, with both outputs at Vector3.zero.
	/// </summary>
	public bool GetPlayerSpawnPointOnGameStart(out Vector3 pos, out Vector3 eulerAngles)
	{
		// Game시작하면 항상 텔레포트
		pos = Vector3.zero;
		eulerAngles = Vector3.zero;
		return true;
	}

	public IEnumerator Prepare()
	{
		// Indoors, the player exits through the warp and the wait lasts for outdoor and a
		// non-transition UI. Outdoors, Wiz is placed directly, and Play places it again later.
		if(!ManagerBase<DataManager>.Instance.IsOutdoor()) {
			Warp exitWarp = SceneHelper.FindExitWarp();
			exitWarp.OnWarp();
			yield return NTAgentHelper.WaitUntil(() => ManagerBase<DataManager>.Instance.IsOutdoor() && ManagerBase<UIManager>.Instance.GetCurrentState() != UIState.Transition);
		} else {
			NTAgentHelper.SetPosition(NTAgentHelper.GetAgent(NpcRefID_Wiz), new Vector2(-39.5f, 11f));
		}
	}
	
	public IEnumerator Play()
	{
		// (1) Cart의 유효성을 먼저 검사하고 필수 리소스가 없으면 누락
		QuavaRix.Blueprint.Facility facilityRef = BlueprintStorage.Instance.Tables.Facility[FieldDecoRefID_Cart];
		// needPlay starts true only when no cart is Normal. Example: one cart in the New state
		// gives 0 Normal but a total of 1, so the grid check is skipped, needPlay stays true and
		// Play goes straight to the construction loop.
		bool needPlay = ManagerBase<DataManager>.Instance.GetFacilityCount(FieldDecoRefID_Cart, FacilityState.Normal) == 0;
		if(needPlay == true && ManagerBase<DataManager>.Instance.GetFacilityCount(FieldDecoRefID_Cart) == 0) {
			// Grid space for the cart's area is checked only when no cart exists at all.
			bool exist = ManagerBase<GridSystem>.Instance.FindEmptyOutdoorGrid(facilityRef.Area.Width, facilityRef.Area.Height);
			needPlay = needPlay && exist;	// 만약 장식인데 그리드에 빈칸이 없다면 스킵
		}
		// When needPlay is false, only the tutorial save runs.
		if(needPlay == true) {
			PlayerCharacter player = PlayerHelper.GetPlayer();
			AgentData wiz = NTAgentHelper.GetAgent(NpcRefID_Wiz);
			yield return NTAgentHelper.WaitUntil(()=>player.GetCurrentCharacterState() == E_CHARACTER_STATE.IDLE);
			GameManager.Scene.CameraController.SetLookAtTarget(PlayerHelper.GetPlayer().transform);
			yield return new WaitForSeconds(1f);
			GameManager.Scene.CameraController.SetZoomRate(1.4f);
			NTAgentHelper.SetPosition(NTAgentHelper.GetAgent(NpcRefID_Wiz), new Vector2(-39.5f, 11f));
			// One frame passes after Wiz is moved, before the cart count is checked again.
			yield return null;
			// With no cart yet, the shop and placement steps run; otherwise Play goes on to
			// construction.
			if(ManagerBase<DataManager>.Instance.GetFacilityCount(FieldDecoRefID_Cart) == 0) {
				yield return NTAgentHelper.TalkAndWait(wiz, "g07_fielddeco", true);
				GameManager.Scene.CameraController.SetZoomRate(2f);
				yield return new WaitForSeconds(1f);

				// The field decoration tab index is used both for the Props tab setting and for
				// the Child/Tabs On and Off paths below.
				const int fieldDecoTabIndex = 5;
				// This is the recommended spot near grid (-38, 2) for the cart's size. The camera
				// looks at it, with gridX as x and gridY as z, and it is later handed to the
				// placement state.
				GridPos recommendPos = ManagerBase<GridSystem>.Instance.GetRecommendPos(new GridPos(-38, 2), facilityRef.Area.Width, facilityRef.Area.Height);
				GameManager.Scene.CameraController.SetLookAtGround(new Vector3(recommendPos.gridX, 0, recommendPos.gridY));
				yield return NTAgentHelper.WaitUntilBasicUIState();
				ManagerBase<UIManager>.Instance.SetTabIndex(UITabs.Props, fieldDecoTabIndex);
				ManagerBase<UIManager>.Instance.SetTabIndex(UITabs.FieldProps, 0);
				MainHUDWidget hud = ManagerBase<WidgetManager>.Instance.GetWidget<MainHUDWidget>("Main HUD Widget");
				// Target Shop button
				ShowShopButton();
				CutsceneUITrigger.SetExclusiveTouchTarget(hud.GetFieldDecoTarget().gameObject, true);
				// The scroll to the cart slot happens once per opening of the prop widget, because
				// this flag is reset whenever neither the prop widget nor the move widget is
				// shown.
				bool isSlotScrolled = false;
				// Polls once per frame until a cart exists, choosing the touch target from
				// whichever widget is open.
				while(ManagerBase<DataManager>.Instance.GetFacilityCount(FieldDecoRefID_Cart) == 0) {
					bool widgetActive = ManagerBase<WidgetManager>.Instance.IsWidgetActive("PropSelect Widget");
					bool moveWidgetActive = ManagerBase<WidgetManager>.Instance.IsWidgetActive("MoveOutdoor Widget");
					bool tabActive = false;
					if(widgetActive == true) {
						PropSelectWidget propWidget = ManagerBase<WidgetManager>.Instance.GetWidget<PropSelectWidget>("PropSelect Widget");
						tabActive = propWidget.transform.Find("Child/Tabs/"+fieldDecoTabIndex+"/On").gameObject.activeSelf;
						// If the field decoration tab is not selected, the hint stops and only the
						// tab's Off button accepts touches.
						if(tabActive == false) {
							StopAnim();
							CutsceneUITrigger.SetExclusiveTouchTarget(propWidget.transform.Find("Child/Tabs/"+fieldDecoTabIndex+"/Off").gameObject, true);
						} else {
							GameObject slot = propWidget.FindSlot(FieldDecoRefID_Cart);
							
							// 슬롯을 처음 찾았을 때만 이동한다
							if(slot == null || isSlotScrolled == false) {
								// 만약 일정 인덱스 이상 위치했다면 스크롤을 설정한 후, 슬롯이 나타날때까지 기다린다
								IReuseCellData slotData = propWidget.uiGrid.Items.Find(obj => (obj as PropCellData).Data.refId == FieldDecoRefID_Cart);
								if(slotData != null) {
									UIReuseScrollView scroll = propWidget.uiGrid.m_ReuseScrollView;
									scroll.ResetPosition();
									// The scroll view is reset first, then the grid is positioned
									// at the slot's index, clamped to at least 0.
									propWidget.uiGrid.SetPosition(Mathf.Max(0, slotData.Index));
									isSlotScrolled = true;
									while((slot = propWidget.FindSlot(FieldDecoRefID_Cart)) == null) {
										yield return null;	// Grid 위치를 잡아주기 위해 프레임 한 틱 필요
									}
								}
							}
							// StartAnim is called on every frame that this branch runs.
							CutsceneUITrigger.SetExclusiveTouchTarget(slot, false);
							StartAnim(PlayAnimation());
						}
					} else if(moveWidgetActive) {
						StopAnim();
						HideWidgets();
						MoveOutdoorWidget moveWidget = ManagerBase<WidgetManager>.Instance.GetWidget<MoveOutdoorWidget>("MoveOutdoor Widget");
						// In the move widget, only the 00_Place button in its button grid accepts
						// touches.
						CutsceneUITrigger.SetExclusiveTouchTarget(moveWidget.buttonGrid.transform.Find("00_Place").gameObject, true);
					} else {
						CutsceneUITrigger.SetExclusiveTouchTarget(hud.GetFieldDecoTarget().gameObject, true);
						isSlotScrolled = false;
					}
					// The recommended position, cart size and pivot offset are given to the
					// placement state once; HasRecommandPos stops them being set again on later
					// frames.
					if(ManagerBase<UIManager>.Instance.GetCurrentState() == UIState.PlaceOutdoor) {
						UIStatePlaceOutdoor uiState = ManagerBase<UIManager>.Instance.GetUIStateBase() as UIStatePlaceOutdoor;
						if(uiState != null && uiState.HasRecommandPos() == false) {
							uiState.SetRecommendPos(recommendPos, new GrSize(){Width = facilityRef.Area.Width, Height = facilityRef.Area.Height}, facilityRef.PivotOffset);
						}
					}
					yield return null;
				}
				// Once a cart exists, the hint and widgets are cleared before the camera returns
				// to the player.
				StopAnim();
				HideWidgets();
				
				yield return NTAgentHelper.WaitUntilBasicUIState();
				GameManager.Scene.CameraController.SetLookAtTarget(PlayerHelper.GetPlayer().transform);
				yield return new WaitForSeconds(1f);
				yield return NTAgentHelper.TalkAndWait(wiz, "fielddeco_32", true);
			}
			// This step runs both for a newly placed cart and for an existing cart that is not
			// Normal, and loops until the facility's state leaves New.
			FacilityController facilityCtrl = ManagerBase<FacilityManager>.Instance.FindControllerByRefID(FieldDecoRefID_Cart);
			while(facilityCtrl.GetData().FacilityState == FacilityState.New) {
				bool facilityWidgetActive = ManagerBase<WidgetManager>.Instance.IsWidgetActive("Facility Widget");
				bool underConstructionWidgetActive = ManagerBase<WidgetManager>.Instance.IsWidgetActive("UnderConstruction Widget");
				// While the facility widget is open, only its button accepts touches, followed by
				// a wait for basic UI.
				if(facilityWidgetActive == true) {
					FacilityWidget widget = ManagerBase<WidgetManager>.Instance.GetWidget<FacilityWidget>("Facility Widget");
					CutsceneUITrigger.SetExclusiveTouchTarget(widget.transform.Find("Child/Button").gameObject, true);
					yield return NTAgentHelper.WaitUntilBasicUIState();
				} else if(underConstructionWidgetActive == true) {
					HideWidgets();
					UnderconstructionWidget buildWidget = ManagerBase<WidgetManager>.Instance.GetWidget<UnderconstructionWidget>("UnderConstruction Widget");
					CutsceneUITrigger.SetExclusiveTouchTarget(buildWidget.crystalView, true);
					yield return NTAgentHelper.WaitUntil(()=>!ManagerBase<WidgetManager>.Instance.IsWidgetActive("UnderConstruction Widget"));
				} else {
					// Otherwise an arrow points at the facility until a widget opens, the state
					// changes or the facility's game object is replaced; the object comparison
					// catches a rebuilt object.
					var facilityObj = facilityCtrl.GetGameObject();
					yield return NTAgentHelper.ShowArrowBackAndWait(facilityCtrl.GetGameObject(), ()=>ManagerBase<WidgetManager>.Instance.IsWidgetActive("Facility Widget") || ManagerBase<WidgetManager>.Instance.IsWidgetActive("UnderConstruction Widget") || facilityCtrl.GetData().FacilityState != FacilityState.New || facilityCtrl.GetGameObject() != facilityObj);
				}
				yield return null;
			}
			yield return NTAgentHelper.TalkAndWait(wiz, "g07_point", true);
			// Wiz is sent back to its fixed waypoint, keyed by its agent id, without waiting.
			NTAgentHelper.MoveTo(wiz, true, true, new TargetWaypoint("fixed", (int)wiz.agentID.id));
		}
		// The save callback clears isLock, and the wait holds Play until that callback has run.
		bool isLock = true;
		NetworkHelper.SendTutorialSave(0, QuavaRix.TutorialState.Closed, ()=>{isLock = false;});
		yield return NTAgentHelper.WaitUntil(()=>!isLock);
	}
	
	/// <summary>
	/// Finger hint on a temporary object placed next to the finger's parent while the slot it
	/// pointed at before is not shown.
	/// </summary>
	public IEnumerator PlayAnimation()
	{
		bool bStop = false;
		bool bTargetAppeared = false;
		FingerWidget finger = null;
		
		// Only a missing old target counts as a change here.
		bool IsTargetChanged() { return finger.oldTarget == null; }
		GameObject target = null;
		try {
			yield return Yielders.DoUntil(()=>{
				if(finger == null) {
					finger = ManagerBase<WidgetManager>.Instance.GetWidget<FingerWidget>("Finger Widget");
					finger.messageToResetCutScene = CONST.MESSAGES.INTERPLAY_RESET;
					finger.SetMode(FingerWidget.EMode.PRESS);
				}
				if(target == null) {
					// The temporary target is named with the current tick count; it is created
					// once and reused on later ticks.
					target = new GameObject("_TutorialFingerTarget_"+DateTime.Now.Ticks);
				}
				// The finger's old target is checked for a PropSelectSlot. Whenever that slot is
				// missing or inactive in the hierarchy, the finger points at the temporary object
				// instead.
				Component uiTargetSlot = finger.GetOldTargetInfo();
				PropSelectSlot targetSlotProp = uiTargetSlot != null ? uiTargetSlot.GetComponent<PropSelectSlot>() : null;
				
				bTargetAppeared = targetSlotProp != null && targetSlotProp.gameObject.activeInHierarchy;
				if(bTargetAppeared == false) {
					Transform tx = finger.transform.parent;
					target.transform.SetParent(tx, false);
					// The temporary object is placed at a fixed local offset of (1.7, -1.0) under
					// the finger's parent on each tick that the slot is hidden.
					target.transform.localPosition = new Vector3(1.7f, -1.0f);
					finger.SetTarget(target, Vector3.zero, true);
				} else if(IsTargetChanged() == true) {
					if(finger != null)
						finger.release();
					// Detaching the temporary object lets the next tick attach it again and
					// retarget the finger.
					target.transform.SetParent(null, false);
					bTargetAppeared = false;
				}
			}, ()=>bStop);
		} finally {
			// The finger's target is cleared before the temporary object is destroyed, so the
			// finger is not left holding a destroyed object; the finger is then released and
			// hidden.
			if(target != null) {
				finger.target = null;
				GameObject.Destroy(target);
			}
			if(finger != null)
				finger.release();
			ManagerBase<WidgetManager>.Instance.HideWidget("Finger Widget");
		}
	}
}
