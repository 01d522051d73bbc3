// Stand-in for UnityEngine's WWW, WWWForm and ScreenCapture: local files (file:// or plain paths) are read for real, every other URL fails as offline; requests complete at once.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    internal static class LocalFetch
    {
        public const string Offline = "offline";
        /// <summary>Reads file:// URLs and plain paths; anything else is an error, as without a network.</summary>
        public static byte[] Read(string url, out string error)
        {
            error = null;
            try
            {
                string path;
                if (string.IsNullOrEmpty(url)) { error = "Malformed URL"; return new byte[0]; }
                if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) path = new Uri(url).LocalPath;
                else if (url.Contains("://")) { error = Offline; return new byte[0]; }
                else path = url;
                if (File.Exists(path)) return File.ReadAllBytes(path);
                error = "Cannot open file " + path;
            }
            catch (Exception e) { error = e.Message; }
            return new byte[0];
        }
        public static string Text(byte[] b)
        {
            if (b == null || b.Length == 0) return "";
            int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
            return Encoding.UTF8.GetString(b, skip, b.Length - skip);
        }
    }

    public sealed class WWWForm
    {
        readonly List<KeyValuePair<string, byte[]>> m_Fields = new List<KeyValuePair<string, byte[]>>();
        public void AddField(string fieldName, string value) => AddField(fieldName, value, Encoding.UTF8);
        public void AddField(string fieldName, string value, Encoding e) => m_Fields.Add(new KeyValuePair<string, byte[]>(fieldName, e.GetBytes(value ?? "")));
        /// <summary>The fields url-encoded (name=value&...).</summary>
        public byte[] data
        {
            get
            {
                var sb = new StringBuilder();
                foreach (var f in m_Fields) { if (sb.Length > 0) sb.Append('&'); sb.Append(Uri.EscapeDataString(f.Key)).Append('=').Append(Uri.EscapeDataString(Encoding.UTF8.GetString(f.Value))); }
                return Encoding.UTF8.GetBytes(sb.ToString());
            }
        }
    }

    /// <summary>Completes in its constructor; yielding it resumes the coroutine on the next frame.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly byte[] m_Bytes;
        public WWW(string url) : this(url, (byte[])null) { }
        public WWW(string url, WWWForm form) : this(url, form != null ? form.data : null) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        /// <summary>
        /// postData and headers are ignored and only a read is made, whereas Unity sends a POST
        /// with them.
        /// </summary>
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            m_Bytes = LocalFetch.Read(url, out string err);
            error = err;
        }
        public string url { get; }
        public string error { get; }
        public byte[] bytes => m_Bytes;
        public string text => LocalFetch.Text(m_Bytes);
        public void LoadImageIntoTexture(Texture2D texture) => texture.LoadImage(m_Bytes);
        public override bool keepWaiting => false;
        public void Dispose() { }
    }

    public static class ScreenCapture
    {
        public static Texture2D CaptureScreenshotAsTexture(int superSize = 1)
        {
            int k = Math.Max(1, superSize);
            // The texture only has the screen's size multiplied by superSize; Unity fills it with
            // the rendered screen pixels.
            return new Texture2D(Screen.width * k, Screen.height * k, TextureFormat.RGBA32, false);
        }
    }
}
