// Stand-in for the Unity engine: WWW, WWWForm, Caching, Hash128 and UnityWebRequest over HttpClient
// and files. "jar:file://X!/Y" reads X/Y (the installed package); a folder answers as a bundle.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    [Serializable]
    public struct Hash128
    {
        public uint u0, u1, u2, u3;
        public Hash128(uint u32_0, uint u32_1, uint u32_2, uint u32_3) { u0 = u32_0; u1 = u32_1; u2 = u32_2; u3 = u32_3; }
        public override string ToString() { return string.Format("{0:x8}{1:x8}{2:x8}{3:x8}", u0, u1, u2, u3); }
        public static Hash128 Parse(string hex)
        {
            hex = (hex ?? "").PadLeft(32, '0');
            return new Hash128(Convert.ToUInt32(hex.Substring(0, 8), 16), Convert.ToUInt32(hex.Substring(8, 8), 16),
                Convert.ToUInt32(hex.Substring(16, 8), 16), Convert.ToUInt32(hex.Substring(24, 8), 16));
        }
        public override bool Equals(object o) { return o is Hash128 h && h.u0 == u0 && h.u1 == u1 && h.u2 == u2 && h.u3 == u3; }
        public override int GetHashCode() { return (int)(u0 ^ u1 ^ u2 ^ u3); }
    }

    /// <summary>Downloaded bundles kept by name and version under the persistent data folder.</summary>
    public static class Caching
    {
        public static bool ready { get { return true; } }
        static string Folder(string url, Hash128 hash)
        {
            var name = Path.GetFileName(url.Split('?')[0]);
            return Path.Combine(Application.persistentDataPath, "UnityCache", name, hash.ToString());
        }
        internal static string CachedFile(string url, Hash128 hash) { return Path.Combine(Folder(url, hash), "__data"); }
        public static bool IsVersionCached(string url, Hash128 hash) { return File.Exists(CachedFile(url, hash)); }
    }

    public class WWWForm
    {
        readonly StringBuilder body = new StringBuilder();
        /// <summary>
        /// data is always an empty byte array in this stub, because nothing ever writes to the body
        /// and no AddField method is shown; Unity's WWWForm encodes the fields added to it.
        /// </summary>
        public byte[] data { get { return Encoding.UTF8.GetBytes(body.ToString()); } }
        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
        }
    }

    /// <summary>Reads a URL: a local file or folder, or an HTTP request over HttpClient.</summary>
    internal static class Transport
    {
        /// <summary>
        /// Every request here gives up after 60 seconds and reports "Request timeout"; Unity's
        /// UnityWebRequest.timeout defaults to 0, which means no timeout.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };

        /// <summary>The local path of a file:// or jar:file:// URL, else null.</summary>
        public static string LocalPath(string url)
        {
            if (url.StartsWith("jar:file://"))
                return url.Substring("jar:file://".Length).Replace("!/", "/");
            if (url.StartsWith("file://"))
                return Uri.UnescapeDataString(url.Substring("file://".Length));
            if (url.StartsWith("/"))
                return url;
            return null;
        }

        public class Response
        {
            public byte[] data;
            public string folder;
            public string error;
            public long code;
            public Dictionary<string, string> headers = new Dictionary<string, string>();
        }

        public static async Task<Response> Fetch(string url, string method, byte[] body, Dictionary<string, string> headers)
        {
            var result = new Response();
            var local = LocalPath(url);
            if (local != null)
            {
                if (Directory.Exists(local))
                    result.folder = local;
                else if (File.Exists(local))
                    result.data = File.ReadAllBytes(local);
                else
                    result.error = "Couldn't open file " + local;
                result.code = result.error == null ? 200 : 0;
                return result;
            }
            try
            {
                var message = new HttpRequestMessage(new HttpMethod(method), url);
                if (body != null)
                    message.Content = new ByteArrayContent(body);
                if (headers != null)
                    foreach (var h in headers)
                        if (!message.Headers.TryAddWithoutValidation(h.Key, h.Value) && message.Content != null)
                        {
                            message.Content.Headers.Remove(h.Key);
                            message.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        }
                using (var response = await client.SendAsync(message).ConfigureAwait(false))
                {
                    result.code = (long)response.StatusCode;
                    result.data = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    foreach (var h in response.Headers)
                        result.headers[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
                    foreach (var h in response.Content.Headers)
                        result.headers[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
                    if (!response.IsSuccessStatusCode)
                        result.error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                result.error = e is TaskCanceledException ? "Request timeout" : "Cannot connect to destination host: " + e.Message;
            }
            return result;
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly Task<Transport.Response> task;
        readonly Hash128? cacheVersion;
        AssetBundle bundle;

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            task = Transport.Fetch(url, postData == null ? "GET" : "POST", postData, headers);
        }

        WWW(string url, Hash128 version)
        {
            this.url = url;
            cacheVersion = version;
            var cached = Caching.CachedFile(url, version);
            if (File.Exists(cached))
                task = Task.FromResult(new Transport.Response { data = File.ReadAllBytes(cached), code = 200 });
            else
                task = Transport.Fetch(url, "GET", null, null).ContinueWith(t =>
                {
                    var r = t.Result;
                    if (r.error == null && r.data != null)
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(cached));
                        File.WriteAllBytes(cached, r.data);
                    }
                    return r;
                });
        }

        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url, new Hash128(0, 0, 0, (uint)version)); }
        public static WWW LoadFromCacheOrDownload(string url, Hash128 hash) { return new WWW(url, hash); }

        public string url { get; private set; }
        public bool isDone { get { return task.IsCompleted; } }
        public override bool keepWaiting { get { return !isDone; } }
        Transport.Response Result { get { return task.Result; } }

        public string error { get { return isDone ? Result.error : null; } }
        public byte[] bytes
        {
            get
            {
                if (!isDone)
                    return null;
                if (Result.folder != null && Result.data == null)
                    Result.data = AssetBundle.ZipFolder(Result.folder);
                return Result.data ?? new byte[0];
            }
        }
        public string text { get { return isDone && (Result.data != null || Result.folder != null) ? Encoding.UTF8.GetString(bytes) : ""; } }

        /// <summary>The bundle the download holds: a folder, or a zip of one.</summary>
        public AssetBundle assetBundle
        {
            get
            {
                if (bundle == null && isDone && Result.error == null)
                    bundle = Result.folder != null ? AssetBundle.FromFolder(Result.folder, url) : AssetBundle.FromZip(Result.data, url);
                return bundle;
            }
        }

        public void Dispose() { }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        internal byte[] received;
        public byte[] data { get { return received; } }
        public void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public class UploadHandler : IDisposable
    {
        internal byte[] payload;
        public byte[] data { get { return payload; } }
        public void Dispose() { }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { payload = data; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal Task task;
        public override bool isDone { get { return task.IsCompleted; } }
    }

    public class UnityWebRequest : IDisposable
    {
        readonly Dictionary<string, string> requestHeaders = new Dictionary<string, string>();
        Transport.Response response;

        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url;
            this.method = method;
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        public string url { get; set; }
        public string method { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public long responseCode { get { return response == null ? 0 : response.code; } }
        public bool isNetworkError { get { return response != null && response.code == 0; } }

        public void SetRequestHeader(string name, string value) { requestHeaders[name] = value; }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var body = uploadHandler == null ? null : uploadHandler.data;
            var task = Transport.Fetch(url, method, body, requestHeaders).ContinueWith(t =>
            {
                if (downloadHandler != null)
                    downloadHandler.received = t.Result.data;
                response = t.Result;
            });
            return new UnityWebRequestAsyncOperation { task = task };
        }

        /// <summary>
        /// This stub's Dispose does nothing, so the request and its handlers are left as they are;
        /// Unity's Dispose releases the request and, by default, its download and upload handlers.
        /// </summary>
        public void Dispose() { }
    }
}
