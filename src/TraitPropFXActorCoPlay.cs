/*
 * Coordinates a prop animation with several actors who occupy the slots of an action point,
 * through a phase that moves None, Hold, Play, End and back to None. Play leaves None for Hold.
 * Hold stops at once when no slot is occupied; otherwise it arms a network-time timeout and queues
 * the ready and hold clips. The timeout, or a full set of slots once the hold clip has run, moves
 * to Play, which waits until every occupant is in the co-play hold state, releases them and plays
 * the start and idle clips. Stop moves to End and queues a sequence that finishes the current idle
 * loop, sends occupants to their end points, plays the end clip, returns to None and then runs the
 * stop handlers that actors registered.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BT = BehaviorTree;
using UnityEngine;
using Core;
using QuavaRix.Blueprint;

public class TraitPropFXActorCoPlay : TraitPropFX
{
    [Header ("[Actor Play]")]
    public ActorPlay[] actorPlaySets;
    [Header ("[Prop Play]")]
    public bool loopIdle = false;
    public TraitPropActionPointPlay actionPoint;
    public Animation anim;

    public string readyClip;
    public string holdClip;
    public string startClip;
    public string idleClip;
    public string endClip;
    /// <summary>
    /// Seconds added to the network clock when Hold is entered; when they run out, the timeout
    /// forces the move to Play even if slots are still free.
    /// </summary>
    public float holdTimeOutInSec;

    public enum CoPlayState {
        None,
        Hold,
        Play,
        End
    }
    [Serializable]
    public class ActorPlay {
        public string animSet;
        public string readyClip;
        public string holdClip;
        public string startClip;
        public string idleClip;
        public string endClip;
    }

    /// <summary>
    /// Current phase. Transitions that start work go through SetState; Reset and ClearNoActorPlay
    /// write it directly, so nothing is scheduled or queued by them.
    /// </summary>
    private CoPlayState playState;
    /// <summary>
    /// Callbacks registered by Stop(actor, handler), one per actor object, so a second Stop from
    /// the same actor replaces the first. They run once after the end clip and are then cleared;
    /// Reset drops them without running them.
    /// </summary>
    private Dictionary<GameObject, Core.Action> stopHandlers = new Dictionary<GameObject, Core.Action>();

    // ========================================================================
    // * MonoBehaviour(LifeCycle)
    // ========================================================================
    protected override void OnLoadPool()
    {
        // Pooled objects start each use from None with no handlers and no queued coroutines, both
        // when first loaded and on each re-enable.
        base.OnLoadPool();
        Reset();
    }

    protected override void OnEnablePool()
    {
        Reset();
    }

    // ========================================================================
    // * Internal-Functions
    // ========================================================================
    // Initialize
    // ----------------------------------------------------------------------
    private void Reset()
    {
        playState = CoPlayState.None;
        stopHandlers.Clear();

        // Uses plain GetComponent, so an object without a queue is reset without one being added.
        var queue = GetComponent<TraitCoroutineQ>();
        if (queue != null)
            queue.StopAll();
    }

    /// <summary>
    /// Returns true only on a real change; asking for the current phase again does nothing, so
    /// repeated Play calls or a second timeout cannot queue duplicate work.
    /// </summary>
    private bool SetState(CoPlayState state)
    {
        if (playState != state)
        {
            playState = state;

            if (state == CoPlayState.Hold)
            {
                // With no occupants Stop runs at once; since the phase is already Hold, Stop moves
                // on to End and queues the end sequence.
                if (actionPoint.GetOccupantCount() == 0)
                    Stop();
                else
                {
                    // With holdTimeOutInSec = 5 the trigger fires OnHoldTimeOut five seconds of
                    // network time after Hold is entered.
                    GOHelper.GetComponent<TraitTimeTrigger>(gameObject).Run(NetworkManager.Instance.Now + TimeSpan.FromSeconds(holdTimeOutInSec), GOAction.New(gameObject).OnLive(() => OnHoldTimeOut()));
                    GOHelper.GetComponent<TraitCoroutineQ>(gameObject).Enqueue(StartAndWaitForPlayingReady());
                }
            }
            else if (state == CoPlayState.Play)
            {
                // Cancels the pending hold timeout so it cannot fire after Play has begun.
                GOHelper.GetComponent<TraitTimeTrigger>(gameObject).StopAll();
                GOHelper.GetComponent<TraitCoroutineQ>(gameObject).Enqueue(WaitForHoldAll());     // 인원 충족된 상황에서 모두 홀드에 들어가면
            }
            else if (state == CoPlayState.End)
            {
                // Ending during Hold also cancels the timeout, so a late timeout cannot pull End
                // back to Play.
                GOHelper.GetComponent<TraitTimeTrigger>(gameObject).StopAll();
            }
            return true;
        }
        return false;
    }

    public CoPlayState GetState()
    {
        return playState;
    }

    public void ClearNoActorPlay()
    {
        // Drops straight to None without SetState, so no end clip or stop handlers run; it applies
        // only while in Play with every slot empty.
        if (actionPoint.GetOccupantCount() == 0 && playState == CoPlayState.Play)
            playState = CoPlayState.None;
    }

    public bool CanJoin()
    {
        // Joining is open only before Play, in None or Hold with a free slot. With two points and
        // one occupant it returns true; with two occupants, or in Play or End, it returns false.
        switch (playState)
        {
            case CoPlayState.None:
            case CoPlayState.Hold:
                return actionPoint.GetOccupantCount() < actionPoint.points.Length;

            default:
                return false;
        }
    }

    private ConditionalAnimClip SelectAnimClip(List<ConditionalAnimClip> clips)
    {
        var blackboard = DataManager.Instance.Blackboard;

        // Scans from the last entry back, so later clips win: the first one found with no
        // condition, or whose condition evaluates to True on the blackboard, is returned. Returns
        // null when none match or the list is empty.
        for (int i = clips.Count - 1; i >= 0; --i)
        {
            var clip = clips[i];

            if (string.IsNullOrEmpty(clip.selectIf))
                return clip;

            BT.BooleanValue result = blackboard.GetBoolFromExpr(clip.selectIf);

            if (result == BT.Const.True)
                return clip;
        }

        return null;
    }

    [ContextMenu("Play")]
    public override void Play()
    {
        base.Play();

        // Only starts the sequence from None; in any other phase only the base Play runs.
        if (playState == CoPlayState.None)
            SetState(CoPlayState.Hold);
    }

    /// <summary>
    /// Plays the ready clip and returns its length in seconds so the caller can wait for it.
    /// Returns 0 when no clip is named or the name is not in the Animation; the second case is
    /// logged.
    /// </summary>
    private float PlayReady()
    {
        if (string.IsNullOrEmpty(readyClip))
            return 0;

        var clip = anim[readyClip];
        if (clip != null)
        {
            // Prepares the prop's animation events for this clip, when that component exists,
            // before the clip starts.
            var animEvents = anim.GetComponent<TraitPropAnimEvents>();
            if (animEvents != null)
                animEvents.PrepareEvent(clip.clip);

            var length = clip.length;
            anim.Play(clip.name);
            return length;
        }

        DCon.LogError("[" + name + "] AnimaitonClip not found. readyClip=" + readyClip);
        return 0;
    }

    private IEnumerator StartAndWaitForPlayingReady()
    {
        float length = PlayReady();

        yield return new WaitForSeconds(length);
        yield return null;  // 한 프레임 쉬어줘야 CharacterState에서 호출하는 Hold가 끝난 다음

        if (!string.IsNullOrEmpty(holdClip))
        {
            var currentAnim = anim[holdClip];
            if (currentAnim != null)
            {
                var animEvents = anim.GetComponent<TraitPropAnimEvents>();
                if (animEvents != null)
                    animEvents.PrepareEvent(currentAnim.clip);

                var holdLength = currentAnim.length;
                anim.Play(currentAnim.name);
                // Holds for the clip's length but never less than 0.3 seconds, so a 0.1-second
                // hold clip still waits 0.3.
                yield return new WaitForSeconds(Mathf.Max(holdLength, 0.3f));
            }
            else
            {
                DCon.LogError("[" + name + "] AnimaitonClip not found. holdClip=" + holdClip);
            }
        }

        // 현재 Hold 대기 인원이 허용 인원과 같으면 OnHoldTimeOut()을 한번 불러준다.
        if (actionPoint.points.Length == actionPoint.GetOccupantCount() && playState == CoPlayState.Hold)
            OnHoldTimeOut();
    }

    /// <summary>
    /// Reached from the timeout and from the ready coroutine when all slots are full; whichever
    /// call comes second finds Play already set and changes nothing.
    /// </summary>
    private void OnHoldTimeOut()
    {
        if (SetState(CoPlayState.Play))
        {
        }
    }

    private IEnumerator WaitForHoldAll()
    {
        // Empty slots are skipped, so the loop ends as soon as every filled slot reports
        // COPLAY_HOLD, checked once per frame.
        var occupants = actionPoint.GetOccupantSlots();
        while (true)
        {
            bool holdAll = true;

            foreach (var occupant in occupants)
            {
                if (occupant != null)
                {
                    var state = occupant.GetCurrentCharacterState();
                    if (state != E_CHARACTER_STATE.COPLAY_HOLD)
                    {
                        holdAll = false;
                        break;
                    }
                }
            }

            if (holdAll)
                break;

            yield return null;
        }
        
        // The release step is queued as its own coroutine and receives the same occupant array
        // that was just checked.
        GOHelper.GetComponent<TraitCoroutineQ>(gameObject).Enqueue(UnholdAndWaitForPlayingStart(occupants));
    }

    private float PlayStart()
    {
        if (string.IsNullOrEmpty(startClip))
            return 0;

        var clip = anim[startClip];
        if (clip != null)
        {
            var animEvents = anim.GetComponent<TraitPropAnimEvents>();
            if (animEvents != null)
                animEvents.PrepareEvent(clip.clip);

            var length = clip.length;
            anim.Play(clip.name);
            return length;
        }

        DCon.LogError("[" + name + "] AnimaitonClip not found. startClip=" + startClip);
        return 0;
    }

    private IEnumerator UnholdAndWaitForPlayingStart(CharacterBase[] occupants)
    {
        // Each filled slot is released from its co-play hold state, which WaitForHoldAll has just
        // confirmed.
        foreach (var occupant in occupants)
        {
            if (occupant != null)
                (occupant.GetCharacterStateManager().GetCurrentState() as CharacterStateCoPlayHold).Unhold();
        }

        yield return null;  // 한 프레임 쉬어줘야 CharacterState에서 호출하는 Hold가 끝난 다음

        // The prop start clip begins only after the actors have been released and one frame has
        // passed.
        float length = PlayStart();

        yield return new WaitForSeconds(length);
        yield return null;  // 한 프레임 쉬어줘야 CharacterState에서 호출하는 Hold가 끝난 다음

        if (!string.IsNullOrEmpty(idleClip))
        {
            var currentAnim = anim[idleClip];
            if (currentAnim != null)
            {
                var animEvents = anim.GetComponent<TraitPropAnimEvents>();
                if (animEvents != null)
                    animEvents.PrepareEvent(currentAnim.clip);

                var idleLength = currentAnim.length;
                anim.Play(currentAnim.name);
                // Same 0.3-second floor as the hold clip.
                yield return new WaitForSeconds(Mathf.Max(idleLength, 0.3f));
            }
            else
            {
                DCon.LogError("[" + name + "] AnimaitonClip not found. idleClip=" + idleClip);
            }
        }

        // Without loopIdle the sequence ends itself after one idle pass; with it, the idle clip is
        // left playing until something else calls Stop.
        if (loopIdle == false)
            Stop();
    }

    /// <summary>
    /// Plays the end clip and returns its length; returns 0 when no end clip is named or it is
    /// missing.
    /// </summary>
    private float PlayEnd()
    {
        if (string.IsNullOrEmpty(endClip))
            return 0;

        var clip = anim[endClip];
        if (clip != null)
        {
            var animEvents = anim.GetComponent<TraitPropAnimEvents>();
            if (animEvents != null)
                animEvents.PrepareEvent(clip.clip);

            var length = clip.length;
            anim.Play(clip.name);
            return length;
        }

        DCon.LogError("[" + name + "] AnimaitonClip not found. endClip=" + endClip);
        return 0;
    }
    // ========================================================================
    // * Coroutines
    // ========================================================================
    private IEnumerator StartAndWaitForPlayingEnd()
    {
        // 불빛 게임기같은 것들이 Anmation으로 loop돌다가 연출이 끝나면 자연스럽게 연결되지 않고 갑자기 끊기는 것을 방지하기 위해서 마지막 Loop이 끝나면 EndClip을 Play한다.
        if (anim.IsPlaying(idleClip))
        {
            var clip = anim[idleClip];
            if (clip != null)
            {
                // Time left in the current loop: at normalizedTime 2.4 on a 1.5-second clip, ceil
                // gives 3 and (3 - 2.4) * 1.5 = 0.9 seconds. On an exact loop boundary it is 0.
                var remainedTime = (Mathf.CeilToInt(clip.normalizedTime) - clip.normalizedTime) * clip.length;
                yield return new WaitForSeconds(remainedTime);
            }
        }

        // The occupant of slot i goes to the end point of points[i], so occupant slots and points
        // share one order.
        var occupants = actionPoint.GetOccupantSlots();
        for (int i = 0; i < occupants.Length; ++i)
        {
            var occupant = occupants[i];
            if (occupant != null)
                occupant.ChangeState(new CharacterStateCoPlayEnd(this, actionPoint.points[i].end));
        }

        yield return null;  // CharacterState.IsDone()까지 확인하는 과정을 생략한다.

        float length = PlayEnd();

        yield return new WaitForSeconds(length);

        // The phase returns to None before the handlers run, so CanJoin already allows new actors
        // when they are called.
        SetState(CoPlayState.None);

        // Handlers whose actor object has since been destroyed compare equal to null and are
        // skipped.
        foreach (var kv in stopHandlers)
        {
            if (kv.Key != null)
                kv.Value();
        }
        stopHandlers.Clear();

        base.Stop();                // 꼭 마지막에 호출할 것
    }

    // ========================================================================
    // * Public-Functions
    // ========================================================================
    [ContextMenu("Stop")]
    public override void Stop()
    {
        // Stops without registering a handler.
        Stop(null, null);
    }

    public void Stop(CharacterBase actor, Core.Action unplayHandler)
    {
        // The handler is stored even when the end sequence is already running, so it still runs
        // when that sequence finishes.
        if (actor != null)
            stopHandlers[actor.gameObject] = unplayHandler;

        // Only Hold and Play start the end sequence; Stop during End or in None queues nothing
        // more.
        if (playState != CoPlayState.None && playState != CoPlayState.End)
        {
            SetState(CoPlayState.End);

            GOHelper.GetComponent<TraitCoroutineQ>(gameObject).Enqueue(StartAndWaitForPlayingEnd());
        }
    }

    /// <summary>
    /// Returns true when no anim set is configured or the actor already has the clip. Otherwise it returns whether a parent Identity
    /// exists, which is what the anim-set registration depends on.
    /// </summary>
    public bool EnsureActorAnimationLoaded(CharacterBase actor, string actorAnimSet, string clipName)
    {
        if (string.IsNullOrEmpty(actorAnimSet))
            return true;

        if (actor.HasAnimation(actorAnimSet, clipName))
            return true;

        var fieldDeco = GetComponentInParent<Identity>();
        if (fieldDeco != null)
        {
            // Field decorations and facilities both load from the FieldDeco bundle type using
            // their own table's BundleNumber; furniture uses the Furniture bundle. Other identity
            // types add nothing but still return true.
            if (fieldDeco.instanceID.idType == IdentifierType.FieldDeco)
            {
                var artifact = BlueprintStorage.Instance.Tables.Artifact[fieldDeco.refID];
                actor.AddAnimSet(E_BUNDLE_TYPE.FieldDeco, artifact.BundleNumber, actorAnimSet);
            }
            else if (fieldDeco.instanceID.idType == IdentifierType.Furniture)
            {
                var furniture = BlueprintStorage.Instance.Tables.Furniture[fieldDeco.refID];
                actor.AddAnimSet(E_BUNDLE_TYPE.Furniture, furniture.BundleNumber, actorAnimSet);
            }
            else if (fieldDeco.instanceID.idType == IdentifierType.Facility)
            {
                var facility = BlueprintStorage.Instance.Tables.Facility[fieldDeco.refID];
                actor.AddAnimSet(E_BUNDLE_TYPE.FieldDeco, facility.BundleNumber, actorAnimSet);
            }
        }

        return fieldDeco != null;
    }
}
