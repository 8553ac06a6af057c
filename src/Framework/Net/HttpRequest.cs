/*
 * Describes one typed request: base URL, form, callback, flags and a query-parameter dictionary
 * that FullUrl appends to the URL. Each construction also bumps a static counter, which is seeded
 * once with a random value in [1000, 10000). That seeding resets UnityEngine.Random's global seed
 * from the current clock.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Galletor.Hunter.Framework.Net
{
    public class HttpRequest
    {
        private static int mRequestSequence;

        public HttpRequest(string url)
        {
            if (url == null) { throw new ArgumentNullException("url"); }
            Url = url;
            if (mRequestSequence == 0)
            {
                UnityEngine.Random.seed = (int)DateTime.Now.Ticks;
                mRequestSequence = UnityEngine.Random.Range(1000, 10000);
            }
            this.QueryString = new Dictionary<string, string>();
            mRequestSequence++;
        }

        /// <summary>
        /// 具体回调函数
        /// </summary>
        public Action<GameResponse> Callback { get; set; }
        public bool FilterError { get; set; }
        public UnityEngine.WWWForm Form { get; set; }
        public string FullUrl { get { return makeUrl(); } }
        public bool IsCanceled { get; set; }
        public bool IsInBackground { get; set; }
        public Dictionary<string, string> QueryString { get; private set; }
        public string Url { get; private set; }

        /// <summary>
        /// Escapes only spaces and colons; characters such as '&amp;' or '=' pass through
        /// unchanged.
        /// </summary>
        private string encode(string param) { return param.Replace(" ", "%20").Replace(":", "%3a"); }

        /// <summary>
        /// Example: Url "a.php?x=1" with QueryString {k: "a b"} gives "a.php?x=1&amp;k=a%20b"; keys
        /// are not encoded, and the trailing '&amp;' is trimmed.
        /// </summary>
        private string makeUrl()
        {
            if (QueryString.Count == 0) { return Url; }
            StringBuilder sb = new StringBuilder(Url);
            sb.Append(Url.Contains("?") ? "&" : "?");
            foreach (var item in this.QueryString)
            {
                sb.AppendFormat("{0}={1}&", item.Key, encode(item.Value));
            }
            return sb.ToString().TrimEnd('&');
        }
    }
}
