/*
 * Drives one prop with several parallel animation sets, where slot index i of the action point
 * pairs actorPlaySets[i] with propPlaySets[i]. Play(index) starts that set's start clip at once
 * and queues a wait for its length, which then queues the idle clip. Unless that set loops its
 * idle, the idle step calls Stop, which queues an end sequence for every set. Each sequence waits
 * out the current idle loop, plays the end clip and finishes with base Stop. SetActorHint stores a
 * gender used only to find a fallback idle clip name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BT = BehaviorTree;
using UnityEngine;
using QuavaRix.Blueprint;

// 한 개의 Prop에 n 개의 Actor가 동기화된 순서로 각각 다른 애니매이션 play. 예: 조리대에서 한 사람은 요리 그림을 보며 대기, 다른 사람은 요리 만들기
public class TraitPropFXActorNPlay : TraitPropFX
{
    // ========================================================================
    // * Domain Class
    // ========================================================================
    [Serializable]
    public class ActorPlay
    {
        /// <summary>
        /// Anim set that the actor in this slot needs; when empty, EnsureActorAnimationLoaded loads
        /// nothing.
        /// </summary>
        public string animSet;
        public string startClip;
        public string idleClip;
        public string endClip;
    }

    [Serializable]
    public class PropPlay
    {
        /// <summary>
        /// When true, the idle step does not call Stop and leaves the idle clip playing.
        /// </summary>
        public bool loopIdle = false;
        /// <summary>
        /// Each set can name its own Animation; when this is null, the end sequence skips all clip
        /// work and only calls base Stop.
        /// </summary>
        public Animation anim;
        public string startClip;
        public string idleClip;
        public string endClip;
    }

    [Header("[Actor Play]")]
    public ActorPlay[] actorPlaySets;
    [Header("[Prop Play]")]
    public TraitPropActionPointPlay actionPoint;
    /// <summary>
    /// Indexed by the same slot index as actorPlaySets, so the occupant-based getters expect both
    /// arrays to cover every slot.
    /// </summary>
    public PropPlay[] propPlaySets;

    /// <summary>
    /// Set by SetActorHint and used only to build the gender-specific fallback idle name.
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
        // Only cancels queued coroutines; this class keeps no phase or handlers to reset.
        var queue = GetComponent<TraitCoroutineQ>();
        if (queue != null)
            queue.StopAll();
    }

    private ConditionalAnimClip SelectAnimClip(List<ConditionalAnimClip> clips)
    {
        var blackboard = DataManager.Instance.Blackboard;

        // Later entries take priority: the last clip with no condition or a True condition wins.
        // Returns null when nothing matches.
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

    public ActorPlay GetActorPlayInfo(int index)
    {
        return actorPlaySets[index];
    }

    public ActorPlay GetActorPlayInfo(CharacterBase actor)
    {
        // The actor must occupy a slot; a negative index from GetOccupantIndex would throw here.
        return actorPlaySets[actionPoint.GetOccupantIndex(actor)];
    }

    public PropPlay GetPropPlayInfo(int index)
    {
        return propPlaySets[index];
    }

    public PropPlay GetPropPlayInfo(CharacterBase actor)
    {
        return propPlaySets[actionPoint.GetOccupantIndex(actor)];
    }

    [ContextMenu("Play")]
    public override void Play()
    {
        base.Play();

        // The override always drives set 0.
        var index = 0;
        float length = PlayStart(index);

        GOHelper.GetComponent<TraitCoroutineQ>(gameObject).Enqueue(WaitForPlayingStart(index, length));
    }

    public void Play(int index)
    {
        base.Play();

        // The start clip starts in this call; only the wait for its length goes through the
        // coroutine queue.
        float length = PlayStart(index);

        GOHelper.GetComponent<TraitCoroutineQ>(gameObject).Enqueue(WaitForPlayingStart(index, length));
    }

    private float PlayStart(int index)
    {
        var playInfo = propPlaySets[index];
        if (string.IsNullOrEmpty(playInfo.startClip))
            return 0;

        var clip = playInfo.anim[playInfo.startClip];
        if (clip != null)
        {
            var animEvents = playInfo.anim.GetComponent<TraitPropAnimEvents>();
            if (animEvents != null)
                animEvents.PrepareEvent(clip.clip);

            var length = clip.length;
            playInfo.anim.Play(clip.name);
            return length;
        }

        DCon.LogError("[" + name + "] AnimaitonClip not found. startClip=" + playInfo.startClip);
        return 0;
    }

    private IEnumerator WaitForPlayingStart(int index, float length)
    {
        // Once the start length has passed, the idle step is queued as a separate coroutine.
        yield return new WaitForSeconds(length);

        GOHelper.GetComponent<TraitCoroutineQ>(gameObject).Enqueue(StartAndWaitForPlayingIdle(index));
    }

    private IEnumerator StartAndWaitForPlayingIdle(int index)
    {
        var playInfo = propPlaySets[index];

        if (!string.IsNullOrEmpty(playInfo.idleClip))
        {
            // startClip이 끝나면 바로 idleClip으로 가지 못하는 볼크가 있음. 한 프레임 쉬고 idleClip이 가능한지 체크하자.
            yield return null;     // startClip에서 actor들이 Done에서 Occupy로 갈 때까지의 Static Playing 한 프레임을 태워준다.

            var currentAnim = playInfo.anim[playInfo.idleClip];
            if (currentAnim == null)    // 남성 클립이 있는데 참조에 여성 클립이 잡혀있으면 남성 클립으로 시작해버린다. 남성이 어떤 식으로든 한 번 호출될 때까지만이라도 남성 클립이 보이도록 방어 코드 추가
            {
                // Retries with the short name built from the hinted gender and the configured idle
                // name.
                var shortClipName = CharacterBase.GetShortAnimName(actorGender, playInfo.idleClip);
                currentAnim = playInfo.anim[shortClipName];
            }

            if (currentAnim != null)
            {
                var animEvents = playInfo.anim.GetComponent<TraitPropAnimEvents>();
                if (animEvents != null)
                    animEvents.PrepareEvent(currentAnim.clip);

                var idleLength = currentAnim.length;
                playInfo.anim.Play(currentAnim.name);
                // Waits at least 0.3 seconds, even for a shorter idle clip.
                yield return new WaitForSeconds(Mathf.Max(idleLength, 0.3f));
            }
            else
            {
                DCon.LogError("[" + name + "] AnimaitonClip not found. idleClip=" + playInfo.idleClip);
            }
        }

        // Stop here ends every set, not only this index.
        if (playInfo.loopIdle == false)     // 어떤 Actor가 여기로 들어오지 않으면 Fx가 끝까지 가지 못한다. Play하는 Actor가 여러 명일 때 한 명만 빼고 모두 EndClip으로 가고 한 명이 blocking된 채로 animation이 무한 반복되는 것은 괜찮을 것도 같다.(Dev Bug #3987)
            Stop();
    }

    /// <summary>
    /// Enters the idle step directly and skips the start clip.
    /// </summary>
    public void PlayIdle(int index)
    {
        base.Play();

        GOHelper.GetComponent<TraitCoroutineQ>(gameObject).Enqueue(StartAndWaitForPlayingIdle(index));
    }

    /// <summary>
    /// Returns the end clip length for this set, or 0 when no end clip is named or it is missing.
    /// </summary>
    private float PlayEnd(int index)
    {
        var playInfo = propPlaySets[index];

        if (string.IsNullOrEmpty(playInfo.endClip))
            return 0;

        var clip = playInfo.anim[playInfo.endClip];
        if (clip != null)
        {
            var animEvents = playInfo.anim.GetComponent<TraitPropAnimEvents>();
            if (animEvents != null)
                animEvents.PrepareEvent(clip.clip);

            var length = clip.length;
            playInfo.anim.Play(clip.name);
            return length;
        }

        DCon.LogError("[" + name + "] AnimaitonClip not found. endClip=" + playInfo.endClip);
        return 0;
    }
    // ========================================================================
    // * Coroutines
    // ========================================================================
    private IEnumerator StartAndWaitForPlayingEnd(int index)
    {
        var playInfo = propPlaySets[index];

        // 불빛 게임기같은 것들이 Anmation으로 loop돌다가 연출이 끝나면 자연스럽게 연결되지 않고 갑자기 끊기는 것을 방지하기 위해서 마지막 Loop이 끝나면 EndClip을 Play한다.
        if (playInfo.anim != null)
        {
            // If idle is still looping, the rest of the current loop plays out first: at
            // normalizedTime 1.25 on a 2-second clip that is (2 - 1.25) * 2 = 1.5 seconds.
            if (playInfo.anim.IsPlaying(playInfo.idleClip))
            {
                var clip = playInfo.anim[playInfo.idleClip];
                if (clip != null)
                {
                    var remainedTime = (Mathf.CeilToInt(clip.normalizedTime) - clip.normalizedTime) * clip.length;
                    yield return new WaitForSeconds(remainedTime);
                }
            }

            float length = PlayEnd(index);

            yield return new WaitForSeconds(length);
        }

        base.Stop();                // 꼭 마지막에 호출할 것
    }

    // ========================================================================
    // * Public-Functions
    // ========================================================================
    [ContextMenu("Stop")]
    public override void Stop()
    {
        // Queues one end sequence per set, and each one ends with base Stop, so base Stop runs
        // once for every set.
        for (int index = 0; index < propPlaySets.Length; ++index)
            GOHelper.GetComponent<TraitCoroutineQ>(gameObject).Enqueue(StartAndWaitForPlayingEnd(index));
    }

    public void Stop(int index)
    {
        // Ends only the given set, still finishing with base Stop.
        GOHelper.GetComponent<TraitCoroutineQ>(gameObject).Enqueue(StartAndWaitForPlayingEnd(index));
    }

    public bool EnsureActorAnimationLoaded(CharacterBase actor, string clipName)
    {
        // An actor that holds no slot needs nothing loaded and gets true.
        var actorActionPointIndex = actionPoint.GetOccupantIndex(actor);
        if (actorActionPointIndex < 0)
            return true;

        var animSplayInfo = actorPlaySets[actorActionPointIndex];
        if (string.IsNullOrEmpty(animSplayInfo.animSet))
            return true;

        if (actor.HasAnimation(animSplayInfo.animSet, clipName))
            return true;

        var fieldDeco = GetComponentInParent<Identity>();
        if (fieldDeco != null)
        {
            // The owner type chooses the bundle: FieldDeco and Facility use the FieldDeco bundle
            // type with their table's BundleNumber, and Furniture uses the Furniture bundle.
            if (fieldDeco.instanceID.idType == IdentifierType.FieldDeco)
            {
                var artifact = BlueprintStorage.Instance.Tables.Artifact[fieldDeco.refID];
                actor.AddAnimSet(E_BUNDLE_TYPE.FieldDeco, artifact.BundleNumber, animSplayInfo.animSet);
            }
            else if (fieldDeco.instanceID.idType == IdentifierType.Furniture)
            {
                var furniture = BlueprintStorage.Instance.Tables.Furniture[fieldDeco.refID];
                actor.AddAnimSet(E_BUNDLE_TYPE.Furniture, furniture.BundleNumber, animSplayInfo.animSet);
            }
            else if (fieldDeco.instanceID.idType == IdentifierType.Facility)
            {
                var facility = BlueprintStorage.Instance.Tables.Facility[fieldDeco.refID];
                actor.AddAnimSet(E_BUNDLE_TYPE.FieldDeco, facility.BundleNumber, animSplayInfo.animSet);
            }
            else if (fieldDeco.instanceID.idType == IdentifierType.CraftMaking)
            {
                // CraftMaking loads from the character animation bundle with bundle number 0 and
                // no table lookup.
                actor.AddAnimSet(E_BUNDLE_TYPE.CharacterAnimation, 0, animSplayInfo.animSet);
            }
        }

        // True whenever a parent Identity exists, even for a type that loaded nothing.
        return fieldDeco != null;
    }
}
