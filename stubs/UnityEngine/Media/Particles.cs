// Stand-in for UnityEngine's ParticleSystem: play/emit state and particle counts advance with time (nothing is drawn); modules are structs that write through to the system like Unity's.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemCurveMode { Constant = 0, Curve = 1, TwoCurves = 2, TwoConstants = 3 }
    public enum ParticleSystemGradientMode { Color = 0, Gradient = 1, TwoColors = 2, TwoGradients = 3, RandomColor = 4 }
    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }

    public sealed class ParticleSystem : Component
    {
        [Serializable]
        public struct MinMaxCurve
        {
            public ParticleSystemCurveMode mode;
            public float constantMin, constantMax, curveMultiplier;
            public AnimationCurve curveMin, curveMax;
            public MinMaxCurve(float constant) : this() { mode = ParticleSystemCurveMode.Constant; constantMax = constant; curveMultiplier = 1f; }
            public MinMaxCurve(float min, float max) : this() { mode = ParticleSystemCurveMode.TwoConstants; constantMin = min; constantMax = max; curveMultiplier = 1f; }
            public float constant { get => constantMax; set => constantMax = value; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
            public float Evaluate(float time) => Evaluate(time, 1f);
            public float Evaluate(float time, float lerpFactor)
            {
                switch (mode)
                {
                    case ParticleSystemCurveMode.Constant: return constantMax;
                    case ParticleSystemCurveMode.TwoConstants: return constantMin + (constantMax - constantMin) * lerpFactor;
                    case ParticleSystemCurveMode.Curve: return curveMax != null ? curveMax.Evaluate(time) * curveMultiplier : curveMultiplier;
                    default:
                        float a = curveMin != null ? curveMin.Evaluate(time) : 0f, b = curveMax != null ? curveMax.Evaluate(time) : 0f;
                        return (a + (b - a) * lerpFactor) * curveMultiplier;
                }
            }
            internal float Max => Math.Max(Evaluate(0f), Evaluate(1f));
            internal float Multiplier => mode == ParticleSystemCurveMode.Constant || mode == ParticleSystemCurveMode.TwoConstants ? constantMax : curveMultiplier;
            internal MinMaxCurve WithMultiplier(float v)
            {
                var c = this;
                if (mode == ParticleSystemCurveMode.Constant) c.constantMax = v;
                else if (mode == ParticleSystemCurveMode.TwoConstants) { c.constantMin = constantMax != 0f ? constantMin * v / constantMax : v; c.constantMax = v; }
                else c.curveMultiplier = v;
                return c;
            }
        }

        [Serializable]
        public struct MinMaxGradient
        {
            public ParticleSystemGradientMode mode;
            public Color colorMin, colorMax;
            public MinMaxGradient(Color color) : this() { mode = ParticleSystemGradientMode.Color; colorMin = colorMax = color; }
            public MinMaxGradient(Color min, Color max) : this() { mode = ParticleSystemGradientMode.TwoColors; colorMin = min; colorMax = max; }
            public Color color { get => colorMax; set => colorMax = value; }
            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }

        [Serializable]
        public struct Burst
        {
            public float time, repeatInterval, probability;
            public MinMaxCurve count;
            public int cycleCount;
            public Burst(float time, MinMaxCurve count) : this(time, count, 1, 0.01f) { }
            public Burst(float time, MinMaxCurve count, int cycleCount, float repeatInterval)
            { this.time = time; this.count = count; this.cycleCount = cycleCount; this.repeatInterval = repeatInterval; probability = 1f; }
        }

        [Serializable]
        internal class MainData
        {
            public float duration = 5f;
            public bool loop = true, playOnAwake = true;
            public MinMaxCurve startDelay = 0f, startLifetime = 5f, startSpeed = 5f, startSize = 1f;
            public MinMaxGradient startColor = Color.white;
        }
        [Serializable]
        internal class EmissionData
        {
            public bool enabled = true;
            public MinMaxCurve rateOverTime = 10f;
            public Burst[] bursts = new Burst[0];
        }
        [Serializable]
        internal class ShapeData
        {
            public bool enabled = true;
            public float radius = 1f;
            public Vector3 position;
        }
        [Serializable]
        internal class TrailData
        {
            public bool enabled;
            public MinMaxCurve lifetime = 1f;
        }

        public struct MainModule
        {
            readonly MainData d;
            internal MainModule(MainData data) { d = data; }
            public float duration { get => d.duration; set => d.duration = Math.Max(0.05f, value); }
            public bool loop { get => d.loop; set => d.loop = value; }
            public bool playOnAwake { get => d.playOnAwake; set => d.playOnAwake = value; }
            public MinMaxCurve startLifetime { get => d.startLifetime; set => d.startLifetime = value; }
            public MinMaxCurve startSpeed { get => d.startSpeed; set => d.startSpeed = value; }
            public MinMaxCurve startSize { get => d.startSize; set => d.startSize = value; }
            public MinMaxGradient startColor { get => d.startColor; set => d.startColor = value; }
        }

        public struct EmissionModule
        {
            readonly EmissionData d;
            internal EmissionModule(EmissionData data) { d = data; }
            public bool enabled { get => d.enabled; set => d.enabled = value; }
            public MinMaxCurve rateOverTime { get => d.rateOverTime; set => d.rateOverTime = value; }
            public float rateOverTimeMultiplier { get => d.rateOverTime.Multiplier; set => d.rateOverTime = d.rateOverTime.WithMultiplier(value); }
            public int burstCount { get => d.bursts.Length; set => Array.Resize(ref d.bursts, Math.Max(0, value)); }
            public void SetBurst(int index, Burst burst) { if (index >= d.bursts.Length) burstCount = index + 1; d.bursts[index] = burst; }
        }

        public struct ShapeModule
        {
            readonly ShapeData d;
            internal ShapeModule(ShapeData data) { d = data; }
            public bool enabled { get => d.enabled; set => d.enabled = value; }
            public float radius { get => d.radius; set => d.radius = value; }
            public Vector3 position { get => d.position; set => d.position = value; }
        }

        public struct TrailModule
        {
            readonly TrailData d;
            internal TrailModule(TrailData data) { d = data; }
            public bool enabled { get => d.enabled; set => d.enabled = value; }
            public MinMaxCurve lifetime { get => d.lifetime; set => d.lifetime = value; }
        }

        MainData m_Main = new MainData();
        EmissionData m_Emission = new EmissionData();
        ShapeData m_Shape = new ShapeData();
        TrailData m_Trails = new TrailData();

        public MainModule main => new MainModule(m_Main);
        public EmissionModule emission => new EmissionModule(m_Emission);
        public ShapeModule shape => new ShapeModule(m_Shape);
        public TrailModule trails => new TrailModule(m_Trails);

        // Legacy (pre-5.5) properties, mapped onto the modules.
        public float startDelay { get => m_Main.startDelay.constant; set => m_Main.startDelay = value; }
        public float duration => m_Main.duration;
        public bool playOnAwake { get => m_Main.playOnAwake; set => m_Main.playOnAwake = value; }

        // Run state: remaining lifetimes of the live particles stand in for the particles.
        LiveWatch m_Watch;
        bool m_Playing, m_Emitting, m_Paused;
        float m_Time, m_DelayLeft, m_RateAcc;
        List<float> m_Particles = new List<float>();

        /// <summary>Deactivation stops and clears the system; activation plays it when playOnAwake.</summary>
        void Sync() => Apply(m_Watch.Observe(this, true));
        internal override bool EngineEnabled { get { Apply(m_Watch.Activate(this)); return true; } }
        internal override void EngineDisabled() => Sync();
        void Apply(int r)
        {
            if (r < 0 || r == 2) { m_Playing = m_Emitting = m_Paused = false; m_Time = 0f; m_Particles.Clear(); }
            if (r > 0 && m_Main.playOnAwake) PlaySelf();
        }

        public bool isPlaying { get { Sync(); return m_Playing && !m_Paused; } }
        public bool isPaused => m_Paused;
        public float time { get => m_Time; set => m_Time = Mathf.Clamp(value, 0f, m_Main.duration); }

        List<ParticleSystem> Family(bool withChildren)
        {
            Sync();
            var l = new List<ParticleSystem> { this };
            if (withChildren) foreach (var p in GetComponentsInChildren<ParticleSystem>()) if (p != this) { p.Sync(); l.Add(p); }
            return l;
        }

        public void Play() => Play(true);
        public void Play(bool withChildren) { foreach (var p in Family(withChildren)) p.PlaySelf(); }
        void PlaySelf()
        {
            if (!gameObject.activeInHierarchy) return;
            if (m_Paused) { m_Paused = false; if (m_Playing) return; }
            if (m_Playing && m_Emitting) return;
            m_Playing = m_Emitting = true;
            m_Time = 0f; m_RateAcc = 0f;
            // Ranges take their midpoint here, because lerp is 0.5: TwoConstants 1 and 3 give a
            // start delay of exactly 2. Unity picks a random value between the two each time the
            // system plays.
            m_DelayLeft = m_Main.startDelay.Evaluate(0f, 0.5f);
        }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
        {
            foreach (var p in Family(withChildren))
            {
                p.m_Emitting = false; p.m_Paused = false; p.m_Time = 0f;
                if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) p.m_Particles.Clear();
                p.CheckFinished();
            }
        }
        public void Pause(bool withChildren = true) { foreach (var p in Family(withChildren)) if (p.m_Playing) p.m_Paused = true; }
        public void Clear(bool withChildren = true) { foreach (var p in Family(withChildren)) { p.m_Particles.Clear(); p.CheckFinished(); } }
        public void Emit(int count) { Sync(); if (gameObject.activeInHierarchy) Spawn(count); }
        public void Simulate(float t, bool withChildren = true, bool restart = true, bool fixedTimeStep = true)
        {
            foreach (var p in Family(withChildren))
            {
                if (restart) { p.m_Particles.Clear(); p.m_Playing = p.m_Emitting = false; p.m_Paused = false; }
                if (!p.m_Playing) p.PlaySelf();
                p.m_Paused = false;
                p.Advance(t);
                if (p.m_Playing) p.m_Paused = true;
            }
        }

        /// <summary>
        /// This limit is fixed, since there is no main.maxParticles to change it. Emit and emission
        /// stop adding particles once 1000 are alive.
        /// </summary>
        const int MaxParticles = 1000; // Unity's default main.maxParticles
        void Spawn(int n)
        {
            n = Math.Min(n, MaxParticles - m_Particles.Count);
            // Every particle gets the same life: the larger of the start lifetime at times 0 and
            // 1, each evaluated with lerp 1, which is the top of a range. Unity picks a lifetime
            // for each particle from the curve at the system's current time, at random between two
            // constants or curves.
            float life = m_Main.startLifetime.Max;
            for (int i = 0; i < n; i++) m_Particles.Add(life);
        }

        void Advance(float dt)
        {
            for (int i = m_Particles.Count - 1; i >= 0; i--) if ((m_Particles[i] -= dt) <= 0f) m_Particles.RemoveAt(i);
            if (m_Playing && m_Emitting)
            {
                if (m_DelayLeft > 0f) { m_DelayLeft -= dt; dt = m_DelayLeft < 0f ? -m_DelayLeft : 0f; if (m_DelayLeft < 0f) m_DelayLeft = 0f; }
                float dur = Math.Max(0.05f, m_Main.duration), t0 = m_Time, t1 = m_Time + dt;
                while (dt > 0f)
                {
                    float end = Math.Min(t1, dur);
                    if (m_Emission.enabled)
                    {
                        // The rate is sampled once per step, at the step's start, with ranges at
                        // their midpoint. Unity varies it over time and picks at random between
                        // the two values.
                        m_RateAcc += m_Emission.rateOverTime.Evaluate(t0 / dur, 0.5f) * (end - t0);
                        int n = (int)m_RateAcc; m_RateAcc -= n; Spawn(n);
                        foreach (var b in m_Emission.bursts)
                            if (b.time >= t0 && b.time < end) Spawn((int)Math.Round(b.count.Evaluate(0f, 0.5f)));
                    }
                    if (t1 < dur) { m_Time = t1; break; }
                    if (!m_Main.loop) { m_Time = dur; m_Emitting = false; break; }
                    t1 -= dur; t0 = 0f; dt = t1;
                    if (t1 <= 0f) { m_Time = 0f; break; }
                }
            }
            CheckFinished();
        }

        void CheckFinished()
        {
            if (!m_Playing || m_Emitting || m_Particles.Count > 0) return;
            m_Playing = m_Paused = false; m_Time = 0f;
        }

        internal override void EngineTick(float deltaTime)
        {
            Sync();
            if (m_Paused || (!m_Playing && m_Particles.Count == 0)) return;
            Advance(deltaTime);
        }
        internal override void EngineCopyFrom(Component source, Func<Object, Object> remap)
        {
            base.EngineCopyFrom(source, remap); // deep-copies the [Serializable] module data; the run state starts fresh
            m_Playing = m_Emitting = m_Paused = false; m_Time = m_DelayLeft = m_RateAcc = 0f;
            m_Particles = new List<float>();
            m_Watch = default(LiveWatch);
        }
    }
}
