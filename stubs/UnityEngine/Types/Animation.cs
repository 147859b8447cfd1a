// Stand-in for UnityEngine's legacy Animation, AnimationState, AnimationClip, AnimationEvent, WrapMode,
// AnimationCurve and Keyframe. Nothing is posed: a played clip counts as playing for its length in game time
// (Time.time), a looping one until it is stopped; the clip's events call their functions on the scripts of the
// Animation's object as the play passes their times (after the frame's Update). Curves evaluate with the
// engine's cubic Hermite interpolation between keys.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Loop = 2,
        PingPong = 4,
        ClampForever = 8,
    }

    // A clip's name, length and events come from the view that holds it.
    public class AnimationClip : Object
    {
        public float length { get; set; }
        public WrapMode wrapMode { get; set; }
        public AnimationEvent[] events { get; set; } = new AnimationEvent[0];
    }

    // A function of the object's scripts called when the play passes the time.
    public class AnimationEvent
    {
        public float time { get; set; }
        public string functionName { get; set; }
    }

    public class AnimationState
    {
        bool playing;
        float startTime;
        float heldTime;

        internal AnimationState(AnimationClip clip, string name)
        {
            this.clip = clip;
            this.name = name;
        }

        public AnimationClip clip { get; private set; }
        public string name { get; private set; }
        public float length { get { return clip.length; } }

        bool Loops { get { return clip.wrapMode == WrapMode.Loop || clip.wrapMode == WrapMode.PingPong; } }

        internal void Start()
        {
            startTime = Time.time;
            playing = true;
        }

        // A clip that does not loop stops (and disables its state) once its length has passed.
        // Switching a state on plays it on from its time; switching it off rewinds it.
        public bool enabled
        {
            get
            {
                if (playing && !Loops && Time.time - startTime >= length)
                {
                    playing = false;
                    heldTime = 0f;
                }
                return playing;
            }
            set
            {
                if (value && !enabled)
                {
                    startTime = Time.time - heldTime;
                    playing = true;
                }
                else if (!value)
                {
                    playing = false;
                    heldTime = 0f;
                }
            }
        }

        public float time
        {
            get { return enabled ? Time.time - startTime : heldTime; }
            set
            {
                if (enabled)
                {
                    startTime = Time.time - value;
                }
                else
                {
                    heldTime = value;
                }
            }
        }

        public float normalizedTime
        {
            get { return length > 0f ? time / length : 0f; }
            set { time = value * length; }
        }
    }

    public class Animation : Behaviour
    {
        // The clips and their names, which Instantiate copies; the play states are each copy's own.
        List<AnimationClip> clips = new List<AnimationClip>();
        List<string> clipNames = new List<string>();
        [NonSerialized]
        Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        AnimationClip defaultClip;

        // The default clip; setting it also adds it when there is no clip of that name.
        public AnimationClip clip
        {
            get { return defaultClip; }
            set
            {
                defaultClip = value;
                if (value != null && !clipNames.Contains(value.name))
                {
                    AddClip(value, value.name);
                }
            }
        }

        public bool playAutomatically { get; set; } = true;

        // The clips of a view, each added under its name.
        public AnimationClip[] animations
        {
            set
            {
                foreach (AnimationClip c in value)
                {
                    AddClip(c, c.name);
                }
            }
        }

        // The animations playing a clip with events, and the play time up to which they are called.
        static readonly List<Animation> withEvents = new List<Animation>();
        [NonSerialized]
        AnimationState eventState;
        [NonSerialized]
        float eventTime;

        // The views add their clips here.
        public void AddClip(AnimationClip clip, string newName)
        {
            int i = clipNames.IndexOf(newName);
            if (i >= 0)
            {
                clips[i] = clip;
            }
            else
            {
                clips.Add(clip);
                clipNames.Add(newName);
            }
            states.Remove(newName);
        }

        // The state of the named clip, or null when there is no such clip.
        public AnimationState this[string name]
        {
            get
            {
                AnimationState state;
                if (!states.TryGetValue(name, out state))
                {
                    int i = clipNames.IndexOf(name);
                    if (i < 0)
                    {
                        return null;
                    }
                    state = new AnimationState(clips[i], name);
                    states[name] = state;
                }
                return state;
            }
        }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState s in states.Values)
                {
                    if (s.enabled)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public bool IsPlaying(string name)
        {
            AnimationState s = this[name];
            return s != null && s.enabled;
        }

        // Plays the default clip.
        public bool Play()
        {
            return clip != null && Play(clip.name);
        }

        // Plays the named clip from its start and stops the others; false when there is no such clip.
        public bool Play(string animation)
        {
            AnimationState target = this[animation];
            if (target == null)
            {
                return false;
            }
            Stop();
            target.Start();
            if (target.clip.events != null && target.clip.events.Length > 0)
            {
                eventState = target;
                eventTime = -1f;
                if (!withEvents.Contains(this))
                {
                    withEvents.Add(this);
                }
            }
            return true;
        }

        // For the engine loop, each frame: the events that the plays passed since the last frame.
        internal static void CallEvents()
        {
            foreach (Animation a in withEvents.ToArray())
            {
                if (a.destroyed || a.eventState == null)
                {
                    withEvents.Remove(a);
                }
                else if (a.gameObject.activeInHierarchy)
                {
                    a.CallPassedEvents();
                }
            }
        }

        void CallPassedEvents()
        {
            AnimationState s = eventState;
            bool playing = s.enabled;
            float now = playing ? s.time : s.length;
            foreach (AnimationEvent e in s.clip.events)
            {
                // An event may stop the play (or play another clip): the rest are not called.
                if (eventState != s)
                {
                    return;
                }
                if (e.time > eventTime && e.time <= now)
                {
                    gameObject.SendMessage(e.functionName);
                }
            }
            eventTime = now;
            if (!playing && eventState == s)
            {
                eventState = null;
            }
        }

        // There is no blending: the clip simply starts.
        public void CrossFade(string animation, float fadeLength)
        {
            Play(animation);
        }

        public void Stop()
        {
            eventState = null;
            foreach (AnimationState s in states.Values)
            {
                s.enabled = false;
            }
        }
    }

    public struct Keyframe
    {
        public Keyframe(float time, float value)
            : this(time, value, 0f, 0f)
        {
        }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }

        public float time { get; set; }
        public float value { get; set; }
        public float inTangent { get; set; }
        public float outTangent { get; set; }
    }

    [Serializable]
    public class AnimationCurve
    {
        Keyframe[] sorted = new Keyframe[0];

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public Keyframe[] keys
        {
            get { return (Keyframe[])sorted.Clone(); }
            set
            {
                sorted = value != null ? (Keyframe[])value.Clone() : new Keyframe[0];
                Array.Sort(sorted, (a, b) => a.time.CompareTo(b.time));
            }
        }

        // The number of keys.
        public int length { get { return sorted.Length; } }

        // Held at the first and last key's values outside their times.
        public float Evaluate(float time)
        {
            if (sorted.Length == 0)
            {
                return 0f;
            }
            if (time <= sorted[0].time)
            {
                return sorted[0].value;
            }
            Keyframe last = sorted[sorted.Length - 1];
            if (time >= last.time)
            {
                return last.value;
            }
            int i = 1;
            while (sorted[i].time < time)
            {
                i++;
            }
            Keyframe k0 = sorted[i - 1];
            Keyframe k1 = sorted[i];
            float dt = k1.time - k0.time;
            if (dt <= 0f)
            {
                return k1.value;
            }
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
            {
                return k0.value;
            }
            float t = (time - k0.time) / dt;
            float t2 = t * t;
            float t3 = t2 * t;
            float h00 = 2f * t3 - 3f * t2 + 1f;
            float h10 = t3 - 2f * t2 + t;
            float h01 = -2f * t3 + 3f * t2;
            float h11 = t3 - t2;
            return h00 * k0.value + h10 * dt * k0.outTangent + h01 * k1.value + h11 * dt * k1.inTangent;
        }
    }
}
