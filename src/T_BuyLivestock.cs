/*
 * Runs the livestock-purchase tutorial. Prepare moves the player outdoors if needed, stages the
 * NPCs and points the camera at the player. Play then guides livestock purchases for the ranch
 * whose blueprint ID is RanchRefID until it holds three. Meanwhile Play whitelists purchases on
 * the HUD, moves exclusive touch to the next expected control, and starts or stops the
 * PlayAnimation finger hint, which drags from the tab-2 cow slot to the ranch. With no such ranch,
 * or three or more livestock already, the purchase flow is skipped. Either way, Play ends by
 * saving the tutorial as closed and waiting for the save callback.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using System.Collections.Generic;
using QuavaRix;
using QuavaRix.Blueprint;

using Core;
using Reactive;

public class T_BuyLivestock : TutorialBase, ICutscene
{
    /// <summary>
    /// Public static target positions; nothing inside this class reads them.
    /// </summary>
    public static Reactive.TargetPos LemurPositionAfterBuyChicken = new Reactive.TargetPos(-29.8f, 9.4f);
    public static Reactive.TargetPos PlayerPositionAfterBuyChicken = new Reactive.TargetPos(-33f, 9.6f);

    public IEnumerator Prepare()
    {
        //튜토리얼을 시작하면서 집 밖으로 이동
        if(ManagerBase<DataManager>.Instance.IsOutdoor() == false)
        {
            // Leaves the house first, then waits until the player is outdoors and the UI is out of
            // the Transition state.
            var exitWarp = SceneHelper.FindExitWarp();
            exitWarp.OnWarp();
            yield return NTAgentHelper.WaitUntil( () => ManagerBase<DataManager>.Instance.IsOutdoor() && ManagerBase<UIManager>.Instance.GetCurrentState() != UIState.Transition);
        }

        var player = PlayerHelper.GetPlayer();
        yield return NTAgentHelper.WaitUntil(() => player.GetCurrentCharacterState() == E_CHARACTER_STATE.IDLE);
        //NPC와 플레이어 위치 지정
        NTAgentHelper.SetPosition(NTAgentHelper.GetAgent(NpcRefID_Wiz), new Vector2(-28, 17));
        NTAgentHelper.SetPosition(NTAgentHelper.GetAgent(NpcRefID_Pierre), new Vector2(-33, 10.5f));

        PlayerHelper.LookAt(true, new TargetNpc(NpcRefID_Wiz));
        // The camera follows the player before Play starts.
        GameManager.Scene.CameraController.SetLookAtTarget(player.transform);
        yield return new WaitForSeconds(1);
    }

    public IEnumerator Play()
    {
        yield return NTAgentHelper.WaitUntilBasicUIState();

        // Finds the ranch whose blueprint ID is RanchRefID; a null result skips the purchase flow.
        var ranchCtrl = ManagerBase<RanchManager>.Instance.FindController((obj) => { return obj.GetData().RanchRef.ID == RanchRefID; });
        // Three is the target livestock count, and the flow runs only below it.
        if( ranchCtrl != null && ranchCtrl.GetData().Livestocks.Count < 3 )
        {
            var wizData = NTAgentHelper.GetAgent(NpcRefID_Wiz);
            yield return NTAgentHelper.TalkAndWait(wizData, "t4_buy_chicken");
            yield return new WaitForSeconds(1);

            GameManager.Scene.CameraController.SetZoomRate(1.6f);
            GameManager.Scene.CameraController.SetLookAtTarget(ranchCtrl.GetGameObject().transform);

            yield return new WaitForSeconds(1);
            var mainHud = ManagerBase<WidgetManager>.Instance.GetWidget<MainHUDWidget>("Main HUD Widget");
            // The whitelist count is the shortfall to three. Example: with 1 animal present, the
            // count is 3 - 1 = 2.
            ManagerBase<UIManager>.Instance.SetTutorialWhitelist(new UIManager.TutorialWhitelistElement { widgetID = "Main HUD Widget", context = "T_BuyChicken", refID = LivestockRefID_Cow, count = 3 - ranchCtrl.GetData().Livestocks.Count });
            ShowShopButton();

            CutsceneUITrigger.SetExclusiveTouchTarget(mainHud.GetFieldDecoTarget().gameObject);
            // The props tab is preset to index 2, matching the Tabs/2 paths checked in the loop.
            ManagerBase<UIManager>.Instance.SetTabIndex(UITabs.Props, 2);

            // Each pass picks the touch target from the open widget: the tab-2 Off button, the
            // place button or the HUD button. The loop ends at three or more livestock; ranchCtrl
            // was checked non-null before entering, so the predicate can read it.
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
                    // Shows the shop button again if showHudShopButton is false, before directing
                    // touch to the HUD button.
                    if (showHudShopButton == false)
                        ShowShopButton();
                    CutsceneUITrigger.SetExclusiveTouchTarget(mainHud.GetFieldDecoTarget().gameObject, true, 0f, false, null);
                }


                // The hint runs only when the prop widget is open, expanded and on tab 2, with no
                // drag and no placement in progress.
                if(ManagerBase<UIManager>.Instance.IsItemDragging() || ManagerBase<UIManager>.Instance.GetCurrentState() == UIState.PlaceOutdoor || propWidgetActive == false || tabActive == false || propExpaned == false)
                {
                    StopAnim();
                }
                else
                {
                    StartAnim(PlayAnimation(ranchCtrl, mainHud));
                }
            }, () => ranchCtrl.GetData().Livestocks.Count >= 3);

            // Cleanup stops the hint, hides widgets, returns to the basic UI state and removes the
            // whitelist set before the loop.
            CutsceneUITrigger.ClearExclusiveTouchTarget(immediately: true);

            StopAnim();
            HideWidgets();
            ManagerBase<UIManager>.Instance.ChangeToBasicState();
            ManagerBase<UIManager>.Instance.ClearExclusiveTouchTarget();
            ManagerBase<UIManager>.Instance.ClearTutorialWhitelist();

            yield return new WaitForSeconds(1);
        }

        bool isLock = true;
        // The save runs in both branches. The callback clears isLock, and the wait below keeps
        // Play open until that happens.
        NetworkHelper.SendTutorialSave(0, TutorialState.Closed, () =>
        {
            isLock = false;
        });

        yield return NTAgentHelper.WaitUntil(() =>
        {
            return isLock == false;
        });
   }

    /// <summary>
    /// Finger hint loop for the tab-2 cow slot. It ends once animIdx reaches 100 or when the slot
    /// is not found.
    /// </summary>
    public IEnumerator PlayAnimation(RanchController ranchCtrl, MainHUDWidget mainHud)
    {

        // There is no initial delay here. Each cycle waits for the expanded prop widget on tab 2,
        // finds the cow slot and animates a drag to the ranch.
        while (animIdx < 100)
        {
            yield return NTAgentHelper.WaitUntil(() => ManagerBase<WidgetManager>.Instance.IsWidgetActive("PropSelect Widget"));
            var propWidget = ManagerBase<WidgetManager>.Instance.GetWidget<PropSelectWidget>("PropSelect Widget");
            yield return NTAgentHelper.WaitUntil(() => propWidget.GetComponent<WidgetBaseEx>().IsExpanded());
            yield return NTAgentHelper.WaitUntil(() => propWidget.transform.Find("Child/Tabs/2/On").gameObject.activeSelf);

            var ranch = propWidget.FindSlot(LivestockRefID_Cow);
            if (ranch == null)
                break;            

            // From animIdx 2 on, touch is also limited to the slot.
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

            // The drag destination is the ranch object itself. The wait below lasts until code
            // outside this class clears oldTarget.
            finger.target = ranchCtrl.GetGameObject().transform;
            finger.oldTarget = finger.target;

            yield return NTAgentHelper.WaitUntil(() => finger.oldTarget == null);
            finger.release();
            ManagerBase<WidgetManager>.Instance.HideWidget("Finger Widget");
            yield return new WaitForSeconds(0.5f);
            animIdx++;
        }
    }
}
