/*
 * Runs the gacha and dweller tutorial with the Wiz and El NPCs. Prepare moves the player outdoors
 * the same way as the other tutorials. Play frames Wiz at the gacha machine. If the avatar holds
 * the ticket with ItemRef 2000 and El is neither present nor a dweller, it guides one or two gacha
 * pulls. While El has no character, it opens the dweller widget, guides inviting El when a dweller
 * ticket exists, and guides a drag into the action grid. It ends with El's dialogue if El is
 * Running, sends Wiz back and saves the tutorial state.
 */
using UnityEngine;
using System.Collections;
using QuavaRix;
using QuavaRix.Blueprint;
using System.Collections.Generic;

public class T_Gacha : TutorialBase, ICutscene
{
    /// <summary>
    /// Always reports a spawn point, with both outputs set to zero vectors.
    /// </summary>
    public bool GetPlayerSpawnPointOnGameStart(out Vector3 pos, out Vector3 eulerAngles)
    {
        pos = Vector3.zero;
        eulerAngles = Vector3.zero;

        return true;
    }

    public IEnumerator Prepare()
    {
        // Acts only indoors: it takes the exit warp and waits until the player is outdoors and the
        // UI has left Transition.
        if (!DataMgr.IsOutdoor())
        {
            Warp warp = SceneHelper.FindExitWarp();

            warp.OnWarp();

            yield return NTAgentHelper.WaitUntil(delegate
            {
                return DataMgr.IsOutdoor() && !UIMgr.GetCurrentState().Equals(UIState.Transition);
            });
        }
    }

