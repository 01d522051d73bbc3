// Stand-in for UnityEngine's WWW, WWWForm, ScreenCapture and UnityEngine.Networking.UnityWebRequest: local files (file:// or plain paths) are read for real, every other URL fails as offline; requests complete at once.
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
        public Dictionary<string, string> headers => new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } };
        public void AddField(string fieldName, string value) => AddField(fieldName, value, Encoding.UTF8);
        public void AddField(string fieldName, string value, Encoding e) => m_Fields.Add(new KeyValuePair<string, byte[]>(fieldName, e.GetBytes(value ?? "")));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null) => m_Fields.Add(new KeyValuePair<string, byte[]>(fieldName, contents));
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
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            m_Bytes = LocalFetch.Read(url, out string err);
            error = err;
        }
        public string url { get; }
        public string error { get; }
        public bool isDone => true;
        public float progress => 1f;
        public float uploadProgress => 1f;
        public int bytesDownloaded => m_Bytes.Length;
        public byte[] bytes => m_Bytes;
        public string text => LocalFetch.Text(m_Bytes);
        public Dictionary<string, string> responseHeaders => new Dictionary<string, string>();
        public Texture2D texture { get { var t = new Texture2D(2, 2); t.LoadImage(m_Bytes); return t; } }
        public Texture2D textureNonReadable => texture;
        public void LoadImageIntoTexture(Texture2D texture) => texture.LoadImage(m_Bytes);
        public override bool keepWaiting => false;
        public void Dispose() { }
    }

    public static class ScreenCapture
    {
        public static Texture2D CaptureScreenshotAsTexture(int superSize = 1)
        {
            int k = Math.Max(1, superSize);
            return new Texture2D(Screen.width * k, Screen.height * k, TextureFormat.RGBA32, false);
        }
        /// <summary>Writes a PNG of the screen's size (relative paths go under persistentDataPath).</summary>
        public static void CaptureScreenshot(string filename, int superSize = 1)
        {
            string path = Path.IsPathRooted(filename) ? filename : Path.Combine(Application.persistentDataPath, filename);
            string dir = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            File.WriteAllBytes(path, CaptureScreenshotAsTexture(superSize).EncodeToPNG());
        }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        internal byte[] m_Data = new byte[0];
        public byte[] data => m_Data;
        public string text => LocalFetch.Text(m_Data);
        public bool isDone { get; internal set; }
        public void Dispose() { }
    }
    public sealed class DownloadHandlerBuffer : DownloadHandler { }
    public class UploadHandler : IDisposable
    {
        public byte[] data { get; protected set; }
        public string contentType { get; set; }
        public void Dispose() { }
    }
    public sealed class UploadHandlerRaw : UploadHandler { public UploadHandlerRaw(byte[] data) { this.data = data; } }

    public sealed class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress = 0, Success = 1, ConnectionError = 2, ProtocolError = 3, DataProcessingError = 4 }
        public const string kHttpVerbGET = "GET", kHttpVerbPOST = "POST", kHttpVerbPUT = "PUT", kHttpVerbHEAD = "HEAD", kHttpVerbDELETE = "DELETE";
        readonly Dictionary<string, string> m_Headers = new Dictionary<string, string>();

        public UnityWebRequest() { }
        public UnityWebRequest(string url) { this.url = url; }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        { this.url = url; this.method = method; this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler; }

        public string url { get; set; }
        public string method { get; set; } = kHttpVerbGET;
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public int timeout { get; set; }
        public bool chunkedTransfer { get; set; }
        public bool disposeDownloadHandlerOnDispose { get; set; } = true;
        public Result result { get; private set; }
        public string error { get; private set; }
        public bool isDone { get; private set; }
        public bool isNetworkError => result == Result.ConnectionError;
        public bool isHttpError => result == Result.ProtocolError;
        public long responseCode { get; private set; }
        public float downloadProgress => isDone ? 1f : 0f;
        public float uploadProgress => isDone ? 1f : 0f;
        public ulong downloadedBytes => (ulong)(downloadHandler?.data?.Length ?? 0);

        public void SetRequestHeader(string name, string value) => m_Headers[name] = value;
        public string GetRequestHeader(string name) => m_Headers.TryGetValue(name, out var v) ? v : null;
        public string GetResponseHeader(string name) => null;
        public Dictionary<string, string> GetResponseHeaders() => new Dictionary<string, string>();

        /// <summary>Runs the request at once: a local file is read, any other URL fails as a connection error.</summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var op = new UnityWebRequestAsyncOperation { webRequest = this };
            if (!isDone)
            {
                var bytes = LocalFetch.Read(url, out string err);
                if (downloadHandler != null) { downloadHandler.m_Data = bytes; downloadHandler.isDone = true; }
                error = err;
                result = err == null ? Result.Success : Result.ConnectionError;
                responseCode = err == null ? 200 : 0;
                isDone = true;
            }
            op.Complete();
            return op;
        }
        public void Abort() { }
        public void Dispose() { }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);
        public static UnityWebRequest Head(string uri) => new UnityWebRequest(uri, kHttpVerbHEAD);
        public static UnityWebRequest Delete(string uri) => new UnityWebRequest(uri, kHttpVerbDELETE);
        public static UnityWebRequest Post(string uri, string postData) => new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(Encoding.UTF8.GetBytes(postData ?? "")));
        public static UnityWebRequest Post(string uri, WWWForm formData) => new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(formData?.data));
        public static UnityWebRequest Put(string uri, byte[] bodyData) => new UnityWebRequest(uri, kHttpVerbPUT, new DownloadHandlerBuffer(), new UploadHandlerRaw(bodyData));
        public static UnityWebRequest Put(string uri, string bodyData) => Put(uri, Encoding.UTF8.GetBytes(bodyData ?? ""));
    }
}
