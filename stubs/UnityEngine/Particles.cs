// Stand-in for Unity's ParticleSystem (Shuriken) and Gradient: a system keeps state only (playing,
// its time, and a plain list of particles that are emitted, age and die); nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Emits emissionRate particles a second while it plays (for duration seconds, or on and on when it
    /// loops); each one leaves the system's position along its forward at startSpeed and lives
    /// startLifetime seconds. A system that does not loop stops playing when its duration is over and its
    /// last particle has died. Activation plays it when playOnAwake is set; deactivation stops and clears it.
    /// Headless it runs as a Behaviour so that the player's frames move it on.
    /// </summary>
    public sealed class ParticleSystem : Behaviour
    {
        public struct Particle
        {
            internal Vector3 velocity;

            public Vector3 position { get; set; }

            /// <summary>The seconds it has left to live.</summary>
            public float lifetime { get; set; }
        }

        const int MaxParticles = 1000;
        readonly List<Particle> particles = new List<Particle>();
        bool playing;
        bool paused;
        float time;
        float toEmit;

        public float duration { get; set; } = 5f;

        public bool loop { get; set; } = true;

        public bool playOnAwake { get; set; } = true;

        public float startLifetime { get; set; } = 5f;

        public float startSpeed { get; set; } = 5f;

        /// <summary>Particles a second.</summary>
        public float emissionRate { get; set; } = 10f;

        public bool enableEmission { get; set; } = true;

        public bool isPlaying { get { return playing && !paused; } }

        public int particleCount { get { return particles.Count; } }

        IEnumerable<ParticleSystem> Systems(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }

        public void Play() { Play(true); }

        /// <summary>Starts from the beginning, or goes on where a pause left it.</summary>
        public void Play(bool withChildren)
        {
            foreach (ParticleSystem s in Systems(withChildren))
            {
                if (!s.playing) { s.time = 0f; s.toEmit = 0f; }
                s.playing = true;
                s.paused = false;
            }
        }

        /// <summary>Stops emitting; the particles out live on until their time is up.</summary>
        public void Stop() { Stop(true); }

        public void Stop(bool withChildren)
        {
            foreach (ParticleSystem s in Systems(withChildren)) { s.playing = false; s.paused = false; }
        }

        public void Clear() { Clear(true); }

        public void Clear(bool withChildren)
        {
            foreach (ParticleSystem s in Systems(withChildren)) s.particles.Clear();
        }

        public bool IsAlive() { return IsAlive(true); }

        /// <summary>Playing, or with particles still out.</summary>
        public bool IsAlive(bool withChildren)
        {
            return Systems(withChildren).Any(s => s.playing || s.particles.Count > 0);
        }

        public void Emit(int count)
        {
            for (int i = 0; i < count && particles.Count < MaxParticles; i++)
                particles.Add(new Particle { position = transform.position, velocity = transform.forward * startSpeed, lifetime = startLifetime });
        }

        /// <summary>Runs t seconds at once from the start, and leaves the system paused, as Unity does.</summary>
        public void Simulate(float t) { Simulate(t, true); }

        public void Simulate(float t, bool withChildren)
        {
            foreach (ParticleSystem s in Systems(withChildren))
            {
                s.particles.Clear();
                s.time = 0f;
                s.toEmit = 0f;
                s.playing = true;
                s.paused = false;
                s.Advance(t);
                s.paused = s.playing;
            }
        }

        /// <summary>Copies the live particles into the array; gives how many it copied.</summary>
        public int GetParticles(Particle[] particles)
        {
            int n = Math.Min(particles.Length, this.particles.Count);
            this.particles.CopyTo(0, particles, 0, n);
            return n;
        }

        /// <summary>The first size particles of the array become the system's; those with no lifetime left die.</summary>
        public void SetParticles(Particle[] particles, int size)
        {
            this.particles.Clear();
            for (int i = 0; i < size && i < particles.Length; i++)
                if (particles[i].lifetime > 0f) this.particles.Add(particles[i]);
        }

        void Advance(float dt)
        {
            if (paused || dt <= 0f) return;
            for (int i = particles.Count - 1; i >= 0; i--)
            {
                Particle p = particles[i];
                p.lifetime -= dt;
                p.position += p.velocity * dt;
                if (p.lifetime <= 0f) particles.RemoveAt(i); else particles[i] = p;
            }
            if (!playing) return;
            float emitting = loop ? dt : Math.Max(0f, Math.Min(dt, duration - time));
            time += dt;
            if (enableEmission && emitting > 0f)
            {
                toEmit += emissionRate * emitting;
                int whole = (int)toEmit;
                toEmit -= whole;
                Emit(whole);
            }
            if (!loop && time >= duration && particles.Count == 0) playing = false;
        }

        void Update() { Advance(Time.deltaTime); }

        void OnEnable() { if (playOnAwake) Play(false); }

        void OnDisable()
        {
            playing = paused = false;
            particles.Clear();
        }
    }

    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color col, float time)
        {
            color = col;
            this.time = time;
        }
    }

    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;

        public GradientAlphaKey(float alpha, float time)
        {
            this.alpha = alpha;
            this.time = time;
        }
    }

    /// <summary>Colour keys and alpha keys over 0..1, blended linearly; white and opaque when new.</summary>
    [Serializable]
    public class Gradient
    {
        GradientColorKey[] colorKeysValue = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        GradientAlphaKey[] alphaKeysValue = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

        public GradientColorKey[] colorKeys
        {
            get { return (GradientColorKey[])colorKeysValue.Clone(); }
            set { colorKeysValue = value == null ? new GradientColorKey[0] : value.OrderBy(k => k.time).ToArray(); }
        }

        public GradientAlphaKey[] alphaKeys
        {
            get { return (GradientAlphaKey[])alphaKeysValue.Clone(); }
            set { alphaKeysValue = value == null ? new GradientAlphaKey[0] : value.OrderBy(k => k.time).ToArray(); }
        }

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            this.colorKeys = colorKeys;
            this.alphaKeys = alphaKeys;
        }

        public Color Evaluate(float time)
        {
            float t = Mathf.Clamp01(time);
            Color c = Color.white;
            int n = colorKeysValue.Length;
            if (n > 0)
            {
                int i = 0;
                while (i < n && colorKeysValue[i].time < t) i++;
                if (i == 0) c = colorKeysValue[0].color;
                else if (i == n) c = colorKeysValue[n - 1].color;
                else
                {
                    GradientColorKey a = colorKeysValue[i - 1], b = colorKeysValue[i];
                    c = Color.Lerp(a.color, b.color, b.time > a.time ? (t - a.time) / (b.time - a.time) : 1f);
                }
            }
            float alpha = 1f;
            n = alphaKeysValue.Length;
            if (n > 0)
            {
                int i = 0;
                while (i < n && alphaKeysValue[i].time < t) i++;
                if (i == 0) alpha = alphaKeysValue[0].alpha;
                else if (i == n) alpha = alphaKeysValue[n - 1].alpha;
                else
                {
                    GradientAlphaKey a = alphaKeysValue[i - 1], b = alphaKeysValue[i];
                    alpha = Mathf.Lerp(a.alpha, b.alpha, b.time > a.time ? (t - a.time) / (b.time - a.time) : 1f);
                }
            }
            return new Color(c.r, c.g, c.b, alpha);
        }
    }
}
