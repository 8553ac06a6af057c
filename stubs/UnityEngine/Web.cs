// Stand-in of the Unity engine (UnityEngine): WWW makes the real HTTP request with HttpClient (GET, or POST of the
// data/form given, with the headers given; cookies are plain headers: Cookie out, SET-COOKIE in responseHeaders);
// WWWForm builds an application/x-www-form-urlencoded body. A coroutine yielding a WWW resumes when it is done.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        public byte[] data
        {
            get { return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value)))); }
        }
        public Hashtable headers { get { return new Hashtable { { "Content-Type", "application/x-www-form-urlencoded" } }; } }
    }

    public sealed class WWW : YieldInstruction, IDisposable
    {
        static readonly HttpClient http = new HttpClient(new HttpClientHandler { UseCookies = false, AllowAutoRedirect = true }) { Timeout = TimeSpan.FromSeconds(30) };
        readonly Task task;
        volatile bool done;
        byte[] body = new byte[0];
        string err;
        Dictionary<string, string> headersIn = new Dictionary<string, string>();

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers.Cast<DictionaryEntry>().ToDictionary(e => e.Key.ToString(), e => e.Value.ToString())) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
            if (postData != null)
            {
                req.Content = new ByteArrayContent(postData);
                req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
            }
            foreach (var h in headers ?? new Dictionary<string, string>())
            {
                if (req.Content != null && h.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
                {
                    req.Content.Headers.Remove(h.Key);
                    req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
                else req.Headers.TryAddWithoutValidation(h.Key, h.Value);
            }
            Engine.web.Add(this);
            task = url.StartsWith("file://") ? ReadFile(new Uri(url).LocalPath) : Run(req);
        }

        async Task Run(HttpRequestMessage req)
        {
            try
            {
                using var resp = await http.SendAsync(req).ConfigureAwait(false);
                body = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                var h = new Dictionary<string, string> { ["STATUS"] = "HTTP/" + resp.Version + " " + (int)resp.StatusCode + " " + resp.ReasonPhrase };
                foreach (var kv in resp.Headers.Concat(resp.Content.Headers)) h[kv.Key.ToUpperInvariant()] = string.Join(", ", kv.Value);
                headersIn = h;
                if (!resp.IsSuccessStatusCode) err = (int)resp.StatusCode + " " + resp.ReasonPhrase;
            }
            catch (Exception e) { err = e.InnerException?.Message ?? e.Message; }
            finally { req.Dispose(); done = true; }
        }
        Task ReadFile(string path)
        {
            if (System.IO.File.Exists(path)) body = System.IO.File.ReadAllBytes(path); else err = "Couldn't open file " + path;
            done = true;
            return Task.CompletedTask;
        }
        /// <summary>
        /// The version is ignored and nothing is cached, unlike Unity, which keeps the download in
        /// its cache.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
        internal void Wait(int ms) { try { task.Wait(Math.Max(0, ms)); } catch (AggregateException) { } }

        public string url { get; private set; }
        readonly int startFrame = Time.frameCount;
        /// <summary>As Unity's: never done in the frame the request was made, however fast the answer came.</summary>
        public bool isDone { get { return done && Time.frameCount > startFrame; } }
        public string error { get { return done ? err : null; } }
        public byte[] bytes { get { return done ? body : new byte[0]; } }
        public string text { get { return done ? Encoding.UTF8.GetString(body) : ""; } }
        public Dictionary<string, string> responseHeaders { get { return done ? headersIn : new Dictionary<string, string>(); } }
        /// <summary>
        /// The AssetBundle returned is new on each read and only carries the url as its name,
        /// unlike Unity, which loads the bundle from the downloaded bytes.
        /// </summary>
        public AssetBundle assetBundle { get { return done && err == null ? new AssetBundle { name = url } : null; } }
        /// <summary>
        /// The body is empty, unlike Unity's WWW, where Dispose stops a running request.
        /// </summary>
        public void Dispose() { }
    }
}