    public IEnumerator Play()
    {
        PlayerCharacter playerCharacter = PlayerHelper.GetPlayer();
        AgentData wiz = NTAgentHelper.GetAgent(NpcRefID_Wiz);
        AgentData el = NTAgentHelper.GetAgent(NpcRefID_El);
        MyAvatarData myData = DataMgr.GetMyAvatar();

        yield return NTAgentHelper.WaitUntil(delegate
        {
            return playerCharacter.GetCurrentCharacterState().Equals(E_CHARACTER_STATE.IDLE);
        });

        // Wiz is placed at (-39.5, -1.5) on the ground plane, and the camera then looks at the
        // same point with y 0.
        NTAgentHelper.SetPosition(NTAgentHelper.GetAgent(NpcRefID_Wiz), new Vector2(-39.5f, -1.5f));
        yield return new WaitForSeconds(1.0f);

        GameManager.Scene.CameraController.SetLookAtGround(new Vector3(-39.5f, 0, -1.5f));
        yield return new WaitForSeconds(1.0f);

        GameManager.Scene.CameraController.SetZoomRate(1.4f);

        // Captured once here. The invite wait below reads DataMgr.GetMyTown() again instead of
        // using this reference.
        List<DwellerData> dwellers = DataMgr.GetMyTown().Dwellers;

        // The gacha guide needs both the ticket box item and no spawned El, and the inner check
        // also requires that El is not yet a dweller.
        if (myData.Gacha.BoxList.Exists(a => (a.ItemType.Equals(GachaItemType.Ticket) && a.ItemRef == 2000))
                    && el.character == null)
        {
            if (dwellers == null || dwellers.Count == 0 || !dwellers.Exists(a => a.DwellerRef.ID == NpcRefID_El))
            {
                yield return NTAgentHelper.TalkAndWait(wiz, "g05_touch_gacha", true);

                GameManager.Scene.CameraController.SetZoomRate(1.6f);
                yield return new WaitForSeconds(1.5f);

                Gacha gacha = GameManager.Scene.GetGround().gacha;

                yield return NTAgentHelper.ShowArrowBackAndWait(gacha.gameObject, delegate
                {
                    return WidgetMgr.IsWidgetActive("Gacha Widget");
                });

                yield return new WaitForSeconds(0.5f);

                MyAvatarData avatarData = DataMgr.GetMyAvatar();
                GachaWidget widget = WidgetMgr.GetWidget<GachaWidget>("Gacha Widget");

                Transform btnStart = widget.transform.Find("Panel/Left/BtnStart");
                Transform btnClose = widget.transform.Find("Panel/Close");

                // The first pull is guided only when there is no gacha data or PickCount is 0. The
                // start button going inactive and then active again counts as one pull.
                if (avatarData.Gacha == null || avatarData.Gacha.PickCount == 0)
                {
                    yield return NTAgentHelper.TalkAndWait(wiz, "g05_start_gacha");

                    CutsceneUITrigger.SetExclusiveTouchTarget(btnStart.gameObject, true);

                    yield return new WaitUntil(() => { return !btnStart.gameObject.activeSelf; });

                    CutsceneUITrigger.ClearExclusiveTouchTarget();

                    yield return new WaitUntil(() => { return btnStart.gameObject.activeSelf; });
                }

                // The restart pull is guided every time this section runs, whether or not the
                // first pull was.
                yield return NTAgentHelper.TalkAndWait(wiz, "g05_restart_gacha");

                CutsceneUITrigger.SetExclusiveTouchTarget(btnStart.gameObject, true);

                yield return new WaitUntil(() => { return !btnStart.gameObject.activeSelf; });

                CutsceneUITrigger.ClearExclusiveTouchTarget();

                yield return new WaitUntil(() => { return btnStart.gameObject.activeSelf; });

                yield return NTAgentHelper.TalkAndWait(wiz, "g05_use_ticket");

                // Only Close can be touched, and the tutorial then waits for the basic UI state.
                CutsceneUITrigger.SetExclusiveTouchTarget(btnClose.gameObject, true);

                yield return NTAgentHelper.WaitUntilBasicUIState();
            }
        }

        // Runs whenever El has no character, even if the gacha section was skipped.
        if (el.character == null)
        {
            // The renew is sent when gacha data is missing or PickCount is nonzero. It is not
            // awaited; a fixed one second wait follows.
            if (DataMgr.GetMyAvatar().Gacha == null || DataMgr.GetMyAvatar().Gacha.PickCount != 0)
            {
                NetworkHelper.SendGachaRenew();
            }

            yield return new WaitForSeconds(1.0f);

            CallDweller callDweller = GameManager.Scene.GetGround().callDweller;

            GameManager.Scene.CameraController.SetLookAtTarget(callDweller.gameObject.transform);

            yield return NTAgentHelper.ShowArrowBackAndWait(callDweller.gameObject, delegate
            {
                return WidgetMgr.IsWidgetActive("Dweller Widget");
            });

            CutsceneUITrigger.SetDummyExclusiveTouchTarget();

            DwellerWidget listWidget = WidgetMgr.GetWidget<DwellerWidget>("Dweller Widget");

            if (dwellers == null || dwellers.Count == 0 || !dwellers.Exists(a => a.DwellerRef.ID == NpcRefID_El))
            {
                // The returned int is treated as a ticket count, and the invite guide runs only
                // when it is above zero.
                int dwellerCount = myData.Ticket.FindItemByRefType(TicketType.Dweller);

                if (dwellerCount > 0)
                {
                    NTAgentHelper.MoveTo(wiz, true, true, new Reactive.TargetPos(-12.0f, -1.5f), 1.5f);
                    PlayerHelper.MoveTo(playerCharacter, new Reactive.TargetPos(-13.0f, -0.5f));

                    yield return NTAgentHelper.TalkAndWait(wiz, "g05_dweller", true);

                    // El's slot is found by the string form of El's ref id, and its Locked child
                    // becomes the touch target.
                    Transform elSlot = listWidget.dwellerGrid.transform.Find(NpcRefID_El.ToString());
                    CutsceneUITrigger.SetExclusiveTouchTarget(elSlot.Find("Locked").gameObject, true);

                    yield return NTAgentHelper.WaitUntil(delegate
                    {
                        return WidgetMgr.IsWidgetActive("Dweller Detail Widget");
                    });

                    DwellerDetailWidget detailWidget = WidgetMgr.GetWidget<DwellerDetailWidget>("Dweller Detail Widget");

                    CutsceneUITrigger.SetExclusiveTouchTarget(detailWidget.transform.Find("Child/Invite").gameObject, true);

                    // Close is offered only once El appears in the town's dweller list.
                    yield return NTAgentHelper.WaitUntil(delegate
                    {
                        return DataMgr.GetMyTown().Dwellers != null && DataMgr.GetMyTown().Dwellers.Count > 0
                        && DataMgr.GetMyTown().Dwellers.Exists(a => a.DwellerRef.ID == NpcRefID_El);
                    });

                    CutsceneUITrigger.SetExclusiveTouchTarget(detailWidget.transform.Find("Child/Close").gameObject, true);

                    yield return NTAgentHelper.WaitUntil(delegate
                    {
                        return !WidgetMgr.IsWidgetActive("Dweller Detail Widget");
                    });
                }
            }

            // The action guide runs only when the captured list is non-empty and no dweller is in
            // the Running state.
            if (dwellers != null && dwellers.Count > 0 && dwellers.FindAll(a => a.ActionState.Equals(DwellerActionState.Running)).Count == 0)
            {
                yield return NTAgentHelper.TalkAndWait(wiz, "g05_dweller_active", true);

                CutsceneUITrigger.SetExclusiveTouchTarget(listWidget.tabs.Find("3/Off/Back").gameObject, true);

                yield return NTAgentHelper.WaitUntil(delegate
                {
                    return listWidget.tabs.Find("3/On").gameObject.activeSelf;
                });

                // Checked every frame until slot "00/Owned" in the action grid is active. Each
                // frame it sets the waiting slot "00" as the touch target again. It stops the hint
                // while an item is dragged and calls StartAnim otherwise.
                while (!listWidget.actionGrid.transform.Find("00/Owned").gameObject.activeSelf)
                {
                    CutsceneUITrigger.SetExclusiveTouchTarget(listWidget.actionWaitGrid.transform.Find("00").gameObject, false);

                    if (UIMgr.IsItemDragging())
                    {
                        StopAnim();
                    }
                    else
                    {
                        StartAnim(PlayAnimation());
                    }

                    yield return null;
                }
                
                StopAnim();

                yield return NTAgentHelper.TalkAndWait(wiz, "g05_dweller_active_end");

                CutsceneUITrigger.SetExclusiveTouchTarget(listWidget.transform.Find("Child/ClosePopUp").gameObject, true);

                yield return NTAgentHelper.WaitUntil(delegate
                {
                    return !WidgetMgr.IsWidgetActive("Dweller Widget");
                });
            }

            HideWidgets();

        }

        // Uses the list captured at the start. It waits for El's character to exist and be enabled
        // before the camera turns to El.
        if (dwellers != null && dwellers.Exists(a => a.DwellerRef.ID == NpcRefID_El && a.ActionState.Equals(DwellerActionState.Running)))
        {
            yield return NTAgentHelper.WaitUntil(delegate
            {
                return el.character != null && el.character.isActiveAndEnabled;
            });

            UIMgr.ChangeToBasicState();

            yield return new WaitForSeconds(1.0f);

            GameManager.Scene.CameraController.SetLookAtTarget(el.character.transform);

            yield return NTAgentHelper.TalkAndWait(el, "g05_dweller_talk", true);
        }

        // Not awaited; Wiz heads to the "fixed" waypoint keyed by his agent id.
        NTAgentHelper.MoveTo(wiz, true, true, new Reactive.TargetWaypoint("fixed", (int)wiz.agentID.id));

        // Cleared by the save callback, so Play finishes only after the save returns.
        bool isLock = true;
        NetworkHelper.SendTutorialSave(0, TutorialState.Closed, delegate ()
        {
            isLock = false;
        });

        yield return NTAgentHelper.WaitUntil(delegate
        {
            return !isLock;
        });
    }

