// Stand-in for the publisher's platform ("Benzene") HTTP gateway and its bootstrap config file: the config
// (gameserver and patch pointing here), the patch header, the terms pages, mail list and count, events and attendance,
// notices, logs, push settings, coupons and device-link codes, with the gateway's envelope
// {"code":n,"data":hex(AES(key, json))}. Shares the player's state with GameServer.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

namespace StandInServers
{
    public class PlatformGateway
    {
        public const string ConfigKey = "AES_KEY_16_BYTES";   // the key the client encrypts /config/get with
        public readonly ServerState State;
        public int Port;
        public TextWriter Log;
        public readonly List<(string path, string data)> Received = new List<(string, string)>();
        public string ResourceVersion = "1";
        public string Env = "release";   // any other value than ""/release/beta makes the client open its SDK debug console
        HttpListener listener;
        // A 1x1 picture for the players' and friends' portrait addresses.
        static readonly byte[] Portrait = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8DwHwAFBQIAX8jx0gAAAABJRU5ErkJggg==");
        static readonly JsonSerializerOptions Opts = new JsonSerializerOptions { IncludeFields = true };

        // Shares the state of the given game server (or of the last one created) so mail, pushes and
        // device-link codes are the same on both.
        public PlatformGateway(int port = 2999, GameServer game = null, ServerState state = null)
        {
            Port = port;
            State = state ?? (game ?? GameServer.LastCreated)?.State ?? new ServerState();
            State.PortraitBaseUrl = BaseUrl + "/portrait/";
        }

        public string BaseUrl => "http://127.0.0.1:" + Port;

        public void Start()
        {
            listener = new HttpListener();
            listener.Prefixes.Add(BaseUrl + "/");
            listener.Start();
            new Thread(Loop) { IsBackground = true, Name = "StandIn PlatformGateway" }.Start();
        }

        public void Stop() { try { listener?.Stop(); listener?.Close(); } catch { } }

