/*
 * Runs the farm-purchase tutorial as a cutscene. Prepare moves the player outdoors if needed,
 * waits for the idle state and stages the NPCs. Play then walks the player through opening the
 * props tab, dragging a farm slot onto the field and placing it. While the farm count is below the
 * allowed count, Play keeps moving exclusive touch to the next expected control and starts or
 * stops the PlayAnimation finger hint based on the current UI state. PlayAnimation creates and
 * destroys the farmSpot marker, and Play removes any marker still left. Play ends by saving the
 * tutorial as closed and waiting for the save callback.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using QuavaRix;
using Blueprint = QuavaRix.Blueprint;
using QuavaRix.Blueprint;

using Core;
using Reactive;

public class T_BuyFarm : TutorialBase, ICutscene
{
    /// <summary>
    /// Placement-grid effect used as the drag destination during a hint cycle; null whenever no
    /// marker exists.
    /// </summary>
    GameObject farmSpot;
    /// <summary>
    /// World position for the marker; it starts at the origin and nothing in this class reassigns
    /// it.
    /// </summary>
    Vector3 nearPos = Vector3.zero;
    
    public IEnumerator Prepare()
    {
        //튜토리얼을 시작하면서 집 밖으로 이동
        if(ManagerBase<DataManager>.Instance.IsOutdoor() == false)
        {
            // Warping through the exit is needed only indoors. The wait also requires the UI to
            // leave the Transition state, so staging does not run during the scene change.
            var exitWarp = SceneHelper.FindExitWarp();
            exitWarp.OnWarp();
            yield return NTAgentHelper.WaitUntil( () => ManagerBase<DataManager>.Instance.IsOutdoor() && ManagerBase<UIManager>.Instance.GetCurrentState() != UIState.Transition );
        }

        var player = PlayerHelper.GetPlayer();
        // NPCs are moved to fixed outdoor coordinates only once the player is idle.
        yield return NTAgentHelper.WaitUntil( () => player.GetCurrentCharacterState() == E_CHARACTER_STATE.IDLE );
        //NPC와 플레이어 위치 지정
        NTAgentHelper.SetPosition(NTAgentHelper.GetAgent(NpcRefID_Wiz), new Vector2(-28, 17));
        NTAgentHelper.SetPosition(NTAgentHelper.GetAgent(NpcRefID_Pierre), new Vector2(-33, 10.5f));


        PlayerHelper.LookAt(true, new TargetNpc(NpcRefID_Wiz));
        yield return new WaitForSeconds(1);
    }


    /// <summary>
    /// True when the controller's farm data holds no crop.
    /// </summary>
    bool IsValidTarget(FarmController farmCtrl)
    {
        var data = farmCtrl.GetData();
        var ret = data.HasCrop() == false;
        return ret;
    }


    public IEnumerator Play()
    {
        // Waits for the basic UI state before reading farms and counts.
        yield return NTAgentHelper.WaitUntilBasicUIState();

        var wiz = NTAgentHelper.GetAgent(NpcRefID_Wiz);         
        var player = PlayerHelper.GetPlayer();

        // Initial snapshot of farm controllers. startFarmCount keeps its size so later passes can
        // tell whether a new farm appeared.
        var farmCtrls = ManagerBase<FarmManager>.Instance.FindControllers(Vector2.zero);
        // The target the loop works toward: the allowed farm count from the prop data.
        int farmCount = ManagerBase<DataManager>.Instance.GetPropManage().PossibleCount(IdentifierType.Farm);
        int startFarmCount = farmCtrls.Count;

        Blueprint.Farm farmRef = null;
        // Only the first farm record is read. The break runs whether or not its value is null, so
        // a null first value leaves farmRef null. Its area and pivot size the recommended spot.
        foreach (var e in BlueprintStorage.Instance.Tables.Farm.Records)
        {
            if (e.Value != null)
            {
                farmRef = e.Value;
            }
            break;
        }

        // The purchase flow runs only while fewer farms exist than allowed. Example: with 2
        // allowed and 1 existing the flow runs; with 2 and 2 Play goes straight to the farewell
        // line and the save.
        if (farmCtrls.Count < farmCount)
        {
            yield return new WaitForSeconds(1);
            GameManager.Scene.CameraController.SetLookAtTarget(player.transform);
            yield return new WaitForSeconds(1);

            yield return NTAgentHelper.TalkAndWait(wiz, "t12_buyFarm");            

            // Searches for a recommended grid cell near (-33, 18) that fits the farm's footprint.
            // Grid x and y map to world x and z in the camera call below.
            var recommendPos = ManagerBase<GridSystem>.Instance.GetRecommendPos(new GridPos(-33, 18), farmRef.Area.Width, farmRef.Area.Height);
            GameManager.Scene.CameraController.SetZoomRate(1.6f);
            GameManager.Scene.CameraController.SetLookAtGround(new Vector3(recommendPos.gridX, 0, recommendPos.gridY));

            yield return new WaitForSeconds(1);
            var mainHud = ManagerBase<WidgetManager>.Instance.GetWidget<MainHUDWidget>("Main HUD Widget");

            ShowShopButton();

            // The first step limits touch to the HUD field-deco button. The props tab is preset to
            // index 1, the tab whose On/Off children the loop checks.
            CutsceneUITrigger.SetExclusiveTouchTarget(mainHud.GetFieldDecoTarget().gameObject, true, 0f, false, null);
            ManagerBase<UIManager>.Instance.SetTabIndex(UITabs.Props, 1);
            // Each pass of the body reads the UI state and picks one touch target. That is the
            // tab-1 Off button when the prop widget is open on another tab, the place button when
            // the move widget is open, and otherwise the HUD button.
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
                    tabActive = propWidget.transform.Find("Child/Tabs/1/On").gameObject.activeSelf;

                    if( tabActive == false ) 
                        CutsceneUITrigger.SetExclusiveTouchTarget(propWidget.transform.Find("Child/Tabs/1/Off/Back").gameObject );

                }
                else if( moveWidgetActive )
                {
                    // With the move widget open, placement is the next step, so other widgets are
                    // hidden and only the place button stays touchable.
                    HideWidgets();

                    var moveWidget = ManagerBase<WidgetManager>.Instance.GetWidget<MoveOutdoorWidget>("MoveOutdoor Widget");
                    CutsceneUITrigger.SetExclusiveTouchTarget(moveWidget.buttonGrid.transform.Find("00_Place").gameObject);
                }
                else
                {
                    CutsceneUITrigger.SetExclusiveTouchTarget(mainHud.GetFieldDecoTarget().gameObject, true, 0f, false, null);
                }

                // The finger hint runs only while the prop widget is open, expanded and on tab 1,
                // with nothing being dragged and no placement in progress. Any other state stops
                // it.
                if (ManagerBase<UIManager>.Instance.IsItemDragging() || ManagerBase<UIManager>.Instance.GetCurrentState() == UIState.PlaceOutdoor || 
                        propWidgetActive == false || tabActive == false || propExpaned == false)
                {
                    StopAnim();
                }
                else
                {
                    // Passes farmCtrls[0], which the current PlayAnimation does not use. An empty
                    // list passes null instead.
                    StartAnim(PlayAnimation(farmCtrls.Count > 0 ? farmCtrls[0] : null, mainHud));
                }

                // During outdoor placement, a recommended spot is set while no new farm exists
                // yet. It is removed once the farm count has grown past startFarmCount.
                if (ManagerBase<UIManager>.Instance.GetCurrentState() == UIState.PlaceOutdoor)
                {
                    if(farmCtrls.Count <= startFarmCount)
                    {
                        var uiControl = ManagerBase<UIManager>.Instance.GetUIStateBase() as UIStatePlaceOutdoor;
                        if (uiControl != null && uiControl.HasRecommandPos() == false )
                        {
                            uiControl.SetRecommendPos(recommendPos, new QuavaRix.GrSize { Width = farmRef.Area.Width, Height = farmRef.Area.Height }, farmRef.PivotOffset);
                        }
                    }
                    else 
                    {
                        var uiControl = ManagerBase<UIManager>.Instance.GetUIStateBase() as UIStatePlaceOutdoor;
                        if( uiControl != null && uiControl.HasRecommandPos() )
                            uiControl.DestroyRecommend();
                    }
                }
                
                // The refresh counts only controllers whose FarmID is positive. Both the loop's
                // stop predicate and the next pass's startFarmCount comparison use this list.
                farmCtrls = ManagerBase<FarmManager>.Instance.FindControllers(Vector3.zero, (obj) => { return obj.GetData().FarmID > 0; });
            }, () => { return farmCtrls.Count >= farmCount; });

            // Once the target count is reached, widgets are hidden, both exclusive-touch layers
            // are cleared and the UI returns to its basic state.
            HideWidgets();
            CutsceneUITrigger.ClearExclusiveTouchTarget(immediately : true );
            ManagerBase<UIManager>.Instance.ChangeToBasicState();
            ManagerBase<UIManager>.Instance.ClearExclusiveTouchTarget();

            // A marker left by a hint cycle that did not reach its own Destroy is removed here.
            if( farmSpot != null )
            {
                GameObject.Destroy(farmSpot);
                farmSpot = null;
            }
        }

        // Runs in both branches, so a player who already has enough farms still hears the farewell
        // line and gets the save.
        yield return NTAgentHelper.WaitUntilCharacterIdle(player);
        yield return NTAgentHelper.TalkAndWait(wiz, "t11_bye");

        bool isLock = true;
        // The callback clears isLock. The wait below keeps Play open until the save completes, so
        // the cutscene cannot finish before it.
        NetworkHelper.SendTutorialSave(0, TutorialState.Closed, () =>
            {
                isLock = false;
            });

        yield return NTAgentHelper.WaitUntil(() => 
            {
                return isLock == false;
            });
   }


    public IEnumerator PlayAnimation(FarmController farmCtrl, MainHUDWidget mainHud)
    {
        // Half-second delay before the first hint cycle.
        yield return new WaitForSeconds(0.5f);

        // Each cycle waits for the prop widget to be open, expanded and on tab 1, finds the farm
        // slot, then animates one press, drag and release.
        while (animIdx < 100)
        {
            yield return NTAgentHelper.WaitUntil(() => ManagerBase<WidgetManager>.Instance.IsWidgetActive("PropSelect Widget"));
            var propWidget = ManagerBase<WidgetManager>.Instance.GetWidget<PropSelectWidget>("PropSelect Widget");
            if (propWidget == null) break;

            yield return NTAgentHelper.WaitUntil(() => propWidget.GetComponent<WidgetBaseEx>().IsExpanded());
            yield return NTAgentHelper.WaitUntil(() => propWidget.transform.Find("Child/Tabs/1/On").gameObject.activeSelf);
            var farm = propWidget.FindSlot(PropRefID_Farm);            

            // From animIdx 2 on, touch is also limited to the farm slot.
            if(animIdx >= 2)
                CutsceneUITrigger.SetExclusiveTouchTarget(farm, false, 0f, true, null);

            var finger = ManagerBase<WidgetManager>.Instance.ShowWidget("Finger Widget").GetComponent<FingerWidget>();
            finger.target = farm.transform;
            yield return NTAgentHelper.WaitUntil(() => ManagerBase<WidgetManager>.Instance.IsWidgetActive("Finger Widget"));
            yield return new WaitForSeconds(0.4f);

            finger.press();
            yield return new WaitForSeconds(0.4f);
            finger.drag();
            yield return new WaitForSeconds(0.5f);

            // The marker is created only when none exists, at nearPos, and becomes the finger's
            // drag destination.
            if (farmSpot == null)
            {
                farmSpot = ResourceHelper.SpawnPrefab(E_BUNDLE_TYPE.FX, "FX_PlacementGrid", GameManager.Scene.FXGroup.transform);
                farmSpot.transform.position = nearPos;
            }

            finger.target = farmSpot.transform;
            finger.oldTarget = finger.target;

            // Sets oldTarget and then waits for it to become null. Nothing in this class clears
            // it, so release and marker removal wait on outside code.
            yield return NTAgentHelper.WaitUntil(() => finger.oldTarget == null);
            finger.release();

            GameObject.Destroy(farmSpot);
            farmSpot = null;

            ManagerBase<WidgetManager>.Instance.HideWidget("Finger Widget");
            // animIdx grows by one per finished cycle, and the loop stops once it reaches 100.
            yield return new WaitForSeconds(0.5f);
            animIdx++;
        }
    }
}
