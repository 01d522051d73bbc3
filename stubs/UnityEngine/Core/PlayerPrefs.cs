// Stand-in for UnityEngine.PlayerPrefs: int/float/string values kept as JSON in PlayerPrefs.json under
// Application.persistentDataPath; loaded lazily (again when the path changes), written by Save (and on quit).
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_Data;
        static string s_Path;

        /// <summary>
        /// Values live in a JSON file under persistentDataPath. Unity keeps PlayerPrefs in a
        /// platform store, such as the registry on Windows or a plist on macOS, so this file has no
        /// counterpart there.
        /// </summary>
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, object> Data
        {
            get
            {
                string path = FilePath;
                if (s_Data != null && path == s_Path) return s_Data;
                s_Path = path;
                s_Data = new Dictionary<string, object>();
                if (File.Exists(path))
                {
                    try
                    {
                        foreach (var p in JObject.Parse(File.ReadAllText(path)).Properties())
                        {
                            if (p.Value.Type == JTokenType.Integer) s_Data[p.Name] = (int)(long)p.Value;
                            else if (p.Value.Type == JTokenType.Float) s_Data[p.Name] = (float)p.Value;
                            else if (p.Value.Type == JTokenType.String) s_Data[p.Name] = (string)p.Value;
                        }
                    }
                    catch (Newtonsoft.Json.JsonException e) { Debug.LogWarning("PlayerPrefs: unreadable " + path + ": " + e.Message); }
                }
                return s_Data;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) { return Data.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Data.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
        public static void SetInt(string key, int value) { Data[key] = value; }
        public static void SetString(string key, string value) { Data[key] = value ?? ""; }
        public static bool HasKey(string key) { return Data.ContainsKey(key); }

        public static void Save()
        {
            var o = new JObject();
            foreach (var kv in Data) o[kv.Key] = JToken.FromObject(kv.Value);
            File.WriteAllText(s_Path, o.ToString());
        }

        internal static void ResetCache() { s_Data = null; s_Path = null; }
    }
}
