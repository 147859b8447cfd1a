/*
 * Runs a tutorial cutscene that takes the player from outside into their house, has them place a
 * closet from furniture storage if it is missing, open it, equip a head accessory from the cloth
 * bag, and walk back out through the exit warp. Prepare leaves the player outdoors, idle and
 * facing Pierre. Play then checks IsOutdoor twice, so an outdoor player who already wears a head
 * accessory and has the closet placed goes straight to the closing lines. Most stages wait on game
 * state (UI state, open widgets, equipment), and Play ends only after the tutorial save callback
 * runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using QuavaRix;
using QuavaRix.Blueprint;

public partial class T_House : TutorialBase, ICutscene
{
    public T_House() {}

    public IEnumerator Prepare()
    {
        // When indoors, the exit warp is triggered and the coroutine waits until the scene is
        // outdoor and no longer in the Transition UI state, so the NPC placement below happens on
        // the outdoor map.
        if (!ManagerBase<DataManager>.Instance.IsOutdoor())
        {
            Warp warp = SceneHelper.FindExitWarp();
            warp.OnWarp();
            yield return NTAgentHelper.WaitUntil(() => {
                return ManagerBase<DataManager>.Instance.IsOutdoor()
                    && !(ManagerBase<UIManager>.Instance.GetCurrentState() == UIState.Transition);
            });
        }
        PlayerCharacter playerCharacter = PlayerHelper.GetPlayer();
        // Positions and camera are set only once the player has reached the IDLE state.
        yield return NTAgentHelper.WaitUntil(() => {
            return playerCharacter.GetCurrentCharacterState() == E_CHARACTER_STATE.IDLE;
        });
        // Pierre is put at (-33, 10.5); at the end of Play he is spawned outdoors at this same
        // point.
        NTAgentHelper.SetPosition(NTAgentHelper.GetAgent(NpcRefID_Pierre), new Vector2(-33f, 10.5f));
        NTAgentHelper.SetPosition(NTAgentHelper.GetAgent(NpcRefID_Wiz), new Vector2(-35f, 10.5f));
        PlayerHelper.LookAt(true, new Reactive.TargetNpc(NpcRefID_Pierre));
        GameManager.Scene.CameraController.SetLookAtTarget(playerCharacter.transform);
        yield return new WaitForSeconds(1f);
    }

    /// <summary>
    /// True when the house has no closet placed: a null or empty DecoList counts as missing, and
    /// otherwise no entry may have ItemRef equal to ClosetRefID. Example: a DecoList of two items,
    /// neither of them the closet, gives true.
    /// </summary>
    private bool IsNeedSetCloset()
    {
        HouseInteriorData houseInteriorData = ManagerBase<DataManager>.Instance.GetMyHouse().InteriorData;
        return houseInteriorData.DecoList == null
            || houseInteriorData.DecoList.Count == 0
            || !houseInteriorData.DecoList.Exists((DecoItem a) => {
                   return a.ItemRef == ClosetRefID;
               });
    }

    public IEnumerator Play()
    {
        PlayerCharacter playerCharacter = PlayerHelper.GetPlayer();
        AgentData wiz = NTAgentHelper.GetAgent(NpcRefID_Wiz);
        AgentData pierre = NTAgentHelper.GetAgent(NpcRefID_Pierre);
        MainHUDWidget hud = ManagerBase<WidgetManager>.Instance.GetWidget<MainHUDWidget>("Main HUD Widget");

        yield return NTAgentHelper.WaitUntil(() => {
            return playerCharacter.GetCurrentCharacterState() == E_CHARACTER_STATE.IDLE;
        });

        // The house-entry guidance runs only outdoors and only when a head accessory is missing or
        // the closet is not placed; otherwise the next IsOutdoor check is also false and the
        // indoor stage is skipped entirely.
        if (ManagerBase<DataManager>.Instance.IsOutdoor())
        {
            if (playerCharacter.GetEquipment(QuavaRix.Blueprint.Socket.HeadAcc) == null
                || IsNeedSetCloset())
            {
                yield return NTAgentHelper.TalkAndWait(pierre, "g8_house_enter", true, true);
                yield return new WaitForSeconds(1f);
                Transform outdoor = ManagerBase<BuildingManager>.Instance.FindHouseController().GetGameObject().transform;
                // The arrow stays on the house until the Target Action Widget opens, whose
                // BuildingEnter button is then made the only touchable control.
                yield return NTAgentHelper.ShowArrowBackAndWait(outdoor.gameObject, () => {
                    return ManagerBase<WidgetManager>.Instance.IsWidgetActive("Target Action Widget");
                }, 0f, 1f);
                TargetActionWidget targetWidget = ManagerBase<WidgetManager>.Instance.GetWidget<TargetActionWidget>("Target Action Widget");
                Transform button = targetWidget.GetButton(ActionButtonID.BuildingEnter);
                CutsceneUITrigger.SetExclusiveTouchTarget(button.gameObject, true, 0f, true, null);
                // Waits until the scene is indoor and the UI is back in Tutorial or Normal state,
                // so the indoor block below runs in the same call.
                yield return NTAgentHelper.WaitUntil(() => {
                    return !ManagerBase<DataManager>.Instance.IsOutdoor()
                        && (ManagerBase<UIManager>.Instance.GetCurrentState() == UIState.Tutorial
                        || ManagerBase<UIManager>.Instance.GetCurrentState() == UIState.Normal);
                });
            }
        }
        if (!ManagerBase<DataManager>.Instance.IsOutdoor())
        {
            // Touches are limited to the player while the indoor steps are set up.
            ManagerBase<UIManager>.Instance.SetExclusiveTouchTarget(PlayerHelper.GetPlayer().gameObject);
            Warp warp = SceneHelper.FindExitWarp();
            yield return new WaitForSeconds(1f);
            HouseInteriorData interior = ManagerBase<DataManager>.Instance.GetMyHouse().InteriorData;
            List<StorageFurnitureItemData> items = new List<StorageFurnitureItemData>();
            // FindItemByType fills items with stored furniture and returns how many it found; the
            // placement stage runs only when storage holds a closet with ItemCount above zero.
            int itemCount = ManagerBase<DataManager>.Instance.GetMyAvatar().FurnitureStorage.FindItemByType(QuavaRix.Blueprint.FurnitureType.Furniture, items);
            if (itemCount != 0)
            {
                if (items.Find((StorageFurnitureItemData obj) => {
                        return obj.FurnitureRef.ID == ClosetRefID && obj.ItemCount > 0;
                    }) != null)
                {
                    // The touch restriction is lifted for the dialogue, then moved to the HUD
                    // home-deco button.
                    CutsceneUITrigger.ClearExclusiveTouchTarget(true);
                    yield return NTAgentHelper.TalkAndWait(pierre, "g8_set_bed", false, true);
                    ShowShopButton();
                    CutsceneUITrigger.SetExclusiveTouchTarget(hud.GetHomeDecoTarget().gameObject, true, 0f, true, null);
                    // Runs once per frame until the closet appears in DecoList; each pass picks
                    // the touch target from whichever placement widget is open: the closet slot in
                    // Place Indoor, the 00_Place button in MoveIndoor, or the home-deco button
                    // when neither is open.
                    while (IsNeedSetCloset())
                    {
                        bool placeActive = ManagerBase<WidgetManager>.Instance.IsWidgetActive("Place Indoor Widget");
                        bool moveActive = ManagerBase<WidgetManager>.Instance.IsWidgetActive("MoveIndoor Widget");
                        // expanded stays false unless the Place Indoor Widget is active, which
                        // keeps the finger animation off while that widget is closed.
                        bool expanded = false;
                        if (placeActive)
                        {
                            PlaceIndoorWidget propWidget = ManagerBase<WidgetManager>.Instance.GetWidget<PlaceIndoorWidget>("Place Indoor Widget");
                            expanded = propWidget.GetComponent<WidgetBaseEx>().IsExpanded();
                            GameObject slot = propWidget.FindSlot(ClosetRefID);
                            // When the closet slot is not found, the target set earlier stays in
                            // place for this frame.
                            if (slot != null)
                            {
                                CutsceneUITrigger.SetExclusiveTouchTarget(slot.gameObject, false, 0f, true, null);
                            }
                        }
                        else if (moveActive)
                        {
                            HideWidgets();
                            MoveIndoorWidget moveWidget = ManagerBase<WidgetManager>.Instance.GetWidget<MoveIndoorWidget>("MoveIndoor Widget");
                            CutsceneUITrigger.SetExclusiveTouchTarget(moveWidget.buttonGrid.transform.Find("00_Place").gameObject, true, 0f, true, null);
                        }
                        else
                        {
                            CutsceneUITrigger.SetExclusiveTouchTarget(hud.GetHomeDecoTarget().gameObject, true, 0f, true, null);
                        }
                        // The finger animation runs only while the Place Indoor Widget is open and
                        // expanded, nothing is being dragged and the UI is not in PlaceIndoor
                        // state; in any other case it is stopped.
                        if (ManagerBase<UIManager>.Instance.IsItemDragging()
                            || ManagerBase<UIManager>.Instance.GetCurrentState() == UIState.PlaceIndoor
                            || !placeActive
                            || !expanded)
                        {
                            StopAnim();
                            UIStatePlaceIndoor stateIndoor = ManagerBase<UIManager>.Instance.GetUIStateBase() as UIStatePlaceIndoor;
                            // When the placement state has no recommended position, one is set at
                            // grid (-2, -2) with a 2 by 1 footprint and the closet's pivot offset
                            // from the Furniture blueprint table.
                            if (stateIndoor != null && !stateIndoor.HasRecommandPos())
                            {
                                stateIndoor.DestroyRecommend();
                                QuavaRix.Blueprint.Furniture closet = BlueprintStorage.Instance.Tables.Furniture[ClosetRefID];
                                stateIndoor.SetRecommendPos(new GridPos(-2, -2), new QuavaRix.GrSize {
                                    Width = 2,
                                    Height = 1
                                }, closet.PivotOffset);
                            }
                        }
                        else
                        {
                            StartAnim(PlayAnimation());
                        }
                        // Yielding null re-checks the loop condition on the next frame.
                        yield return null;
                    }
                    // After placement the animation, widgets and touch restriction are cleared and
                    // the UI returns to its basic state before the next dialogue.
                    StopAnim();
                    HideWidgets();
                    CutsceneUITrigger.ClearExclusiveTouchTarget(true);
                    ManagerBase<UIManager>.Instance.ChangeToBasicState();
                    yield return NTAgentHelper.TalkAndWait(pierre, "g8_lay_down_bed", false, true);
                    yield return new WaitForSeconds(1f);
                }
            }
            // This point is reached whether or not the placement stage ran; FindController looks
            // up the placed closet by ClosetRefID.
            yield return NTAgentHelper.TalkAndWait(wiz, "g08_cloth_28", false, true);
            FurnitureController closetCtrl = ManagerBase<FurnitureManager>.Instance.FindController(ClosetRefID);
            // The arrow stays until the Closet Cabinet Widget opens; tab 1 is then selected and
            // the only touchable control is the widget's Child/ClosePopUp object.
            yield return NTAgentHelper.ShowArrowBackAndWait(closetCtrl.GetGameObject(), () => {
                return ManagerBase<WidgetManager>.Instance.IsWidgetActive("Closet Cabinet Widget");
            }, 0f, 1f);
            ClosetCabinetWidget cabinetWidget = ManagerBase<WidgetManager>.Instance.GetWidget<ClosetCabinetWidget>("Closet Cabinet Widget");
            cabinetWidget.ChangeTab(1);
            yield return NTAgentHelper.TalkAndWait(wiz, "g08_cloth_29", false, true);
            CutsceneUITrigger.SetExclusiveTouchTarget(cabinetWidget.transform.Find("Child/ClosePopUp").gameObject, true, 0f, true, null);
            yield return NTAgentHelper.WaitUntilBasicUIState();
            // The HeadAcc cloth bag is read after the cabinet closes and is null when the avatar
            // has no bag of that type.
            QuavaRix.ClothBag clothbagHeadAcc = ManagerBase<DataManager>.Instance.GetMyAvatar().ClothBagList.Find((QuavaRix.ClothBag a) => {
                return a.ClothBagType == QuavaRix.ClothBagType.HeadAcc;
            });
            yield return NTAgentHelper.WaitUntil(() => {
                return playerCharacter.GetCurrentCharacterState() == E_CHARACTER_STATE.IDLE;
            });
            // The equip stage runs only when no head accessory is worn and that bag holds at least
            // one item; it moves the touch target from the menu bar to the sub-menu's cloth bag
            // entry and waits until the HeadAcc socket is filled.
            if (playerCharacter.GetEquipment(QuavaRix.Blueprint.Socket.HeadAcc) == null
                && clothbagHeadAcc != null
                && clothbagHeadAcc.ItemList != null
                && clothbagHeadAcc.ItemList.Count > 0)
            {
                ShowSocialButton();
                CutsceneUITrigger.SetExclusiveTouchTarget(hud.GetMenuBarTarget().gameObject, true, 180f, true, null);
                yield return NTAgentHelper.WaitUntil(() => {
                    return hud.GetSubMenu().IsActive();
                });
                CutsceneUITrigger.SetExclusiveTouchTarget(hud.GetSubMenu().GetClothBagTarget().Find("BG").gameObject, true, 0f, false, null);
                yield return NTAgentHelper.WaitUntil(() => {
                    return playerCharacter.GetEquipment(QuavaRix.Blueprint.Socket.HeadAcc) != null;
                });
                HideWidgets();
                ManagerBase<UIManager>.Instance.ChangeToBasicState();
                yield return new WaitForSeconds(2f);
            }
            // With an exit warp, a touch marker is placed at the warp's x and z with y = 0, its
            // FishingSpot child hidden and a WarpFX added, and it becomes the only allowed touch.
            if (warp != null)
            {
                GameObject fishingTarget = ManagerBase<UIManager>.Instance.SetFishingTarget(new Vector3(warp.transform.position.x, 0f, warp.transform.position.z));
                fishingTarget.transform.Find("FishingSpot").gameObject.SetActive(false);
                fishingTarget.AddComponent<T_House.WarpFX>();
                ManagerBase<UIManager>.Instance.SetExclusiveTouchTarget(fishingTarget);
                ManagerBase<WidgetManager>.Instance.ShowWidget("Touch Arrow Back Widget", warp.gameObject.transform).GetComponent<TFollowObject>().height = 0f;
                GameManager.Scene.CameraController.SetLookAtTarget(warp.transform);
            }
            else
            {
                // Without a warp the touch restriction is lifted instead.
                ManagerBase<UIManager>.Instance.ClearExclusiveTouchTarget();
            }
            // The arrow is hidden once the transition starts, and again after arriving outdoors in
            // Tutorial or Normal state, before Pierre is spawned back at his Prepare position.
            yield return NTAgentHelper.WaitUntil(() => {
                return ManagerBase<UIManager>.Instance.GetCurrentState() == UIState.Transition;
            });
            ManagerBase<WidgetManager>.Instance.HideWidget("Touch Arrow Back Widget");
            yield return NTAgentHelper.WaitUntil(() => {
                return ManagerBase<DataManager>.Instance.IsOutdoor()
                    && (ManagerBase<UIManager>.Instance.GetCurrentState() == UIState.Tutorial
                    || ManagerBase<UIManager>.Instance.GetCurrentState() == UIState.Normal);
            });
            ManagerBase<WidgetManager>.Instance.HideWidget("Touch Arrow Back Widget");
            NTAgentHelper.SpawnAtOutdoor(pierre, new Reactive.TargetPos(-33f, 10.5f), false);
        }
        yield return NTAgentHelper.TalkAndWait(wiz, "g08_cloth_end", true, true);
        // Both NPCs are sent to their fixed waypoints, indexed by their agent IDs.
        NTAgentHelper.MoveTo(wiz, true, true, new Reactive.TargetWaypoint("fixed", (int)wiz.agentID.id), 0f);
        NTAgentHelper.MoveTo(pierre, true, true, new Reactive.TargetWaypoint("fixed", (int)pierre.agentID.id), 0f);
        // isLock is cleared only by the save callback, so Play does not finish until that callback
        // runs.
        bool isLock = true;
        NetworkHelper.SendTutorialSave(0, QuavaRix.TutorialState.Closed, () => {
            isLock = false;
        });
        yield return NTAgentHelper.WaitUntil(() => {
            return !isLock;
        });
    }

    /// <summary>
    /// True only when the avatar's cloth cabinet holds an item whose EquipmentRef matches the first
    /// Equipment entry of this tutorial's reference data; a null cabinet list or an empty Equipment
    /// list gives false.
    /// </summary>
    private bool HasItemInCloset()
    {
        List<ClothCabinetItem> cabinetItems = ManagerBase<DataManager>.Instance.GetMyAvatar().ClothCabinetItemList;
        QuavaRix.Blueprint.Tutorial tutorialRef = ManagerBase<CutsceneManager>.Instance.GetTutorialRef(this);
        if (cabinetItems != null && tutorialRef.Equipment != null && tutorialRef.Equipment.Count > 0)
        {
            return cabinetItems.Exists((ClothCabinetItem a) => {
                return a.EquipmentRef == tutorialRef.Equipment[0].ItemRef;
            });
        }
        return false;
    }

    /// <summary>
    /// Touch handler for the warp marker: on click it looks up the exit warp again, moves the
    /// player to its position and passes a callback that calls OnWarp.
    /// </summary>
    private class WarpFX : TouchableFX
    {
        public WarpFX() {}

        public override void OnClick()
        {
            Warp warp = SceneHelper.FindExitWarp();
            PlayerHelper.GetPlayer().MoveTo(
                warp.transform.position,
                0f,
                () => {
                    warp.OnWarp();
                },
                null
            );
        }
    }

    /// <summary>
    /// The finger presses the slot to place (the exclusive touch target) again and again; StopAnim
    /// ends it.
    /// </summary>
    public IEnumerator PlayAnimation()
    {
        // Each cycle shows the finger on the current exclusive target, presses after 0.4 s,
        // releases after another 0.4 s and waits 0.8 s, so one tap takes 1.6 s; the loop also ends
        // once ExclusiveTarget is null.
        while (CutsceneUITrigger.ExclusiveTarget != null)
        {
            FingerWidget finger = ManagerBase<WidgetManager>.Instance.ShowWidget("Finger Widget").GetComponent<FingerWidget>();
            finger.target = CutsceneUITrigger.ExclusiveTarget.transform;
            yield return new WaitForSeconds(0.4f);
            finger.press();
            yield return new WaitForSeconds(0.4f);
            finger.release();
            yield return new WaitForSeconds(0.8f);
        }
    }
}
