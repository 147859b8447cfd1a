/*
 * Plays one prop Animation alongside a single actor through start, idle and end clips. Play starts
 * the start clip at once and queues a wait for its length, which then queues the idle step. Unless
 * loopIdle is set, the idle step calls Stop, which queues the end sequence. That sequence lets a
 * running idle loop finish, plays the end clip and ends with base Stop. When the actor lacks a
 * clip, EnsureActorAnimationLoaded gives it the configured anim set from the owning object's
 * bundle.
 */
using System.Collections;
using System.Collections.Generic;
using BT = BehaviorTree;
using UnityEngine;
using QuavaRix.Blueprint;


public class TraitPropFXActorPlay : TraitPropFX
{
    [Header("[Actor Play]")]
    public string actorAnimSet;
    public string actorStartClip;
    public string actorIdleClip;
    public string actorEndClip;
    [Header("[Prop Play]")]
    public bool loopIdle = false;
    public TraitPropActionPointPlay actionPoint;
    public Animation anim;

    public string startClip;
    public string idleClip;
    public string endClip;

    /// <summary>
    /// Hint from SetActorHint, used only for the fallback idle clip name.
    /// </summary>
    private Gender actorGender;
    // ========================================================================
    // * MonoBehaviour(LifeCycle)
    // ========================================================================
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
        // Uses plain GetComponent, so a missing queue is not created on re-enable.
        var queue = GetComponent<TraitCoroutineQ>();
        if (queue != null)
            queue.StopAll();
    }

    private ConditionalAnimClip SelectAnimClip(List<ConditionalAnimClip> clips)
    {
        var blackboard = DataManager.Instance.Blackboard;

        // Later entries win: the last clip with no condition or a True condition is returned.
        // Returns null if none match.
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

    public void SetActorHint(Gender gender)
    {
        actorGender = gender;
    }

    [ContextMenu("Play")]
    public override void Play()
    {
        base.Play();

        // The start clip plays in this call; only the wait for its length is queued.
        float length = PlayStart();

        GOHelper.GetComponent<TraitCoroutineQ>(gameObject).Enqueue(WaitForPlayingStart(length));
    }

    /// <summary>
    /// Returns the start clip length, or 0 when no start clip is named or it is missing; the
    /// missing case is logged.
    /// </summary>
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

    private IEnumerator WaitForPlayingStart(float length)
    {
        // After the start length has passed, the idle step is queued separately.
        yield return new WaitForSeconds(length);

        GOHelper.GetComponent<TraitCoroutineQ>(gameObject).Enqueue(StartAndWaitForPlayingIdle());
    }

    private IEnumerator StartAndWaitForPlayingIdle()
    {
        if (!string.IsNullOrEmpty(idleClip))
        {
            // startClip이 끝나면 바로 idleClip으로 가지 못하는 볼크가 있음. 한 프레임 쉬고 idleClip이 가능한지 체크하자.
            yield return null;     // startClip에서 actor들이 Done에서 Occupy로 갈 때까지의 Static Playing 한 프레임을 태워준다.

            var currentAnim = anim[idleClip];
            if (currentAnim == null)    // 남성 클립이 있는데 참조에 여성 클립이 잡혀있으면 남성 클립으로 시작해버린다. 남성이 어떤 식으로든 한 번 호출될 때까지만이라도 남성 클립이 보이도록 방어 코드 추가
            {
                // Falls back to the short name built from the hinted gender when the full idle
                // name is not in the Animation.
                var shortClipName = CharacterBase.GetShortAnimName(actorGender, idleClip);
                currentAnim = anim[shortClipName];
            }

            if (currentAnim != null)
            {
                var animEvents = anim.GetComponent<TraitPropAnimEvents>();
                if (animEvents != null)
                    animEvents.PrepareEvent(currentAnim.clip);

                var idleLength = currentAnim.length;
                anim.Play(currentAnim.name);
                // Never waits less than 0.3 seconds, even for a shorter clip.
                yield return new WaitForSeconds(Mathf.Max(idleLength, 0.3f));
            }
            else
            {
                DCon.LogError("[" + name + "] AnimaitonClip not found. idleClip=" + idleClip);
            }
        }

        if (loopIdle == false)      // 어떤 Actor가 여기로 들어오지 않으면 Fx가 끝까지 가지 못한다. Play하는 Actor가 여러 명일 때 한 명만 빼고 모두 EndClip으로 가고 한 명이 blocking된 채로 animation이 무한 반복되는 것은 괜찮을 것도 같다.(Dev Bug #3987)
            Stop();
    }

    /// <summary>
    /// Goes straight to idle without the start clip, still through the queue.
    /// </summary>
    public void PlayIdle()
    {
        base.Play();

        GOHelper.GetComponent<TraitCoroutineQ>(gameObject).Enqueue(StartAndWaitForPlayingIdle());
    }

    /// <summary>
    /// Returns the end clip length, or 0 when no end clip is named or it is missing.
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
        // With no Animation, the end sequence only calls base Stop.
        if (anim != null)
        {
            // 불빛 게임기같은 것들이 Anmation으로 loop돌다가 연출이 끝나면 자연스럽게 연결되지 않고 갑자기 끊기는 것을 방지하기 위해서 마지막 Loop이 끝나면 EndClip을 Play한다.
            if (anim.IsPlaying(idleClip))
            {
                var clip = anim[idleClip];
                if (clip != null)
                {
                    // Remaining time of the current loop: normalizedTime 3.6 on a 0.5-second clip
                    // gives (4 - 3.6) * 0.5 = 0.2 seconds before the end clip starts.
                    var remainedTime = (Mathf.CeilToInt(clip.normalizedTime) - clip.normalizedTime) * clip.length;
                    yield return new WaitForSeconds(remainedTime);
                }
            }

            float length = PlayEnd();

            yield return new WaitForSeconds(length);
        }

        // Runs only after the end clip's length has passed.
        base.Stop();
    }

    // ========================================================================
    // * Public-Functions
    // ========================================================================
    [ContextMenu("Stop")]
    public override void Stop()
    {
        // Each call queues its own end sequence.
        GOHelper.GetComponent<TraitCoroutineQ>(gameObject).Enqueue(StartAndWaitForPlayingEnd());
    }

    public bool EnsureActorAnimationLoaded(CharacterBase actor, string clipName)
    {
        // Returns true when no anim set is configured or the actor already has the clip.
        if (string.IsNullOrEmpty(actorAnimSet))
            return true;

        if (actor.HasAnimation(actorAnimSet, clipName))
            return true;

        var fieldDeco = GetComponentInParent<Identity>();
        if (fieldDeco != null)
        {
            // FieldDeco and Facility owners both use the FieldDeco bundle type with their own
            // table's BundleNumber. Furniture uses the Furniture bundle, and CraftMaking uses the
            // character animation bundle with number 0.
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
            else if (fieldDeco.instanceID.idType == IdentifierType.CraftMaking)
            {
                actor.AddAnimSet(E_BUNDLE_TYPE.CharacterAnimation, 0, actorAnimSet);
            }
        }

        // True whenever a parent Identity exists, whether or not its type loaded anything; false
        // means no anim set could be added.
        return fieldDeco != null;
    }
}
