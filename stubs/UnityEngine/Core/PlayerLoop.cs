// Stand-in for Unity's player loop: wakes components (Awake/OnEnable), then each frame runs Start, FixedUpdate at the fixed
// step, the mouse events on colliders, the stand-ins' EngineTick, Update, coroutines, Invoke timers, LateUpdate,
// end-of-frame coroutines and deferred Destroy (OnDisable/OnDestroy). Script messages are found by reflection; exceptions
// are logged, not propagated. EngineHost is the host's (player's, tests') handle on it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        static bool s_Quit;

        /// <summary>Frames stepped since the last Reset.</summary>
        public static int Frame { get { return Time.frameCount; } }
        /// <summary>True once Quit ran (by the host, or after a script called Application.Quit); Step then does nothing.</summary>
        public static bool HasQuit { get { return s_Quit; } }

        /// <summary>Wipes all objects, scenes, registrations, time, input, settings and the prefs cache (files stay).</summary>
        public static void Reset()
        {
            EngineLoop.Clear();
            Time.ResetState(); Input.ResetState(); PlayerPrefs.ResetCache(); Application.ResetState(); Screen.ResetState();
            LayerMask.ResetState(); Resources.ResetState(); AssetBundle.ResetState(); SceneManager.ResetState(); MouseEvents.ResetState();
            s_Quit = false;
        }

        public static void Step(float dt = 1f / 60f)
        {
            if (s_Quit) return;
            EngineLoop.Step(dt);
            if (Application.s_QuitRequested) Quit();
        }

        public static void Run(float seconds, float dt = 1f / 60f)
        {
            int frames = (int)Math.Ceiling(seconds / dt - 1e-4);
            for (int i = 0; i < frames && !s_Quit; i++) Step(dt);
        }

        /// <summary>Registers a scene: build creates its objects when it loads (buildIndex -1: the next free index).</summary>
        public static void RegisterScene(string name, Action build, int buildIndex = -1) { SceneManager.Register(name, build, buildIndex); }

        /// <summary>A prefab root: outside every scene, never woken or updated. Parent children to it before adding components.</summary>
        public static GameObject CreatePrefab(string name)
        {
            var go = new GameObject(name);
            EngineLoop.MakeAsset(go);
            return go;
        }

        public static void Quit()
        {
            if (s_Quit) return;
            EngineLoop.Broadcast("OnApplicationQuit", null);
            PlayerPrefs.Save();
            s_Quit = true;
        }
        public static void Pause(bool paused) { EngineLoop.Broadcast("OnApplicationPause", paused); }
        public static void Focus(bool focused) { Application.isFocused = focused; EngineLoop.Broadcast("OnApplicationFocus", focused); }
    }

    internal static class EngineLoop
    {
        internal static readonly List<GameObject> s_GameObjects = new List<GameObject>();
        internal static readonly List<Component> s_Components = new List<Component>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<InvokeTimer> s_Invokes = new List<InvokeTimer>();
        static readonly List<KeyValuePair<Object, double>> s_DestroyQueue = new List<KeyValuePair<Object, double>>();
        static readonly List<Component> s_WakeQueue = new List<Component>();
        static int s_Suspend;

        sealed class InvokeTimer { public MonoBehaviour owner; public string name; public double due; public int frame; public bool dead; }

        internal static void Register(GameObject go) { s_GameObjects.Add(go); }
        internal static void Register(Component c) { s_Components.Add(c); }

        internal static void Clear()
        {
            foreach (var go in s_GameObjects) go.m_Destroyed = true;
            foreach (var c in s_Components) { c.m_Destroyed = true; c.m_Live = false; }
            foreach (var co in s_Coroutines) co.m_Done = true;
            s_GameObjects.Clear(); s_Components.Clear(); s_Coroutines.Clear(); s_Invokes.Clear();
            s_DestroyQueue.Clear(); s_WakeQueue.Clear(); s_Suspend = 0;
        }

        internal static void MakeAsset(GameObject go)
        {
            go.m_IsAsset = true;
            go.m_SceneHandle = 0;
            RefreshTree(go);
        }

        // ---- waking: Awake once when first active, OnEnable/OnDisable on every change of (active and enabled) ----
        internal static void SuspendWake() { s_Suspend++; }
        internal static void ResumeWake()
        {
            if (--s_Suspend > 0) return;
            var list = s_WakeQueue.ToArray();
            s_WakeQueue.Clear();
            foreach (var c in list) { c.m_Queued = false; Refresh(c); }
        }

        internal static void RefreshTree(GameObject go)
        {
            foreach (var c in go.m_Components.ToArray()) Refresh(c);
            foreach (var ch in go.m_Transform.m_Children.ToArray()) RefreshTree(ch.m_GameObject);
        }

        internal static void Refresh(Component c)
        {
            if (c.m_Destroyed || c is Transform) return;
            if (s_Suspend > 0) { if (!c.m_Queued) { c.m_Queued = true; s_WakeQueue.Add(c); } return; }
            var go = c.m_GameObject;
            var mb = c as MonoBehaviour;
            bool active = !c.m_Dying && go.activeInHierarchy;
            if (active && !c.m_Awoken)
            {
                c.m_Awoken = true;
                if (mb != null) Messages.Call(mb, Messages.Of(mb).Awake);
                if (c.m_Destroyed) return;
                active = !c.m_Dying && go.activeInHierarchy;
            }
            if (!active && mb != null && mb.m_Coroutines.Count > 0) mb.StopAllCoroutines();
            bool live = active && c.EngineEnabled;
            if (live == c.m_Live) return;
            c.m_Live = live;
            if (!live) c.EngineDisabled();
            if (mb != null) Messages.Call(mb, live ? Messages.Of(mb).OnEnable : Messages.Of(mb).OnDisable);
        }

        // ---- destroying ----
        internal static void QueueDestroy(Object obj, float t) { s_DestroyQueue.Add(new KeyValuePair<Object, double>(obj, Time.s_Time + Math.Max(0f, t))); }

        static void ProcessDestroys()
        {
            while (true)
            {
                var due = s_DestroyQueue.FindAll(d => d.Value <= Time.s_Time + 1e-6);
                if (due.Count == 0) return;
                s_DestroyQueue.RemoveAll(d => d.Value <= Time.s_Time + 1e-6);
                foreach (var d in due) DestroyNow(d.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go) DestroyTree(go);
            else if (obj is Component c) { if (!(c is Transform)) DestroyComponents(new List<Component> { c }); }
            else obj.m_Destroyed = true;
        }

        static void DestroyTree(GameObject root)
        {
            var gos = new List<GameObject>();
            Collect(root, gos);
            var comps = new List<Component>();
            foreach (var g in gos) comps.AddRange(g.m_Components);
            DestroyComponents(comps);
            var p = root.m_Transform.m_Parent;
            if (p != null) p.m_Children.Remove(root.m_Transform);
            foreach (var g in gos) g.m_Destroyed = true;
        }
        static void Collect(GameObject go, List<GameObject> into)
        {
            if (go.m_Destroyed) return;
            into.Add(go);
            foreach (var ch in go.m_Transform.m_Children) Collect(ch.m_GameObject, into);
        }

        static void DestroyComponents(List<Component> comps)
        {
            foreach (var c in comps) c.m_Dying = true;
            foreach (var c in comps)
                if (c.m_Live) { c.m_Live = false; if (c is MonoBehaviour mb) Messages.Call(mb, Messages.Of(mb).OnDisable); }
            foreach (var c in comps)
                if (c.m_Awoken && c is MonoBehaviour mb && !c.m_Destroyed) Messages.Call(mb, Messages.Of(mb).OnDestroy);
            foreach (var c in comps)
            {
                if (c is MonoBehaviour mb) { mb.StopAllCoroutines(); CancelInvokes(mb); }
                if (!(c is Transform)) c.m_GameObject.m_Components.Remove(c);
                c.m_Destroyed = true;
            }
        }

        // ---- coroutines ----
        internal static void Advance(Coroutine co)
        {
            while (!co.m_Done)
            {
                var top = co.m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e, co.m_Owner); co.Stop(); return; }
                if (co.m_Done) return;
                if (!moved)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0) { co.Stop(); return; }
                    continue;
                }
                object y = top.Current;
                co.m_WaitFrame = Time.frameCount;
                co.m_WaitOn = y;
                switch (y)
                {
                    case IEnumerator nested: co.m_Stack.Push(nested); continue;
                    case WaitForSeconds w: co.m_Wait = Coroutine.Wait.Seconds; co.m_WaitUntil = Time.s_Time + w.m_Seconds; return;
                    case WaitForEndOfFrame _: co.m_Wait = Coroutine.Wait.EndOfFrame; return;
                    case AsyncOperation _: co.m_Wait = Coroutine.Wait.Async; return;
                    case Coroutine _: co.m_Wait = Coroutine.Wait.Routine; return;
                    // Any yielded value not matched above resumes after the next frame's Update,
                    // and that includes a WaitForFixedUpdate. Unity instead resumes a
                    // WaitForFixedUpdate after the next fixed step.
                    default: co.m_Wait = Coroutine.Wait.Frame; return;
                }
            }
        }

        static bool Ready(Coroutine co, Coroutine.Wait phase)
        {
            bool later = Time.frameCount > co.m_WaitFrame;
            switch (co.m_Wait)
            {
                case Coroutine.Wait.Frame: return phase == Coroutine.Wait.Frame && later;
                case Coroutine.Wait.Seconds: return phase == Coroutine.Wait.Frame && later && Time.s_Time >= co.m_WaitUntil - 1e-5;
                case Coroutine.Wait.Async: return phase == Coroutine.Wait.Frame && later && ((AsyncOperation)co.m_WaitOn).isDone;
                case Coroutine.Wait.Routine: return phase == Coroutine.Wait.Frame && ((Coroutine)co.m_WaitOn).m_Done;
                default: return co.m_Wait == phase;
            }
        }

        static void RunCoroutines(Coroutine.Wait phase)
        {
            int n = s_Coroutines.Count;
            for (int i = 0; i < n; i++)
            {
                var co = s_Coroutines[i];
                if (!co.m_Done && Ready(co, phase)) Advance(co);
            }
        }

        // ---- Invoke timers ----
        internal static void AddInvoke(MonoBehaviour mb, string name, float time)
        {
            s_Invokes.Add(new InvokeTimer { owner = mb, name = name, due = Time.s_Time + time, frame = Time.frameCount });
        }
        internal static void CancelInvokes(MonoBehaviour mb, string name = null)
        {
            foreach (var t in s_Invokes) if (t.owner == mb && (name == null || t.name == name)) t.dead = true;
        }
        static void RunInvokes()
        {
            int n = s_Invokes.Count;
            for (int i = 0; i < n; i++)
            {
                var t = s_Invokes[i];
                if (t.dead || t.owner.m_Destroyed || Time.frameCount <= t.frame || Time.s_Time < t.due - 1e-5) continue;
                t.dead = true;
                var m = Messages.Find(t.owner.GetType(), t.name, null);
                if (m == null || m.GetParameters().Length != 0)
                    Debug.LogError("Trying to Invoke method: " + t.owner.GetType().Name + "." + t.name + " couldn't be called.");
                else Messages.Call(t.owner, m);
            }
        }

        // ---- the frame ----
        internal static void Step(float dt)
        {
            Time.BeginFrame(dt);
            SceneManager.Tick();
            Resources.Tick();
            double fdt = Time.fixedDeltaTime;
            while (fdt > 0 && Time.s_FixedTime + fdt <= Time.s_Time + 1e-6)
            {
                Time.s_FixedTime += fdt;
                Time.s_InFixed = true;
                try
                {
                    RunStarts();
                    RunMessage(s => s.FixedUpdate);
                }
                finally { Time.s_InFixed = false; }
            }
            RunStarts();
            MouseEvents.Tick();
            int n = s_Components.Count;
            for (int i = 0; i < n; i++)
            {
                var c = s_Components[i];
                if (c is Transform || c.m_Destroyed || !c.m_GameObject.activeInHierarchy) continue;
                try { c.EngineTick(Time.deltaTime); } catch (Exception e) { Debug.LogException(e, c); }
            }
            RunMessage(s => s.Update);
            RunCoroutines(Coroutine.Wait.Frame);
            RunInvokes();
            RunMessage(s => s.LateUpdate);
            RunCoroutines(Coroutine.Wait.EndOfFrame);
            ProcessDestroys();
            s_Components.RemoveAll(c => c.m_Destroyed);
            s_GameObjects.RemoveAll(g => g.m_Destroyed);
            s_Coroutines.RemoveAll(co => co.m_Done);
            s_Invokes.RemoveAll(t => t.dead || t.owner.m_Destroyed);
            Input.EndFrame();
        }

        static void RunStarts()
        {
            int n = s_Components.Count;
            for (int i = 0; i < n; i++)
            {
                if (!(s_Components[i] is MonoBehaviour mb) || mb.m_Started || !mb.m_Live || mb.m_Destroyed) continue;
                mb.m_Started = true;
                if (Messages.Call(mb, Messages.Of(mb).Start) is IEnumerator routine && mb.m_GameObject.activeInHierarchy)
                    mb.StartCoroutine(routine);
            }
        }

        static void RunMessage(Func<Messages.Set, MethodInfo> pick)
        {
            int n = s_Components.Count;
            for (int i = 0; i < n; i++)
            {
                if (!(s_Components[i] is MonoBehaviour mb) || !mb.m_Live || !mb.m_Started || mb.m_Destroyed) continue;
                var m = pick(Messages.Of(mb));
                if (m != null) Messages.Call(mb, m);
            }
        }

        // OnApplicationPause/Focus(bool) and OnApplicationQuit() to the scripts on active objects.
        internal static void Broadcast(string message, object arg)
        {
            foreach (var c in s_Components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.m_Destroyed || !mb.m_GameObject.activeInHierarchy) continue;
                var m = Messages.Exact(mb.GetType(), message, arg == null ? Type.EmptyTypes : new[] { arg.GetType() });
                if (m != null) Messages.Invoke(mb, m, arg);
            }
        }
    }

    // Finds script messages by name (any visibility, inherited) and calls them, logging what they throw.
    internal static class Messages
    {
        internal sealed class Set { public MethodInfo Awake, OnEnable, Start, Update, FixedUpdate, LateUpdate, OnDisable, OnDestroy; }
        static readonly Dictionary<Type, Set> s_Sets = new Dictionary<Type, Set>();
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Exact = new Dictionary<(Type, string, int), MethodInfo>();
        static readonly Dictionary<(Type, string), List<MethodInfo>> s_Named = new Dictionary<(Type, string), List<MethodInfo>>();
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Set Of(MonoBehaviour mb) { return mb.m_Msgs ?? (mb.m_Msgs = For(mb.GetType())); }
        internal static Set For(Type t)
        {
            lock (s_Sets)
            {
                if (s_Sets.TryGetValue(t, out var s)) return s;
                s = new Set
                {
                    Awake = Exact(t, "Awake"), OnEnable = Exact(t, "OnEnable"), Start = Exact(t, "Start"), Update = Exact(t, "Update"),
                    FixedUpdate = Exact(t, "FixedUpdate"), LateUpdate = Exact(t, "LateUpdate"), OnDisable = Exact(t, "OnDisable"), OnDestroy = Exact(t, "OnDestroy"),
                };
                return s_Sets[t] = s;
            }
        }

        internal static MethodInfo Exact(Type t, string name, params Type[] args)
        {
            var key = (t, name, args.Length);
            lock (s_Exact)
            {
                if (s_Exact.TryGetValue(key, out var m)) return m;
                for (var k = t; k != null && m == null; k = k.BaseType) m = k.GetMethod(name, Flags, null, args, null);
                return s_Exact[key] = m;
            }
        }

        static List<MethodInfo> Named(Type t, string name)
        {
            var key = (t, name);
            lock (s_Named)
            {
                if (s_Named.TryGetValue(key, out var l)) return l;
                l = new List<MethodInfo>();
                for (var k = t; k != null; k = k.BaseType)
                    foreach (var m in k.GetMethods(Flags))
                        if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) l.Add(m);
                return s_Named[key] = l;
            }
        }

        // A one-argument method taking value if there is one, else a method without arguments (or with one, given null).
        internal static MethodInfo Find(Type t, string name, object value)
        {
            MethodInfo zero = null, one = null;
            foreach (var m in Named(t, name))
            {
                var ps = m.GetParameters();
                if (ps.Length == 0) zero = zero ?? m;
                else if (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value)) one = one ?? m;
            }
            return value != null ? one ?? zero : zero ?? one;
        }

        internal static bool Send(MonoBehaviour mb, string name, object value)
        {
            var m = Find(mb.GetType(), name, value);
            if (m == null) return false;
            // A method returning IEnumerator runs as a coroutine, as Unity runs it from SendMessage and animation events.
            if (Invoke(mb, m, value) is IEnumerator routine) mb.StartCoroutine(routine);
            return true;
        }

        internal static object Call(object target, MethodInfo m) { return m == null ? null : Invoke(target, m, null); }

        internal static object Invoke(object target, MethodInfo m, object value)
        {
            try { return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { value }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, target as Object); }
            catch (Exception e) { Debug.LogException(e, target as Object); }
            return null;
        }
    }
}
