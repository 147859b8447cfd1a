/*
 * Runs the fishing tutorial as a cutscene. Prepare moves the player outdoors through the exit warp
 * when needed. If the avatar's fish guidebook is empty, Play walks the player and Pierre to the
 * pond and guides a cast with the float item until a new fish is flagged, then walks through the
 * result and storage prompts. If the guidebook then holds a fish with an unclaimed grade reward,
 * it guides the player to claim that reward in the guidebook. The fish comes from GetFishItem.
 * Every path that reaches the end saves the tutorial as closed and waits for the save callback.
 * PlayAnimation is the looping finger hint that Play starts and stops around the float drag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using QuavaRix;
using QuavaRix.Blueprint;

public class T_Fishing : TutorialBase, ICutscene
{
    /// <summary>
    /// Static, so the nested FishingFX can read it. The same point is the camera look-at, the
    /// on-screen fishing target and the cast destination.
    /// </summary>
    public static Vector3 fishingPos = new Vector3(4.1f, 0.0f, 27.1f);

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
        // Does nothing when already outdoors. Otherwise it waits until the player is outdoors and
        // the UI has left Transition, so Play starts outside with no transition running.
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
        QuavaRix.Blueprint.Tutorial tutorialRef = CutsceneMgr.GetTutorialRef(this);

        // Leaving here skips the save at the end, so the tutorial is not marked closed.
        if (tutorialRef == null || tutorialRef.Stuff == null)
            yield break;

        // Only the first Stuff entry is read. Its ItemRef is also the child name of the float's
        // button under the rod widget's Buttons, which is how that button is found below.
        int FishingFloatRefId = tutorialRef.Stuff[0].ItemRef;

        PlayerCharacter playerCharacter = PlayerHelper.GetPlayer();
        AgentData pierre = NTAgentHelper.GetAgent(NpcRefID_Pierre);

        // Camera and movement commands wait until the player is idle.
        yield return NTAgentHelper.WaitUntil(delegate
        {
            return playerCharacter.GetCurrentCharacterState().Equals(E_CHARACTER_STATE.IDLE);
        });

        FishBook fish_book = DataMgr.GetMyAvatar().FishGuidebook;

        // A null or empty guidebook means nothing has been caught yet, so the catching part runs.
        // Otherwise it is skipped and control goes straight to the reward part.
        if (fish_book == null || fish_book.FishBookItemList == null || fish_book.FishBookItemList.Count == 0)
        {
            GameManager.Scene.CameraController.SetLookAtGround(fishingPos);
            GameManager.Scene.CameraController.SetZoomRate(1.6f);

            NTAgentHelper.MoveTo(pierre, true, true, new Reactive.TargetPos(-3.0f, 23.0f));
            PlayerHelper.MoveTo(true, new Reactive.TargetPos(-4.0f, 23.0f));

            // Both walks are started before either wait, so Pierre and the player move together.
            yield return NTAgentHelper.WaitUntilArrive(pierre);
            yield return PlayerHelper.WaitUntilArrive();

            yield return NTAgentHelper.TalkAndWait(pierre, "g02_level", true);
            yield return new WaitForSeconds(1.0f);

            // Each pass builds a fresh target and FishingFX, so a cast that ends without the
            // new-fish flag repeats the whole guide.
            while (!DataMgr.GetMyAvatar().FishGuidebookNewFish)
            {
                GameObject fishingTarget = UIMgr.SetFishingTarget(fishingPos);
                FishingFX touchableFX = fishingTarget.AddComponent<FishingFX>();

                // Calling OnClick directly starts DoFishing toward fishingPos before touch is
                // limited to the target.
                touchableFX.OnClick();
                UIMgr.SetExclusiveTouchTarget(fishingTarget);

                yield return NTAgentHelper.WaitUntil(delegate
                {
                    return WidgetMgr.IsWidgetActive("Fishing Rod Widget");
                });

                WidgetMgr.HideWidget("Touch Arrow Back Widget");

                FishingRodWidget widget = WidgetMgr.GetWidget<FishingRodWidget>("Fishing Rod Widget");

                CutsceneUITrigger.SetExclusiveTouchTarget(widget.transform.Find("Child/Buttons/" + FishingFloatRefId).gameObject, false);

                // The finger hint runs only until the player starts dragging an item.
                StartAnim(PlayAnimation(fishingTarget));

                yield return NTAgentHelper.WaitUntil(delegate
                {
                    return UIMgr.IsItemDragging();
                });

                StopAnim();

                // The flag is not checked again until the rod widget has closed, the drag has
                // ended and the FishingFloatThrow state has passed.
                yield return NTAgentHelper.WaitUntil(delegate
                {
                    return !WidgetMgr.IsWidgetActive("Fishing Rod Widget") && !UIMgr.IsItemDragging();
                });

                yield return NTAgentHelper.WaitUntil(delegate
                {
                    return !UIMgr.GetCurrentState().Equals(UIState.FishingFloatThrow);
                });
            }

            yield return NTAgentHelper.WaitUntil(delegate
            {
                return WidgetMgr.IsWidgetActive("Fishing Result Widget");
            });

            FishingResultWidget fishingResult = WidgetMgr.GetWidget<FishingResultWidget>("Fishing Result Widget");
            Transform button = fishingResult.transform.Find("Child/Button/FilletButton");

            // While the result widget is up, only the fillet button can be touched.
            CutsceneUITrigger.SetExclusiveTouchTarget(button.gameObject, true);

            yield return NTAgentHelper.WaitUntil(delegate
            {
                return !WidgetMgr.IsWidgetActive("Fishing Result Widget");
            });

            // The storage-full prompt is only checked once, right after the result closes; if it
            // is showing, its Close button becomes the only touch target.
            if (WidgetMgr.IsWidgetActive("Storage Full Widget"))
            {
                StorageFullWidget widget = WidgetMgr.GetWidget<StorageFullWidget>("Storage Full Widget");

                CutsceneUITrigger.SetExclusiveTouchTarget(widget.transform.Find("Child/Close").gameObject, true);
            }

            yield return NTAgentHelper.WaitUntilBasicUIState();
        }

        // Read again because a catch above may have added entries. This also covers players who
        // already had fish.
        fish_book = DataMgr.GetMyAvatar().FishGuidebook;

        if (fish_book != null && fish_book.FishBookItemList != null && fish_book.FishBookItemList.Count > 0)
        {
            // When no fish has an unclaimed reward, the guidebook part is skipped but the save
            // still runs.
            FishBookItem fishData = GetFishItem();

            if (fishData != null)
            {
                NTAgentHelper.MoveTo(pierre, true, true, new Reactive.TargetPos(-3.0f, 23.0f));
                PlayerHelper.MoveTo(true, new Reactive.TargetPos(-4.0f, 23.0f));

                yield return NTAgentHelper.WaitUntilArrive(pierre);
                yield return PlayerHelper.WaitUntilArrive();

                yield return NTAgentHelper.TalkAndWait(pierre, "g02_book", true);

                FishGuidebook fishguideBook = GameManager.Scene.GetGround().fishguideBook;

                yield return NTAgentHelper.ShowArrowBackAndWait(fishguideBook.gameObject, delegate
                {
                    return WidgetMgr.IsWidgetActive("Fish Guidebook Widget");
                });

                FishGuidebookWidget fishBookWidget = WidgetMgr.GetWidget<FishGuidebookWidget>("Fish Guidebook Widget");

                // The first grade whose size is above zero and whose reward is unclaimed, else 3.
                // Example: SizeGrade1 0, SizeGrade2 5, RewardGrade2 false gives 2. The number is
                // also the child name in the reward Grid path.
                int grade = fishData.SizeGrade1 > 0 && !fishData.RewardGrade1 ? 1 : (fishData.SizeGrade2 > 0 && !fishData.RewardGrade2 ? 2 : 3);

                // The front page is read only after the widget has more than one page.
                yield return NTAgentHelper.WaitUntil(delegate
                {
                    return fishBookWidget.pages.Count > 1;
                });

                FishGuidebookPageSlot frontPage = fishBookWidget.GetCurrentFrontPage();

                GameObject rewardIcon = frontPage.transform.Find("Front/Content/Reward/Grid/" + grade + "/On/Qty/Icon").gameObject;

                CutsceneUITrigger.SetExclusiveTouchTarget(rewardIcon, true);

                // The tutorial holds here until the chosen grade's reward flag turns true, and
                // only then offers Close.
                if (grade == 1)
                {
                    yield return NTAgentHelper.WaitUntil(delegate
                    {
                        return fishData.RewardGrade1;
                    });
                }
                else if (grade == 2)
                {
                    yield return NTAgentHelper.WaitUntil(delegate
                    {
                        return fishData.RewardGrade2;
                    });
                }
                else if (grade == 3)
                {
                    yield return NTAgentHelper.WaitUntil(delegate
                    {
                        return fishData.RewardGrade3;
                    });
                }

                CutsceneUITrigger.SetExclusiveTouchTarget(fishBookWidget.transform.Find("Child/Close").gameObject, true);

                yield return NTAgentHelper.WaitUntil(delegate
                {
                    return !WidgetMgr.IsWidgetActive("Fish Guidebook Widget");
                });

                yield return NTAgentHelper.WaitUntilBasicUIState();
                yield return NTAgentHelper.TalkAndWait(pierre, "g02_finish", true);
                // Not awaited; Pierre heads to the "fixed" waypoint keyed by his agent id.
                NTAgentHelper.MoveTo(pierre, true, true, new Reactive.TargetWaypoint("fixed", (int)pierre.agentID.id));
            }
        }

        // Cleared by the save callback, so Play ends only after the server answers.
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
    /// Returns the first non-null entry with an unclaimed reward for any grade whose size is
    /// nonzero. Grades are checked 1, 2, then 3, and it returns null if none match. Play calls it
    /// only after checking that the guidebook and its list are non-null.
    /// </summary>
    FishBookItem GetFishItem()
    {
	    FishBook fishData = DataMgr.GetMyAvatar().FishGuidebook;

        foreach (var fishItem in fishData.FishBookItemList)
        {
            if (fishItem == null)
                continue;

            if (fishItem.SizeGrade1 != 0 && !fishItem.RewardGrade1)
            {
                return fishItem;
            }
            else if (fishItem.SizeGrade2 != 0 && !fishItem.RewardGrade2)
            {
                return fishItem;
            }
            else if (fishItem.SizeGrade3 != 0 && !fishItem.RewardGrade3)
            {
                return fishItem;
            }
        }

        return null;
    }

    public IEnumerator PlayAnimation(GameObject target)
    {
        // Reads Stuff[0] without null checks; Play has already checked this before starting the
        // hint.
        QuavaRix.Blueprint.Tutorial tutorialRef = CutsceneMgr.GetTutorialRef(this);
        int FishingFloatRefId = tutorialRef.Stuff[0].ItemRef;

        yield return NTAgentHelper.WaitUntil(delegate
        {
            return WidgetMgr.IsWidgetActive("Fishing Rod Widget");
        });

        // animIdx is the base class counter. Each pass is one press-and-drag demo followed by a
        // 0.5 second pause.
        while (animIdx < 100)
        {
            // The finally hides the finger and effect widgets after each pass. It also runs if the
            // iterator is disposed while suspended inside the try.
            try
            {
                FishingRodWidget widget = WidgetMgr.GetWidget<FishingRodWidget>("Fishing Rod Widget");

                if (widget == null)
                    break;

                Transform item = widget.transform.Find("Child/Buttons/" + FishingFloatRefId);

                CutsceneUITrigger.SetExclusiveTouchTarget(item.gameObject, false);

                FingerWidget finger = WidgetMgr.ShowWidget("Finger Widget").GetComponent<FingerWidget>();

                finger.target = item;

                yield return new WaitForSeconds(0.4f);
                finger.press();
                yield return new WaitForSeconds(0.4f);

                finger.drag();

                item = widget.transform.Find("Child/Buttons/" + FishingFloatRefId);
                finger.SetDragIcon(item.gameObject);

                finger.target = target.transform;
                finger.oldTarget = finger.target;

                // The target is copied to oldTarget, and the FingerWidget clearing it marks the
                // demo drag as finished. The effect then spawns at the finger.
                yield return NTAgentHelper.WaitUntil(delegate
                {
                    return finger.oldTarget == null;
                });

                GameObject effect = WidgetMgr.SpawnWidget("Effect Widget");
                effect.transform.position = finger.GetFingerPos();
            }
            finally
            {
                WidgetMgr.HideWidget("Finger Widget");
                WidgetMgr.HideWidget("Effect Widget");
            }

            yield return new WaitForSeconds(0.5f);
            animIdx++;
        }
    }

    /// <summary>
    /// Its click makes the player fish at fishingPos with the scene camera controller.
    /// </summary>
    private class FishingFX : TouchableFX
    {
        public override void OnClick()
        {
            PlayerHelper.GetPlayer().DoFishing(GameManager.Scene.CameraController, fishingPos);
        }
    }
}
