// Stand-in for Unity's audio: clips, sources and the listener keep state only (what plays, for how long); nothing sounds.
using System;

namespace UnityEngine
{
    public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }

    /// <summary>A clip without data has length 0.</summary>
    public sealed class AudioClip : Object
    {
        float lengthValue;

        internal AudioClip() { }

        internal AudioClip(string name, float length)
        {
            this.name = name;
            lengthValue = length;
        }

        /// <summary>Its length in seconds.</summary>
        public float length { get { return lengthValue; } }
    }

    /// <summary>
    /// Plays a clip in game time: isPlaying is true from Play() until Stop(), or, for a clip that does not
    /// loop, until its length (at its pitch) has passed in scaled time; a clip of length 0 plays until the
    /// next frame. PlayOneShot sounds alongside without changing the clip. Disabling the source stops it;
    /// enabling it plays the clip when playOnAwake is set.
    /// </summary>
    public sealed class AudioSource : Behaviour
    {
        AudioClip clipValue;
        float volumeValue = 1f;
        float pitchValue = 1f;
        bool loopValue;
        bool muteValue;
        bool playOnAwakeValue = true;
        float spatialBlendValue;
        AudioRolloffMode rolloffModeValue = AudioRolloffMode.Logarithmic;
        float minDistanceValue = 1f;
        float maxDistanceValue = 500f;

        bool playing;
        bool paused;
        float startedAt;
        float pausedPosition;
        float oneShotAt = float.NegativeInfinity;
        float oneShotUntil = float.NegativeInfinity;
        AudioClip lastOneShot;

        public AudioClip clip { get { return clipValue; } set { clipValue = value; } }

        public float volume { get { return volumeValue; } set { volumeValue = Mathf.Clamp01(value); } }

        public float pitch { get { return pitchValue; } set { pitchValue = value; } }

        public bool loop { get { return loopValue; } set { loopValue = value; } }

        public bool mute { get { return muteValue; } set { muteValue = value; } }

        public bool playOnAwake { get { return playOnAwakeValue; } set { playOnAwakeValue = value; } }

        public float spatialBlend { get { return spatialBlendValue; } set { spatialBlendValue = Mathf.Clamp01(value); } }

        public AudioRolloffMode rolloffMode { get { return rolloffModeValue; } set { rolloffModeValue = value; } }

        public float minDistance { get { return minDistanceValue; } set { minDistanceValue = Math.Max(0f, value); } }

        public float maxDistance { get { return maxDistanceValue; } set { maxDistanceValue = Math.Max(0f, value); } }

        public bool isPlaying { get { return (playing && !paused && !Finished()) || OneShotSounding(); } }

        /// <summary>The position in the clip, in seconds.</summary>
        public float time
        {
            get
            {
                if (paused) return pausedPosition;
                if (!playing || clipValue == null) return 0f;
                float position = Elapsed();
                float length = clipValue.length;
                if (length <= 0f) return 0f;
                return loopValue ? position % length : Math.Min(position, length);
            }
            set
            {
                if (paused) pausedPosition = value;
                else if (playing) startedAt = Time.time - (pitchValue != 0f ? value / Math.Abs(pitchValue) : 0f);
            }
        }

        /// <summary>The clip of the last PlayOneShot.</summary>
        internal AudioClip lastOneShotClip { get { return lastOneShot; } }

        float Elapsed() { return Math.Max(0f, Time.time - startedAt) * Math.Abs(pitchValue); }

        bool Finished()
        {
            if (loopValue || clipValue == null) return false;
            if (Time.time <= startedAt) return false;
            return Elapsed() >= clipValue.length;
        }

        bool OneShotSounding() { return Time.time < oneShotUntil || Time.time == oneShotAt; }

        public void Play()
        {
            if (clipValue == null) return;
            playing = true;
            paused = false;
            startedAt = Time.time;
        }

        /// <summary>Plays after the delay in seconds; the source counts as playing from the call.</summary>
        public void PlayDelayed(float delay)
        {
            Play();
            if (playing) startedAt = Time.time + Math.Max(0f, delay);
        }

        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) { Debug.LogError("PlayOneShot was called with a null AudioClip."); return; }
            lastOneShot = clip;
            float duration = clip.length <= 0f ? 0f : pitchValue != 0f ? clip.length / Math.Abs(pitchValue) : float.PositiveInfinity;
            oneShotAt = Time.time;
            oneShotUntil = Math.Max(oneShotUntil, Time.time + duration);
        }

        public void Stop()
        {
            playing = false;
            paused = false;
            oneShotAt = oneShotUntil = float.NegativeInfinity;
        }

        public void Pause()
        {
            if (!playing || paused) return;
            pausedPosition = time;
            paused = true;
        }

        void Awake()
        {
            playing = paused = false;
            oneShotAt = oneShotUntil = float.NegativeInfinity;
        }

        void OnEnable()
        {
            if (playOnAwakeValue && clipValue != null) Play();
        }

        void OnDisable() { Stop(); }
    }

    public sealed class AudioListener : Behaviour
    {
        static float volumeValue = 1f;

        /// <summary>The volume of all sound, 0 to 1.</summary>
        public static float volume { get { return volumeValue; } set { volumeValue = Mathf.Clamp01(value); } }

        public static bool pause { get; set; }

        internal static void Reset()
        {
            volumeValue = 1f;
            pause = false;
        }
    }
}
