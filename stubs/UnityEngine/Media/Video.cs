// Stand-in for UnityEngine.Video (VideoPlayer, VideoClip and their enums): playback time advances and raises the player's events (started, frameReady, loopPointReached...); nothing is decoded or shown.
using System;

namespace UnityEngine.Video
{
    public enum VideoSource { VideoClip = 0, Url = 1 }
    public enum VideoRenderMode { CameraFarPlane = 0, CameraNearPlane = 1, RenderTexture = 2, MaterialOverride = 3, APIOnly = 4 }
    public enum VideoAspectRatio { NoScaling = 0, FitVertically = 1, FitHorizontally = 2, FitInside = 3, FitOutside = 4, Stretch = 5 }

    public sealed class VideoClip : Object
    {
        public VideoClip() { }
        /// <summary>For the host: a clip of the given length in seconds.</summary>
        public VideoClip(string name, double length, double frameRate = 30.0) { this.name = name; this.length = length; this.frameRate = frameRate; }
        public double length { get; set; }
        public double frameRate { get; set; } = 30.0;
    }

    public sealed class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public delegate void FrameReadyEventHandler(VideoPlayer source, long frameIdx);

        public event EventHandler prepareCompleted, started, loopPointReached, seekCompleted;
        public event FrameReadyEventHandler frameReady, frameDropped;

        VideoClip m_Clip;
        string m_Url = "";
        double m_UrlLength;
        bool m_Playing, m_Paused, m_Prepared, m_PrepareDue, m_StartDue;
        double m_Time;
        long m_Frame = -1;
        LiveWatch m_Watch;

        /// <summary>Disabling stops playback; enabling plays when playOnAwake.</summary>
        void Sync() => Apply(m_Watch.Observe(this, enabled));
        void Apply(int r)
        {
            if (r < 0 || r == 2) Unload();
            if (r > 0 && playOnAwake) Begin();
        }
        internal override bool EngineEnabled { get { bool e = base.EngineEnabled; if (e) Apply(m_Watch.Activate(this)); return e; } }

        public VideoSource source = VideoSource.VideoClip;
        public bool isLooping, playOnAwake = true, waitForFirstFrame = true, skipOnDrop = true, sendFrameReadyEvents;
        public float playbackSpeed = 1f;
        public RenderTexture targetTexture;
        public VideoRenderMode renderMode = VideoRenderMode.CameraFarPlane;
        public VideoAspectRatio aspectRatio = VideoAspectRatio.FitHorizontally;
        public ushort controlledAudioTrackCount = 1;

        public VideoClip clip { get => m_Clip; set { if (m_Clip != value) Unload(); m_Clip = value; source = VideoSource.VideoClip; } }
        public string url { get => m_Url; set { if (m_Url != value) Unload(); m_Url = value ?? ""; source = VideoSource.Url; } }
        void Unload() { m_Playing = m_Paused = m_Prepared = m_PrepareDue = m_StartDue = false; m_Time = 0; m_Frame = -1; }

        public bool isPlaying { get { Sync(); return m_Playing && !m_Paused; } }
        /// <summary>The clip's length, or for a url the duration in a local MP4's header (0 when unknown).</summary>
        public double length => source == VideoSource.VideoClip ? (m_Clip != null ? m_Clip.length : 0.0) : m_UrlLength;
        /// <summary>
        /// A url source always reports 30 here, where Unity reports the frame rate of the loaded
        /// video.
        /// </summary>
        public float frameRate => (float)(source == VideoSource.VideoClip && m_Clip != null ? m_Clip.frameRate : 30.0);
        public ulong frameCount => (ulong)Math.Round(length * frameRate);
        /// <summary>
        /// seekCompleted is raised before this setter returns, whereas Unity seeks asynchronously
        /// and raises it later.
        /// </summary>
        public double time { get => m_Time; set { m_Time = Math.Max(0, value); m_Frame = (long)(m_Time * frameRate); seekCompleted?.Invoke(this); } }

        /// <summary>Nothing is decoded, so no sound reaches the source.</summary>
        public void SetTargetAudioSource(ushort trackIndex, AudioSource source) { }

        /// <summary>Preparation completes on the next frame, as it does asynchronously in Unity.</summary>
        public void Prepare()
        {
            if (m_Prepared || m_PrepareDue) return;
            if (source == VideoSource.VideoClip && m_Clip == null) return;
            m_PrepareDue = true;
            if (source == VideoSource.Url) m_UrlLength = Mp4Length(m_Url);
        }
        public void Play() { Sync(); if (isActiveAndEnabled) Begin(); }
        void Begin()
        {
            if (source == VideoSource.VideoClip && m_Clip == null) return;
            if (m_Paused) { m_Paused = false; return; }
            if (m_Playing) return;
            Prepare();
            m_Playing = true; m_StartDue = true;
        }
        public void Pause() { if (!m_Playing) Play(); m_Paused = true; }
        public void Stop() { Sync(); Unload(); }

        internal override void EngineTick(float deltaTime)
        {
            Sync();
            if (!enabled) return;
            if (m_PrepareDue)
            {
                m_PrepareDue = false;
                if (source == VideoSource.Url && string.IsNullOrEmpty(m_Url)) { m_Playing = false; return; }
                m_Prepared = true;
                prepareCompleted?.Invoke(this);
            }
            if (!m_Playing || m_Paused) return;
            if (m_StartDue)
            {
                m_StartDue = false; m_Frame = (long)(m_Time * frameRate);
                started?.Invoke(this);
                if (sendFrameReadyEvents) frameReady?.Invoke(this, m_Frame);
                return;
            }
            m_Time += Time.unscaledDeltaTime * playbackSpeed;
            double len = length;
            if (m_Time >= len)
            {
                if (isLooping) { m_Time = len > 0 ? m_Time % len : 0; m_Frame = (long)(m_Time * frameRate); }
                else { m_Time = len; m_Frame = Math.Max(0, (long)frameCount - 1); m_Playing = false; }
                loopPointReached?.Invoke(this);
                return;
            }
            long f = (long)(m_Time * frameRate);
            // frameDropped is never raised, and skipOnDrop is ignored; a tick that crosses several
            // frames reports only the last one through frameReady, while Unity raises frameDropped
            // for frames it skips.
            if (f != m_Frame) { m_Frame = f; if (sendFrameReadyEvents) frameReady?.Invoke(this, f); }
        }
        internal override void EngineCopyFrom(Component source, Func<Object, Object> remap)
        {
            base.EngineCopyFrom(source, remap);
            Unload();
            m_Watch = default(LiveWatch);
        }

        /// <summary>Duration from the 'mvhd' box of a local MP4 file (file:// or a plain path); 0 when it can't be read.</summary>
        static double Mp4Length(string url)
        {
            var b = LocalFetch.Read(url, out _);
            for (int i = 4; i + 36 < b.Length; i++)
            {
                if (b[i] != 'm' || b[i + 1] != 'v' || b[i + 2] != 'h' || b[i + 3] != 'd') continue;
                bool v1 = b[i + 4] == 1;
                int ts = i + (v1 ? 24 : 16);
                ulong scale = BE(b, ts, 4), dur = BE(b, ts + 4, v1 ? 8 : 4);
                return scale > 0 ? (double)dur / scale : 0;
            }
            return 0;
        }
        static ulong BE(byte[] b, int i, int n) { ulong v = 0; for (int k = 0; k < n; k++) v = (v << 8) | b[i + k]; return v; }
    }
}
