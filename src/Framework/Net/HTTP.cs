/*
 * Sends HTTP requests through Unity's WWW, polls each one in a coroutine with a 30-second limit,
 * and keeps one header dictionary per host, which holds the cookie taken from SET-COOKIE
 * responses. A typed HttpRequest first runs through the registered filters in priority order. Any
 * filter can cancel it, and then its callback runs on the next frame with whatever Response the
 * context holds. Otherwise the raw request is sent, a gzip body is unpacked, and the text is
 * mapped to a GameResponse. Network errors, timeouts and unreadable JSON all become ServerError
 * responses with localized messages. The static json and JsonAct helpers add the app version field
 * and send through the singleton instance.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using LitJson;
using ICSharpCode.SharpZipLib.GZip;
using Galletor.Hunter.Framework.Config;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Common;
using Galletor.Framework.Log;

namespace Galletor.Hunter.Framework.Net
{
    [SingletonMono()]
    public class HTTP : MonoBehaviour
    {
        /// <summary>
        /// Kept in descending Priority order by RegisterFilter; Request iterates over a copy, so a
        /// filter may register or unregister filters while it runs without breaking the loop.
        /// </summary>
        readonly List<IRequestFilter> mRequestFilters = new List<IRequestFilter>();
        /// <summary>
        /// Key is the host as getHostFromUrl returns it; value holds the headers sent with later
        /// requests to that host. performCookies writes the "Cookie" entry, and posting a form to a
        /// known host also copies the form's headers in here, so they persist.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, string>> mCookies = new Dictionary<string, Dictionary<string, string>>();

        /// <summary>
        /// Compared against Time.time in waitForHttpResponse, so the limit follows scaled game
        /// time.
        /// </summary>
        private float mTimeoutSeconds = 30f;

        public static HTTP Instance { get { return SingletonMono.GetInstance<HTTP>(); } }

        /// <summary>
        /// Creates an empty form when none is given, then always adds "pvc", so form data is never
        /// empty and the raw Request sends it as a POST.
        /// </summary>
        static public void json(string fullurl, WWWForm form, Action<GameResponse> callback, bool filterNoReturn = true,bool isInBackground = false)
        {
            if (form == null) { form = new WWWForm(); }
            form.AddField("pvc", UpgradeConfig.AppVersion);
            HttpRequest hr = new HttpRequest(fullurl){Callback=callback,Form=form,FilterError=filterNoReturn,IsInBackground=isInBackground};
            Instance.Request(hr);
        }

        static public void JsonAct(string acturl, WWWForm form, Action<GameResponse> callback, bool filterNoReturn = true,bool isInBackground=false)
        {
            // Plain string concatenation; no separator is inserted between HTTPROOT and acturl.
            json(Config.Config.HTTPROOT + acturl, form, callback, filterNoReturn, isInBackground);
        }

        /// <summary>
        /// 注册请求过滤器
        /// </summary>
        /// <param name="filter"></param>
        public void RegisterFilter(IRequestFilter filter)
        {
            if (filter == null) { throw new ArgumentNullException("filter"); }
            // Registering the same filter twice is ignored.
            if (mRequestFilters.Contains(filter)) { return; }
            // Inserts before the first filter whose Priority is less than or equal to the new one.
            // Example: existing [10, 5, 1] and a new 5 gives index 1, so the list becomes [10, new
            // 5, 5, 1] and the newer equal-priority filter runs first; a new 0 matches nothing and
            // is appended.
            int index = mRequestFilters.FindIndex(filterInList => filterInList.Priority <= filter.Priority);
            if (index < 0) { index = mRequestFilters.Count; }
            mRequestFilters.Insert(index, filter);
        }

        public void Request(string fullUrl, WWWForm form, HttpResponseHandler callback)
        {
            WWW www = null;
            // A form with empty data is treated like no form, so the request goes out as a GET.
            if (form == null || form.data.Length == 0)
            {
                if (mCookies != null && mCookies.ContainsKey(getHostFromUrl(fullUrl)))
                {
                    www = new WWW(fullUrl, null, mCookies[getHostFromUrl(fullUrl)]);
                }
                else
                {
                    www = new WWW(fullUrl);
                }
            }
            else if (mCookies != null && mCookies.ContainsKey(getHostFromUrl(fullUrl)))
            {
                // This is the stored dictionary itself, not a copy, so the form headers written
                // below stay stored for the host.
                Dictionary<string, string> header = mCookies[getHostFromUrl(fullUrl)];
                Hashtable ht = form.headers;
                foreach (var key in ht.Keys)
                {
                    header[key.ToString()] = ht[key].ToString();
                }
                // Sends the raw form bytes with the merged headers, because this WWW constructor
                // cannot take a WWWForm and headers together.
                www = new WWW(fullUrl, form.data, header);
            }
            else
            {
                www = new WWW(fullUrl, form);
            }

            // The callback runs later, from the coroutine, with (text, null) on success or (empty
            // or null text, localized error) on failure.
            StartCoroutine(waitForHttpResponse(www, (result, error) => { if (callback != null) { callback(result, error); } }));
        }

        /// <summary>
        /// 执行Http请求
        /// </summary>
        /// <param name="request"></param>
        public void Request(HttpRequest request)
        {
            if (request == null) { throw new ArgumentNullException("request"); }

            // Response starts null, so a canceled request reports null unless some filter set
            // Response before canceling.
            RequestContext context = new RequestContext() { Request = request };

            foreach (var filter in new List<IRequestFilter>(Instance.mRequestFilters))
            {
                filter.Filter(context);
                if (context.Request.IsCanceled)
                {
                    // Remaining filters are skipped and nothing is sent.
                    performCanceledRequest(context);
                    return;
                }
            }

            // FullUrl is read only after all filters ran, so query parameters added by filters are
            // included.
            Request(context.Request.FullUrl, context.Request.Form, delegate(string t, string e)
            {
                GameResponse response;
                if (e == null)
                {
					try
					{
                        response = JsonMapper.ToObject<GameResponse>(t);						
						// Recovery runs only when mapping gives null for non-empty text that does
						// not start with '{'. Example: "Notice: x{\"code\":0}" is cut to
						// "{\"code\":0}" and mapped again; text with no '{' at all throws into the
						// catch below.
						if (response == null && t.Length > 0 && t.StartsWith("{") == false)
						{
							MLogger.LogError("HTTP response error: " + t);
                            
                            if (t.IndexOf("{", StringComparison.Ordinal) < 0) { throw new JsonException("Invalid json"); }
                            t = t.Substring(t.IndexOf("{", StringComparison.Ordinal));
							response = JsonMapper.ToObject<GameResponse>(t);
						}
                    }
                    catch (JsonException)
                    {
						MLogger.LogError("Invalid json -> " + t);
                        // Any JsonException, including the one thrown during recovery, becomes a
                        // ServerError with the localized net_io_error text.
                        response = new GameResponse() { code = ResponseCode.ServerError, msg = Singleton<LanguageSystem>.Instance.getText("system", "net_io_error") };
                    }
                }
                else
                {
                    // e is already localized by waitForHttpResponse, either net_timeout or
                    // net_io_error.
                    response = new GameResponse() { code = ResponseCode.ServerError, msg = e };
                }
                context.Response = response;
                // Invoked without a null check, so a request that reaches sending must have a
                // Callback.
                context.Request.Callback(response);
            });


        }

        public void Unregister(IRequestFilter filter) { mRequestFilters.Remove(filter); }

        static private string getHostFromUrl(string url)
        {
            string host = url.ToLower().Replace("https://", string.Empty)
                .Replace("http://", string.Empty);
            host = host.Split('/')[0];
            return host;
        }

        static private void performCanceledRequest(RequestContext context)
        {
            if (context.Request.Callback == null) { return; }
            // Deferred to the next frame, so a canceled request never calls back synchronously
            // from inside Request.
            M6Main.Instance.ExecuteAtNextFrame(() => context.Request.Callback(context.Response));
        }

        static private string readText(WWW www)
        {
            string encoding;
            if (!www.responseHeaders.TryGetValue("CONTENT-ENCODING", out encoding) || !encoding.ToLower().Equals("gzip"))
            {
                return www.text;
            }
            GZipInputStream stream = new GZipInputStream(new System.IO.MemoryStream(www.bytes));
            using (System.IO.StreamReader reader = new System.IO.StreamReader(stream)) { return reader.ReadToEnd(); }
        }

        public string GetCookies(string url)
        {
            // Returns the stored Cookie value for the URL's host, or null if the host or its
            // Cookie entry is missing.
            string host = getHostFromUrl(url);
            if (mCookies.ContainsKey(host))
            {
                Dictionary<string, string> header = mCookies[host];
                if(header.ContainsKey("Cookie"))
                {                    
                    return header["Cookie"];
                }
            }
            return null;
        }

        private void performCookies(WWW www)
        {
            string cookies;
            // Only responses with a SET-COOKIE header change stored state.
            if (!www.responseHeaders.TryGetValue("SET-COOKIE", out cookies))
            {
                return;
            }
            Dictionary<string, string> header;
            if (mCookies.ContainsKey(getHostFromUrl(www.url)))
            {
                header = mCookies[getHostFromUrl(www.url)];
            }
            else
            {
                header = new Dictionary<string, string>();
                mCookies.Add(getHostFromUrl(www.url), header);
            }
            if (header.ContainsKey("Cookie"))
            {
                // Keeps only the first name=value pair and replaces any earlier cookie. Example:
                // "sid=abc; Path=/; HttpOnly" is stored as "sid=abc".
                header["Cookie"] = cookies.Split(';')[0];
            }
            else
            {
                header.Add("Cookie", cookies.Split(';')[0]);
            }
        }

        IEnumerator waitForHttpResponse(WWW www, HttpResponseHandler callback)
        {
            float startTime = Time.time;
            // Checks once per frame; on timeout the WWW is disposed and the callback gets empty
            // text with net_timeout, and nothing is read.
            while (!www.isDone)
            {
                if (Time.time - startTime > mTimeoutSeconds)
                {
                    www.Dispose();
                    if (callback != null)
                    {
                        callback(string.Empty, Singleton<LanguageSystem>.Instance.getText("system", "net_timeout"));
                    }
                    yield break;
                }
                yield return null;
            }

            string text = null;
            string error = null;

            if (www.error == null)
            {
                // Cookies are stored only for successful responses.
                text = readText(www);
                performCookies(www);
            }
            else
            {
                MLogger.LogError(string.Format("www.error: {0}, www.url: {1}", www.error, www.url));
                error = Singleton<LanguageSystem>.Instance.getText("system", "net_io_error");
            }

            if (callback != null) { callback(text, error); }
        }
    }
}
