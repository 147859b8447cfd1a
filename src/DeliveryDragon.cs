/*
 * Drives one delivery dragon's visuals for a boat: hidden, idle, departing, or arriving. Departing
 * plays the ready clip, then the start clip with a spawned lemur, and both fade out. Arriving
 * plays the end clip with a lemur that fades, then settles into idle. PlayDelivering is the entry
 * point; it compares server time with the boat's depart and reward times and the clip lengths to
 * pick a sequence, and schedules the later arrival through TraitTimeTrigger. The state field keeps
 * a running sequence from being restarted, lemurCtrl holds the one tracked lemur, and OnDisable or
 * Stop cancel queued coroutines, alpha and the lemur.
 */
using System;
using UnityEngine;
using Core;
using QuavaRix;

public class DeliveryDragon : MonoBehaviour
{
    /// <summary>
    /// Found lazily in SetActive(true), inactive children included; each path that reads it calls
    /// SetActive(true) first, directly or before enqueuing a coroutine.
    /// </summary>
    private Animation anim;

    /// <summary>
    /// None means nothing is running; it is set by OnDisable, by Hide, and at the end of the
    /// departure coroutine.
    /// </summary>
    private DragonState state;

    private const string ClipReady = "ready01";
    private const string ClipStart = "start";
    private const string ClipEnd = "end";
    private const string ClipIdle = "idle01";

    /// <summary>
    /// Played on the spawned lemur creature by LemurStart and LemurEnd, not on the dragon's own
    /// Animation.
    /// </summary>
    private const string ClipLemurStart = "DeliveryEle_DragonA01_start";
    private const string ClipLemurEnd = "DeliveryEle_DragonA01_end";

    /// <summary>
    /// SpawnLemur's result is kept here so DespawnLemur can destroy it by ID and clear the
    /// reference.
    /// </summary>
    private CreatureController lemurCtrl;

    public enum DragonState 
    {
        None,
        Idle,
        Ready,
        Start,
        End,
        Hidden,
    }

    private void Start()
    {
        GOHelper.GetComponent<Identity>(gameObject).instanceID.idType = IdentifierType.DeliveryDragon;
    }

    private void OnDisable()
    {
        // The lemur is removed and queued coroutines and scheduled arrivals are cancelled, so
        // nothing runs against an inactive dragon. Resetting to None makes the next
        // cooldown-skipped PlayDelivering take the arrival path.
        DespawnLemur();

        GOHelper.GetComponent<TraitCoroutineQ>(gameObject).StopAll();
        GOHelper.GetComponent<TraitTimeTrigger>(gameObject).StopAll();
        GOHelper.DisableAlpha(gameObject);

        state = DragonState.None;
    }

    private void SetActive(bool active)
    {
        // The animation child is reactivated as well, because the departure coroutine and the
        // hidden branch of PlayDelivering switch it off while the root stays on.
        if (active) {
            gameObject.SetActive(true);
            if (anim == null) {
                anim = GetComponentInChildren<Animation>(true);
            }
            anim.gameObject.SetActive(true);
            anim.GetComponent<TraitDeliveryDragon>().ResetVfx();
        }else {
            // Only the root is turned off; the animation child keeps its own active flag.
            gameObject.SetActive(false);
        }
    }

    public void Hide()
    {
        SetActive(false);
        state = DragonState.None;
    }

    public void PlayIdle(bool noFade = false)
    {
        // Repeated calls while idle leave the running idle clip alone instead of restarting it.
        if (state == DragonState.Idle) {
            return;
        }

        SetActive(true);

        anim.GetComponent<TraitDeliveryDragon>().ActiveVfx(true, false, false);

        // Crossfades only when a clip is already playing and a fade is wanted; otherwise it snaps
        // to idle, for example on first appearance or when noFade is true.
        if (noFade == false && anim.isPlaying) {
            anim.CrossFade(ClipIdle, 0.3f);
        }else {
            anim.Play(ClipIdle);
        }

        state = DragonState.Idle;
    }

    public void PlayArrive()
    {
        // End marks an arrival as queued or running, so a second call, such as the scheduled
        // trigger firing after PlayDelivering already chose arrival, does not enqueue it twice.
        if (state == DragonState.End) {
            return;
        }

        SetActive(true);

        GOHelper.GetComponent<TraitCoroutineQ>(gameObject).Enqueue(OnArriveAndPlayIdle());

        state = DragonState.End;
    }

