// Stand-in for UnityEngine's legacy Animation, AnimationClip, AnimationState and AnimationEvent: states advance with time, fire their clips' events via SendMessage and stop at the clip end unless looping; no curves are applied.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
    public enum AnimationBlendMode { Blend = 0, Additive = 1 }
    public enum AnimationCullingType { AlwaysAnimate = 0, BasedOnRenderers = 1, BasedOnClipBounds = 2, BasedOnUserBounds = 3 }

    public sealed class AnimationEvent
    {
        public float time;
        public string functionName = "";
        public string stringParameter = "";
        public float floatParameter;
        public int intParameter;
        public Object objectReferenceParameter;
        public AnimationState animationState { get; internal set; }
        public AnimationEvent() { }
        internal AnimationEvent Copy() => (AnimationEvent)MemberwiseClone();

        /// <summary>Sends the event to the owner's GameObject with the argument its receiver takes (as Unity picks it from the method's signature).</summary>
        internal static void Send(Component owner, AnimationEvent e)
        {
            object arg = null;
            foreach (var mb in owner.GetComponents<MonoBehaviour>())
            {
                MethodInfo m = null;
                for (Type t = mb.GetType(); t != null && m == null; t = t.BaseType)
                    foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (mi.Name == e.functionName && mi.GetParameters().Length <= 1) { m = mi; break; }
                if (m == null) continue;
                var ps = m.GetParameters();
                if (ps.Length == 1)
                {
                    Type p = ps[0].ParameterType;
                    if (p == typeof(AnimationEvent)) arg = e;
                    else if (p == typeof(string)) arg = e.stringParameter;
                    else if (p == typeof(float)) arg = e.floatParameter;
                    else if (p == typeof(int)) arg = e.intParameter;
                    else if (p.IsEnum) arg = Enum.ToObject(p, e.intParameter);
                    else if (typeof(Object).IsAssignableFrom(p)) arg = e.objectReferenceParameter;
                }
                break;
            }
            // Unity logs an error when an animation event finds no receiver on the GameObject, but
            // this stub sends with DontRequireReceiver, so an event whose functionName matches no
            // method passes silently.
            owner.SendMessage(e.functionName, arg, SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>Fires the clip's events whose times lie in the swept span (from, to] (from included when 'inclusive'); looping clips repeat their events every length.</summary>
        internal static void Sweep(Component owner, AnimationClip clip, float from, float to, bool inclusive, bool loop, AnimationState state, Func<bool> aborted)
        {
            if (clip == null || clip.m_Events.Count == 0) return;
            if (to < from) { var x = from; from = to; to = x; }
            float len = clip.length;
            int k0 = 0, k1 = 0;
            if (loop && len > 0f) { k0 = (int)Math.Floor(from / len); k1 = (int)Math.Floor(to / len); if (k1 - k0 > 64) k0 = k1 - 64; }
            for (int k = k0; k <= k1; k++)
                foreach (var ev in clip.m_Events.ToArray())
                {
                    float t = k * len + ev.time;
                    if ((inclusive ? t < from : t <= from) || t > to) continue;
                    var e = ev.Copy();
                    e.animationState = state;
                    Send(owner, e);
                    if (aborted()) return;
                }
        }
    }

    public sealed class AnimationClip : Object
    {
        internal List<AnimationEvent> m_Events = new List<AnimationEvent>();
        public AnimationClip() { }
        /// <summary>For the host: a clip of the given length (Unity takes it from the clip's curves).</summary>
        public AnimationClip(string name, float length) { this.name = name; this.length = length; }
        /// <summary>
        /// This stub lets the length be set, unlike Unity, where AnimationClip.length has only a
        /// getter.
        /// </summary>
        public float length { get; set; }
        public WrapMode wrapMode;
        public bool isLooping => wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong;
        public AnimationEvent[] events
        {
            get => m_Events.ConvertAll(e => e.Copy()).ToArray();
            set { m_Events = new List<AnimationEvent>(); foreach (var e in value ?? new AnimationEvent[0]) AddEvent(e); }
        }
        public void AddEvent(AnimationEvent evt)
        {
            var e = evt.Copy();
            int i = m_Events.FindLastIndex(x => x.time <= e.time);
            m_Events.Insert(i + 1, e);
        }
    }

    public sealed class AnimationState
    {
        internal Animation m_Owner;
        internal bool m_Enabled, m_Fresh, m_Waiting, m_Clone, m_StopAfterFade;
        internal int m_Version;
        internal float m_Time, m_TargetWeight, m_FadeSpeed;
        public AnimationClip clip { get; internal set; }
        public string name { get; set; }
        public float speed = 1f;
        public float weight;
        public WrapMode wrapMode;
        public int layer;
        public AnimationBlendMode blendMode;
        internal AnimationState(Animation owner, AnimationClip clip, string name) { m_Owner = owner; this.clip = clip; this.name = name; wrapMode = clip != null ? clip.wrapMode : WrapMode.Default; }

        /// <summary>Enabling starts the state where its time stands (events at that time fire); disabling pauses it.</summary>
        public bool enabled { get => m_Enabled; set { if (value && !m_Enabled) { m_Fresh = true; m_Version++; } m_Enabled = value; } }
        /// <summary>Setting the time jumps there without firing the events in between.</summary>
        public float time { get => m_Time; set { m_Time = value; m_Fresh = false; m_Version++; } }
        public float length => clip != null ? clip.length : 0f;
        public float normalizedTime { get => length > 0f ? m_Time / length : 0f; set => time = value * length; }

        internal WrapMode EffectiveWrap
        {
            get
            {
                var w = wrapMode != WrapMode.Default ? wrapMode : m_Owner != null ? m_Owner.wrapMode : WrapMode.Default;
                if (w == WrapMode.Default && clip != null) w = clip.wrapMode;
                return w == WrapMode.Default ? WrapMode.Once : w;
            }
        }
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        AnimationClip m_Clip;
        LiveWatch m_Watch;
        List<AnimationState> m_States = new List<AnimationState>();
        public bool playAutomatically = true;
        public WrapMode wrapMode;
        /// <summary>
        /// Nothing in this stub reads cullingType, so states keep advancing and firing events
        /// whatever its value. In Unity, any value other than AlwaysAnimate lets the animation stop
        /// for an object that is not visible.
        /// </summary>
        public AnimationCullingType cullingType;

        /// <summary>The default clip; assigning one also adds it as a state, as the inspector does.</summary>
        public AnimationClip clip
        {
            get => m_Clip;
            set { m_Clip = value; if (value != null && this[value.name] == null) AddClip(value, value.name); }
        }
        public AnimationState this[string name] { get { foreach (var s in m_States) if (s.name == name) return s; return null; } }
        public IEnumerator GetEnumerator() => m_States.ToArray().GetEnumerator();
        public AnimationClip GetClip(string name) { var s = this[name]; return s != null ? s.clip : null; }

        public void AddClip(AnimationClip clip, string newName)
        {
            if (clip == null) return;
            var s = this[newName];
            if (s != null) { s.clip = clip; return; }
            m_States.Add(new AnimationState(this, clip, newName));
        }
        public void RemoveClip(AnimationClip clip) => m_States.RemoveAll(s => s.clip == clip);

        /// <summary>Disabling stops every state where it stands (the clip time is kept, so a re-enabled Animation goes on from
        /// there, as OptiTwoStateAnimationController expects); enabling plays the default clip when playAutomatically.</summary>
        void Sync() => Apply(m_Watch.Observe(this, enabled));
        internal override bool EngineEnabled { get { bool e = base.EngineEnabled; if (e) Apply(m_Watch.Activate(this)); return e; } }
        void Apply(int r)
        {
            if (r < 0 || r == 2) foreach (var s in m_States.ToArray()) { float t = s.m_Time; StopState(s); s.m_Time = t; }
            if (r > 0 && playAutomatically && m_Clip != null && this[m_Clip.name] is AnimationState d) { StopOthers(d, PlayMode.StopSameLayer); StartState(d, 1f, 0f); }
        }

        public bool isPlaying { get { Sync(); foreach (var s in m_States) if (s.m_Enabled && !s.m_Waiting) return true; return false; } }
        public bool IsPlaying(string name)
        {
            Sync();
            foreach (var s in m_States)
                if (s.m_Enabled && !s.m_Waiting && (s.name == name || (s.m_Clone && s.clip != null && s.name == name + " - Queued Clone"))) return true;
            return false;
        }

        void StopState(AnimationState s)
        {
            s.m_Enabled = false; s.m_Time = 0f; s.m_Version++; s.weight = 0f; s.m_FadeSpeed = 0f; s.m_StopAfterFade = false;
            if (s.m_Clone) m_States.Remove(s);
        }
        void StopOthers(AnimationState keep, PlayMode mode)
        {
            foreach (var s in m_States.ToArray())
                if (s != keep && (mode == PlayMode.StopAll || s.layer == keep.layer)) StopState(s);
        }
        void StartState(AnimationState s, float weight, float fade)
        {
            s.m_Waiting = false;
            s.enabled = true;
            if (fade <= 0f) { s.weight = weight; s.m_FadeSpeed = 0f; }
            else { s.m_TargetWeight = weight; s.m_FadeSpeed = 1f / fade; }
            s.m_StopAfterFade = false;
        }

        public bool Play() => Play(PlayMode.StopSameLayer);
        public bool Play(PlayMode mode) => m_Clip != null && Play(m_Clip.name, mode);
        public bool Play(string animation) => Play(animation, PlayMode.StopSameLayer);
        public bool Play(string animation, PlayMode mode)
        {
            Sync();
            var s = this[animation];
            if (s == null || !isActiveAndEnabled) return false;
            StopOthers(s, mode);
            StartState(s, 1f, 0f);
            return true;
        }
        public void CrossFade(string animation) => CrossFade(animation, 0.3f, PlayMode.StopSameLayer);
        public void CrossFade(string animation, float fadeLength) => CrossFade(animation, fadeLength, PlayMode.StopSameLayer);
        public void CrossFade(string animation, float fadeLength, PlayMode mode)
        {
            Sync();
            var s = this[animation];
            if (s == null || !isActiveAndEnabled) return;
            if (fadeLength <= 0f) { Play(animation, mode); return; }
            foreach (var o in m_States.ToArray())
                if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer))
                {
                    if (o.m_Waiting || !o.m_Enabled) { if (o.m_Clone) m_States.Remove(o); continue; }
                    o.m_TargetWeight = 0f; o.m_FadeSpeed = 1f / fadeLength; o.m_StopAfterFade = true;
                }
            StartState(s, 1f, fadeLength);
        }

        AnimationState Queue(string animation, float fade, QueueMode queue, PlayMode mode)
        {
            Sync();
            var src = this[animation];
            if (src == null || !isActiveAndEnabled) return null;
            var c = new AnimationState(this, src.clip, animation + " - Queued Clone") { speed = src.speed, wrapMode = src.wrapMode, layer = src.layer, blendMode = src.blendMode };
            c.m_Clone = true; c.m_TargetWeight = 1f; c.m_FadeSpeed = fade > 0f ? 1f / fade : 0f;
            m_States.Add(c);
            c.m_Waiting = true;
            c.m_StopAfterFade = mode == PlayMode.StopAll;
            if (queue == QueueMode.PlayNow) StartQueued(c);
            return c;
        }
        void StartQueued(AnimationState c)
        {
            StopOthers(c, c.m_StopAfterFade ? PlayMode.StopAll : PlayMode.StopSameLayer);
            StartState(c, 1f, c.m_FadeSpeed > 0f ? 1f / c.m_FadeSpeed : 0f);
        }
        public AnimationState CrossFadeQueued(string animation, float fadeLength = 0.3f, QueueMode queue = QueueMode.CompleteOthers, PlayMode mode = PlayMode.StopSameLayer) => Queue(animation, fadeLength, queue, mode);

        public void Stop() { Sync(); foreach (var s in m_States.ToArray()) StopState(s); }
        public void Stop(string name) { Sync(); foreach (var s in m_States.ToArray()) if (s.name == name || s.name == name + " - Queued Clone") StopState(s); }
        public void Rewind() { foreach (var s in m_States) { s.time = 0f; s.m_Fresh = true; } }
        /// <summary>
        /// This stub leaves Sample empty, so it poses nothing and fires no events. Unity's Sample
        /// applies the enabled states' curves at their current times.
        /// </summary>
        public void Sample() { }

        internal override void EngineTick(float deltaTime)
        {
            Sync();
            if (!enabled) return;
            foreach (var s in m_States.ToArray())
            {
                if (!s.m_Enabled || s.m_Waiting || !m_States.Contains(s)) continue;
                if (s.m_FadeSpeed > 0f)
                {
                    s.weight = Mathf.MoveTowards(s.weight, s.m_TargetWeight, s.m_FadeSpeed * deltaTime);
                    if (s.weight == s.m_TargetWeight) { s.m_FadeSpeed = 0f; if (s.m_StopAfterFade && s.weight <= 0f) { StopState(s); continue; } }
                }
                Advance(s, deltaTime * s.speed);
            }
            foreach (var c in m_States.ToArray())
            {
                if (!c.m_Waiting) continue;
                bool busy = false;
                foreach (var o in m_States) if (o != c && !o.m_Waiting && o.m_Enabled && o.layer == c.layer) busy = true;
                if (!busy) { StartQueued(c); break; }
            }
        }

        void Advance(AnimationState s, float delta)
        {
            int v = s.m_Version;
            float len = s.length, t0 = s.m_Time, t1 = t0 + delta;
            var wrap = s.EffectiveWrap;
            // This stub treats PingPong like Loop: time only grows, and events repeat at k *
            // length + event time. Unity's PingPong plays every second pass backwards.
            bool loop = wrap == WrapMode.Loop || wrap == WrapMode.PingPong;
            s.m_Time = t1;
            if (delta != 0f)
            {
                bool inclusive = s.m_Fresh;
                s.m_Fresh = false;
                Func<bool> aborted = () => s.m_Version != v || !s.m_Enabled;
                if (loop) AnimationEvent.Sweep(this, s.clip, t0, t1, inclusive, true, s, aborted);
                else AnimationEvent.Sweep(this, s.clip, Mathf.Clamp(t0, 0f, len), Mathf.Clamp(t1, 0f, len), inclusive, false, s, aborted);
                if (aborted()) return;
            }
            if (loop || wrap == WrapMode.ClampForever) return;
            if ((delta >= 0f && t1 >= len) || (delta < 0f && t1 <= 0f)) StopState(s);
        }

        internal override void EngineCopyFrom(Component source, Func<Object, Object> remap)
        {
            base.EngineCopyFrom(source, remap);
            var src = (Animation)source;
            m_States = new List<AnimationState>();
            m_Watch = default(LiveWatch);
            foreach (var s in src.m_States)
                if (!s.m_Clone) m_States.Add(new AnimationState(this, s.clip, s.name) { speed = s.speed, wrapMode = s.wrapMode, layer = s.layer, blendMode = s.blendMode });
        }
    }
}
