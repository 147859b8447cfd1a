/*
 * Guides seed planting. Prepare brings the player outdoors, places Wiz and Pierre at fixed points
 * and turns the player to face Wiz. Play repeatedly looks up crop-less farm plots near the player
 * and makes the first one the only touch target. Once the Crop Seed Widget opens, it starts
 * PlayAnimation, a finger hint that drags the wheat button onto each plot in the list. When no
 * empty plot remains, Wiz and the player walk to the ranch and the tutorial is saved as Closed.
 */
using Core;


using QuavaRix;

using System.Collections.Generic;

using UnityEngine;



/// <summary>

/// 파종 튜토리얼

/// </summary>

public class T_SeedCrop : TutorialBase, ICutscene

{

    public System.Collections.IEnumerator Prepare()

    {

        if (!ManagerBase<DataManager>.Instance.IsOutdoor())

        {

            Warp warp = SceneHelper.FindExitWarp();

            warp.OnWarp();

            yield return NTAgentHelper.WaitUntil(delegate

            {

                return ManagerBase<DataManager>.Instance.IsOutdoor() && ManagerBase<UIManager>.Instance.GetCurrentState() != UIState.Transition;

            });

        }

        // The agents are placed only after the player is outdoors, since the warp above must
        // finish first.
        NTAgentHelper.SetPosition(NTAgentHelper.GetAgent(NpcRefID_Wiz), new Vector2(-31.5f, 12.5f));

        NTAgentHelper.SetPosition(NTAgentHelper.GetAgent(NpcRefID_Pierre), new Vector2(-33f, 10.5f));

        PlayerHelper.LookAt(true, new Reactive.TargetNpc(NpcRefID_Wiz));

        yield break;

    }



    /// <summary>
    /// A plot counts as a target while it has no crop; this both selects plots and ends each plot's
    /// guidance step.
    /// </summary>
    private bool IsValidTarget(FarmController farmCtrl)

    {

        FarmData farmData = farmCtrl.GetData();

        return !farmData.HasCrop();

    }



    public System.Collections.IEnumerator Play()

    {

        AgentData wizData = NTAgentHelper.GetAgent(NpcRefID_Wiz);

        PlayerCharacter playerCharacter = PlayerHelper.GetPlayer();



        GameManager.Scene.CameraController.SetLookAtTarget(playerCharacter.transform);



        // 대상 농지를 찾는다

        List<FarmController> farmCtrls = ManagerBase<FarmManager>.Instance.FindControllers(playerCharacter.transform.position, (obj) => IsValidTarget(obj));

        // With no empty plot nearby, the seeding dialogue and loop are skipped and the code goes
        // straight to the ranch move.
        if (farmCtrls.Count > 0)

        {

            yield return NTAgentHelper.TalkAndWait(wizData, "t02_seed");



            GameManager.Scene.CameraController.SetLookAtGround(farmCtrls[0].GetObject().transform.position);

            yield return new WaitForSeconds(1.0f);



            // Each pass waits 1 second and searches again, so a plot that gets planted drops out
            // and the next empty one becomes the target; the loop exits when none are left.
            while (true)

            {

                yield return new WaitForSeconds(1.0f);



                farmCtrls = ManagerBase<FarmManager>.Instance.FindControllers(playerCharacter.transform.position, (obj) => IsValidTarget(obj));

                if (farmCtrls == null || farmCtrls.Count == 0)

                {

                    break;

                }



                FarmController farmCtrl = farmCtrls[0];



                // Records whether the current plot is set as the exclusive touch target, so
                // selection and animation start happen only when that state changes.
                bool showTarget = false;

                // The step ends when this plot gains a crop. While the seed widget is open, the
                // hint starts once per open, right after the plot target was shown. While an item
                // is dragged, or the widget is closed, the hint is stopped, and with the widget
                // closed the plot is selected and made exclusive again.
                yield return NTAgentHelper.DoUntil(() =>

                {

                    if (ManagerBase<WidgetManager>.Instance.IsWidgetActive("Crop Seed Widget"))

                    {

                        if (showTarget)

                        {

                            ManagerBase<UIManager>.Instance.ClearExclusiveTouchTarget();

                            showTarget = false;



                            // Passes the plot list found on this pass, so the finger visits each
                            // empty plot in it.
                            StartAnim(PlayAnimation(farmCtrls));

                        }

                    }

                    else if (ManagerBase<UIManager>.Instance.IsItemDragging())

                    {

                        StopAnim();

                    }

                    else

                    {

                        StopAnim();



                        // OnUpdate

                        if (!showTarget && IsValidTarget(farmCtrl) && !ManagerBase<UIManager>.Instance.IsItemDragging())

                        {

                            GameObject farm = farmCtrl.GetGameObject();

                            ManagerBase<UIManager>.Instance.TryToUpdateSingleTargetSelection(farm);

                            ManagerBase<UIManager>.Instance.SetExclusiveTouchTarget(farm);

                            showTarget = true;

                        }

                    }

                },

                () => !IsValidTarget(farmCtrl));



                // Stops any running hint after the plot is planted, then waits for the basic UI
                // state before releasing touch exclusivity and recentring the camera.
                StopAnim();



                yield return NTAgentHelper.WaitUntilBasicUIState();

                ManagerBase<UIManager>.Instance.ClearExclusiveTouchTarget();

                GameManager.Scene.CameraController.SetLookAtTarget(playerCharacter.transform);

            }

        }



        yield return NTAgentHelper.TalkAndWait(wizData, "t02_move_ranch");

        GameManager.Scene.CameraController.SetLookAtTarget(playerCharacter.transform);



        NTAgentHelper.MoveTo(wizData, true, false, new Reactive.TargetPos(-28f, 17f));

        yield return NTAgentHelper.WaitUntilArrive(wizData);



        PlayerHelper.MoveTo(true, new Reactive.TargetPos(-29.5f, 16f));

        yield return PlayerHelper.WaitUntilArrive();



        bool isLock = true;

        NetworkHelper.SendTutorialSave(0, TutorialState.Closed, () =>

        {

            isLock = false;

            return;

        });



        yield return NTAgentHelper.WaitUntil(

            () => isLock == false

        );



        yield break;

    }