    private System.Collections.IEnumerator OnArriveAndPlayIdle()
    {
        // The lemur is placed at the end point and plays its arrival clip at the same time as the
        // dragon's end clip.
        lemurCtrl = SpawnLemur();
        lemurCtrl.ChangeState(LemurEnd(lemurCtrl), 0);

        anim.GetComponent<TraitDeliveryDragon>().ActiveVfx(false, false, true);

        float s = anim[ClipEnd].length;
        anim.Play(ClipEnd);

        // The lemur fade starts 1.5 s before the end clip finishes. With a 4 s clip it starts at
        // 2.5 s, and because alpha falls by deltaTime each frame it lasts about one second.
        yield return new WaitForSeconds(s-1.5f);

        float alpha = 1f;

        GOHelper.EnableAlpha(lemurCtrl.CreatureObject.gameObject, 0);

        // Alpha is applied before each yield and lowered after it. The final zero is applied after
        // the loop, and alpha is switched off a frame later, before the lemur is destroyed.
        while (alpha > 0f) {
            GOHelper.SetAlpha(lemurCtrl.CreatureObject.gameObject, alpha);
            yield return null;
            alpha = Mathf.Clamp01(alpha - Time.deltaTime);
        }

        GOHelper.SetAlpha(lemurCtrl.CreatureObject.gameObject, alpha);
        yield return null;
        GOHelper.DisableAlpha(lemurCtrl.CreatureObject.gameObject);

        DespawnLemur();
        // This moves state from End to Idle; the end clip may still be playing, so PlayIdle
        // crossfades.
        PlayIdle();
    }

    public void PlayDelivering(BoatData data)
    {
        SetActive(true);

        DateTime departAt = data.DepartAt;
        DateTime rewardAt = data.RewardAt;
        bool skipped      = data.CoolTimeSkipped;

        float clipReadyLength = anim[ClipReady].length;
        float clipStartLength = anim[ClipStart].length;
        float clipEndLength = anim[ClipEnd].length;

        // Negative once the reward time has passed.
        var remain = rewardAt - NetworkManager.Instance.Now;
        
        // Any earlier scheduled arrival is cancelled before a branch below may schedule a new one,
        // so repeated calls leave at most one pending trigger.
        GOHelper.GetComponent<TraitTimeTrigger>(gameObject).StopAll();

        // A skipped cooldown bypasses the timing checks. A fresh dragon (None) plays the arrival;
        // any other state drops running work and goes idle.
        if (skipped) {
            if (state == DragonState.None) {
                Debug.Log("CoolTime Skipped & Arrive");
                Stop();
                PlayArrive();
            }else {
                Debug.Log("CoolTime Skipped & Idle");
                Stop();
                PlayIdle(false);
            }
            return;
        }

        // The departure is still shown while the time since departAt is under the ready length
        // plus half the start length. With a 2 s ready and a 6 s start clip, that window is 5 s.
        // Tutorial boats always take this branch.
        if (data.IsTutorial || (NetworkManager.Instance.Now.Subtract( departAt ).TotalSeconds < (clipReadyLength + clipStartLength / 2f))) {
            Debug.Log("Depart");
            // From None or Idle the departure starts; from Ready or Start it is already running
            // and only the arrival is scheduled. From End or Hidden this branch does nothing.
            if (PlayReady() || state == DragonState.Ready || state == DragonState.Start) {
                // The arrival is timed to start one end-clip length before rewardAt, so the end
                // clip finishes at the reward time.
                GOHelper.GetComponent<TraitTimeTrigger>(gameObject).Run(
                                    rewardAt - TimeSpan.FromSeconds(clipEndLength),
                                    GOAction.New(gameObject).OnLive(() => {
                                                  PlayArrive();
                                              }));
            }
        }else if (0 < remain.TotalSeconds && remain.TotalSeconds < clipEndLength) {
            Debug.Log("Arrive");
            PlayArrive();
        }else if (remain.TotalSeconds <= 0) {
            Debug.Log("Idle");
            PlayIdle(false);
        }else {
            Debug.Log("Hide");
            // Hide for the remaining time
            state = DragonState.Hidden;
            // Only the animation child is hidden; the root stays active, and PlayArrive's
            // SetActive(true) brings the child back.
            anim.gameObject.SetActive(false);
            GOHelper.GetComponent<TraitTimeTrigger>(gameObject).Run(
                                rewardAt - TimeSpan.FromSeconds(clipEndLength),
                                GOAction.New(gameObject).OnLive(() => {
                                                  PlayArrive();
                                              }));
        }
    }

    private void Stop()
    {
        // Cancels queued coroutines, clears dragon alpha and removes the lemur. It leaves state
        // and time triggers as they are; PlayDelivering has already stopped the triggers.
        GOHelper.GetComponent<TraitCoroutineQ>(gameObject).StopAll();
        GOHelper.DisableAlpha(gameObject);

        DespawnLemur();
    }

    /// <summary>
    /// Departure can only begin from None or Idle; returns false otherwise.
    /// </summary>
    private bool PlayReady()
    {
        if (state == DragonState.None || state == DragonState.Idle) {
            SetActive(true);
            GOHelper.GetComponent<TraitCoroutineQ>(gameObject).Enqueue(OnPlayReadyAndStart());
            // Ready is set at once, so a PlayDelivering call during the ready clip schedules the
            // arrival without enqueuing a second departure.
            state = DragonState.Ready;
            return true;
        }
        return false;
    }

