/*
 * Runs the ranch-purchase tutorial. Prepare moves the player outdoors if needed and stages the
 * NPCs. If no ranch with blueprint ID RanchRefID exists, Play guides the player to buy and place
 * one. During that flow it keeps moving exclusive touch based on the UI state, sets a fixed
 * recommended spot during placement, and starts or stops the PlayAnimation finger hint on the
 * tab-2 ranch slot. Play then saves the tutorial as closed and waits for the save callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using System.Collections.Generic;
using QuavaRix;
using QuavaRix.Blueprint;

using Core;
using Reactive;

public class T_BuyRanch : TutorialBase, ICutscene
{
    public IEnumerator Prepare()
    {
        //튜토리얼을 시작하면서 집 밖으로 이동
        if(ManagerBase<DataManager>.Instance.IsOutdoor() == false)
        {
            // Leaves the house first, then waits until the player is outdoors and out of the
            // Transition state.
            var exitWarp = SceneHelper.FindExitWarp();
            exitWarp.OnWarp();
            yield return NTAgentHelper.WaitUntil( () => ManagerBase<DataManager>.Instance.IsOutdoor() && ManagerBase<UIManager>.Instance.GetCurrentState() != UIState.Transition );
        }

        var player = PlayerHelper.GetPlayer();
        yield return NTAgentHelper.WaitUntil(() => player.GetCurrentCharacterState() == E_CHARACTER_STATE.IDLE);
        //NPC와 플레이어 위치 지정
        NTAgentHelper.SetPosition(NTAgentHelper.GetAgent(NpcRefID_Wiz), new Vector2(-28, 17));
        NTAgentHelper.SetPosition(NTAgentHelper.GetAgent(NpcRefID_Pierre), new Vector2(-33, 10.5f));

        PlayerHelper.LookAt(true, new TargetNpc(NpcRefID_Wiz));
        GameManager.Scene.CameraController.SetLookAtTarget(player.transform);
        yield return new WaitForSeconds(1);
    }

    public IEnumerator Play()
    {
        yield return NTAgentHelper.WaitUntilBasicUIState();

        // Blueprint for RanchRefID; its area and pivot size the recommended spot.
        var ranchRef = BlueprintStorage.Instance.Tables.Ranch[RanchRefID];
        var ranchCtrl = ManagerBase<RanchManager>.Instance.FindController((obj) => { return obj.GetData().RanchRef.ID == RanchRefID; });
        // The purchase flow runs only when no matching ranch exists.
        if( ranchCtrl == null )
        {
            // Fixed recommended grid cell; grid x and y become world x and z for the camera.
            GridPos recommendPos = new GridPos(-23, 15);
            GameManager.Scene.CameraController.SetLookAtGround(new Vector3(recommendPos.gridX, 0, recommendPos.gridY));

            var mainHud = ManagerBase<WidgetManager>.Instance.GetWidget<MainHUDWidget>("Main HUD Widget");
            ShowShopButton();

            CutsceneUITrigger.SetExclusiveTouchTarget(mainHud.GetFieldDecoTarget().gameObject);
            ManagerBase<UIManager>.Instance.SetTabIndex(UITabs.Props, 2);

            // Touch target per pass: the tab-2 Off button if the prop widget is on another tab,
            // the place button if the move widget is open, otherwise the HUD button.
            yield return NTAgentHelper.DoUntil(() =>
            {
                var propWidgetActive = ManagerBase<WidgetManager>.Instance.IsWidgetActive("PropSelect Widget");
                var moveWidgetActive = ManagerBase<WidgetManager>.Instance.IsWidgetActive("MoveOutdoor Widget");
                bool tabActive = false;
                bool propExpaned = false; 

                if (propWidgetActive)
                {
                    var propWidget = ManagerBase<WidgetManager>.Instance.GetWidget<PropSelectWidget>("PropSelect Widget");
                    propExpaned = propWidget.GetComponent<WidgetBaseEx>().IsExpanded();
                    tabActive = propWidget.transform.Find("Child/Tabs/2/On").gameObject.activeSelf;

                    if (tabActive == false)
                        CutsceneUITrigger.SetExclusiveTouchTarget(propWidget.transform.Find("Child/Tabs/2/Off/Back").gameObject);
                }
                else if (moveWidgetActive)
                {
                    HideWidgets();

                    var moveWidget = ManagerBase<WidgetManager>.Instance.GetWidget<MoveOutdoorWidget>("MoveOutdoor Widget");
                    CutsceneUITrigger.SetExclusiveTouchTarget(moveWidget.buttonGrid.transform.Find("00_Place").gameObject);
                }
                else
                {
                    CutsceneUITrigger.SetExclusiveTouchTarget(mainHud.GetFieldDecoTarget().gameObject, true, 0f, false, null);
                }

                // The hint runs only in the open, expanded, tab-2 state with nothing being dragged
                // and no placement in progress.
                if (ManagerBase<UIManager>.Instance.IsItemDragging() || ManagerBase<UIManager>.Instance.GetCurrentState() == UIState.PlaceOutdoor || propWidgetActive == false || tabActive == false || propExpaned == false)
                {
                    StopAnim();
                }
                else
                {
                    StartAnim(PlayAnimation(mainHud));
                }

                // The recommended spot is set during placement only when none exists yet. Nothing
                // in this loop removes it.
                if (ManagerBase<UIManager>.Instance.GetCurrentState() == UIState.PlaceOutdoor)
                {
                    var uiControl = ManagerBase<UIManager>.Instance.GetUIStateBase() as UIStatePlaceOutdoor;
                    if (uiControl != null && uiControl.HasRecommandPos() == false)
                    {
                        uiControl.SetRecommendPos(recommendPos, new QuavaRix.GrSize { Width = ranchRef.Area.Width, Height = ranchRef.Area.Height }, ranchRef.PivotOffset);
                    }
                }
            }, () => ManagerBase<RanchManager>.Instance.FindController((obj) => { return obj.GetData().RanchID != 0 && obj.GetData().RanchRef.ID == RanchRefID; }) != null);

            // Completion needs a matching controller whose RanchID is not 0, so a matching
            // controller with RanchID 0 keeps the loop running. Cleanup follows.
            CutsceneUITrigger.ClearExclusiveTouchTarget(immediately: true);

            StopAnim();
            HideWidgets();
            ManagerBase<UIManager>.Instance.ChangeToBasicState();
            ManagerBase<UIManager>.Instance.ClearExclusiveTouchTarget();
            ManagerBase<UIManager>.Instance.ClearTutorialWhitelist();

            yield return new WaitForSeconds(1);
            // The camera goes back to the player after a one-second pause.
            GameManager.Scene.CameraController.SetLookAtTarget(PlayerHelper.GetPlayer().transform);
        }

        bool isLock = true;
        // The callback clears isLock, and the wait below holds Play until the save completes.
        NetworkHelper.SendTutorialSave(0, TutorialState.Closed, () =>
        {
            isLock = false;
        });

        yield return NTAgentHelper.WaitUntil(() => 
        {
            return isLock == false;
        });
   }


    public IEnumerator PlayAnimation(MainHUDWidget mainHud)
    {
        // The hint runs only when the stored flag is missing or false; otherwise the coroutine
        // ends without running a cycle.
        var tuktuk = GameManager.FindData("IsTuktukTutorialFinish");
        if (tuktuk == null || (tuktuk != null && ((bool)tuktuk) == false))
        {
            // The effect is spawned at a fixed world position once per call. The first cycle
            // destroys it after its drag.
            GameObject effect = ResourceHelper.SpawnPrefab(E_BUNDLE_TYPE.FX, "FX_Tut_Tuktuk", GameManager.Scene.FXGroup.transform);
            effect.transform.position = new Vector3(-28.66f, 0.149f, 16.21f);

            while (animIdx < 100)
            {
                yield return NTAgentHelper.WaitUntil(() => ManagerBase<WidgetManager>.Instance.IsWidgetActive("PropSelect Widget"));
                var propWidget = ManagerBase<WidgetManager>.Instance.GetWidget<PropSelectWidget>("PropSelect Widget");
                if (propWidget == null) break;

                yield return NTAgentHelper.WaitUntil(() => propWidget.GetComponent<WidgetBaseEx>().IsExpanded());
                yield return NTAgentHelper.WaitUntil(() => propWidget.transform.Find("Child/Tabs/2/On").gameObject.activeSelf);

                // A missing ranch slot ends the hint loop.
                var ranch = propWidget.FindSlot(RanchRefID);

                if (ranch == null)
                    break;

                // From animIdx 2 on, touch is also limited to the ranch slot.
                if(animIdx >= 2)
                    CutsceneUITrigger.SetExclusiveTouchTarget(ranch);

                var finger = ManagerBase<WidgetManager>.Instance.ShowWidget("Finger Widget").GetComponent<FingerWidget>();
                finger.target = ranch.transform;
                yield return NTAgentHelper.WaitUntil(() => ManagerBase<WidgetManager>.Instance.IsWidgetActive("Finger Widget"));
                yield return new WaitForSeconds(0.4f);

                finger.press();
                yield return new WaitForSeconds(0.4f);
                finger.drag();
                yield return new WaitForSeconds(0.5f);


                GameObject.Destroy(effect);
                effect = null;

                // There is no drag destination and no wait on oldTarget here; the release follows
                // the drag after half a second.
                finger.release();
                ManagerBase<WidgetManager>.Instance.HideWidget("Finger Widget");
                yield return new WaitForSeconds(0.5f);
                animIdx++;
            }
        }
  }
}
