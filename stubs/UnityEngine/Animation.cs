// Stand-in for Unity's legacy Animation and its clips and states, and for the Animator: they keep
// state only (what plays, its time and normalizedTime advancing with game time); nothing moves.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>A clip without data (every clip headless, unless the host gives it a length) has length 0.</summary>
    public sealed class AnimationClip : Object
    {
        public AnimationClip() { }

        internal AnimationClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }

        /// <summary>Its length in seconds.</summary>
        public float length { get; internal set; }

        /// <summary>Would pose the object as the clip does at that time; a clip without curves changes nothing.</summary>
        public void SampleAnimation(GameObject go, float time) { }
    }

    /// <summary>A clip's playback in an Animation: enabled while it plays, its time in seconds.</summary>
    public sealed class AnimationState
    {
        readonly AnimationClip clipValue;
        readonly string nameValue;

        internal AnimationState(AnimationClip clip, string name)
        {
            clipValue = clip;
            nameValue = name;
        }

        public string name { get { return nameValue; } }

        public bool enabled { get; set; }

        public float time { get; set; }

        public float speed { get; set; } = 1f;

        public float weight { get; set; }

        public int layer { get; set; }

        public float length { get { return clipValue.length; } }

        /// <summary>Moves the time on; false when the clip has come to its end.</summary>
        internal bool Advance(float dt)
        {
            float step = dt * speed;
            time += step;
            if (step == 0f) return true;
            return step > 0f ? time < length : time > 0f;
        }
    }

    /// <summary>
    /// Legacy animation player. Headless there is no art, so a clip or state asked for by a name it does
    /// not have is a blank clip of that name (length 0): it plays, and ends at the next frame.
    /// </summary>
    public sealed class Animation : Behaviour
    {
        AnimationClip clipValue;
        AnimationClip[] clips = new AnimationClip[0];
        string[] clipNames = new string[0];
        readonly List<AnimationState> states = new List<AnimationState>();
        readonly List<AnimationState> queued = new List<AnimationState>();

        /// <summary>The default clip, which Play() plays.</summary>
        public AnimationClip clip
        {
            get
            {
                if (clipValue == null) clipValue = GetClip(gameObject.name);
                return clipValue;
            }
            set
            {
                clipValue = value;
                if (value != null && Array.IndexOf(clips, value) < 0) AddClip(value, value.name);
            }
        }

        public AnimationState this[string name] { get { return State(name); } }

        public bool isPlaying { get { return states.Any(s => s.enabled); } }

        public void AddClip(AnimationClip clip, string newName)
        {
            int at = Array.IndexOf(clipNames, newName);
            if (at >= 0) { clips[at] = clip; states.RemoveAll(s => s.name == newName); return; }
            clips = clips.Concat(new[] { clip }).ToArray();
            clipNames = clipNames.Concat(new[] { newName }).ToArray();
        }

        public AnimationClip GetClip(string name)
        {
            int at = Array.IndexOf(clipNames, name);
            if (at >= 0) return clips[at];
            AnimationClip blank = new AnimationClip(name, 0f);
            AddClip(blank, name);
            return blank;
        }

        AnimationState State(string name)
        {
            AnimationState state = states.FirstOrDefault(s => s.name == name);
            if (state != null) return state;
            state = new AnimationState(GetClip(name), name);
            states.Add(state);
            return state;
        }

        public bool IsPlaying(string name)
        {
            AnimationState state = states.FirstOrDefault(s => s.name == name);
            return state != null && state.enabled;
        }

        public bool Play() { return Play(clip.name); }

        /// <summary>Plays the state at once, stopping the others of its layer; a state already playing is not rewound.</summary>
        public bool Play(string animation)
        {
            AnimationState state = State(animation);
            foreach (AnimationState other in states)
                if (other != state && other.layer == state.layer) { other.enabled = false; other.time = 0f; }
            if (!state.enabled) state.time = 0f;
            state.enabled = true;
            state.weight = 1f;
            return true;
        }

        /// <summary>Plays the state once the ones playing now have ended.</summary>
        public AnimationState PlayQueued(string animation)
        {
            AnimationState state = State(animation);
            if (!isPlaying) Play(animation); else queued.Add(state);
            return state;
        }

        public void Stop()
        {
            foreach (AnimationState s in states) { s.enabled = false; s.time = 0f; }
            queued.Clear();
        }

        /// <summary>Would pose the object at the states' current times; blank clips change nothing.</summary>
        public void Sample() { }

        void Update()
        {
            float dt = Time.deltaTime;
            foreach (AnimationState s in states.ToArray())
                if (s.enabled && !s.Advance(dt)) { s.enabled = false; s.time = 0f; }
            if (queued.Count > 0 && !isPlaying)
            {
                AnimationState next = queued[0];
                queued.RemoveAt(0);
                Play(next.name);
            }
        }

        void OnEnable() { if (clipValue != null) Play(clipValue.name); }

        void OnDisable() { Stop(); }
    }

    public enum AvatarTarget { Root, RightFoot, LeftHand, RightHand }

    public struct AnimatorStateInfo
    {
        readonly string nameValue;
        readonly float normalizedTimeValue;

        internal AnimatorStateInfo(string name, float normalizedTime)
        {
            nameValue = name;
            normalizedTimeValue = normalizedTime;
        }

        /// <summary>Time in the state over its length; a state of length 0 is at its end (1) once any time has passed.</summary>
        public float normalizedTime { get { return normalizedTimeValue; } }

        public bool IsName(string name) { return name == nameValue; }
    }

    /// <summary>
    /// Keeps the state that plays (one layer), its time advancing with game time at speed while the
    /// Animator is enabled. Its states have no clips (length 0) and there are no transitions: Play
    /// switches at once. Nothing is posed or moved.
    /// </summary>
    public sealed class Animator : Behaviour
    {
        string stateName = "";
        float stateTime;
        bool stopped;
        float speedValue = 1f;

        public float speed { set { speedValue = value; } }

        float NormalizedTime() { return stateTime > 0f ? 1f : 0f; }

        /// <summary>Switches to the state, at its start.</summary>
        public void Play(string stateName)
        {
            this.stateName = stateName;
            stopped = false;
            stateTime = 0f;
        }

        public void Stop() { stopped = true; }

        /// <summary>Back to the default state at its start.</summary>
        public void Rebind()
        {
            stateName = "";
            stateTime = 0f;
            stopped = false;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(stateName, NormalizedTime());
        }

        public bool IsInTransition(int layerIndex) { return false; }

        /// <summary>The parameters drive no transitions here, so setting one changes nothing.</summary>
        public void SetFloat(string name, float value) { }

        public void SetBool(string name, bool value) { }

        public void SetTrigger(string name) { }

        /// <summary>No match is ever started (nothing is moved), so there is none to end.</summary>
        public void InterruptMatchTarget(bool completeMatch = true) { }

        void Update()
        {
            if (!stopped) stateTime += Time.deltaTime * speedValue;
        }
    }
}
