/*
 * Walks the player through expanding a site. After the player is outdoors and idle, the camera
 * centres on the player and Wiz is placed. If the site with the fixed id exists, an arrow leads to
 * the Site Widget, whose Expand button becomes the only touch target. In either case the Rating
 * Widget is then opened and Play waits for it to close, sends Wiz to its waypoint and waits for
 * the Closed save callback.
 */
using Core;


using QuavaRix;

using UnityEngine;



/// <summary>

/// 현장개방 튜토리얼

/// </summary>

public class T_SiteOpen : TutorialBase, ICutscene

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
    /// When indoors, warps out and waits until outdoors with no UI transition in progress.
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

        AgentData wiz = NTAgentHelper.GetAgent(NpcRefID_Wiz);



        yield return NTAgentHelper.WaitUntil(

            () => playerCharacter.GetCurrentCharacterState() == E_CHARACTER_STATE.IDLE

        );



        GameManager.Scene.CameraController.SetLookAtTarget(PlayerHelper.GetPlayer().transform);

        yield return new WaitForSeconds(1f);

        GameManager.Scene.CameraController.SetZoomRate(1.4f);



        NTAgentHelper.SetPosition(NTAgentHelper.GetAgent(NpcRefID_Wiz), new Vector2(-42.5f, 18.5f));



        yield return new WaitForSeconds(1f);

        // Looks up the site by a fixed id; when it is not found, the guided expansion is skipped
        // and the rating step follows directly.
        SiteController siteCtrl = ManagerBase<SiteManager>.Instance.FindController(new InstanceID(IdentifierType.Site, 1013));

        if (siteCtrl != null)

        {

            

            yield return NTAgentHelper.TalkAndWait(wiz, "g07_site");

            yield return new WaitForSeconds(1f);



            yield return NTAgentHelper.ShowArrowBackAndWait(siteCtrl.GetGameObject(),

                () => ManagerBase<WidgetManager>.Instance.IsWidgetActive("Site Widget"),

                0f,

                1f

            );



            SiteWidget siteWidget = ManagerBase<WidgetManager>.Instance.GetWidget<SiteWidget>("Site Widget");

            // Only the "Child/Expand" object under the widget accepts touches.
            CutsceneUITrigger.SetExclusiveTouchTarget(siteWidget.transform.Find("Child/Expand").gameObject);



            // Waits for the widget to close, then 4 seconds more before returning the camera to
            // the player.
            yield return NTAgentHelper.WaitUntil(() => ManagerBase<WidgetManager>.Instance.IsWidgetActive("Site Widget") == false);



            yield return new WaitForSeconds(4f);

            GameManager.Scene.CameraController.SetLookAtTarget(PlayerHelper.GetPlayer().transform);



            yield return new WaitForSeconds(1f);

            yield return NTAgentHelper.TalkAndWait(wiz, "g07_batch_mode");

        }



        // The rating screen is opened whether or not the site step ran.
        ManagerBase<UIManager>.Instance.ChangeState(new UIStateGUIView("Rating Widget"));



        yield return NTAgentHelper.WaitUntil(()=> ManagerBase<WidgetManager>.Instance.IsWidgetActive("Rating Widget"));



        // The cutscene touch restriction is cleared only once the Rating Widget is active.
        CutsceneUITrigger.ClearTrigger(true);



        //레이팅이 끝날때 까지 기다려

        yield return NTAgentHelper.WaitUntil(() => ManagerBase<WidgetManager>.Instance.IsWidgetActive("Rating Widget") == false);



        NTAgentHelper.MoveTo(wiz, true, true, new Reactive.TargetWaypoint("fixed", (int)wiz.agentID.id));

        // isLock is cleared only in the save callback, so Play ends only after the Closed save
        // reports back.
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

}
