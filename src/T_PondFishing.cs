/*
 * Walks the player and Pierre to the pond, has the player start fishing and reel, then has Pierre
 * react to whether a fish was caught before saving the tutorial as closed. Prepare only ensures
 * the player is outdoors, and Play waits for the player to be idle before moving anyone.
 */
using System.Collections;
using UnityEngine;

public class T_PondFishing : TutorialBase, ICutscene
{
    public T_PondFishing() {}

    public bool GetPlayerSpawnPointOnGameStart(out Vector3 pos, out Vector3 eulerAngles)
    {
        pos = Vector3.zero;
        eulerAngles = Vector3.zero;
        return true;
    }

    public IEnumerator Prepare()
    {
        if (!ManagerBase<DataManager>.Instance.IsOutdoor())
        {
            Warp warp = SceneHelper.FindExitWarp();
            warp.OnWarp();
            yield return NTAgentHelper.WaitUntil(() => {
                return ManagerBase<DataManager>.Instance.IsOutdoor()
                    && !(ManagerBase<UIManager>.Instance.GetCurrentState() == UIState.Transition);
            });
        }
        yield break;
    }

    public IEnumerator Play()
    {
        PlayerCharacter playerCharacter = PlayerHelper.GetPlayer();
        AgentData pierre = NTAgentHelper.GetAgent(NpcRefID_Pierre);

        yield return NTAgentHelper.WaitUntil(() => {
            return playerCharacter.GetCurrentCharacterState() == E_CHARACTER_STATE.IDLE;
        });

        Pond pond = GameManager.Scene.GetGround().pond;
        GameManager.Scene.CameraController.SetLookAtGround(pond.transform.position);
        GameManager.Scene.CameraController.SetZoomRate(1.6f);
        NTAgentHelper.MoveTo(pierre, true, true, new Reactive.TargetPos(18.3f, -34f), 0f);
        PlayerHelper.MoveTo(true, new Reactive.TargetPos(18.5f, -32f));

        // Both characters move at the same time; the first talk starts only after Pierre and then
        // the player have arrived.
        yield return NTAgentHelper.WaitUntilArrive(pierre, false);
        yield return PlayerHelper.WaitUntilArrive();
        yield return NTAgentHelper.TalkAndWait(pierre, "01_fishingcontest_01", true, true);

        // The arrow stays on the pond until the Pond Fishing Reel Widget opens; the exclusive
        // touch target is then cleared before Pierre's next line.
        yield return NTAgentHelper.ShowArrowBackAndWait(pond.gameObject, () => {
            return ManagerBase<WidgetManager>.Instance.IsWidgetActive("Pond Fishing Reel Widget");
        }, -4f, 1f);
        ManagerBase<UIManager>.Instance.ClearExclusiveTouchTarget();
        yield return NTAgentHelper.TalkAndWait(pierre, "01_fishingcontest_04", false, true);

        PondFishingReelWidget reelWidget = ManagerBase<WidgetManager>.Instance.GetWidget<PondFishingReelWidget>("Pond Fishing Reel Widget");
        CutsceneUITrigger.SetExclusiveTouchTarget(reelWidget.gameObject, true, 0f, true, null);
        // The fishing UI state is saved before waiting for the basic UI state, so the catch result
        // below is read from this object rather than from whatever state is current after the
        // wait.
        UIStatePondFishing uistate = ManagerBase<UIManager>.Instance.GetUIStateBase() as UIStatePondFishing;
        yield return NTAgentHelper.WaitUntilBasicUIState();

        // A caught fish selects the success line, otherwise the fail line; both paths then share
        // the closing line.
        bool isCatched = uistate.GetIsCatched();
        if (isCatched)
        {
            yield return NTAgentHelper.TalkAndWait(pierre, "01_fishingsuccess_01", true, true);
        }
        else
        {
            yield return NTAgentHelper.TalkAndWait(pierre, "01_fishingfail_02", true, true);
        }

        yield return NTAgentHelper.TalkAndWait(pierre, "01_fishingcontest_09", true, true);
        NTAgentHelper.MoveTo(pierre, true, true, new Reactive.TargetWaypoint("fixed", (int)pierre.agentID.id), 0f);

        // Play ends only after the save callback clears isLock.
        bool isLock = true;
        NetworkHelper.SendTutorialSave(0, QuavaRix.TutorialState.Closed, () => {
            isLock = false;
        });
        yield return NTAgentHelper.WaitUntil(() => {
            return !isLock;
        });
    }
}