    /// <summary>
    /// Waits for the waiting slot "00", then repeats a demo drag from it to the action slot
    /// "00/Owned" while animIdx is below 100.
    /// </summary>
    public IEnumerator PlayAnimation()
    {
        DwellerWidget targetWidget = WidgetMgr.GetWidget<DwellerWidget>("Dweller Widget");

        yield return NTAgentHelper.WaitUntil(delegate
        {
            return targetWidget.actionWaitGrid.transform.Find("00") != null;
        });

        yield return new WaitForSeconds(0.5f);

        while (animIdx < 100)
        {
            // The touch restriction is cleared once, on the pass where animIdx equals 2.
            if(animIdx == 2)
            {
                CutsceneUITrigger.ClearExclusiveTouchTarget();
            }

            Transform item = targetWidget.actionWaitGrid.transform.Find("00");

            FingerWidget finger = WidgetMgr.ShowWidget("Finger Widget").GetComponent<FingerWidget>();

            finger.target = item;

            yield return new WaitForSeconds(0.4f);
            finger.press();
            yield return new WaitForSeconds(0.4f);

            finger.drag();

            item = targetWidget.actionWaitGrid.transform.Find("00");
            finger.SetDragIcon(item.gameObject);

            finger.target = targetWidget.actionGrid.transform.Find("00/Owned");
            finger.oldTarget = finger.target;

            // The FingerWidget clears oldTarget when the demo drag ends, and the finger is then
            // hidden before the next pass.
            yield return NTAgentHelper.WaitUntil(delegate
            {
                return finger.oldTarget == null;
            });

            WidgetMgr.HideWidget("Finger Widget");

            yield return new WaitForSeconds(0.5f);
            animIdx++;
        }
    }
}
