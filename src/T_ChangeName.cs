/*
 * Runs the closing tutorial step. Prepare moves the player outdoors and stages the NPCs. Play
 * repeats Wiz's dialogue until the avatar's nickname has been changed at least once, sends Wiz to
 * its fixed waypoint, then saves the tutorial as closed and waits for the save callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using QuavaRix;
using QuavaRix.Blueprint;

using Core;
using Reactive;

public class T_ChangeName : TutorialBase, ICutscene
{
    public IEnumerator Prepare()
    {
        //튜토리얼을 시작하면서 집 밖으로 이동
        if(ManagerBase<DataManager>.Instance.IsOutdoor() == false)
        {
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
        var player = PlayerHelper.GetPlayer();
        var wiz = NTAgentHelper.GetAgent(NpcRefID_Wiz);

        yield return NTAgentHelper.WaitUntil(() => player.GetCurrentCharacterState() == E_CHARACTER_STATE.IDLE);
        // Dialogue starts only after the player is idle and has arrived.
        yield return PlayerHelper.WaitUntilArrive();
        
        //이아니스 대화
        while (ManagerBase<DataManager>.Instance.GetMyAvatar().NicknameChangeCount == 0)
        {
            // Repeats while NicknameChangeCount is 0, so the dialogue replays until one change is
            // recorded.
            yield return NTAgentHelper.TalkAndWait(wiz, "t13_finish");
        }

        // Not awaited, so the save below starts while Wiz may still be moving. The waypoint is
        // keyed by Wiz's agent ID.
        NTAgentHelper.MoveTo(wiz, true, true, new TargetWaypoint("fixed", (int)wiz.agentID.id), 0);

        bool isLock = true;
        NetworkHelper.SendTutorialSave(0, TutorialState.Closed, () =>
        {
            isLock = false;
        });

        yield return NTAgentHelper.WaitUntil(() => 
        {
            return isLock == false;
        });
    }
}
