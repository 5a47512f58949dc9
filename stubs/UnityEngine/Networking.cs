// Stand-in of the Unity engine's web access (UnityWebRequest, WWW) and of SceneManager, over a real HTTP client.
// A request is sent when asked and waited for, so the coroutine that yields it resumes on the next frame.
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// LoadScene ignores sceneBuildIndex: the same Runtime.LoadScene runs whatever index is passed,
    /// where Unity would load the scene with that build index.
    /// </summary>
    public static class SceneManager
    {
        /// <summary>Builds the scene again through the host at the end of the frame.</summary>
        public static void LoadScene(int sceneBuildIndex) { Runtime.pendingLoad = Runtime.LoadScene; }
    }
}

namespace UnityEngine.Networking
{
    public class UploadHandler { internal byte[] data; }
    public class UploadHandlerRaw : UploadHandler { public UploadHandlerRaw(byte[] data) { this.data = data; } }
    public class DownloadHandler
    {
        public byte[] data { get; internal set; }
        public string text { get { return data == null ? "" : System.Text.Encoding.UTF8.GetString(data); } }
    }
    public class DownloadHandlerBuffer : DownloadHandler { }
    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class UnityWebRequest
    {
        internal static readonly HttpClient client = new HttpClient();
        readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        readonly string url, method;
        public int timeout { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }

        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public void SetRequestHeader(string name, string value) { headers[name] = value; }
        /// <summary>Nothing native is held here: the handlers are let go.</summary>
        public void Dispose() { uploadHandler = null; downloadHandler = null; }

        public UnityWebRequestAsyncOperation Send()
        {
            var msg = new HttpRequestMessage(new HttpMethod(method), url);
            if (uploadHandler != null)
            {
                msg.Content = new ByteArrayContent(uploadHandler.data);
                if (headers.TryGetValue("Content-Type", out var ct)) msg.Content.Headers.TryAddWithoutValidation("Content-Type", ct);
            }
            foreach (var h in headers) if (h.Key != "Content-Type") msg.Headers.TryAddWithoutValidation(h.Key, h.Value);
            try
            {
                // A timeout of 0 or less means 30 seconds here; in Unity a timeout of 0 means the
                // request never times out.
                using (var cts = new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(timeout > 0 ? timeout : 30)))
                {
                    var response = client.SendAsync(msg, cts.Token).GetAwaiter().GetResult();
                    responseCode = (long)response.StatusCode;
                    var body = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                    if (downloadHandler != null) downloadHandler.data = body;
                    if (responseCode >= 400) error = "HTTP/1.1 " + responseCode;
                }
            }
            catch (Exception e) { responseCode = 0; error = e is OperationCanceledException ? "Request timeout" : e.Message; }
            return new UnityWebRequestAsyncOperation { isDone = true };
        }
    }
}

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        public byte[] bytes { get; private set; }
        public string error { get; private set; }
        public override bool keepWaiting { get { return false; } }
        public void Dispose() { bytes = null; }

        public WWW(string url)
        {
            try
            {
                var response = Networking.UnityWebRequest.client.GetAsync(url).GetAwaiter().GetResult();
                bytes = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e) { error = e.Message; }
        }

        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(2, 2);
                if (bytes != null) t.LoadImage(bytes);
                return t;
            }
        }
    }
}