    private System.Collections.IEnumerator OnPlayReadyAndStart()
    {
        anim.CrossFade(ClipReady, 0.3f);

        // Waits until 0.3 s before the ready clip ends, matching the crossfade length, then spawns
        // the lemur at the start point.
        yield return new WaitForSeconds(anim[ClipReady].length - 0.3f);

        lemurCtrl = SpawnLemur();
        lemurCtrl.ChangeState(LemurStart(lemurCtrl), 0);

        anim.GetComponent<TraitDeliveryDragon>().ActiveVfx(false, true, false);

        state = DragonState.Start;
        anim.CrossFade(ClipStart, 0.3f);

        // The fade starts 3 s before the start clip ends. Alpha falls by deltaTime/2 per frame, so
        // the dragon and the lemur fade together over about two seconds. With a 6 s clip that runs
        // from 3 s to about 5 s.
        yield return new WaitForSeconds(anim[ClipStart].length - 3f);

        float alpha = 1f;

        GOHelper.EnableAlpha(gameObject, -1000);
        GOHelper.EnableAlpha(lemurCtrl.CreatureObject.gameObject, -1000);

        while (alpha > 0f) {
            GOHelper.SetAlpha(gameObject, alpha);
            GOHelper.SetAlpha(lemurCtrl.CreatureObject.gameObject, alpha);
            yield return null;
            alpha = Mathf.Clamp01(alpha - Time.deltaTime/2f);
        }

        GOHelper.SetAlpha(gameObject, alpha);
        GOHelper.SetAlpha(lemurCtrl.CreatureObject.gameObject, alpha);
        yield return null;
        GOHelper.DisableAlpha(gameObject);
        GOHelper.DisableAlpha(lemurCtrl.CreatureObject.gameObject);

        // After departing, the dragon is invisible with state None until PlayArrive or PlayIdle
        // reactivates the animation child.
        state = DragonState.None;
        DespawnLemur();
        anim.gameObject.SetActive(false);
    }
    
    private CreatureController SpawnLemur()
    {
        Vector3 pos   = transform.position;
        var     ctrl  = CreatureManager.Instance.CreateController();
                // The creature spawns at the dragon's world position, converted to a logic
                // position.
                ctrl.Spawn( -1, "lemurA01", "AnimSet_lemur_dragon", true, MathFunctions.GetLogicPosByPhysicPos(true, pos) );

        string[] sockets = new string[]{
            "tool_snorkeling01",    // head
            "tool_snorkeling02",    // neck
            "tool_snorkeling03",    // body
            "tool_snorkeling04",    // foot
            "tool_snorkeling05",    // foot
        };

        string[] idles = new string[]{
            "Head",     // head
            "Neck",     // neck
            "Spine1",   // body
            "L Foot",   // foot
            "R Foot",   // foot
        };

        CreatureObject creature = ctrl.CreatureObject;
        // sockets and idles are paired by index, and the loop runs over sockets.Length, so both
        // arrays must keep the same length.
        for (int i = 0; i < sockets.Length; ++i) {
            creature.EquipSocketItem( idles[i], -1, sockets[i] );
        }

        return ctrl;
    }

    private void DespawnLemur()
    {
        // After the first call, repeated calls do nothing because the reference is cleared.
        if (lemurCtrl != null) {
            CreatureManager.Instance.DestroyController(lemurCtrl.ID);
            lemurCtrl = null;
        }
    }

    /// <summary>
    /// Passed to the lemur's ChangeState and finishes in one step. It refreshes physics, turns
    /// gravity off so the lemur stays put, moves it to the child whose name ends in "start_Point"
    /// under the animation object, and plays the lemur's start clip.
    /// </summary>
    System.Collections.IEnumerator LemurStart(CreatureController ctrl)
    {
        CreatureObject creature = ctrl.CreatureObject;
        GameObject curPoint  = GOHelper.FindChildEndsWith(anim.gameObject, "start_Point");

        creature.ForceUpdatePhysics();
        creature.useGravity = false;
        creature.transform.position = curPoint.transform.position;

        creature.PlayAnimation( ClipLemurStart );
        yield break;
    }

    /// <summary>
    /// Mirror of LemurStart for the arrival, using the "end_Point" child and the end clip.
    /// </summary>
    System.Collections.IEnumerator LemurEnd(CreatureController ctrl)
    {
        CreatureObject creature = ctrl.CreatureObject;
        GameObject curPoint  = GOHelper.FindChildEndsWith(anim.gameObject, "end_Point");

        creature.ForceUpdatePhysics();
        creature.useGravity = false;
        creature.transform.position = curPoint.transform.position;

        creature.PlayAnimation( ClipLemurEnd );
        yield break;
    }

}