    /// <summary>
    /// Waits for the seed widget, locks touches to the wheat button, then runs the finger hint
    /// while animIdx is below 100, adding one per iteration. Each iteration presses the button,
    /// drags it onto each plot in turn and spawns an effect at the finger.
    /// </summary>
    public System.Collections.IEnumerator PlayAnimation(List<FarmController> farmCtrls)

    {

        yield return NTAgentHelper.WaitUntil(

            () => ManagerBase<WidgetManager>.Instance.IsWidgetActive("Crop Seed Widget")

        );



        CropSeedWidget widget = ManagerBase<WidgetManager>.Instance.GetWidget<CropSeedWidget>("Crop Seed Widget");

        Transform targetButton = widget.GetButton(ItemRefID_Wheat);

        CutsceneUITrigger.SetExclusiveTouchTarget(targetButton.gameObject, false);



        while (animIdx < 100)

        {

            try

            {

                CropSeedWidget targetWidget = ManagerBase<WidgetManager>.Instance.GetWidget<CropSeedWidget>("Crop Seed Widget");

                // When the seed widget is gone, the break still passes through finally, which
                // hides both helper widgets.
                if (targetWidget == null)

                {

                    break;

                }



                Transform targetItem = targetWidget.GetButton(ItemRefID_Wheat);



                FingerWidget finger = ManagerBase<WidgetManager>.Instance.ShowWidget("Finger Widget").GetComponent<FingerWidget>();

                finger.target = targetItem;



                yield return new WaitForSeconds(0.4f);

                finger.press();



                yield return new WaitForSeconds(0.4f);

                finger.drag();



                // The wheat button is fetched again after the drag starts and used as the drag
                // icon.
                targetItem = targetWidget.GetButton(ItemRefID_Wheat);

                finger.SetDragIcon(targetItem.gameObject);



                foreach (FarmController ctrl in farmCtrls)

                {

                    finger.target = ctrl.GetObject().transform;

                    finger.oldTarget = finger.target;

                    // For each plot the finger is aimed at it, and the hint waits until oldTarget
                    // is cleared before showing the effect.
                    yield return NTAgentHelper.WaitUntil(() => finger.oldTarget == null);



                    GameObject effect = ManagerBase<WidgetManager>.Instance.SpawnWidget("Effect Widget");

                    effect.transform.position = finger.GetFingerPos();

                }

            }

            finally

            {

                ManagerBase<WidgetManager>.Instance.HideWidget("Finger Widget");

                ManagerBase<WidgetManager>.Instance.HideWidget("Effect Widget");

            }



            // A 0.5 second gap comes before the next repetition.
            yield return new WaitForSeconds(0.5f);

            animIdx += 1;

        }



        yield break;

    }
}
