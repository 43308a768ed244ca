// Stand-in for Unity's legacy Animation and its clips and states, and for the Animator: they keep
// state only (what plays, its time and normalizedTime advancing with game time); nothing moves.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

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

        public WrapMode wrapMode { get; set; }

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
            wrapMode = clip.wrapMode;
        }

        public AnimationClip clip { get { return clipValue; } }

        public string name { get { return nameValue; } }

        public bool enabled { get; set; }

        public float time { get; set; }

        public float speed { get; set; } = 1f;

        public float weight { get; set; }

        public int layer { get; set; }

        public WrapMode wrapMode { get; set; }

        public float length { get { return clipValue.length; } }

        /// <summary>time over length; a clip of length 0 is at its end (1) once any time has passed.</summary>
        public float normalizedTime
        {
            get { return length > 0f ? time / length : time > 0f ? 1f : 0f; }
            set { time = value * length; }
        }

        /// <summary>Moves the time on; false when a clip that does not loop has come to its end.</summary>
        internal bool Advance(float dt)
        {
            float step = dt * speed;
            time += step;
            if (step == 0f) return true;
            switch (wrapMode)
            {
                case WrapMode.Loop:
                case WrapMode.PingPong:
                    return true;
                case WrapMode.ClampForever:
                    time = Mathf.Clamp(time, 0f, length);
                    return true;
                default:
                    return step > 0f ? time < length : time > 0f;
            }
        }
    }

    /// <summary>
    /// Legacy animation player. Headless there is no art, so a clip or state asked for by a name it does
    /// not have is a blank clip of that name (length 0): it plays, and ends at the next frame unless it loops.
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

    public class RuntimeAnimatorController : Object
    {
        /// <summary>The clips of its states, found by the state's name; a state with no clip here has length 0.</summary>
        internal AnimationClip[] clips = new AnimationClip[0];
    }

    public sealed class Avatar : Object { }

    public enum AvatarTarget { Root = 0, Body = 1, LeftFoot = 2, RightFoot = 3, LeftHand = 4, RightHand = 5 }

    public enum AvatarIKGoal { LeftFoot = 0, RightFoot = 1, LeftHand = 2, RightHand = 3 }

    public struct MatchTargetWeightMask
    {
        public MatchTargetWeightMask(Vector3 positionXYZWeight, float rotationWeight)
        {
            this.positionXYZWeight = positionXYZWeight;
            this.rotationWeight = rotationWeight;
        }

        public Vector3 positionXYZWeight { get; set; }

        public float rotationWeight { get; set; }
    }

    public struct AnimatorStateInfo
    {
        readonly string nameValue;
        readonly float normalizedTimeValue;
        readonly float lengthValue;

        internal AnimatorStateInfo(string name, float normalizedTime, float length)
        {
            nameValue = name;
            normalizedTimeValue = normalizedTime;
            lengthValue = length;
        }

        /// <summary>Time in the state over its length; a state of length 0 is at its end (1) once any time has passed.</summary>
        public float normalizedTime { get { return normalizedTimeValue; } }

        public float length { get { return lengthValue; } }

        public bool IsName(string name) { return name == nameValue; }
    }

    /// <summary>
    /// Keeps the state that plays (one layer), its time advancing with game time at speed while the
    /// Animator is enabled, the parameters, and the IK and target-matching requests. There are no
    /// transitions: Play and CrossFade switch at once. Nothing is posed or moved.
    /// </summary>
    public sealed class Animator : Behaviour
    {
        string stateName = "";
        float stateTime;
        bool stopped;
        float speedValue = 1f;
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly Vector3[] ikPositions = new Vector3[4];
        readonly Quaternion[] ikRotations = new Quaternion[4];
        readonly float[] ikPositionWeights = new float[4];
        readonly float[] ikRotationWeights = new float[4];
        readonly HashSet<string> triggers = new HashSet<string>();
        bool matching;
        float matchEnd;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public Avatar avatar { get; set; }

        public bool applyRootMotion { get; set; }

        public float speed { get { return speedValue; } set { speedValue = value; } }

        public int layerCount { get { return 1; } }

        public bool isMatchingTarget { get { return matching; } }

        float StateLength()
        {
            AnimationClip clip = runtimeAnimatorController == null ? null
                : runtimeAnimatorController.clips.FirstOrDefault(c => c != null && c.name == stateName);
            return clip == null ? 0f : clip.length;
        }

        float NormalizedTime()
        {
            float length = StateLength();
            return length > 0f ? stateTime / length : stateTime > 0f ? 1f : 0f;
        }

        /// <summary>Switches to the state; normalizedTime (when given) sets where in it to start.</summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            this.stateName = stateName;
            stopped = false;
            float start = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
            stateTime = start * StateLength();
        }

        public void CrossFade(string stateName, float transitionDuration) { Play(stateName); }

        public void Stop() { stopped = true; }

        /// <summary>Back to the default state at its start, triggers cleared, matching ended.</summary>
        public void Rebind()
        {
            stateName = "";
            stateTime = 0f;
            stopped = false;
            matching = false;
            triggers.Clear();
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(stateName, NormalizedTime(), StateLength());
        }

        public bool IsInTransition(int layerIndex) { return false; }

        public void SetFloat(string name, float value) { floats[name] = value; }

        public void SetFloat(string name, float value, float dampTime, float deltaTime) { floats[name] = value; }

        public float GetFloat(string name) { return floats.TryGetValue(name, out float v) ? v : 0f; }

        public void SetInteger(string name, int value) { ints[name] = value; }

        public int GetInteger(string name) { return ints.TryGetValue(name, out int v) ? v : 0; }

        public void SetBool(string name, bool value) { bools[name] = value; }

        public bool GetBool(string name) { return bools.TryGetValue(name, out bool v) && v; }

        /// <summary>A trigger stays set until reset: with no transitions nothing consumes it.</summary>
        public void SetTrigger(string name) { triggers.Add(name); }

        public void ResetTrigger(string name) { triggers.Remove(name); }

        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) { ikPositions[(int)goal] = goalPosition; }

        public void SetIKPositionWeight(AvatarIKGoal goal, float value) { ikPositionWeights[(int)goal] = Mathf.Clamp01(value); }

        public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation) { ikRotations[(int)goal] = goalRotation; }

        public void SetIKRotationWeight(AvatarIKGoal goal, float value) { ikRotationWeights[(int)goal] = Mathf.Clamp01(value); }

        /// <summary>Starts a match (nothing is moved); it lasts until the state reaches targetNormalizedTime or it is interrupted.</summary>
        public void MatchTarget(Vector3 matchPosition, Quaternion matchRotation, AvatarTarget targetBodyPart,
            MatchTargetWeightMask weightMask, float startNormalizedTime, float targetNormalizedTime = 1f)
        {
            matchEnd = targetNormalizedTime;
            matching = true;
        }

        public void InterruptMatchTarget(bool completeMatch = true) { matching = false; }

        void Update()
        {
            if (!stopped) stateTime += Time.deltaTime * speedValue;
            if (matching && NormalizedTime() >= matchEnd) matching = false;
        }
    }
}
