/*
 * Plays the first-meeting scene outdoors: Prepare warps the player out of the house if needed,
 * then Play places Wiz and Pierre near the player facing them, runs their talks in turn while Wiz
 * walks off, and moves the player and then Pierre to neighbouring points before saving the
 * tutorial as closed.
 */
using System.Collections;
using UnityEngine;

public class T_MeetWiz : TutorialBase, ICutscene
{
    public T_MeetWiz() {}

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
        AgentData wizData = NTAgentHelper.GetAgent(NpcRefID_Wiz);
        AgentData pierreData = NTAgentHelper.GetAgent(NpcRefID_Pierre);

        GameManager.Scene.CameraController.SetLookAtTarget(PlayerHelper.GetPlayer().transform);
        NTAgentHelper.SetPosition(NTAgentHelper.GetAgent(NpcRefID_Wiz), new Vector2(-24.5f, 1f));
        NTAgentHelper.SetPosition(NTAgentHelper.GetAgent(NpcRefID_Pierre), new Vector2(-25.5f, 1.5f));
        NTAgentHelper.LookAt(wizData, true, new Reactive.TargetPlayer());
        NTAgentHelper.LookAt(pierreData, true, new Reactive.TargetPlayer());

        yield return NTAgentHelper.TalkAndWait(wizData, "t00_meet", true, true);
        NTAgentHelper.MoveTo(wizData, true, true, new Reactive.TargetPos(-31.5f, 12.5f), 0f);

        yield return NTAgentHelper.TalkAndWait(pierreData, "t00_greet_pierre", true, true);
        GameManager.Scene.CameraController.SetLookAtTarget(playerCharacter.transform);
        PlayerHelper.MoveTo(true, new Reactive.TargetPos(-33f, 11f));
        yield return PlayerHelper.WaitUntilArrive();
        // Pierre is sent to (-33, 10.5) only after the player has arrived at (-33, 11).
        NTAgentHelper.MoveTo(pierreData, true, true, new Reactive.TargetPos(-33f, 10.5f), 0f);

        // The coroutine ends only once the save callback clears isLock.
        bool isLock = true;
        NetworkHelper.SendTutorialSave(0, QuavaRix.TutorialState.Closed, () => {
            isLock = false;
        });
        yield return NTAgentHelper.WaitUntil(() => {
            return !isLock;
        });
    }
}
