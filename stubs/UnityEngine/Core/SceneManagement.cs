// Stand-in for UnityEngine.SceneManagement: scenes are registered by the host with a build action that creates their
// objects (EngineHost.RegisterScene). Loads happen at the start of the next frame (async ones honour allowSceneActivation,
// in request order); Single mode destroys every object not marked DontDestroyOnLoad. Objects built by a scene are woken
// (Awake/OnEnable) after the whole build, as when Unity loads a scene.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene : IEquatable<Scene>
    {
        readonly int m_Handle;
        internal Scene(int handle) { m_Handle = handle; }
        SceneManager.Data D { get { return SceneManager.Get(m_Handle); } }

        public string name { get { return D?.name; } }
        public int buildIndex { get { return D?.buildIndex ?? -1; } }
        public bool isLoaded { get { return D != null && D.loaded; } }
        public GameObject[] GetRootGameObjects()
        {
            int h = m_Handle;
            return EngineLoop.s_GameObjects.FindAll(g => !g.m_Destroyed && g.m_Transform.m_Parent == null && g.m_SceneHandle == h).ToArray();
        }

        public bool Equals(Scene other) { return m_Handle == other.m_Handle; }
        public override bool Equals(object obj) { return obj is Scene s && Equals(s); }
        public override int GetHashCode() { return m_Handle; }
    }

    public static class SceneManager
    {
        internal sealed class Data { public int handle; public string name; public int buildIndex; public bool loaded; }
        sealed class Op { public AsyncOperation op; public bool sync, unload; public string name; public LoadSceneMode mode; public Data target; public int frame; }

        static readonly Dictionary<int, Data> s_Scenes = new Dictionary<int, Data>();
        static readonly List<Data> s_Loaded = new List<Data>();
        static readonly Dictionary<string, KeyValuePair<Action, int>> s_Registered = new Dictionary<string, KeyValuePair<Action, int>>();
        static readonly List<Op> s_Queue = new List<Op>();
        static int s_NextHandle;
        static Data s_Active, s_Building, s_DontDestroy;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        public static Scene GetActiveScene() { return new Scene(Active().handle); }
        public static Scene GetSceneByName(string name)
        {
            var d = s_Loaded.Find(x => x.name == name);
            return new Scene(d?.handle ?? 0);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { Request(NameOf(sceneName), mode, true); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) { Request(NameOf(sceneBuildIndex), mode, true); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { return Request(NameOf(sceneName), mode, false); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) { return Request(NameOf(sceneBuildIndex), mode, false); }

        public static AsyncOperation UnloadSceneAsync(string sceneName) { return Unload(s_Loaded.Find(d => d.name == NameOf(sceneName)), sceneName); }

        // ---- internals ----
        internal static Data Get(int handle) { return handle != 0 && s_Scenes.TryGetValue(handle, out var d) ? d : null; }
        internal static int HandleForNewObject() { return (s_Building ?? Active()).handle; }
        static Data Active() { return s_Active ?? (s_Active = NewScene("", -1)); }   // an untitled scene until one is loaded
        internal static int DontDestroyHandle() { return (s_DontDestroy ?? (s_DontDestroy = NewScene("DontDestroyOnLoad", -1))).handle; }

        internal static void Register(string name, Action build, int buildIndex)
        {
            if (buildIndex < 0) { buildIndex = 0; foreach (var r in s_Registered.Values) buildIndex = Math.Max(buildIndex, r.Value + 1); }
            s_Registered[name] = new KeyValuePair<Action, int>(build, buildIndex);
        }

        /// <summary>
        /// A scene path is cut to its file name without the extension, so scenes of the same name
        /// in different folders count as one scene here. Unity can tell such scenes apart by their
        /// full path.
        /// </summary>
        static string NameOf(string sceneName) { return Path.GetFileNameWithoutExtension(sceneName ?? ""); }
        static string NameOf(int index)
        {
            foreach (var kv in s_Registered) if (kv.Value.Value == index) return kv.Key;
            return "#" + index;
        }

        static Data NewScene(string name, int buildIndex)
        {
            var d = new Data { handle = ++s_NextHandle, name = name, buildIndex = buildIndex, loaded = true };
            s_Scenes[d.handle] = d;
            if (name != "DontDestroyOnLoad") s_Loaded.Add(d);
            return d;
        }

        static AsyncOperation Request(string name, LoadSceneMode mode, bool sync)
        {
            if (!s_Registered.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            var op = new Op { op = new AsyncOperation(), sync = sync, name = name, mode = mode, frame = Time.frameCount };
            s_Queue.Add(op);
            return op.op;
        }

        static AsyncOperation Unload(Data d, string what)
        {
            if (d == null || !d.loaded) { Debug.LogError("Scene to unload is invalid: " + what); return null; }
            if (s_Loaded.Count <= 1) { Debug.LogError("Unloading the last loaded scene " + d.name + " is not supported."); return null; }
            var op = new Op { op = new AsyncOperation(), unload = true, target = d, frame = Time.frameCount };
            s_Queue.Add(op);
            return op.op;
        }

        // Start of each frame: runs due loads/unloads in request order; an async load waiting for activation holds the rest.
        internal static void Tick()
        {
            while (s_Queue.Count > 0)
            {
                var q = s_Queue[0];
                if (!q.sync && Time.frameCount <= q.frame) return;
                if (q.unload) DoUnload(q.target, true);
                else
                {
                    q.op.m_Progress = 0.9f;
                    if (!q.sync && !q.op.allowSceneActivation) return;
                    DoLoad(q.name, q.mode);
                }
                s_Queue.RemoveAt(0);
                q.op.Complete();
            }
        }

        static void DoLoad(string name, LoadSceneMode mode)
        {
            var reg = s_Registered[name];
            var previous = s_Active;
            var scene = NewScene(name, reg.Value);
            if (mode == LoadSceneMode.Single || s_Active == null) s_Active = scene;
            if (mode == LoadSceneMode.Single)
                foreach (var d in s_Loaded.ToArray()) if (d != scene) DoUnload(d, false);
            var outer = s_Building;
            s_Building = scene;
            EngineLoop.SuspendWake();
            try { reg.Key?.Invoke(); }
            catch (Exception e) { Debug.LogException(e); }
            finally { s_Building = outer; EngineLoop.ResumeWake(); }
            if (s_Active != previous) Raise(() => activeSceneChanged?.Invoke(new Scene(previous?.handle ?? 0), new Scene(s_Active.handle)));
            Raise(() => sceneLoaded?.Invoke(new Scene(scene.handle), mode));
        }

        static void DoUnload(Data d, bool pickNextActive)
        {
            if (!d.loaded) return;
            foreach (var go in new Scene(d.handle).GetRootGameObjects()) EngineLoop.DestroyNow(go);
            d.loaded = false;
            s_Loaded.Remove(d);
            bool wasActive = s_Active == d;
            if (wasActive) s_Active = null;
            if (pickNextActive && wasActive && s_Loaded.Count > 0)
            {
                s_Active = s_Loaded[0];
                Raise(() => activeSceneChanged?.Invoke(new Scene(d.handle), new Scene(s_Active.handle)));
            }
        }

        static void Raise(Action a)
        {
            try { a(); } catch (Exception e) { Debug.LogException(e); }
        }

        internal static void ResetState()
        {
            s_Scenes.Clear(); s_Loaded.Clear(); s_Registered.Clear(); s_Queue.Clear();
            s_Active = s_Building = s_DontDestroy = null;
            sceneLoaded = null; activeSceneChanged = null;
        }
    }
}
