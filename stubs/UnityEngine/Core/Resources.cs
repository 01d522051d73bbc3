// Stand-in for UnityEngine's Resources, ResourceRequest, TextAsset, AssetBundle and ScriptableObject. Assets are registered
// by the host under their Resources path (Resources.Register); text assets also come from files under Resources.Root
// (path + .txt/.json/.bytes/.xml/.csv). A missing asset is null. AssetBundle.LoadFromFile only finds registered bundles.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, TextAsset> s_Files = new Dictionary<string, TextAsset>();
        static readonly List<ResourceRequest> s_Pending = new List<ResourceRequest>();
        static readonly string[] s_TextExtensions = { ".txt", ".json", ".bytes", ".xml", ".csv" };

        /// <summary>Host: the folder that holds the game's Resources files (text assets); null for none.</summary>
        public static string Root { get; set; }

        /// <summary>Host: makes an asset loadable at path (no extension). A GameObject becomes a prefab (out of every scene).</summary>
        public static void Register(string path, Object asset)
        {
            if (asset is GameObject go && !go.m_IsAsset) EngineLoop.MakeAsset(go);
            if (string.IsNullOrEmpty(asset.name)) asset.name = Path.GetFileName(Norm(path));
            s_Assets[Norm(path)] = asset;
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = Norm(path);
            if (s_Assets.TryGetValue(key, out var a) && Match(a, systemTypeInstance) is Object found) return found;
            return systemTypeInstance.IsAssignableFrom(typeof(TextAsset)) ? LoadText(key) : null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string key = Norm(path);
            var found = new SortedDictionary<string, T>(StringComparer.Ordinal);
            foreach (var kv in s_Assets)
                if ((key.Length == 0 || kv.Key.Equals(key, StringComparison.OrdinalIgnoreCase) || kv.Key.StartsWith(key + "/", StringComparison.OrdinalIgnoreCase))
                    && Match(kv.Value, typeof(T)) is T t) found[kv.Key] = t;
            string dir = Root == null ? null : Path.Combine(Root, key);
            if (typeof(T).IsAssignableFrom(typeof(TextAsset)) && dir != null && Directory.Exists(dir))
                foreach (var f in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
                {
                    if (Array.IndexOf(s_TextExtensions, Path.GetExtension(f).ToLowerInvariant()) < 0) continue;
                    string rel = Path.GetRelativePath(Root, f).Replace('\\', '/');
                    rel = rel.Substring(0, rel.Length - Path.GetExtension(f).Length);
                    if (!found.ContainsKey(rel) && LoadText(rel) is T t) found[rel] = t;
                }
            return new List<T>(found.Values).ToArray();
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            var r = new ResourceRequest { m_Asset = Load(path, type) };
            s_Pending.Add(r);
            return r;
        }

        /// <summary>
        /// This returns an operation that is already complete and frees nothing. Unity unloads
        /// every asset that is no longer referenced and finishes the operation later.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Complete(); return op; }

        static Object Match(Object a, Type type)
        {
            if (a == null) return null;
            if (type.IsInstanceOfType(a)) return a;
            return a is GameObject go && typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : null;
        }

        static TextAsset LoadText(string key)
        {
            if (Root == null) return null;
            if (s_Files.TryGetValue(key, out var cached)) return cached;
            foreach (var ext in s_TextExtensions)
            {
                string f = Path.Combine(Root, key + ext);
                if (File.Exists(f)) return s_Files[key] = new TextAsset(File.ReadAllBytes(f)) { name = Path.GetFileName(key) };
            }
            return null;
        }

        static string Norm(string path) { return (path ?? "").Replace('\\', '/').Trim().Trim('/'); }

        // Async loads finish at the start of the next frame.
        internal static void Tick()
        {
            var done = s_Pending.ToArray();
            s_Pending.Clear();
            foreach (var r in done) r.Complete();
        }

        internal static void ResetState() { s_Assets.Clear(); s_Files.Clear(); s_Pending.Clear(); Root = null; }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object m_Asset;
        public Object asset { get { return m_Asset; } }
    }

    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }
        public string text { get { return Encoding.UTF8.GetString(m_Bytes).TrimStart('\uFEFF'); } }
        public override string ToString() { return text; }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Messages.Call(so, Messages.Exact(type, "Awake"));
            Messages.Call(so, Messages.Exact(type, "OnEnable"));
            return so;
        }
    }

    public class AssetBundle : Object
    {
        static readonly Dictionary<string, AssetBundle> s_Bundles = new Dictionary<string, AssetBundle>();
        readonly Dictionary<string, Object> m_Assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Host: makes a bundle loadable from the given file path.</summary>
        public static void Register(string path, AssetBundle bundle) { s_Bundles[Path.GetFullPath(path)] = bundle; }
        /// <summary>Host: puts an asset into this bundle under its name.</summary>
        public void Add(string assetName, Object asset)
        {
            if (asset is GameObject go && !go.m_IsAsset) EngineLoop.MakeAsset(go);
            m_Assets[assetName] = asset;
        }

        public static AssetBundle LoadFromFile(string path)
        {
            if (path != null && s_Bundles.TryGetValue(Path.GetFullPath(path), out var b)) return b;
            Debug.LogError("Unable to open archive file: " + path);
            return null;
        }
        public T LoadAsset<T>(string name) where T : Object { return LoadAsset(name, typeof(T)) as T; }
        public Object LoadAsset(string name, Type type)
        {
            if (name == null || !m_Assets.TryGetValue(Path.GetFileNameWithoutExtension(name), out var a) && !m_Assets.TryGetValue(name, out a)) return null;
            return type.IsInstanceOfType(a) ? a : null;
        }

        internal static void ResetState() { s_Bundles.Clear(); }
    }
}
