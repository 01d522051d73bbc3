// Stand-in for UnityEngine's AudioClip, AudioSource and AudioListener: play state and time advance in real time and run out at the clip's end unless looping; nothing is heard.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Tells a stand-in component when it becomes live (object active and component enabled) and when it stopped being
    /// so, as Unity's OnEnable/OnDisable would. Activate runs from EngineEnabled, which the core's Refresh reads just
    /// before it makes a component live: 1, or 2 when a deactivation went unseen. Observe runs at ticks, API calls and
    /// (ParticleSystem) EngineDisabled: -1 once the component is no longer live, 1 when a script reaches it before its
    /// own Refresh made it live.
    /// </summary>
    internal struct LiveWatch
    {
        bool m_Live, m_Early;
        internal int Activate(Component c)
        {
            if (c.m_Live) return 0;
            if (m_Early) { m_Early = false; return 0; }
            int r = m_Live ? 2 : 1;
            m_Live = true;
            return r;
        }
        internal int Observe(Component c, bool enabled)
        {
            bool live = !c.m_Destroyed && c.gameObject != null && c.gameObject.activeInHierarchy && enabled;
            if (live && !m_Live && !c.m_Live) { m_Live = m_Early = true; return 1; }
            if (live || !m_Live) return 0;
            m_Live = m_Early = false;
            return -1;
        }
    }

    public sealed class AudioClip : Object
    {
        int m_Samples, m_Frequency = 44100;
        public int frequency => m_Frequency;
        /// <summary>Seconds; settable for the host (sets the sample count).</summary>
        public float length { get => m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f; set => m_Samples = (int)Math.Round(Math.Max(0f, value) * m_Frequency); }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, m_Samples = Math.Max(0, lengthSamples), m_Frequency = frequency };
    }

    public sealed class AudioListener : Behaviour
    {
        public static bool pause;
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, mute, bypassEffects, bypassListenerEffects, bypassReverbZones, ignoreListenerPause, ignoreListenerVolume, spatialize;
        public bool playOnAwake = true;
        public float volume = 1f, pitch = 1f, panStereo, spatialBlend, reverbZoneMix = 1f, dopplerLevel = 1f, spread, minDistance = 1f, maxDistance = 500f;
        bool m_Playing, m_Paused;
        float m_Time, m_Delay;
        LiveWatch m_Watch;

        /// <summary>Playing stops when the source is disabled; playOnAwake starts the clip when it is enabled.</summary>
        void Sync() => Apply(m_Watch.Observe(this, enabled));
        void Apply(int r)
        {
            if (r < 0 || r == 2) Halt();
            if (r > 0 && playOnAwake && clip != null) { m_Playing = true; m_Paused = false; m_Delay = 0f; }
        }
        internal override bool EngineEnabled { get { bool e = base.EngineEnabled; if (e) Apply(m_Watch.Activate(this)); return e; } }

        public bool isPlaying { get { Sync(); return m_Playing && !m_Paused; } }
        public float time { get => m_Time; set => m_Time = clip != null ? Mathf.Clamp(value, 0f, clip.length) : 0f; }

        public void Play() { Sync(); if (clip == null || !isActiveAndEnabled) return; m_Playing = true; m_Paused = false; m_Delay = 0f; }
        public void Play(ulong delay) { Play(); m_Delay = clip != null ? (float)delay / clip.frequency : 0f; }
        public void PlayDelayed(float delay) { Play(); m_Delay = Math.Max(0f, delay); }
        public void Stop() { Sync(); Halt(); }
        void Halt() { m_Playing = m_Paused = false; m_Time = 0f; m_Delay = 0f; }

        internal override void EngineTick(float deltaTime)
        {
            Sync();
            if (!m_Playing || m_Paused || !enabled) return;
            if (AudioListener.pause && !ignoreListenerPause) return;
            float dt = Time.unscaledDeltaTime;
            if (m_Delay > 0f) { m_Delay -= dt; if (m_Delay > 0f) return; dt = -m_Delay; m_Delay = 0f; }
            if (clip == null) { Halt(); return; }
            float len = clip.length;
            m_Time += dt * Math.Abs(pitch);
            if (m_Time < len) return;
            if (loop && len > 0f) m_Time %= len;
            else Halt();
        }
        internal override void EngineCopyFrom(Component source, Func<Object, Object> remap)
        {
            base.EngineCopyFrom(source, remap);
            m_Playing = m_Paused = false; m_Time = m_Delay = 0f; m_Watch = default(LiveWatch);
        }
    }
}
