/*
 * Plays a cutscene that opens a new construction site. Prepare moves the player outdoors if
 * needed. Play then brings Wiz and the player together, runs dialogue, updates the railroad and
 * runs DoOpenSite. DoOpenSite spawns four lemur workers through SpawnLemur, which starts
 * WorkerOpenSite on each one, and later swaps that state for WorkerEscapesAndDisappear. The lemurs
 * array and dustFX are shared by these coroutines and by DestroyLemursAndSite, which removes
 * whatever remains. Play ends by saving the tutorial as Closed and waiting for the save callback.
 */
using Core;


using QuavaRix;

using UnityEngine;



/// <summary>

/// 건설현장 NPC 튜토리얼

/// </summary>

public class T_RailroadCrossing : TutorialBase, ICutscene

{

    /// <summary>
    /// Size of the lemurs array; DoOpenSite writes slots 0 to 3 directly, so this must stay at
    /// least 4.
    /// </summary>
    private const int MaxCreature = 4;

    /// <summary>
    /// Soil dust effect created in DoOpenSite; it is null until then, which is why
    /// DestroyLemursAndSite checks it.
    /// </summary>
    private GameObject dustFX;

    /// <summary>
    /// Filled slot by slot in DoOpenSite; slots not yet filled stay null, so each loop over this
    /// array skips null entries.
    /// </summary>
    private CreatureController[] lemurs = new CreatureController[MaxCreature];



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
    /// When indoors, triggers the scene's exit warp and yields until the data reports outdoors and
    /// the UI has left the Transition state; when already outdoors it ends at once.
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

    }



    public System.Collections.IEnumerator Play()

    {

        PlayerCharacter playerCharacter = PlayerHelper.GetPlayer();

        AgentData wiz = NTAgentHelper.GetAgent(NpcRefID_Wiz);



        // Refreshes the railroad on the ground before any camera or character movement.
        GameManager.Scene.GetGround().UpdateRailroad();



        // Blocks until the player is idle before the scripted movement starts.
        yield return NTAgentHelper.WaitUntil(

            () => playerCharacter.GetCurrentCharacterState() == E_CHARACTER_STATE.IDLE

        );



        // Wiz's move is not awaited, so the zoom to 1.6, the look-at on Wiz's target and the zoom
        // back to 1.4 all happen while Wiz walks.
        NTAgentHelper.MoveTo(wiz, true, false, new Reactive.TargetPos(-27.5f, -23f));

        GameManager.Scene.CameraController.SetZoomRate(1.6f);

        yield return new WaitForSeconds(1f);

        GameManager.Scene.CameraController.SetLookAtGround(new Vector3(-27.5f, 0f, -23f));

        yield return new WaitForSeconds(1f);

        GameManager.Scene.CameraController.SetZoomRate(1.4f);



        // The player is sent only after Wiz arrives, to (-27, -21), just beside Wiz's target of
        // (-27.5, -23).
        yield return NTAgentHelper.WaitUntil(() => wiz.character.IsArrived(false));

        PlayerHelper.MoveTo(true, new Reactive.TargetPos(-27f, -21f));

        yield return PlayerHelper.WaitUntilArrive();



        yield return NTAgentHelper.TalkAndWait(wiz, "new_site_open");

        GameManager.Scene.CameraController.SetZoomRate(1.8f);

        yield return new WaitForSeconds(1f);



        // The camera turns to the site area at (-26, -32) while the train station railroad
        // updates, ahead of the opening sequence.
        GameManager.Scene.CameraController.SetLookAtGround(new Vector3(-26, 0f, -32f));

        GameManager.Scene.GetGround().trainStation.UpdateRailroad(true);



        // Passes the uptown tree decoration as the site object with an 8 by 8 size; Play does not
        // continue until DoOpenSite has finished.
        yield return NTAgentHelper.PlayAndWait(DoOpenSite(GameManager.Scene.GetGroundDeco().uptownTrees, 8, 8));



        yield return NTAgentHelper.TalkAndWait(wiz, "new_site_opened");

        // Sends Wiz to the "fixed" waypoint keyed by its own id; this walk is not awaited.
        NTAgentHelper.MoveTo(wiz, true, true, new Reactive.TargetWaypoint("fixed", (int)wiz.agentID.id));



        // isLock is cleared only in the save callback, so Play does not end until the Closed save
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



    /// <summary>
    /// Timeline after a 1 second delay: a sound, then four workers 0.3 seconds apart, dust after 3
    /// seconds, a tree fade-out and decoration refresh after 7 more, a stop to new dust particles,
    /// workers leaving 0.3 seconds apart, and full cleanup 2 seconds later, about 15 seconds in
    /// all.
    /// </summary>
    private System.Collections.IEnumerator DoOpenSite(GameObject treeObj, short width, short height)

    {

        yield return new WaitForSeconds(1f);



        ManagerBase<SoundManager>.Instance.PlayGameObject(-1, "3D-Site-Open", 0.7f, false, treeObj);



        // With 8 by 8 the radius is 8 / 1.5 ≈ 5.33, so SpawnLemur places each dig point 1 to about
        // 4.33 units from the site centre.
        float radius = Mathf.Min(width, height) / 1.5f;

        // Tool index alternates 0, 1, 0, 1 (pickax, shovel), and angle index 0 to 3 places the
        // four workers at 90 degree steps around the site.
        this.lemurs[0] = this.SpawnLemur(treeObj, radius, 0, 0);

        yield return new WaitForSeconds(0.3f);

        this.lemurs[1] = this.SpawnLemur(treeObj, radius, 1, 1);

        yield return new WaitForSeconds(0.3f);

        this.lemurs[2] = this.SpawnLemur(treeObj, radius, 0, 2);

        yield return new WaitForSeconds(0.3f);

        this.lemurs[3] = this.SpawnLemur(treeObj, radius, 1, 3);



        yield return new WaitForSeconds(3f);

        this.dustFX = ResourceHelper.SpawnPrefab(E_BUNDLE_TYPE.FX, -1, "FX_UnderConstruct_Soil_8b8_Doing", GameManager.Scene.FXGroup.transform) as GameObject;

        this.dustFX.transform.position = treeObj.transform.position;



        yield return new WaitForSeconds(7f);

        SceneHelper.VFX.FadeOut(treeObj);

        GameManager.Scene.GetGroundDeco().UpdateUptown();

        GameManager.Scene.GetGroundDeco().UpdateLeftTown();



        // Turning emission off stops new particles without removing the effect; the object itself
        // is destroyed in DestroyLemursAndSite.
        ParticleEmitter[] emitters = this.dustFX.GetComponentsInChildren<ParticleEmitter>();

        int i;

        for (i = 0; i < emitters.Length; i++)

        {

            emitters[i].emit = false;

        }

        for (i = 0; i < this.lemurs.Length; i++)

        {

            if (this.lemurs[i] != null)

            {

                // Replaces each worker's digging state with the escape coroutine, staggering
                // departures by 0.3 seconds.
                this.lemurs[i].ChangeState(this.WorkerEscapesAndDisappear(treeObj, this.lemurs[i], i), 0);

                yield return new WaitForSeconds(0.3f);

            }

        }



        // Cleanup runs after a fixed 2 seconds, whether or not each worker has finished its escape
        // route.
        yield return new WaitForSeconds(2f);

        this.DestroyLemursAndSite();



        yield break;

    }



    private CreatureController SpawnLemur(GameObject treeObj, float radius, int toolIndex, int angleIndex)

    {

        // Rotating forward by angleIndex * 90 degrees about Y gives the worker's direction; for
        // angleIndex 1 that is +X.
        Quaternion quaternion = Quaternion.AngleAxis(angleIndex * 90, Vector3.up);

        // The dig point lies at a random distance between 1 and radius - 1 along that direction.
        Vector3 vector = treeObj.transform.position + quaternion * Vector3.forward * Random.Range(1f, radius - 1f);

        // The spawn point lies 7 to 8 units from the centre on the same ray, so the worker walks
        // inward to dig. With angleIndex 1 it appears 7 to 8 units out on +X and digs 1 to 4.33
        // units out.
        Vector3 vector2 = treeObj.transform.position + (vector - treeObj.transform.position).normalized * Random.Range(7f, 8f);



        CreatureController creatureController = ManagerBase<CreatureManager>.Instance.CreateController();

        creatureController.Spawn(-1, "lemur01", "lemur", true, MathFunctions.GetLogicPosByPhysicPos(true, vector2));

        // The CharacterFootDust lookup happens before the state coroutine starts; both worker
        // coroutines fetch that component and call Step on it.
        GOHelper.GetComponent<CharacterShadow>(creatureController.CreatureObject.gameObject).InitShadow();

        GOHelper.GetComponent<CharacterFootDust>(creatureController.CreatureObject.gameObject);

        creatureController.ChangeState(this.WorkerOpenSite(creatureController, toolIndex, vector), 0);



        return creatureController;

    }



    private System.Collections.IEnumerator WorkerOpenSite(CreatureController selfCtrl, int toolIndex, Vector3 targetPos)

    {

        // The three arrays run in parallel by toolIndex: 0 is a pickax in the left hand with
        // pickax01, and 1 is a shovel in the right hand with shovel01.
        string[] tools = new string[] { "tool_pickax", "tool_shovel" };

        string[] sockets = new string[] { "L Hand", "R Hand" };

        string[] anims = new string[] { "pickax01", "shovel01" };



        CreatureObject self = selfCtrl.CreatureObject;

        selfCtrl.SetAnimWalk("jump_walk01", 2f);

        selfCtrl.MoveTo(MathFunctions.GetLogicPosByPhysicPos(true, targetPos), null);



        // The move has already begun, so the worker keeps walking through this random 0 to 2
        // second pause; foot dust starts only after it.
        yield return new StateWaitForSeconds(Random.Range(0f, 2f));



        CharacterFootDust footDust = self.GetComponent<CharacterFootDust>();

        // Emits grass dust each frame until the remaining distance is essentially zero; Step with
        // None then ends the dust.
        while (self.DistanceToStop > Mathf.Epsilon)

        {

            footDust.Step(GridAttributes.MatGrass);

            yield return null;

        }

        footDust.Step(GridAttributes.None);



        self.EquipSocketItem(sockets[toolIndex], -1, tools[toolIndex]);

        self.PlayAnimation(anims[toolIndex]);

    }



    private System.Collections.IEnumerator WorkerEscapesAndDisappear(GameObject treeObj, CreatureController selfCtrl, int angleIndex)

    {

        CreatureObject self = selfCtrl.CreatureObject;

        // The exit point is 10 to 12 units from the site centre along the worker's current outward
        // direction; a worker 3 units out on +Z walks 7 to 9 more units along +Z.
        Vector3 targetPos = treeObj.transform.position + (self.transform.position - treeObj.transform.position).normalized * Random.Range(10f, 12f);



        // The tool is removed before the worker runs off.
        selfCtrl.CreatureObject.UnequipSocketItem();

        selfCtrl.SetAnimWalk("jump_walk01", 2f);

        selfCtrl.MoveTo(MathFunctions.GetLogicPosByPhysicPos(true, targetPos), null);

        CharacterFootDust footDust = self.GetComponent<CharacterFootDust>();

        while (self.DistanceToStop > 1f)

        {

            footDust.Step(GridAttributes.MatGrass);

            yield return null;

        }



        // The fade begins with about 1 unit left, so it overlaps the last stretch of the walk.
        SceneHelper.VFX.FadeOut(self.gameObject);

        while (self.DistanceToStop > Mathf.Epsilon)

        {

            footDust.Step(GridAttributes.MatGrass);

            yield return null;

        }

        footDust.Step(GridAttributes.None);



        // The worker removes its own controller once it has stopped.
        ManagerBase<CreatureManager>.Instance.DestroyController(selfCtrl.ID);



        yield break;

    }



    /// <summary>
    /// Destroys the dust effect and the controller in each non-null lemur slot; it can be called at
    /// any stage because both are null-checked.
    /// </summary>
    public void DestroyLemursAndSite()

    {

        if (this.dustFX != null)

        {

            UnityEngine.Object.Destroy(this.dustFX);

        }

        for (int i = 0; i < MaxCreature; i++)

        {

            if (this.lemurs[i] != null)

            {

                ManagerBase<CreatureManager>.Instance.DestroyController(this.lemurs[i].ID);

            }

        }

    }

}
