// Stand-in for UnityEngine.Application and Screen: platform, version, paths, language and reachability (settable by the host),
// OpenURL (logged), Quit (a request the host acts on), logMessageReceived (raised by Debug); screen size and orientation.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17,
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
        Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
        Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
        Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown,
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;

        static readonly string s_Base = Path.Combine(Path.GetTempPath(), "unity-standin");
        static string s_PersistentDataPath, s_DataPath, s_StreamingAssetsPath;
        internal static bool s_QuitRequested;

        /// <summary>
        /// Starts as Android whatever machine runs it and changes only through SetPlatform, whereas
        /// Unity reports the platform actually running.
        /// </summary>
        public static RuntimePlatform platform { get; private set; } = RuntimePlatform.Android;
        /// <summary>
        /// Fixed at false, where Unity gives true inside the Editor; isPlaying below is likewise
        /// fixed at true, though Unity gives false in edit mode.
        /// </summary>
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static bool isFocused { get; internal set; } = true;
        public static string version { get; private set; } = "1.0";
        public static SystemLanguage systemLanguage { get; private set; } = SystemLanguage.English;
        /// <summary>
        /// Stays as the host sets it, whereas Unity reads the device's current network state.
        /// </summary>
        public static NetworkReachability internetReachability { get; private set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>Created on first use; default a folder under the temp dir.</summary>
        public static string persistentDataPath
        {
            get { var p = s_PersistentDataPath ?? Path.Combine(s_Base, "persistent"); Directory.CreateDirectory(p); return p; }
        }
        public static string dataPath { get { return s_DataPath ?? Path.Combine(s_Base, "Data"); } }
        public static string streamingAssetsPath { get { return s_StreamingAssetsPath ?? Path.Combine(dataPath, "StreamingAssets"); } }

        /// <summary>
        /// Only logs the address, whereas Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
        /// <summary>
        /// Only raises a flag the host reads, whereas Unity shuts the running player down.
        /// </summary>
        public static void Quit() { s_QuitRequested = true; }

        // ---- host ----
        public static void SetPlatform(RuntimePlatform value) { platform = value; }
        public static void SetVersion(string value) { version = value; }
        public static void SetPersistentDataPath(string path) { s_PersistentDataPath = path; }
        public static void SetStreamingAssetsPath(string path) { s_StreamingAssetsPath = path; }
        public static void SetSystemLanguage(SystemLanguage value) { systemLanguage = value; }
        public static void SetInternetReachability(NetworkReachability value) { internetReachability = value; }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            var h = logMessageReceived;
            if (h == null) return;
            try { h(condition, stackTrace, type); }
            catch (Exception e) { Console.Out.WriteLine("[Exception] in logMessageReceived handler: " + e); }
        }

        internal static void ResetState()
        {
            logMessageReceived = null;
            s_QuitRequested = false;
            platform = RuntimePlatform.Android;
            isFocused = true;
            version = "1.0";
            systemLanguage = SystemLanguage.English;
            internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            targetFrameRate = -1;
            s_PersistentDataPath = s_DataPath = s_StreamingAssetsPath = null;
        }
    }

    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        /// <summary>Sets the screen size (the host's way to pick a device resolution).</summary>
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }

        internal static void ResetState() { width = 1920; height = 1080; orientation = ScreenOrientation.LandscapeLeft; }
    }
}