        void Loop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); } catch { return; }
                ThreadPool.QueueUserWorkItem(_ => Serve(ctx));
            }
        }

        void Serve(HttpListenerContext ctx)
        {
            try
            {
                string path = ctx.Request.Url.AbsolutePath;
                var form = ReadForm(ctx.Request);
                var (status, type, body) = Route(ctx.Request.HttpMethod, path, form);
                Log?.WriteLine("[gateway] " + ctx.Request.HttpMethod + " " + path + " -> " + status + " " + body);
                byte[] b = body == null ? Portrait : Encoding.UTF8.GetBytes(body);
                ctx.Response.StatusCode = status; ctx.Response.ContentType = type; ctx.Response.ContentLength64 = b.Length;
                ctx.Response.OutputStream.Write(b, 0, b.Length);
            }
            catch (Exception e) { Log?.WriteLine("[gateway] " + e); try { ctx.Response.StatusCode = 500; } catch { } }
            finally { try { ctx.Response.Close(); } catch { } }
        }

        // Form fields of a WWWForm post (url-encoded or multipart).
        static Dictionary<string, string> ReadForm(HttpListenerRequest req)
        {
            var f = new Dictionary<string, string>();
            if (!req.HasEntityBody) return f;
            string text = new StreamReader(req.InputStream, Encoding.UTF8).ReadToEnd(), ct = req.ContentType ?? "";
            int bi = ct.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
            if (bi >= 0)
            {
                string boundary = "--" + ct.Substring(bi + 9).Trim('"', ' ');
                foreach (var part in text.Split(boundary))
                {
                    int n = part.IndexOf("name=\""), e = part.IndexOf("\r\n\r\n");
                    if (n < 0 || e < 0) continue;
                    string name = part.Substring(n + 6, part.IndexOf('"', n + 6) - n - 6);
                    string val = part.Substring(e + 4);
                    f[name] = val.EndsWith("\r\n") ? val[..^2] : val;
                }
            }
            else
                foreach (var kv in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
                {
                    int i = kv.IndexOf('=');
                    string k = WebUtility.UrlDecode(i < 0 ? kv : kv[..i]), v = i < 0 ? "" : WebUtility.UrlDecode(kv[(i + 1)..]);
                    f[k] = v;
                }
            return f;
        }

        // Mails an event's rewards (its itemnos/itemcounts from index first, count of them).
        void MailRewards(JsonNode e, int first, int count, string msg)
        {
            if (e?["itemnos"] is not JsonArray items || e["itemcounts"] is not JsonArray counts) return;
            for (int i = Math.Max(0, first); i < items.Count && i < counts.Count && i - first < count; i++)
                State.AddMail(1, items[i].GetValue<int>(), counts[i].GetValue<int>(), "GM", msg);
        }

        // The attendance events of a payload for this account: userachievecount counts the days of the servers' clock it attended.
        // Attending (checkattendevent) counts today once and mails that day's reward; sendrewardflag says so on that call only.
        string Attendance(string json, PlayerState p, bool attend)
        {
            var events = JsonNode.Parse(json);
            if (events?["attendevent"] is JsonObject attendEvents)
                foreach (var e in attendEvents.Select(x => x.Value).Where(e => e != null))
                {
                    string idx = e["eventidx"] + ":";
                    bool today = attend && p.attended.Add(idx + ServerClock.Now.ToString("yyyy-MM-dd"));
                    int days = p.attended.Count(d => d.StartsWith(idx));
                    e["userachievecount"] = days;
                    if (attend) e["sendrewardflag"] = today;
                    if (today) MailRewards(e, days - 1, 1, "attendance");
                }
            return events?.ToJsonString() ?? json;
        }

        // The group events for this account: a mission counts the stages it cleared up to its eventcount, an in-app event
        // (GameShop or InApp group, gaining items) the items of its itemid the account holds up to the group's eventcount; a
        // reward is ready (receiveflag 2) when the count is reached, received (1) once claimed, else 0.
        JsonObject GroupEvents(PlayerState p)
        {
            var groups = JsonNode.Parse(State.GroupEventsJson) as JsonObject ?? new JsonObject();
            foreach (var g in groups.Select(x => x.Value).OfType<JsonObject>())
            {
                bool inApp = g["grouptype"]?.GetValue<int>() is 2 or 3;
                int held = Math.Min(g["eventcount"]?.GetValue<int>() ?? 0, p.ItemCount(g["itemid"]?.GetValue<int>() ?? 0));
                if (inApp) g["usercount"] = held;
                foreach (var doc in EventDocs(g))
                {
                    int goal = (inApp ? g : doc)["eventcount"]?.GetValue<int>() ?? 0;
                    int count = inApp ? held : Math.Min(goal, p.stages.Count(x => x.bestClearingTypeEver > 0));
                    if (!inApp) doc["usercount"] = count;
                    doc["receiveflag"] = p.receivedEvents.Contains(doc["eidx"]?.GetValue<int>() ?? 0) ? 1 : count >= goal ? 2 : 0;
                }
            }
            return groups;
        }
        static IEnumerable<JsonNode> EventDocs(JsonNode g) => (g["eventdoc"] as JsonObject)?.Select(x => x.Value).Where(d => d != null) ?? Enumerable.Empty<JsonNode>();
        static IEnumerable<JsonNode> Docs(JsonObject groups) => groups.Select(g => g.Value).OfType<JsonObject>().SelectMany(EventDocs);

        (int, string, string) Json(int code, string dataJson, string key) =>
            (200, "application/json", "{\"code\":" + code + ",\"data\":" + (key != null ? "\"" + Codec.HexAes(key, dataJson) + "\"" : dataJson) + "}");

        public (int status, string contentType, string body) Route(string method, string path, Dictionary<string, string> form)
        {
            lock (State)
            {
                // The bootstrap config file the client GETs first (its address is rewritten to here by Resources/StandIn/hosts.txt).
                if (path.EndsWith("/config_aos.json") || path.EndsWith("/config.json"))
                    return (200, "application/json", "{\"gatewayurl\":\"" + BaseUrl + "\"}");
                if (path.EndsWith("/patch_header_aos.json"))
                    return (200, "application/json", "{\"url\":\"" + BaseUrl + "/patch/" + ResourceVersion + "/\"}");
                if (path.StartsWith("/notice/") && path.EndsWith(".txt")) return (200, "text/plain", "");
                if (path.StartsWith("/eula/")) return (200, "text/html", "<html><body>" + path + "</body></html>");   // terms and privacy pages
                if (path.StartsWith("/portrait/")) return (200, "image/png", null);
                if (path.StartsWith("/bento/api/")) { Received.Add((path, string.Join("&", form.Select(kv => kv.Key + "=" + kv.Value)))); return (200, "text/plain", "ok"); }

                string key = State.SecretKey, data = "";
                if (path == "/config/get")
                {
                    string pub = null;
                    try { data = Codec.UnHexAes(ConfigKey, form.GetValueOrDefault("data", "")); pub = JsonNode.Parse(data)?["publickey"]?.GetValue<string>(); } catch { }
                    Received.Add((path, data));
                    var cfg = new JsonObject
                    {
                        ["env"] = Env,
                        ["config"] = new JsonObject
                        {
                            ["gameserver"] = "127.0.0.1", ["patch"] = BaseUrl + "/patch/", ["zone"] = "LOCAL",
                            ["notice"] = BaseUrl + "/notice/notice.txt", ["googleplaymarketurl"] = BaseUrl + "/market/",
                            ["payment"] = "googleplay", ["push"] = "gcm", ["log"] = "release", ["heartbeat"] = "120",
                        },
                    };
                    return Json(0, cfg.ToJsonString(), pub != null && Encoding.UTF8.GetByteCount(pub) == 16 ? pub : null);
                }
                if (form.TryGetValue("data", out var enc) && enc.Length > 0)
                    try { data = Codec.UnHexAes(key, enc); } catch { data = ""; }
                Received.Add((path, data));
                JsonNode q = null;
                try { q = data.Length > 0 ? JsonNode.Parse(data) : null; } catch { }
                string Q(string n) => q?[n] is JsonValue v ? v.ToString() : "";
                State.Select(form.GetValueOrDefault("gametoken"));   // the asking device's account
                var p = State.Player;

                switch (path)
                {
                    case "/gametoken/validate":
                    {
                        string t = form.GetValueOrDefault("gametoken", "");
                        return Json(t.Length == State.GameToken.Length && t.StartsWith(State.GameToken[..^4]) ? 0 : 1, "{}", key);
                    }
                    case "/devicelink/gencode":
                    {
                        string code = new Random().Next(10000000, 99999999).ToString();
                        State.DeviceLinkCodes[code] = (ServerClock.Now.AddSeconds(300), p.userIdx);
                        return Json(0, JsonSerializer.Serialize(new { code, remainsec = 300 }), key);
                    }
                    case "/mail/getmailcount":
                    {
                        var o = new JsonObject();
                        foreach (var t in Q("mailtypes").Split(',', StringSplitOptions.RemoveEmptyEntries))
                            o[t.Trim()] = new JsonObject { ["count"] = p.mails.Count(m => m.mailtype.ToString() == t.Trim()) };
                        return Json(0, o.ToJsonString(), key);
                    }
                    case "/mail/getmaillist":
                    {
                        var types = Q("mailtypes").Split(',', StringSplitOptions.RemoveEmptyEntries).Select(t => t.Trim()).ToHashSet();
                        long from = long.TryParse(Q("mailidx"), out long x) ? x : 0;
                        int limit = int.TryParse(Q("limit"), out int l) && l > 0 ? l : 30;
                        var o = new JsonObject();
                        foreach (var m in p.mails.Where(m => types.Contains(m.mailtype.ToString()) && (from == 0 || m.mail_idx < from)).OrderByDescending(m => m.mail_idx).Take(limit))
                            o[m.mail_idx.ToString()] = JsonSerializer.SerializeToNode(m, Opts);
                        return Json(0, o.ToJsonString(), key);
                    }
                    case "/event/getclientevent": return Json(0, Attendance(State.ClientEventsJson, p, false), key);
                    case "/event/checkattendevent": return Json(0, Attendance(State.AttendEventsJson, p, true), key);
                    case "/event/getclientgroupevent": return Json(0, GroupEvents(p).ToJsonString(), key);
                    case "/event/getpushevent": return Json(0, State.PushEventsJson, key);
                    case "/notice/mylist": return Json(0, State.NoticesJson, key);
                    case "/event/receiveeventitem":
                    {
                        // Only a reward that is ready is received: its items go to the mailbox and the account's list shows it received.
                        int idx = int.TryParse(Q("eventidx"), out int e) ? e : 0;
                        var doc = Docs(GroupEvents(p)).FirstOrDefault(d => d["eidx"]?.GetValue<int>() == idx && d["receiveflag"].GetValue<int>() == 2);
                        if (doc == null) return Json(1, "{}", key);
                        p.receivedEvents.Add(idx);
                        MailRewards(doc, 0, int.MaxValue, "event " + idx);
                        return Json(0, "{\"eidx\":" + idx + ",\"receiveflag\":1}", key);
                    }
                    case "/event/couponuse":
                    {
                        string c = Q("couponid").Trim();
                        if (p.usedCoupons.Contains(c)) return Json(15100, "{}", key);   // Coupon_AlreadyCode1
                        if (!State.Coupons.TryGetValue(c, out var reward)) return Json(15098, "{}", key); // Coupon_NotFindCode
                        p.usedCoupons.Add(c);
                        State.AddMail(1, reward.itemGuid, reward.itemCount, "GM", "coupon " + c);
                        return Json(0, "{}", key);
                    }
                    case "/ispush/put":
                    {
                        int type = int.TryParse(Q("type"), out int t) ? t : 0, on = int.TryParse(Q("ispush"), out int v) ? v : 1;
                        var push = p.pushList.FirstOrDefault(x => x.pushType == type);
                        if (push == null) p.pushList.Add(push = new PushInfo { pushType = type });
                        push.pushValue = on;
                        return Json(0, "{\"" + type + "\":" + on + ",\"onoff\":" + on + "}", key);
                    }
                    case "/log/write": State.Logs.Add(data); return Json(0, "{}", key);
                    case "/fbmapping/connect": p.hasLinkedToFacebook = true; return Json(0, "{}", key);
                    case "/fbmapping/disconnect": p.hasLinkedToFacebook = false; return Json(0, "{}", key);
                    case "/event/getclientbyeventidx":
                    case "/event/checkloginevent":
                    case "/event/checksnsevent":
                    case "/billing/repayment":
                        return Json(0, "{}", key);
                }
                return (404, "text/plain", "not found");
            }
        }
    }
}
