// Stand-in of the game's servers (account/server-list service, game server, chat server), on 127.0.0.1 only.
// HTTP: "?act=Name.method" with the client's form fields; the account service answers {code,msg,data} (SppResponse),
// the game server {code,msg,ct,data} (GameResponse). One player's state and the config tables come from gamedata.json
// beside the program; each act is answered by a generic handler that the data file's "acts" section drives.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class StandInServer
    {
        private readonly string mDataPath;
        private readonly object mLock = new object();
        private HttpListener mListener;
        private ChatServer mChat;
        private JObject mData;
        private bool mLoggedIn;
        private string mSession; // the session cookie of the last sign-in: an older one answers "same id logged in"
        private int mSessions;
        private int mNextOrder = 1;
        private readonly HashSet<string> mPaidOrders = new HashSet<string>();
        private readonly ConcurrentDictionary<string, byte[]> mFiles = new ConcurrentDictionary<string, byte[]>(); // "keep": uploads served under "public/"

        /// <summary>Where requests are logged (null: silent).</summary>
        public TextWriter Log;

        public StandInServer(string dataPath = null)
        {
            mDataPath = dataPath ?? Path.Combine(AppContext.BaseDirectory, "gamedata.json");
            if (!File.Exists(mDataPath))
            {
                mDataPath = Path.Combine(Path.GetDirectoryName(typeof(StandInServer).Assembly.Location), "gamedata.json");
            }
        }

        public int HttpPort { get; private set; }
        public int ChatPort { get { return mChat == null ? 0 : mChat.Port; } }
        /// <summary>Root of both the account service and the game server ("http://127.0.0.1:PORT/").</summary>
        public string BaseUrl { get { return "http://127.0.0.1:" + HttpPort + "/"; } }
        /// <summary>The player's state (user, equip, bag ...) as the acts change it.</summary>
        public JObject Player { get { return (JObject)mData["player"]; } }
        public JObject Data { get { return mData; } }
        /// <summary>How far this server's clock ("ct", "#now") stands from the real time: a test sets it to play at a chosen hour.</summary>
        public TimeSpan ClockOffset { get; set; }
        private int Now { get { return (int)(DateTimeOffset.UtcNow + ClockOffset).ToUnixTimeSeconds(); } }
        public ChatServer Chat { get { return mChat; } }

        /// <summary>Starts the HTTP server on 127.0.0.1:port and the chat server on 127.0.0.1:chatPort (0: a free port). Returns BaseUrl.</summary>
        public string Start(int port = 0, int chatPort = 0)
        {
            mData = JObject.Parse(File.ReadAllText(mDataPath));
            mLoggedIn = false;
            mSession = null;
            for (int attempt = 0; ; attempt++)
            {
                int p = port != 0 ? port : FreePort();
                var listener = new HttpListener();
                listener.Prefixes.Add("http://127.0.0.1:" + p + "/");
                try { listener.Start(); }
                catch (HttpListenerException) when (port == 0 && attempt < 5) { listener.Close(); continue; }
                mListener = listener;
                HttpPort = p;
                break;
            }
            mChat = new ChatServer((int)(mData["chat"]?["history"] ?? 20));
            mChat.Start(chatPort);
            Task.Run(AcceptLoop);
            return BaseUrl;
        }

        /// <summary>
        /// Starts the stand-in in this process (host/ and tests) and points the client at it: sets HUNTER_SPP_ROOT, the
        /// setting that SppRootConfig.SPPURLROOT reads (the server list then gives the game server and chat addresses),
        /// and HUNTER_HTTPROOT, HUNTER_CHATHOST, HUNTER_CHATPORT, the first values of Config (before a server is chosen).
        /// </summary>
        public static StandInServer StartForClient(int port = 0, int chatPort = 0, string dataPath = null)
        {
            var server = new StandInServer(dataPath);
            string url = server.Start(port, chatPort);
            Environment.SetEnvironmentVariable("HUNTER_SPP_ROOT", url);
            Environment.SetEnvironmentVariable("HUNTER_HTTPROOT", url);
            Environment.SetEnvironmentVariable("HUNTER_CHATHOST", "127.0.0.1");
            Environment.SetEnvironmentVariable("HUNTER_CHATPORT", server.ChatPort.ToString());
            return server;
        }

        public void Stop()
        {
            var listener = mListener;
            mListener = null;
            if (listener != null) { try { listener.Stop(); listener.Close(); } catch (ObjectDisposedException) { } }
            if (mChat != null) { mChat.Stop(); }
        }

        /// <summary>
        /// Payment always answers unpaid (Pay.getOrder: failed); only a test's own call marks an order paid: its diamonds then go to the
        /// player (user.diamond and user.recharge). Returns false for an unknown or already paid order.
        /// </summary>
        public bool SetOrderPaid(string orderId)
        {
            lock (mLock)
            {
                var order = mData["orders"]?[orderId];
                if (order == null || !mPaidOrders.Add(orderId)) { return false; }
                var user = (JObject)Player["user"];
                user["diamond"] = (long)user["diamond"] + (long)order["diamond"];
                user["recharge"] = (long)user["recharge"] + (long)order["diamond"];
                return true;
            }
        }

        private static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int p = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return p;
        }

        private async Task AcceptLoop()
        {
            while (mListener != null)
            {
                HttpListenerContext ctx;
                try { ctx = await mListener.GetContextAsync(); }
                catch (Exception) { return; }
                _ = Task.Run(() => Serve(ctx));
            }
        }

        private void Serve(HttpListenerContext ctx)
        {
            try
            {
                var form = ReadForm(ctx.Request);
                string act;
                JObject answer;
                string file = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(mDataPath), ctx.Request.Url.AbsolutePath.TrimStart('/')));
                byte[] content = null;
                if (!form.ContainsKey("act") && ctx.Request.Url.AbsolutePath.StartsWith("/public/") && (mFiles.TryGetValue(ctx.Request.Url.AbsolutePath.Substring(8), out content) || file.StartsWith(Path.GetDirectoryName(mDataPath)) && File.Exists(file)))
                {
                    // The CDN root (Config.HTTPROOT + "public/"): files kept by acts, and those of a "public" folder beside the data file, if any.
                    content = content ?? File.ReadAllBytes(file);
                    ctx.Response.ContentLength64 = content.Length;
                    ctx.Response.OutputStream.Write(content, 0, content.Length);
                    ctx.Response.Close();
                    return;
                }
                if (!form.TryGetValue("act", out act))
                {
                    ctx.Response.StatusCode = 404;
                    answer = new JObject { ["code"] = 1, ["msg"] = "no act: " + ctx.Request.Url.AbsolutePath };
                }
                else
                {
                    string session = mSession, cookie = ctx.Request.Cookies["HSID"]?.Value;
                    answer = Handle(act, form, cookie);
                    if (mSession != null && mSession != session) { ctx.Response.AppendHeader("Set-Cookie", "HSID=" + mSession + "; path=/"); }
                    else if (cookie == null) { ctx.Response.AppendHeader("Set-Cookie", "HSID=v" + (++mSessions) + "; path=/"); } // a visitor's session, opened at the first request
                }
                string text = answer.ToString(Formatting.None);
                if (Log != null) { Log.WriteLine(act + " " + JsonConvert.SerializeObject(form) + " -> " + (text.Length > 300 ? text.Substring(0, 300) + "..." : text)); }
                byte[] bytes = Encoding.UTF8.GetBytes(text);
                ctx.Response.ContentType = "application/json; charset=utf-8";
                ctx.Response.ContentLength64 = bytes.Length;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
            catch (Exception e)
            {
                if (Log != null) { Log.WriteLine("error: " + e); }
                try { ctx.Response.StatusCode = 500; ctx.Response.Close(); } catch (Exception) { }
            }
        }

        /// <summary>The query string and the posted fields (urlencoded or multipart, as a WWWForm sends them).</summary>
        private static Dictionary<string, string> ReadForm(HttpListenerRequest req)
        {
            var form = new Dictionary<string, string>();
            ParseUrlEncoded(req.Url.Query.TrimStart('?'), form);
            if (!req.HasEntityBody) { return form; }
            string body;
            using (var reader = new StreamReader(req.InputStream, Encoding.UTF8)) { body = reader.ReadToEnd(); }
            string type = req.ContentType ?? string.Empty;
            int b = type.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
            if (type.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase) && b >= 0)
            {
                string boundary = "--" + type.Substring(b + 9).Trim('"', ' ');
                foreach (string part in body.Split(new[] { boundary }, StringSplitOptions.None))
                {
                    int headEnd = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                    int n = part.IndexOf("name=\"", StringComparison.Ordinal);
                    if (headEnd < 0 || n < 0 || n > headEnd) { continue; }
                    string name = part.Substring(n + 6, part.IndexOf('"', n + 6) - n - 6);
                    string value = part.Substring(headEnd + 4);
                    if (value.EndsWith("\r\n")) { value = value.Substring(0, value.Length - 2); }
                    form[name] = value;
                }
            }
            else
            {
                ParseUrlEncoded(body, form);
            }
            return form;
        }

        private static void ParseUrlEncoded(string text, Dictionary<string, string> form)
        {
            foreach (string pair in text.Split('&'))
            {
                if (pair.Length == 0) { continue; }
                int eq = pair.IndexOf('=');
                string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
                form[key] = eq < 0 ? string.Empty : WebUtility.UrlDecode(pair.Substring(eq + 1));
            }
        }

        // ------------------------------------------------------------------ acts

        /// <summary>Answers one act with the given form fields (also callable without HTTP).</summary>
        public JObject Handle(string act, IDictionary<string, string> form, string session = null)
        {
            lock (mLock)
            {
                var spec = mData["acts"]?[act] as JObject;
                bool spp = spec != null && (bool?)spec["spp"] == true;
                var answer = new JObject { ["code"] = 0, ["msg"] = string.Empty };
                if (!spp) { answer["ct"] = Now; }
                if (!spp && mData["version"] != null) { answer["system"] = new JObject { ["version"] = mData["version"] }; } // the newest client (the data file's "version"), for the client's version check
                var ctx = new Ctx { Form = form, Answer = answer, Act = act, Session = session };
                var before = (JObject)mData.DeepClone(); // a refused act changes nothing
                bool loggedIn = mLoggedIn;
                string lastSession = mSession;
                try
                {
                    if (!spp && mData["acts"]?[act]?["open"] == null && !mLoggedIn && !act.StartsWith("StaticData.") && !act.StartsWith("Index."))
                    {
                        throw new Refusal((int)mData["codes"]["sessionExpired"], "session expired");
                    }
                    if (!spp && session != null && mSession != null && session != mSession && !act.StartsWith("StaticData.") && !act.StartsWith("Index."))
                    {
                        throw new Refusal((int)mData["codes"]["sameIdLogin"], "the account signed in elsewhere");
                    }
                    var server = (mData["servers"] as JArray)?.FirstOrDefault(x => (int)x["serverId"] == (int)(mData["lastLoginServerId"] ?? 0));
                    if (!spp && server != null && (int)server["status"] == 2 && !act.StartsWith("Index."))
                    {
                        throw new Refusal((int)mData["codes"]["maintenance"], "server under maintenance");
                    }
                    if (spec == null)
                    {
                        // An act the data file doesn't describe: the part of the state named after the controller, if any.
                        string family = act.Split('.')[0];
                        answer["data"] = Player[family]?.DeepClone() ?? new JObject();
                        return answer;
                    }
                    foreach (JObject op in (spec["do"] as JArray ?? new JArray()))
                    {
                        Do(op, ctx);
                    }
                    JObject change = null;
                    if (spec["do"] != null)
                    {
                        // What moved in or out of the bag, as PackageModel.ModifyPackage reads it (also in a fight's log).
                        change = new JObject { ["addItems"] = new JArray(ctx.Added.Distinct().Select(e => e.DeepClone())), ["updateItems"] = new JArray(ctx.Updated.Distinct().Except(ctx.Added).Select(e => e.DeepClone())), ["delItems"] = new JArray(ctx.Deleted.Select(e => e.DeepClone())) };
                        if (ctx.Vars.TryGetValue("fight", out var fight) && fight is JObject) { fight["packageChange"] = change.DeepClone(); }
                    }
                    if (spec["data"] != null) { answer["data"] = Render(spec["data"], ctx); }
                    else if (answer["data"] == null) { answer["data"] = new JObject(); }
                    if (answer["data"] is JObject d)
                    {
                        if (change != null && d["packageChange"] == null) { d["packageChange"] = change; }
                        if (d["currUser"] == null && !JToken.DeepEquals(before["player"]["user"], Player["user"]))
                        {
                            // The player's new gold, diamonds, level ...: FilterController passes "currUser" to UserModel.SetUserVO.
                            d["currUser"] = Player["user"].DeepClone();
                        }
                    }
                    if (spec["msg"] != null) { answer["msg"] = Render(spec["msg"], ctx); }
                }
                catch (Exception e) when (e is Refusal || e is FormatException || e is InvalidCastException || e is ArgumentException || e is NullReferenceException)
                {
                    mData = before;
                    mLoggedIn = loggedIn;
                    mSession = lastSession;
                    answer["code"] = e is Refusal r ? r.Code : Refused;
                    answer["msg"] = e.Message;
                    answer["data"] = new JObject();
                }
                return answer;
            }
        }

        private class Ctx
        {
            public string Act;
            public IDictionary<string, string> Form;
            public string Session;
            public JObject Answer;
            public Dictionary<string, JToken> Vars = new Dictionary<string, JToken>();
            public readonly List<JToken> Added = new List<JToken>(), Updated = new List<JToken>(), Deleted = new List<JToken>();
        }

        /// <summary>The code of an act refused (not one of the client's StatusCode values, which have handlers).</summary>
        public const int Refused = 3;

        private class Refusal : Exception
        {
            public readonly int Code;
            public Refusal(int code, string msg) : base(msg) { Code = code; }
        }

        /// <summary>One step of an act: reads and writes the state; a Refusal answers an error.</summary>
        private void Do(JObject op, Ctx ctx)
        {
            var prop = op.Properties().First();
            JToken arg = prop.Value;
            switch (prop.Name)
            {
                case "need": // form fields that must be present and not empty
                    foreach (string f in arg)
                    {
                        string v;
                        if (!ctx.Form.TryGetValue(f, out v) || string.IsNullOrEmpty(v)) { throw new Refusal(Refused, "missing " + f); }
                    }
                    break;
                case "set": // {"path": value, ...}
                    foreach (var p in ((JObject)arg).Properties()) { SetPath(PathOf(p.Name, ctx), Render(p.Value, ctx), ctx); }
                    break;
                case "let": // {"name": value, ...}: values the answer refers to as "%name"
                    foreach (var p in ((JObject)arg).Properties()) { ctx.Vars[p.Name] = Render(p.Value, ctx); }
                    break;
                case "add": // {"path": number or [factors], ...}: a number may not go below zero
                    foreach (var p in ((JObject)arg).Properties())
                    {
                        var v = Render(p.Value, ctx);
                        Add(PathOf(p.Name, ctx), v is JArray factors ? factors.Aggregate(1.0, (x, f) => x * Num(f)) : Num(v), ctx);
                    }
                    break;
                case "require": // {"path": p, "min": n, "msg": text}
                    if (Num(GetPath(PathOf(arg["path"].ToString(), ctx), ctx)) < Num(Render(arg["min"], ctx))) { throw new Refusal(Refused, Render(arg["msg"] ?? "not allowed", ctx).ToString()); }
                    break;
                case "once": // {"path": list, "id": v}: refused when v is in the list already, else added
                    {
                        var list = ListAt(PathOf(arg["path"].ToString(), ctx), ctx);
                        var id = Render(arg["id"], ctx);
                        if (list.Any(e => e.ToString() == id.ToString())) { throw new Refusal(Refused, "already received"); }
                        list.Add(id);
                    }
                    break;
                case "put": // {"path": list, "index": i, "v": value}: list[i] = value
                    {
                        var list = ListAt(PathOf(arg["path"].ToString(), ctx), ctx);
                        int i = (int)Num(Render(arg["index"], ctx));
                        if (i < 0 || i > 20) { throw new Refusal(Refused, "bad index " + i); }
                        while (list.Count <= i) { list.Add(0); }
                        list[i] = Render(arg["v"], ctx);
                    }
                    break;
                case "filter": // {"as": var, "path": list, "key": k, "contains": text}
                    {
                        string text = Render(arg["contains"], ctx).ToString();
                        var list = ListAt(PathOf(arg["path"].ToString(), ctx), ctx);
                        ctx.Vars[arg["as"].ToString()] = new JArray(list.Where(e => (KeyOf(e, arg["key"]) ?? string.Empty).IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0).Select(e => e.DeepClone()));
                    }
                    break;
                case "when": // {"field": f or "path": p, "is": v or "min": n, "do": [steps], "else": [steps]}: the steps of "do" when the form field f (the state at p) is v (a number at least n), else those of "else"
                    {
                        bool yes = arg["min"] != null ? Num(GetPath(PathOf(arg["path"].ToString(), ctx), ctx)) >= Num(Render(arg["min"], ctx))
                            : (arg["path"] != null ? GetPath(PathOf(arg["path"].ToString(), ctx), ctx)?.ToString() ?? string.Empty
                                : ctx.Form.TryGetValue(arg["field"].ToString(), out var field) ? field : string.Empty) == Render(arg["is"], ctx).ToString();
                        foreach (JObject step in (yes ? arg["do"] : arg["else"]) as JArray ?? new JArray()) { Do(step, ctx); }
                    }
                    break;
                case "give": // {"item": id, "num": n}: into the bag
                    ctx.Vars["given"] = GiveItem((int)Num(Render(arg["item"], ctx)), (int)Num(Render(arg["num"] ?? 1, ctx)), ctx);
                    break;
                case "wear": // {"part": p, "uid": userItemId}: the bag's item onto the part, what was there back into the bag
                    {
                        string part = Render(arg["part"], ctx).ToString();
                        TakeItem((int)Num(Render(arg["uid"], ctx)), 1, false, ctx);
                        var worn = ((JObject)ctx.Vars["taken"].DeepClone());
                        worn["num"] = 1;
                        Unwear(part, ctx, false);
                        Player["equip"][part] = worn;
                    }
                    break;
                case "unwear": // {"part": p}: what is worn there back into the bag
                    Unwear(Render(arg["part"], ctx).ToString(), ctx, true);
                    break;
                case "take": // {"uid": userItemId or "id,id,...", "num": n, "sell": true} or {"item": itemId, "num": n or [factors]} or {"items": "itemId_num;..."}: out of the bag
                    {
                        if (arg["item"] != null || arg["items"] != null)
                        {
                            var n = Render(arg["num"] ?? 1, ctx); // a number, or [factors] as "add" takes them
                            var wanted = arg["item"] != null ? new[] { (id: Render(arg["item"], ctx).ToString(), num: n is JArray f ? f.Aggregate(1.0, (x, y) => x * Num(y)) : Num(n)) }
                                : Render(arg["items"], ctx).ToString().Split(';', StringSplitOptions.RemoveEmptyEntries).Select(x => x.Split('_')).Select(p => (id: p[0], num: p.Length > 1 ? Num(p[1]) : 1)).ToArray();
                            foreach (var w in wanted)
                            {
                                var entry = Player["bag"]["bagInfo"].FirstOrDefault(e => e["itemId"].ToString() == w.id);
                                if (entry == null) { throw new Refusal(Refused, "no item " + w.id + " in the bag"); }
                                TakeItem((int)entry["userItemId"], (int)w.num, false, ctx);
                            }
                            break;
                        }
                        var uids = Render(arg["uid"], ctx).ToString().Split(new[] { ',', '_', ';', '|' }, StringSplitOptions.RemoveEmptyEntries);
                        if (uids.Length == 0) { throw new Refusal(Refused, "no item chosen"); }
                        foreach (string uid in uids) { TakeItem(int.Parse(uid), arg["num"] == null ? (int?)null : (int)Num(Render(arg["num"], ctx)), (bool?)arg["sell"] == true, ctx); }
                        ctx.Vars["takenCount"] = uids.Length;
                    }
                    break;
                case "buy": // {"table","key","id","count","price","pay","item","per"}: pay price*count, the items into the bag
                    Buy((JObject)arg, ctx);
                    break;
                case "use": // {"items": [itemId, ...], "num": n, "padded": flag, "price": p}: n of those items out of the bag; what is short is paid p diamonds each when flag is not 0, else refused
                    {
                        var ids = ((JArray)arg["items"]).Select(x => Render(x, ctx).ToString()).ToList();
                        int need = (int)Num(Render(arg["num"], ctx));
                        foreach (var entry in Player["bag"]["bagInfo"].Where(e => ids.Contains(e["itemId"].ToString())).ToList())
                        {
                            int n = Math.Min(need, (int)entry["num"]);
                            if (n > 0) { TakeItem((int)entry["userItemId"], n, false, ctx); }
                            need -= n;
                        }
                        if (need > 0 && Num(Render(arg["padded"] ?? 0, ctx)) == 0) { throw new Refusal(Refused, "not enough items"); }
                        if (need > 0) { Add("user.diamond", -need * Num(Render(arg["price"], ctx)), ctx); }
                    }
                    break;
                case "at": // {"as": var, "path": list, "index": i, "remove": true}: the list's entry at i (null past its end), taken out with "remove"
                    {
                        var list = ListAt(PathOf(arg["path"].ToString(), ctx), ctx);
                        int i = (int)Num(Render(arg["index"], ctx));
                        ctx.Vars[arg["as"].ToString()] = i >= 0 && i < list.Count ? list[i] : JValue.CreateNull();
                        if ((bool?)arg["remove"] == true && i >= 0 && i < list.Count) { list.RemoveAt(i); }
                    }
                    break;
                case "replace": // {"path": list, "old": v, "new": w}: the entries equal to v become w
                    {
                        var list = ListAt(PathOf(arg["path"].ToString(), ctx), ctx);
                        string old = Render(arg["old"], ctx).ToString();
                        for (int i = 0; i < list.Count; i++) { if (list[i].ToString() == old) { list[i] = Render(arg["new"], ctx); } }
                    }
                    break;
                case "push": // {"path": p, "v": value, "max": n}
                    {
                        var list = ListAt(PathOf(arg["path"].ToString(), ctx), ctx);
                        list.Add(Render(arg["v"], ctx));
                        while (arg["max"] != null && list.Count > (int)arg["max"]) { list.RemoveAt(0); }
                    }
                    break;
                case "pull": // {"path": p, "key": k, "id": v}: removes the entries whose k equals v
                    {
                        var list = ListAt(PathOf(arg["path"].ToString(), ctx), ctx);
                        string id = Render(arg["id"], ctx).ToString();
                        foreach (var e in list.Where(e => KeyOf(e, arg["key"]) == id).ToList()) { e.Remove(); }
                    }
                    break;
                case "find": // {"as": var, "path": list, "key": k, "id": v}: the entry, or a refusal (k and v may be lists: every key matches)
                    {
                        var list = ListAt(PathOf(arg["path"].ToString(), ctx), ctx);
                        string id = arg["id"] is JArray ids ? string.Join(",", ids.Select(x => Render(x, ctx).ToString())) : Render(arg["id"], ctx).ToString();
                        var found = list.FirstOrDefault(e => KeyOf(e, arg["key"]) == id);
                        if (found == null) { throw new Refusal(Refused, "not found: " + id); }
                        ctx.Vars[arg["as"].ToString()] = found;
                    }
                    break;
                case "login": // the account service: a new account is created with its password; a known one must match
                    Login(ctx);
                    break;
                case "logout":
                    mLoggedIn = false;
                    mSession = null;
                    break;
                case "order": // Pay.createOrder {"id", "diamond"}: an order, unpaid
                    {
                        string id = "LOCAL" + (mNextOrder++).ToString("D6");
                        ctx.Vars["orderId"] = id;
                        var orders = mData["orders"] as JObject ?? (JObject)(mData["orders"] = new JObject());
                        orders[id] = new JObject { ["id"] = Render(arg["id"], ctx), ["diamond"] = Render(arg["diamond"], ctx) };
                    }
                    break;
                case "orderStatus": // Pay.getOrder: 1 only when a test marked it paid, else 2 (failed: the billing stand-in answered unpaid, no channel will pay it)
                    ctx.Vars["status"] = mPaidOrders.Contains(ctx.Form.TryGetValue("orderId", out var o) ? o : string.Empty) ? 1 : 2;
                    break;
                case "conf": // StaticData.getConf: {"dtype": table}
                    {
                        string key = Render(arg, ctx).ToString();
                        var table = mData["conf"][key];
                        if (table == null) { throw new Refusal(Refused, "no table " + key); }
                        ctx.Answer["data"] = new JObject { [key] = table.DeepClone() };
                    }
                    break;
                case "versions": // StaticData.getChangedData: each table's version (from its content: the client caches tables by it)
                    {
                        var versions = new JObject();
                        using (var sha = System.Security.Cryptography.SHA1.Create())
                        {
                            foreach (var p in ((JObject)mData["conf"]).Properties())
                            {
                                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(p.Value.ToString(Formatting.None)));
                                versions[p.Name] = BitConverter.ToString(hash, 0, 4).Replace("-", string.Empty).ToLowerInvariant();
                            }
                        }
                        ctx.Answer["data"] = versions;
                    }
                    break;
                case "award": // {"gold","exp","diamond","items": "itemId_num;itemId_num" or [..]}: to the player; "%award" as the client shows it
                    ctx.Vars["award"] = Award((JObject)Render(arg, ctx), ctx);
                    break;
                case "keep": // {"as": var, "folder": d, "name": field, "field": f}: the bytes of form field f (base64) served as "public/d/NAME" (NAME the form field "name"); var its url
                    {
                        string name = (string)arg["folder"] + "/" + ctx.Form[(string)arg["name"]];
                        mFiles[name] = Convert.FromBase64String(ctx.Form[(string)arg["field"]]);
                        ctx.Vars[(string)arg["as"]] = BaseUrl + "public/" + name;
                    }
                    break;
                case "fight": // the combat log of the data file, by name; its award goes to the player
                    {
                        var log = (JObject)(mData["fights"][Render(arg, ctx).ToString()] ?? mData["fights"]["default"]).DeepClone();
                        if (log["award"] is JObject a) { log["award"] = Award(a, ctx); }
                        ctx.Vars["fight"] = log;
                    }
                    break;
                case "chat": // {"channel" or "to": users ("key": the field of their entries that holds the id), "type", "content": text or object (sent as JSON text), "from", "fromName", "after": seconds, "while": path}:
                    if (mChat != null) // a message to a chat channel or a whisper to those users online; "after" that many seconds, if the state at "while" is not 0 then
                    {
                        var chat = mChat;
                        int type = (int)Num(Render(arg["type"], ctx));
                        string content = Text(Render(arg["content"], ctx)), from = arg["from"] == null ? "0" : Text(Render(arg["from"], ctx)), fromName = arg["fromName"] == null ? "system" : Text(Render(arg["fromName"], ctx));
                        var to = arg["to"] == null ? null : Render(arg["to"], ctx);
                        var ids = to == null ? null : (to as JArray ?? new JArray(to)).Select(e => KeyOf(e, arg["key"])).Where(id => id != null).ToList();
                        string channel = arg["channel"] == null ? null : Render(arg["channel"], ctx).ToString();
                        Action send = () => { if (ids != null) { chat.Whisper(ids, type, content, from, fromName); } else { chat.Broadcast(channel, type, content, from, fromName); } };
                        if (arg["after"] == null) { send(); break; }
                        string still = arg["while"]?.ToString();
                        Task.Delay(TimeSpan.FromSeconds(Num(arg["after"]))).ContinueWith(_ => { lock (mLock) { if (still == null || Num(GetPath(still)) != 0) { send(); } } });
                    }
                    break;
                default:
                    throw new InvalidOperationException("unknown op " + prop.Name + " in " + ctx.Act);
            }
        }

        /// <summary>An entry's key ("godHood.ini_id"), or the entry itself when there is no key.</summary>
        private static string KeyOf(JToken e, JToken key)
        {
            if (key is JArray keys) { return string.Join(",", keys.Select(k => KeyOf(e, k))); }
            var t = key == null || key.Type == JTokenType.Null ? e : e.SelectToken(key.ToString());
            return t == null || t.Type == JTokenType.Null ? null : t.ToString();
        }

        private void Login(Ctx ctx)
        {
            string name = ctx.Form.TryGetValue("pname", out var n) ? n : null;
            string pwd = ctx.Form.TryGetValue("password", out var p) ? p : null;
            string puid = ctx.Form.TryGetValue("puid", out var u) ? u : null;
            var accounts = (JObject)mData["accounts"];
            JObject account = null;
            if (!string.IsNullOrEmpty(puid))
            {
                account = accounts.Properties().Select(x => (JObject)x.Value).FirstOrDefault(a => (string)a["puid"] == puid);
                if (account == null) { throw new Refusal(Refused, "unknown puid " + puid); }
                name = account.Parent is JProperty jp ? jp.Name : name;
            }
            else if (ctx.Act == "Index.loginByPlatUid")
            {
                // A channel sign-in: the channel's user id, whichever field the platform branch sends it in; else the user
                // of the channel's token (the SDK stand-ins' tokens are "local-token-" + user id); else the session the
                // channel signed in (a branch that hands the SDK the account service's session sends no user field).
                string plat = new[] { "platUid", "channeluserid", "username", "openid", "userID", "userId", "player_id", "uid", "Uin", "playId", "ssoid", "id" }
                    .Select(f => ctx.Form.TryGetValue(f, out var x) ? x : null).FirstOrDefault(x => !string.IsNullOrEmpty(x))
                    ?? ctx.Form.Values.Where(x => x != null && x.StartsWith("local-token-")).Select(x => x.Substring(12)).FirstOrDefault()
                    ?? ctx.Session;
                if (plat == null) { throw new Refusal(Refused, "no channel user"); }
                name = (ctx.Form.TryGetValue("plat", out var channel) ? channel + ":" : string.Empty) + plat;
                ctx.Vars["platUid"] = plat;
                account = accounts[name] as JObject ?? (JObject)(accounts[name] = new JObject { ["password"] = string.Empty, ["puid"] = (10000 + accounts.Count + 1).ToString() });
            }
            else
            {
                if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(pwd)) { throw new Refusal(Refused, "account and password required"); }
                account = accounts[name] as JObject;
                if (account == null)
                {
                    account = new JObject { ["password"] = pwd, ["puid"] = (10000 + accounts.Count + 1).ToString() };
                    accounts[name] = account;
                }
                else if ((string)account["password"] != pwd)
                {
                    throw new Refusal(Refused, "wrong password");
                }
            }
            if (ctx.Form.TryGetValue("ServerId", out var sid)) { mData["lastLoginServerId"] = int.Parse(sid); }
            mLoggedIn = true;
            mSession = "s" + (++mSessions);
            ctx.Vars["account"] = name;
            ctx.Vars["puid"] = (string)account["puid"];
            ctx.Vars["sign"] = "local-" + account["puid"];
        }

        private JObject Award(JObject a, Ctx ctx)
        {
            var shown = new JObject();
            foreach (string k in new[] { "gold", "exp", "diamond", "smelting" })
            {
                if (a[k] == null) { continue; }
                shown[k] = (long)Num(a[k]);
                if (Player["user"][k] != null) { Add("user." + k, Num(a[k]), ctx); }
            }
            var items = new JArray();
            IEnumerable<JToken> list = a["items"] is JArray arr ? arr
                : (a["items"]?.ToString() ?? string.Empty).Split(new[] { ';', '|', ',' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(x => x.Split('_')).Where(x => x[0].Length > 0).Select(x => (JToken)new JObject { ["itemId"] = int.Parse(x[0]), ["num"] = x.Length > 1 ? int.Parse(x[1]) : 1 });
            foreach (var e in list.ToList())
            {
                var given = GiveItem((int)e["itemId"], (int)(e["num"] ?? 1), ctx);
                var shownItem = (JObject)given.DeepClone();
                shownItem["num"] = (int)(e["num"] ?? 1);
                items.Add(shownItem);
            }
            shown["items"] = items;
            return shown;
        }

        private JObject GiveItem(int itemId, int num, Ctx ctx)
        {
            var bag = (JArray)Player["bag"]["bagInfo"];
            var same = bag.FirstOrDefault(e => (int)e["itemId"] == itemId && !IsEquipment(itemId)) as JObject;
            if (same != null)
            {
                same["num"] = (int)same["num"] + num;
                ctx.Updated.Add(same);
                return same;
            }
            int uid = (int)Player["nextUserItemId"];
            Player["nextUserItemId"] = uid + 1;
            var entry = new JObject { ["userItemId"] = uid, ["itemId"] = itemId, ["level"] = 0, ["num"] = num, ["et"] = 0, ["gem"] = new JArray(), ["reforge"] = 0 };
            bag.Add(entry);
            ctx.Added.Add(entry);
            return entry;
        }

        private void Unwear(string part, Ctx ctx, bool must)
        {
            var worn = Player["equip"]?[part] as JObject;
            if (worn == null)
            {
                if (must) { throw new Refusal(Refused, "nothing worn there"); }
                return;
            }
            ((JArray)Player["bag"]["bagInfo"]).Add(worn);
            ctx.Added.Add(worn);
            Player["equip"][part] = null;
        }

        private bool IsEquipment(int itemId)
        {
            var item = Row("item", "sid", itemId.ToString());
            return item != null && (int)item["type"] == 2; // the client's ItemType.Equipment
        }

        private void TakeItem(int userItemId, int? num, bool sell, Ctx ctx)
        {
            var bag = (JArray)Player["bag"]["bagInfo"];
            var entry = bag.FirstOrDefault(e => (int)e["userItemId"] == userItemId);
            if (entry == null) { throw new Refusal(Refused, "no item " + userItemId); }
            int have = (int)entry["num"];
            int n = num ?? have;
            if (n > have) { throw new Refusal(Refused, "not enough items"); }
            if (n == have) { entry.Remove(); ctx.Deleted.Add(entry); } else { entry["num"] = have - n; ctx.Updated.Add(entry); }
            ctx.Vars["taken"] = entry;
            if (sell)
            {
                var item = Row("item", "sid", entry["itemId"].ToString());
                Add("user.gold", n * Num(item?["sale_price"] ?? 0), ctx);
            }
        }

        private void Buy(JObject arg, Ctx ctx)
        {
            string table = arg["table"].ToString();
            var row = Row(table, arg["key"].ToString(), Render(arg["id"], ctx).ToString());
            if (row == null) { throw new Refusal(Refused, "no such goods"); }
            int count = arg["count"] == null ? 1 : Math.Max(1, (int)Num(Render(arg["count"], ctx)));
            double price = Num(row[arg["price"].ToString()]);
            Add(Render(arg["pay"], ctx).ToString(), -price * count, ctx);
            ctx.Vars["row"] = row;
            if (arg["item"] != null)
            {
                int per = arg["per"] == null ? 1 : Math.Max(1, (int)Num(row[arg["per"].ToString()]));
                ctx.Vars["given"] = GiveItem((int)Num(row[arg["item"].ToString()]), per * count, ctx);
            }
        }

        private JObject Row(string table, string key, string id)
        {
            return (mData["conf"][table] as JArray)?.FirstOrDefault(r => (string)r[key] == id) as JObject;
        }

        private void Add(string path, double by, Ctx ctx)
        {
            double now = Num(GetPath(path, ctx)) + by;
            if (now < 0) { throw new Refusal(Refused, "not enough " + path.Split('.').Last()); }
            SetPath(path, now == Math.Floor(now) && Math.Abs(now) < long.MaxValue ? (JToken)(long)now : now, ctx);
        }

        /// <summary>A path whose "@field" parts are form fields ("equip.@type.level"; "@type+sch", "skill@pos": with text before or after), also as a list index ("gem[@index]").</summary>
        private static string PathOf(string path, Ctx ctx)
        {
            path = System.Text.RegularExpressions.Regex.Replace(path, @"\[@(\w+)\]", m => ctx.Form.TryGetValue(m.Groups[1].Value, out var i) ? "[" + i + "]" : m.Value);
            return string.Join(".", path.Split('.').Select(p =>
            {
                int at = p.IndexOf('@'), plus = p.IndexOf('+', Math.Max(at, 0));
                string name = at < 0 ? null : plus < 0 ? p.Substring(at + 1) : p.Substring(at + 1, plus - at - 1);
                return name != null && ctx.Form.TryGetValue(name, out var v) ? p.Substring(0, at) + v + (plus < 0 ? string.Empty : p.Substring(plus + 1)) : p;
            }));
        }

        private JArray ListAt(string path, Ctx ctx)
        {
            var list = GetPath(path, ctx) as JArray;
            if (list == null) { list = new JArray(); SetPath(path, list, ctx); }
            return list;
        }

        private static double Num(JToken t)
        {
            if (t == null || t.Type == JTokenType.Null) { return 0; }
            if (t.Type == JTokenType.Integer || t.Type == JTokenType.Float) { return (double)t; }
            double d;
            return double.TryParse(t.ToString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out d) ? d : 0;
        }

        private static string Text(JToken t)
        {
            return t.Type == JTokenType.String ? (string)t : t.ToString(Formatting.None);
        }

        /// <summary>A number, or a refusal of a text that is none (an empty field counts 0).</summary>
        private static double Strict(JToken t)
        {
            if (t.Type == JTokenType.String && ((string)t).Length > 0 && !double.TryParse((string)t, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out _))
            {
                throw new Refusal(Refused, "not a number: " + t);
            }
            return Num(t);
        }

        /// <summary>"user.gold" (the player's state), "conf.item", "accounts" (the data file), "%var.field" (a value of the act); a filter that selects several ("conf.unlimited_boss[?(@.id < 3)].gold") their list.</summary>
        private JToken GetPath(string path, Ctx ctx = null)
        {
            if (path.StartsWith("%") && ctx != null)
            {
                string[] p = path.Substring(1).Split(new[] { '.' }, 2);
                return ctx.Vars.TryGetValue(p[0], out var v) ? (p.Length > 1 ? v.SelectToken(p[1]) : v) : null;
            }
            JToken t = Player.SelectToken(path);
            if (t != null) { return t; }
            var all = mData.SelectTokens(path).ToList();
            return all.Count > 1 ? new JArray(all) : all.FirstOrDefault();
        }

        private void SetPath(string path, JToken value, Ctx ctx = null)
        {
            string[] parts = path.Split('.');
            JToken root = Player.SelectToken(parts[0]) != null || mData[parts[0]] == null ? Player : mData;
            if (path.StartsWith("%") && ctx != null)
            {
                root = ctx.Vars[parts[0].Substring(1)];
                parts = parts.Skip(1).ToArray();
            }
            for (int i = 0; i < parts.Length - 1; i++)
            {
                root = root[parts[i]] ?? (root[parts[i]] = new JObject());
            }
            root[parts[parts.Length - 1]] = value;
        }

        /// <summary>
        /// A template of the data file: "$path" a copy of the state at path, "@field" a form field ("@field:int" a number, "$list:sum" a total, "$time:left" the seconds until then),
        /// "%var" a value of this act, "#now" the time, "#http"/"#chatHost"/"#chatPort" where this server listens; others as they are.
        /// </summary>
        private JToken Render(JToken t, Ctx ctx)
        {
            switch (t.Type)
            {
                case JTokenType.Object:
                    {
                        var o = new JObject();
                        foreach (var p in ((JObject)t).Properties()) { o[p.Name] = Render(p.Value, ctx); }
                        return o;
                    }
                case JTokenType.Array:
                    return new JArray(((JArray)t).Select(e => Render(e, ctx)));
                case JTokenType.String:
                    return RenderString((string)t, ctx);
                default:
                    return t.DeepClone();
            }
        }

        /// <summary>The "#http", "#chatHost", "#chatPort" of state (e.g. the server list) as this server listens.</summary>
        private JToken Where(JToken t)
        {
            if (t.Type == JTokenType.String && ((string)t).StartsWith("#")) { return RenderString((string)t, null); }
            foreach (var v in t.SelectTokens("..*").OfType<JValue>().Where(x => x.Type == JTokenType.String && ((string)x).StartsWith("#")).ToList())
            {
                v.Replace(RenderString((string)v, null));
            }
            return t;
        }

        private JToken RenderString(string s, Ctx ctx)
        {
            if (s.Length < 2) { return s; }
            string type = null;
            int colon = s.LastIndexOf(':');
            if ("$@%".IndexOf(s[0]) >= 0 && colon > 0) { type = s.Substring(colon + 1); s = s.Substring(0, colon); }
            JToken v;
            switch (s[0])
            {
                case '$': v = Where(GetPath(ctx == null ? s.Substring(1) : PathOf(s.Substring(1), ctx))?.DeepClone() ?? JValue.CreateNull()); break;
                case '@': v = ctx.Form.TryGetValue(s.Substring(1), out var f) ? f : string.Empty; break;
                case '%':
                    {
                        string rest = s.Substring(1);
                        int cut = rest.IndexOfAny(new[] { '.', '[' });
                        string name = cut < 0 ? rest : rest.Substring(0, cut);
                        v = ctx.Vars.TryGetValue(name, out var x) ? x : JValue.CreateNull();
                        if (cut >= 0) { v = v.SelectToken(rest.Substring(cut).TrimStart('.')) ?? JValue.CreateNull(); }
                        v = v.DeepClone();
                        break;
                    }
                case '#':
                    switch (s)
                    {
                        case "#now": return Now;
                        case "#id": // a new id (guild, team, order ...)
                            {
                                long id = (long)(mData["nextId"] ?? 100) + 1;
                                mData["nextId"] = id;
                                return id;
                            }
                        case "#http": return BaseUrl;
                        case "#chatHost": return "127.0.0.1";
                        case "#chatPort": return ChatPort;
                        default: return s;
                    }
                default: return s;
            }
            switch (type)
            {
                case "int": return (long)Strict(v);
                case "neg": return -(long)Strict(v);
                case "str": return v.Type == JTokenType.Null ? string.Empty : v.ToString();
                case "sum": return (long)(v is JArray list ? list.Sum(x => Num(x)) : Num(v)); // a list's total
                case "left": return Math.Max(0, (long)Num(v) - Now); // the seconds until that time
                default: return v;
            }
        }
    }
}
