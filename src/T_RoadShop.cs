/*
 * Runs a road shop tutorial. After the player is outdoors and idle, Kyle is spawned in the
 * player's own town and walks to the shop. If the avatar has seeds and the shop has a free slot,
 * dialogue and exclusive touch targets lead the player to open the shop, tap an empty add slot,
 * pick an item and reach the sell view. Every path except an existing WaitForClose state then
 * despawns the agent and waits for the Closed save callback. IsCanPlay gates the tutorial on town
 * setup, the avatar's level and asset loading.
 */
using Core;


using QuavaRix;
using Blueprint = QuavaRix.Blueprint;

using UnityEngine;

using UnityEngine.UI;

/// <summary>

/// 길거리상점 튜토리얼

/// </summary>

public class T_RoadShop : TutorialBase, ICutscene

{

    /// <summary>
    /// Reports the origin with no rotation as the start spawn point and returns true.
    /// </summary>
    public bool GetPlayerSpawnPointOnGameStart(out Vector3 pos, out Vector3 eulerAngles)

    {

        pos = Vector3.zero;

        eulerAngles = Vector3.zero;

        return true;

    }



    /// <summary>
    /// When indoors, warps out through the exit warp and waits until outdoors with no UI transition
    /// in progress.
    /// </summary>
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

        yield break;

    }



    public System.Collections.IEnumerator Play()

    {

        PlayerCharacter playerCharacter = PlayerHelper.GetPlayer();



        // Nothing happens until the player character is idle.
        yield return NTAgentHelper.WaitUntil(

            () => playerCharacter.GetCurrentCharacterState() == E_CHARACTER_STATE.IDLE

        );



        AgentData agent = NTAgentHelper.GetAgent(NpcRefID_Kyle);



        // Outside the player's own town the guided part is skipped entirely, and the code falls
        // through to despawn and save.
        if (ManagerBase<DataManager>.Instance.IsInMyTown())

        {

            //튜토리얼 완료되어있으면 종료

            TutorialState state = ManagerBase<UIManager>.Instance.GetTutorialState();

            // An existing WaitForClose state only sends the Closed save, without waiting for its
            // callback, and ends; the agent is neither spawned nor despawned on this path.
            if (state == TutorialState.WaitForClose)

            {

                NetworkHelper.SendTutorialSave(0, TutorialState.Closed, null);

                yield break;

            }

            else

            {

                // The agent is spawned at (-21, -20), and the camera and movement steps wait until
                // it reports active.
                NTAgentHelper.SpawnAtOutdoor(agent, new Reactive.TargetPos(-21f, -20f));

                yield return NTAgentHelper.WaitUntil(

                    () => agent.isTargetActive

                );

            }



            GameManager.Scene.CameraController.SetLookAtGround(new Vector3(-34f, 0f, -20f));

            yield return new WaitForSeconds(1f);

            GameManager.Scene.CameraController.SetZoomRate(1.4f);



            //NPC 이동



            NTAgentHelper.MoveTo(agent, true, true, new Reactive.TargetPos(-34f, -20f), 1.5f);

            // Waits a fixed second, then polls for arrival at (-34, -20).
            yield return new WaitForSeconds(1f);

            yield return NTAgentHelper.WaitUntil(

                () => agent.character.IsArrived(false)

            );



            QuavaRix.RoadShop roadshop = ManagerBase<DataManager>.Instance.GetTown().RoadShop;

            // The guided sale runs only with at least one seed in storage, an existing shop and
            // item list, and fewer listed items than Capacity. With a capacity of 4 and 4 items
            // listed, the code skips straight to despawn.
            if (ManagerBase<DataManager>.Instance.GetMyAvatar().SeedStorage.TotalCount > 0 && 

                roadshop != null && 

                roadshop.RoadShopItemList != null && 

                roadshop.RoadShopItemList.Count < roadshop.Capacity)

            {



                yield return NTAgentHelper.TalkAndWait(agent, "g01_level");



                GameObject roadShop = GameManager.Scene.GetGround().roadShop;

                GameManager.Scene.CameraController.SetZoomRate(1.8f);

                yield return new WaitForSeconds(1.5f);

                // An arrow on the shop object stays until the RoadShop widget opens; the dummy
                // exclusive target then holds touches for 0.5 seconds before being cleared.
                yield return NTAgentHelper.ShowArrowBackAndWait(roadShop.gameObject,

                    () => ManagerBase<WidgetManager>.Instance.IsWidgetActive("RoadShop Widget"),

                    0f,

                    1f

                );

                CutsceneUITrigger.SetDummyExclusiveTouchTarget();

                yield return new WaitForSeconds(0.5f);

                CutsceneUITrigger.ClearExclusiveTouchTarget(true);



                yield return NTAgentHelper.TalkAndWait(agent, "g01_slot", false);

                RoadShopWidget roadShopWidget = ManagerBase<WidgetManager>.Instance.GetWidget<RoadShopWidget>("RoadShop Widget");

                // The first grid child whose slot is in the ADDITEM state becomes the only
                // touchable object; if none matches, no target is set.
                foreach (Transform childTf in roadShopWidget.uiGrid.transform)

                {

                    RoadShopSlot slot = childTf.GetComponent<RoadShopSlot>();

                    if (slot != null && slot.slotState == RoadShopSlot.SlotState.ADDITEM)

                    {

                        CutsceneUITrigger.SetExclusiveTouchTarget(childTf.gameObject);

                        break;

                    }

                }



                yield return NTAgentHelper.WaitUntil(() => ManagerBase<WidgetManager>.Instance.IsWidgetActive("RoadShopSell Widget"));

                yield return new WaitForSeconds(0.5f);

                yield return NTAgentHelper.TalkAndWait(agent, "g01_select", false);

                RoadShopSellWidget sellWidget = ManagerBase<WidgetManager>.Instance.GetWidget<RoadShopSellWidget>("RoadShopSell Widget");

                // Picks the first grid child that has a SellbyNpcSlot component, whatever its
                // state.
                foreach (Transform childTf in sellWidget.uiGrid.transform)

                {

                    SellbyNpcSlot slot = childTf.GetComponent<SellbyNpcSlot>();

                    if (slot != null)

                    {

                        CutsceneUITrigger.SetExclusiveTouchTarget(childTf.gameObject);

                        break;

                    }

                }



                // The last line of dialogue waits until the sell widget's right child view becomes
                // active.
                yield return NTAgentHelper.WaitUntil(() => sellWidget.rightChildView.gameObject.activeSelf);

                yield return NTAgentHelper.TalkAndWait(agent, "g01_sell", false);

            }

        }



        NTAgentHelper.Despawn(agent);

        // isLock is cleared only by the save callback, which keeps Play running until the Closed
        // save answers.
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
    /// All three conditions must hold; for example, a permit level of 5 with an avatar at level 4
    /// returns false even when the town and assets are ready.
    /// </summary>
    public override bool IsCanPlay()

    {

        return GameManager.IsTownConfigured()

            && ManagerBase<DataManager>.Instance.GetMyAvatar().Level >= BlueprintStorage.Instance.GetActionPermitLevel(Blueprint.PermitActionType.RoadShop)

            && ResourceHelper.GetAssetBundleLoader().IsFullAssetsLoaded();

    }



}
