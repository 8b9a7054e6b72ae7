// Stand-in for the game's own server (TCP, NetManager's frame codec): keeps the players' state in memory (the
// asking device's game token names its account) and answers each of the client's 60 requests with that state, the
// request's own values and the client's tables (the rules the client itself applies, weekly rounds by the clock).
// Replies echo the sequence number and carry no token; the notices a reply causes follow it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

namespace StandInServers
{
    public class GameServer
    {
        public static GameServer LastCreated;
        public readonly ServerState State;
        public int Port;
        public TextWriter Log;                       // one line per request/reply when set
        public readonly List<(int opcode, string json)> Received = new List<(int, string)>();
        public int Requests;                         // replies sent so far

        TcpListener listener;
        readonly List<Stream> clients = new List<Stream>();
        readonly Dictionary<int, Func<Req, object>> handlers = new Dictionary<int, Func<Req, object>>();
        (int op, string body, byte[] reply) last;
        string token;                                // the asking device's game token
        readonly Dictionary<Stream, string> tokens = new Dictionary<Stream, string>();   // a connection's game token (the client sends it until the first reply)
        readonly List<(int op, object body, bool all)> pushes = new List<(int, object, bool)>();   // notices the reply causes (all: to every client)
        static readonly JsonSerializerOptions Opts = new JsonSerializerOptions { IncludeFields = true };

        PlayerState P => State.Player;

        public GameServer(int port = 12000, ServerState state = null)
        {
            Port = port; State = state ?? new ServerState(); LastCreated = this;
            if (State.Tables.Dir == null) DataDir = FindDataDir();
            Register();
        }

        // The folder of the repo's Resources/ that holds the client's StoreData table, if any.
        static string FindDataDir()
        {
            foreach (var start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
            for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
            {
                string res = Path.Combine(d.FullName, "Resources");
                if (!Directory.Exists(res) || !Directory.Exists(Path.Combine(d.FullName, "src"))) continue;
                var f = Directory.EnumerateFiles(res, "StoreData.*", SearchOption.AllDirectories).FirstOrDefault(x => !x.EndsWith(".meta"));
                return f == null ? null : Path.GetDirectoryName(f);
            }
            return null;
        }

        // Reads the client's game data tables (StoreData, ItemData, ScenarioBookRewardData, GachaData,
        // KioskData, AddSoldierData ...) from this folder when they are there.
        public string DataDir { get => State.Tables.Dir; set { State.Tables = new DataTables(value); InitialValues(); } }

        // A player not yet signed up starts with GameConstant's initial values (gold: the Gold item's count).
        void InitialValues() => State.InitialValues(P);

        public void Start()
        {
            listener = new TcpListener(IPAddress.Loopback, Port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            new Thread(AcceptLoop) { IsBackground = true, Name = "StandIn GameServer" }.Start();
        }

        public void Stop()
        {
            try { listener?.Stop(); } catch { }
            lock (clients) { foreach (var c in clients) try { c.Dispose(); } catch { } clients.Clear(); }
        }

        // Pushes a notice (NFY opcode such as 10000, 10017, 10058, 10059) to every connected client.
        public void Notify(int opcode, object body) => Push(opcode, body, null, true);

        // A notice's frame, logged; written to every connected client but one when toOthers.
        byte[] Push(int opcode, object body, Stream except, bool toOthers)
        {
            string json = JsonSerializer.Serialize(body, Opts);
            byte[] f = Codec.EncodeResponse(opcode, json, State.SecretKey);
            Log?.WriteLine("[gameserver] => " + opcode + " " + json);
            if (toOthers) lock (clients) foreach (var c in clients.Where(c => c != except)) try { c.Write(f, 0, f.Length); } catch { }
            return f;
        }

        void AcceptLoop()
        {
            while (true)
            {
                TcpClient tc;
                try { tc = listener.AcceptTcpClient(); } catch { return; }
                new Thread(() => Serve(tc)) { IsBackground = true }.Start();
            }
        }

        void Serve(TcpClient tc)
        {
            var s = tc.GetStream();
            lock (clients) clients.Add(s);
            try
            {
                byte[] frame;
                while ((frame = Codec.ReadFrame(s)) != null)
                {
                    byte[] reply = Handle(frame, s);
                    if (reply != null) lock (clients) s.Write(reply, 0, reply.Length);
                }
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is SocketException) { }
            catch (Exception e) { Log?.WriteLine("[gameserver] " + e); }
            finally { lock (clients) clients.Remove(s); lock (State) tokens.Remove(s); tc.Close(); }
        }

        // The reply to a request frame, followed by the notices it causes (those for every client also go to the others than from).
        public byte[] Handle(byte[] frame, Stream from = null)
        {
            lock (State)
            {
                var (op, tok, json) = Codec.DecodeRequest(frame, State.SecretKey);
                if (from != null && tok.Length > 0) tokens[from] = tok;
                else if (from != null) tokens.TryGetValue(from, out tok);
                token = tok;
                State.Select(tok);
                Received.Add((op, json));
                Log?.WriteLine("[gameserver] <- " + op + " " + json);
                // A resend after the client's 10 s timeout gets the same answer again, not a second purchase.
                if (last.reply != null && last.op == op && last.body == json && op != 10001 && op != 10003 && op != 10066) return last.reply;
                var req = new Req(json);
                Regenerate(); EndRounds();
                RenewAchievements();
                JsonObject body;
                if (handlers.TryGetValue(op, out var h)) body = JsonSerializer.SerializeToNode(h(req), Opts).AsObject();
                else body = new JsonObject { ["resultCode"] = 2 };
                if (!body.ContainsKey("resultCode")) body["resultCode"] = 0;
                body["echoedPacketSequenceNumber"] = req.Seq;
                string text = body.ToJsonString();
                Log?.WriteLine("[gameserver] -> " + (op + 1) + " " + text);
                Requests++;
                last = (op, json, Codec.EncodeResponse(op + 1, text, State.SecretKey));
                var frames = new List<byte[]> { last.reply };
                foreach (var (nop, nbody, all) in pushes) frames.Add(Push(nop, nbody, from, all));
                pushes.Clear();
                return frames.SelectMany(f => f).ToArray();
            }
        }

        public sealed class Req
        {
            public readonly JsonElement J; public readonly ulong Seq;
            public Req(string json)
            {
                J = JsonDocument.Parse(string.IsNullOrWhiteSpace(json) ? "{}" : json).RootElement.Clone();
                Seq = (ulong)L("packetSequenceNumber");
            }
            JsonElement? Get(string n) => J.ValueKind == JsonValueKind.Object && J.TryGetProperty(n, out var v) ? v : null;
            public long L(string n) { var v = Get(n); if (v == null) return 0; var e = v.Value; return e.ValueKind == JsonValueKind.Number ? (long)e.GetDouble() : e.ValueKind == JsonValueKind.String && long.TryParse(e.GetString(), out long x) ? x : 0; }
            public int I(string n) => (int)L(n);
            public bool B(string n) { var v = Get(n); return v != null && (v.Value.ValueKind == JsonValueKind.True || v.Value.ValueKind == JsonValueKind.String && v.Value.GetString() == "true"); }
            public string S(string n) { var v = Get(n); return v != null && v.Value.ValueKind == JsonValueKind.String ? v.Value.GetString() : ""; }
            public JsonElement O(string n) { var v = Get(n); return v ?? default; }
            public IEnumerable<JsonElement> A(string n) { var v = Get(n); return v != null && v.Value.ValueKind == JsonValueKind.Array ? v.Value.EnumerateArray() : Enumerable.Empty<JsonElement>(); }
            public static long L(JsonElement e, string n) => e.ValueKind == JsonValueKind.Object && e.TryGetProperty(n, out var v) && v.ValueKind == JsonValueKind.Number ? (long)v.GetDouble() : 0;
        }

        static object Err(int code) => new { resultCode = code };

        // ---- regenerating currencies: what came back since each began to regenerate, at GameConstant's
        // interval and amount, up to its maximum; at the maximum the timer waits ----
        int Const(string group, string name) => State.Tables.Constant(group, name);
        int ScrollInterval => Const("Player", "DefaultScrollRegenIntervalInSecs");
        int SwordInterval => Const("Player", "DefaultDefSwordRegenIntervalInSecs");
        void Regenerate()
        {
            var now = ServerClock.Now;
            P.scroll = (short)Regen(P.scroll, ref P.scrollRegenFrom, ScrollInterval, 1, Const("Currency", "MaxScroll"), now);
            P.defSword = Regen(P.defSword, ref P.defSwordRegenFrom, SwordInterval, Const("Player", "DefSwordRegenAmount"), Const("Currency", "MaxDefSword"), now);
        }
        static int Regen(int count, ref DateTime from, int interval, int amount, int max, DateTime now)
        {
            if (count >= max || interval <= 0) { from = now; return count; }
            long n = (long)((now - from).TotalSeconds / interval);
            from = from.AddSeconds(n * interval);
            count = (int)Math.Min(max, count + n * Math.Max(1, amount));
            if (count >= max) from = now;
            return count;
        }
        // Seconds to the next one (0 at the maximum).
        static int Left(int count, DateTime from, int interval, int max) => count >= max ? 0 : Math.Max(1, interval - (int)(ServerClock.Now - from).TotalSeconds);
        int ScrollLeft => Left(P.scroll, P.scrollRegenFrom, ScrollInterval, Const("Currency", "MaxScroll"));
        int SwordLeft => Left(P.defSword, P.defSwordRegenFrom, SwordInterval, Const("Currency", "MaxDefSword"));

        // ---- weekly rounds: they end by the clock; a mode the player played in the round that ended is due its reward
        // (needCal) until it is taken, and the week's castle-defense total starts again. The ended round is kept as it ended
        // (an account still due an earlier one keeps that) and the new round starts from no record ----
        void EndRounds()
        {
            var now = ServerClock.Now;
            if (State.RoundStart == default) State.RoundStart = now;
            int ended = (int)((now - State.RoundStart).TotalSeconds / Math.Max(1, State.RoundSecs));
            if (ended <= 0) return;
            State.RoundStart = State.RoundStart.AddSeconds((double)ended * State.RoundSecs); State.RoundNo += ended;
            var rounds = new[] { GambleRound(false), BossRound(1, false), BossRound(2, false) };   // as they end (the score challenge's pot waits for its group)
            State.GamblePot = 0;
            foreach (var a in Everyone)   // every account that played in the round is due its reward; each boss round that opens brings a ticket
            {
                if (a.cdRank > 0 && a.cdEndedScore < 0) { a.cdNeedCal = true; a.cdEndedScore = a.cdScore; a.cdEndedWave = a.cdWave; }
                Due(rounds[0], a, ref a.gambleNeedCal); Due(rounds[1], a, ref a.bossNeedCal[1]); Due(rounds[2], a, ref a.bossNeedCal[2]);
                a.cdScore = a.cdRank = a.gambleBestScore = a.gambleRank = 0; a.cdWave = 0; a.bossBestClearTime = new int[4];
                a.bossTicket = Math.Max(a.bossTicket, Math.Min(Const("Currency", "MaxBossTicket"), a.bossTicket + ended));
                a.weekTotalScore = 0;
            }
            State.EndedRounds.AddRange(rounds); State.EndedRounds.RemoveAll(e => e.unpaid.Count == 0);
        }
        // An account with a record in the round is due its reward, unless it is still due an earlier round's, which it keeps.
        static void Due(Round e, PlayerState a, ref bool due) { if (due) e.unpaid.Remove(a.userIdx); due |= e.records.ContainsKey(a.userIdx); }
        // A mode's round: with due, the ended one whose reward the player is due, as it ended; else the round in play (its records, all due, its pot).
        Round ModeRound(string mode, bool due, IEnumerable<PlayerState> pool, Func<PlayerState, long> record, long pot = 0)
        {
            if (due) return State.EndedRounds.FirstOrDefault(e => e.mode == mode && e.unpaid.Contains(P.userIdx)) ?? new Round { mode = mode };
            var round = new Round { mode = mode, pot = pot };
            foreach (var a in pool) { round.records[a.userIdx] = record(a); round.unpaid.Add(a.userIdx); }
            return round;
        }
        Round GambleRound(bool due) => ModeRound("Gamble", due, GamblePool(), a => a.gambleBestScore, State.GamblePot);
        Round BossRound(int m, bool due) => ModeRound("Boss" + m, due, BossPool(m), a => a.bossBestClearTime[m]);
        // An account's place in a round, 0 without a record: the smaller record ahead (sign -1: the larger, as scores).
        static long Place(Round e, long userIdx, int sign = 1) => e.records.TryGetValue(userIdx, out long t) ? 1 + e.records.Values.Count(o => sign * o < sign * t) : 0;
        IEnumerable<PlayerState> Everyone => State.Accounts.Values.Append(P).Distinct();
        long RoundLeft => Math.Max(0, (long)Math.Ceiling((State.RoundStart.AddSeconds(State.RoundSecs) - ServerClock.Now).TotalSeconds));
        // The round's row of a table that rotates (DefWeeklyBuffData, DefWeeklyBuffRaceData, BossAttackRotationData of a boss type).
        int Rotation(IEnumerable<Dictionary<string, string>> rows) { var l = rows.ToList(); return l.Count == 0 ? 0 : DataTables.Int(l[State.RoundNo % l.Count], "id"); }
        int WeekBuff() => Rotation(State.Tables.Rows("DefWeeklyBuffData"));
        int WeekBuffRace() => Rotation(State.Tables.Rows("DefWeeklyBuffRaceData"));
        int BossRotation(int mode) => Rotation(State.Tables.Rows("BossAttackRotationData").Where(r => DataTables.Str(r, "bosstype") == (mode == 2 ? "BossModeType_Scenario" : "BossModeType_Original")));

        // ---- pieces of the replies, built from the state ----
        object Inventory() => new { scenarioItemInfoList = P.ItemList() };
        object Self(long rank, long score, int wave) => new { userIdx = P.userIdx, playerName = P.playerName, rank, wave, score, userPortraitGuid = P.userPortraitGuid };
        IEnumerable<OtherUser> Friends(bool facebook) => State.Others.Where(o => facebook ? o.facebookFriend && P.hasLinkedToFacebook : o.gameFriend);
        static int GiftWait(DateTime t) => Math.Max(0, (int)(t.AddDays(1) - ServerClock.Now).TotalSeconds);
        object FacebookFriend(OtherUser o) => new
        {
            userIdx = o.userIdx, nickname = o.playerName, profilePicture = State.PortraitBaseUrl + o.userIdx + ".png", userPortraitGuid = o.userPortraitGuid,
            lastStageOrderNumber = o.stages.Count, totalClearingResultMark = Marks(o),
            remainingSecsForSendingGift = GiftWait(P.giftSentAt.GetValueOrDefault(o.userIdx)), remainingSecsForRequestingScroll = GiftWait(P.scrollRequestedAt.GetValueOrDefault(o.userIdx)),
            totalHighestScore = o.stages.Sum(s => s.highestScore),
            unlockedStageInfoList = o.stages.Select(s => new { s.stageGuid, s.highestScore }).ToArray(),
            socialNotice = new { noticeType = o.noticeType, noticeValue = o.noticeValue, noticeValue2 = o.noticeValue2 },
        };
        // A stand-in friend's stars: each stage's clearing type as its score earns it by StageData's bounds (clear, hero, legend score).
        int Marks(OtherUser o) => o.stages.Sum(s => new[] { "sce_clear_score", "sce_hero_score", "sce_legend_score" }
            .Count(c => DataTables.Int(State.Tables.Row("StageData", s.stageGuid), c) is int b && b > 0 && s.highestScore >= b));
        object GameFriend(OtherUser o) => new { userIdx = o.userIdx, playerName = o.playerName, portraitGuid = o.userPortraitGuid, totalClearingResultMark = Marks(o), remainingSecsForSendingGift = GiftWait(P.giftSentAt.GetValueOrDefault(o.userIdx)) };
        // The week's castle-defense map (DefRotationMapData) and the score-challenge stage (StageData's Bonus row).
        int CdStage() => DataTables.Int(State.Tables.Row("DefRotationMapData", 1), "stageid");
        int StoneGuid() => State.ItemOfType("TranscendentalStone");
        // The week's castle-defense total counts against a base that the score does not move (GameConstant's DefWeeklyTotalDefault).
        long WeekBase() => Math.Max(1, Const("CastleDefense", "DefWeeklyTotalDefault"));
        int GambleStage() => DataTables.Int(State.Tables.Rows("StageData").FirstOrDefault(r => DataTables.Str(r, "stagetype") == "Bonus"), "id");
        // A boss round's reward groups: the league's bounds (BossAttackRankingRewardData r1end, r2end, r3end of the league grade, 1)
        // with the rotation row's two record times (BossAttackRotationData, seconds), and everyone else.
        object[] BossGroups(int rotation)
        {
            var row = State.Tables.Row("BossAttackRotationData", rotation);
            var league = State.Tables.Row("BossAttackRankingRewardData", 1);
            return new object[] { new { percentage = DataTables.Int(league, "r1end"), clearTimeInMillisecs = DataTables.Int(row, "recordtime1") * 1000 },
                new { percentage = DataTables.Int(league, "r2end"), clearTimeInMillisecs = DataTables.Int(row, "recordtime2") * 1000 }, new { percentage = DataTables.Int(league, "r3end"), clearTimeInMillisecs = 0 } };
        }
        // A mode's round ranks the accounts with a clear in it by their best clear times.
        List<PlayerState> BossPool(int m) => Everyone.Where(a => a.bossBestClearTime[m] > 0).ToList();
        // A boss mode's record, place and count that the player shows: in the ended round while its reward is due, else in the round.
        (int time, long rank, long count) BossShown(int m) { var e = BossRound(m, P.bossNeedCal[m]); return ((int)e.records.GetValueOrDefault(P.userIdx), Place(e, P.userIdx), e.records.Count); }
        // A castle-defense score's place among the stand-in's other players.
        long Rank(long score) => 1 + State.Others.Count(o => o.cdScore > score);
        // The castle-defense record and rank that the player shows: the ended round's while its reward is due, else the round's (also
        // when the console's bSetDefenseRewardFlag made it due with no round ended).
        (long score, int wave, long rank) Cd => P.cdNeedCal && P.cdEndedScore >= 0 ? (P.cdEndedScore, P.cdEndedWave, Rank(P.cdEndedScore)) : (P.cdScore, P.cdWave, P.cdRank);
        // The stage's random box (StageData randomboxprobability %, then its RandomBoxData row by rate): the item
        // or the buff (StageBuffData) it holds, 0 for none.
        (int item, int buff) DrawRandomBox(int stageGuid)
        {
            var stage = State.Tables.Row("StageData", stageGuid);
            if (State.Random.Next(100) >= DataTables.Int(stage, "randomboxprobability")) return (0, 0);
            var box = State.Tables.Row("RandomBoxData", DataTables.Int(stage, "randomboxlistid"));
            var slots = Enumerable.Range(1, 10).Select(i => (type: DataTables.Str(box, "type_" + i), id: DataTables.Int(box, "id_" + i), rate: DataTables.Int(box, "rate_" + i))).Where(x => x.rate > 0).ToList();
            int roll = State.Random.Next(Math.Max(1, slots.Sum(x => x.rate)));
            foreach (var x in slots) { if (roll < x.rate) return (x.type == "Item" ? x.id : 0, x.type == "Buff" ? x.id : 0); roll -= x.rate; }
            return (0, 0);
        }
        // The score challenge's week ranks the accounts that played in it by their best scores (a reward still due: as the round
        // ended); the percent is the rank's share of the count, rounded up. The reward groups are the
        // client's grade bounds (GambleManager: top 1, 3, 5, 30, 70, 100 %), each with the lowest best score within it (none
        // there: the top score). A percent falls in the group the client's rule gives (GambleManager.GetRewardGradeByPercent: the
        // smallest bound above it, else the largest), and the round's pot, every account's entrance fees, goes to the group of rank 1's
        // percent, shared by the accounts in it (each one's part of what is left when it takes its reward).
        static int Percent(long rank, long count) => rank <= 0 ? 0 : (int)((rank * 100 + count - 1) / count);
        static int GamblePercent(Round e, long userIdx) => Percent(Place(e, userIdx, -1), e.records.Count);
        List<PlayerState> GamblePool() => Everyone.Where(a => a.gambleRank > 0).ToList();
        static readonly int[] GambleBounds = { 1, 3, 5, 30, 70, 100 };
        static int GambleGroup(int percent) => GambleBounds.Where(b => b > percent).DefaultIfEmpty(GambleBounds.Max()).Min();
        (int percent, long score, long ruby)[] GambleGroupValues(Round e)
        {
            long top = e.records.Values.DefaultIfEmpty(0).Max();
            int pot = GambleGroup(Percent(1, Math.Max(1, e.records.Count)));
            long share = e.pot / Math.Max(1, e.unpaid.Count(i => GambleGroup(GamblePercent(e, i)) == pot));
            return GambleBounds.Select(b => (b, e.records.Where(x => GamblePercent(e, x.Key) <= b).Select(x => x.Value).DefaultIfEmpty(top).Min(), b == pot ? share : 0L)).ToArray();
        }
        object[] GambleGroups(Round e) => GambleGroupValues(e).Select(g => (object)new { percent = g.percent, score = g.score, ruby = g.ruby, itemGuid = 0, itemCount = 0 }).ToArray();
        // A stage newly cleared with the top mark (ScoreType.Legend's clearing type) is a public notice to every player, and so
        // is its theme (ThemeData's stage1-6) once all of its stages have it.
        const int TopMark = 3;
        void TopMarkNotices(int stageGuid)
        {
            pushes.Add((10059, new { playerName = P.playerName, stageGuid }, true));
            var theme = State.Tables.Rows("ThemeData").FirstOrDefault(t => Enumerable.Range(1, 6).Any(i => DataTables.Int(t, "stage" + i) == stageGuid));
            var stages = Enumerable.Range(1, 6).Select(i => DataTables.Int(theme, "stage" + i)).Where(g => g > 0 && g != stageGuid);
            if (theme != null && stages.All(g => P.Stage(g)?.bestClearingTypeEver >= TopMark)) pushes.Add((10058, new { playerName = P.playerName, themeGuid = DataTables.Int(theme, "id") }, true));
        }
        // A stage's first clear opens the heroes its StageData row names (newheroopen: hero-card items), listed in units.
        void FirstClear(int stageGuid, List<CastleDefenseUnit> units = null)
        {
            foreach (var id in DataTables.Str(State.Tables.Row("StageData", stageGuid), "newheroopen").Split(';'))
                if (int.TryParse(id, out int item) && item > 0) State.Grant(item, 1, null, units);
        }
        int LastStageOrder(PlayerState p = null) => (p ?? P).stages.Where(s => s.bestClearingTypeEver > 0).Select(s => s.stageGuid).DefaultIfEmpty(0).Max();

        // ---- achievements: a new player's rows are AchievementData's active rows ----
        List<AchievementInfo> NewAchievements() => State.Tables.Rows("AchievementData").Where(r => DataTables.Str(r, "activation").Equals("True", StringComparison.OrdinalIgnoreCase))
            .Select(r => new AchievementInfo { achievementGuid = DataTables.Int(r, "id") }).ToList();
        Dictionary<string, string> AchievementRow(AchievementInfo a) => State.Tables.Row("AchievementData", a.achievementGuid);
        static DateTime WeekStart(DateTime t) => t.Date.AddDays(-(((int)t.DayOfWeek + 6) % 7));   // Monday
        // A reply that records an achievement type advances the player's open rows of it by their comparisontype: Value and
        // Accumulate count the records (+1 each, as EAchieveType's comments say), ValueMoreThan keeps the highest level reached
        // (the stage, the wave); a row is done at its comparisonvalue. The changed rows are pushed (GC_ACHIEVEMENT_LIST_UPDATED_NFY).
        void Record(string type, int level)
        {
            var changed = new List<AchievementInfo>();
            foreach (var a in P.achievements.Where(x => !x.bDone))
            {
                var row = AchievementRow(a);
                if (DataTables.Str(row, "type") != type) continue;
                a.achievementValue = DataTables.Str(row, "comparisontype") == "ValueMoreThan" ? Math.Max(a.achievementValue, level) : a.achievementValue + 1;
                a.bDone = a.achievementValue >= DataTables.Int(row, "comparisonvalue");
                changed.Add(a);
            }
            if (changed.Count > 0) pushes.Add((10017, new { AchievementInfoList = changed }, false));
        }
        // Daily rows start again when their day ends, weekly rows when their week (from Monday) ends.
        void RenewAchievements()
        {
            var now = ServerClock.Now;
            if (now.Date <= P.achievementsFrom.Date) return;
            bool week = WeekStart(now) > WeekStart(P.achievementsFrom);
            foreach (var a in P.achievements)
            {
                string category = DataTables.Str(AchievementRow(a), "category");
                if (category == "Daily" || category == "Weekly" && week) { a.achievementValue = 0; a.bDone = a.bRewarded = false; a.timeAchievementRewarded = 0; }
            }
            P.achievementsFrom = now;
        }
        // A clear's rewards as the client reads StageData ("item;count;ratio" joined by '|', ratio in 1/10000): the first-clear
        // list (reward_1st) or the repeat list (reward_2nd), then reward_onoff; each is granted when its ratio's draw falls in
        // (a hero card's unit listed in units).
        List<ItemInfo> ClearRewards(int stageGuid, bool first, List<CastleDefenseUnit> units)
        {
            var row = State.Tables.Row("StageData", stageGuid);
            var list = new List<ItemInfo>();
            foreach (var e in new[] { first ? "reward_1st" : "reward_2nd", "reward_onoff" }.SelectMany(c => DataTables.Str(row, c).Split('|')).Select(x => x.Split(';')).Where(x => x.Length == 3))
            {
                int id = int.Parse(e[0]), count = int.Parse(e[1]);
                if (id == 0 || State.Random.Next(10000) >= int.Parse(e[2])) continue;
                State.Grant(id, count, null, units);
                list.Add(new ItemInfo { itemGuid = id, itemCount = count });
            }
            return list;
        }

        // A store row (the client's StoreData): pays its price in its payment (ruby, or gold: the Gold item's count;
        // a Cash row only through billing, paid = true) and grants what it names.
        int ApplyStore(Dictionary<string, string> row, bool paid, List<ItemInfo> gained)
        {
            if (row == null) return 400; // STORE_THE_PRODUCT_DOESNT_EXIST
            int price = DataTables.Int(row, "price"), number = DataTables.Int(row, "number"), val1 = DataTables.Int(row, "type_val1");
            string payment = DataTables.Str(row, "payment");
            if (!paid && payment == "Cash") return 403; // STORE_INVALID_ACCESS_TO_THE_PRODUCT
            if (!paid && payment == "Ruby")
            {
                if (P.ruby < price) return 402; // STORE_NOT_ENOUGH_RUBY_FOR_THE_PRODUCT
                P.ruby -= price;
            }
            if (!paid && payment == "Gold")
            {
                int gold = State.ItemOfType("Gold");
                if (gold == 0 || P.ItemCount(gold) < price) return 401; // STORE_NOT_ENOUGH_GOLD_FOR_THE_PRODUCT
                P.AddItem(gold, -price);
            }
            switch (DataTables.Str(row, "type").ToLowerInvariant())
            {
                case "ruby": P.ruby += number; break;
                case "heart": P.scroll = (short)(P.scroll + number); break;
                case "support_item_slot": P.extendItemSlotCount = 1; break;
                case "def_sword": P.defSword += number; break;
                case "bossticket": P.bossTicket += number; break;
                case "add_soldier": case "vip": case "roulette": case "themeopen": case "add_conqsoldier": break;
                default: if (val1 != 0) { P.AddItem(val1, number); gained?.Add(new ItemInfo { itemGuid = val1, itemCount = number }); } break;
            }
            return 0;
        }

        Dictionary<string, string> KioskStore(int kioskGuid) => State.Tables.Row("StoreData", DataTables.Int(State.Tables.Rows("KioskData").FirstOrDefault(r => DataTables.Str(r, "slotid") == kioskGuid.ToString() || DataTables.Str(r, "id") == kioskGuid.ToString()), "storeid"));

        List<(int itemNo, int itemCount, int probability)> GachaBoard(int type) => State.Tables.Rows("GachaData")
            .Where(r => DataTables.Str(r, "gachatype") == type.ToString() || DataTables.Str(r, "gachatype").Equals(type == 1 ? "Normal" : "Special", StringComparison.OrdinalIgnoreCase))
            .Select(r => (DataTables.Int(r, "itemid"), Math.Max(1, DataTables.Int(r, "value1")), DataTables.Int(r, "probability"))).ToList();
        int FreeTicketLeft => (int)Math.Max(0, Const("Gacha", "DefaultGachaFreeTicketUseIntervalInSecs") - (ServerClock.Now - P.gachaFreeTicketUsedAt).TotalSeconds);
        // The created account other than the asking one that holds this IDP id.
        PlayerState IdpAccount(string lmid) => State.Accounts.Values.FirstOrDefault(a => a != P && a.created && a.lmid == lmid && lmid != "");

        void Reset() { var keep = P; State.Player = new PlayerState { userIdx = keep.userIdx, bBannedUser = keep.bBannedUser }; InitialValues(); }

        void Register()
        {
            var h = handlers;
            // ---- developer console ----
            h[100] = r => new { message = r.S("message") };
            h[102] = r =>
            {
                var c = r.O("cheat");
                long V(string n) => Req.L(c, n);
                bool F(string n) => c.ValueKind == JsonValueKind.Object && c.TryGetProperty(n, out var v) && v.ValueKind == JsonValueKind.True;
                string T(string n) => c.ValueKind == JsonValueKind.Object && c.TryGetProperty(n, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : "";
                if (F("bRemoveAccount")) Reset();
                if (V("ruby") != 0) P.ruby = V("ruby");
                if (V("scroll") != 0) P.scroll = (short)V("scroll");
                if (V("defSword") != 0) P.defSword = (int)V("defSword");
                if (V("bossTicket") != 0) P.bossTicket = (int)V("bossTicket");
                if (V("gachaFreeTicket") != 0) P.gachaFreeTicket = (int)V("gachaFreeTicket");
                if (V("itemTutorialStep") != 0) P.itemTutorialStep = (int)V("itemTutorialStep");
                for (int g = 1; g <= V("stage"); g++) { var s = P.Stage(g); if (s == null) P.stages.Add(s = new UnlockedStage { stageGuid = g }); if (g < V("stage") && s.bestClearingTypeEver == 0) { s.bestClearingTypeEver = 1; FirstClear(g); } }
                for (int i = 0; i < V("testMailCount"); i++) State.AddMail(1, 0, 0, "GM", "test mail");
                var it = T("item_info").Split(',').Select(x => int.TryParse(x.Trim(), out int n) ? n : 0).ToArray();
                if (it.Length == 2 && it[0] != 0) State.Grant(it[0], it[1] - P.ItemCount(it[0]), null);   // filed by its ItemData type; an inventory item gets the count
                var ul = T("unit_level_info").Split(',').Select(x => int.TryParse(x.Trim(), out int n) ? n : 0).ToArray();
                if (ul.Length == 2) { var u = P.units.FirstOrDefault(x => x.unitNo == ul[0]); if (u == null) P.units.Add(u = new CastleDefenseUnit { unitNo = ul[0], unitType = ServerState.UnitType(DataTables.Str(State.Tables.Row("DefUnitData", ul[0]), "unittype")) }); u.level = (short)ul[1]; u.levelMax = Math.Max(u.levelMax, u.level); }
                if (V("achievement_no") != 0) { var a = P.achievements.FirstOrDefault(x => x.achievementGuid == V("achievement_no")); if (a == null) P.achievements.Add(a = new AchievementInfo { achievementGuid = (int)V("achievement_no") }); a.achievementValue = (int)V("achievement_value"); a.bDone = a.achievementValue >= DataTables.Int(AchievementRow(a), "comparisonvalue"); }
                if (F("bClearAchievementAll")) P.achievements.Clear();
                if (F("bSetAchievementAll")) foreach (var a in P.achievements) a.bDone = true;
                if (F("bFriendReset")) foreach (var o in State.Others) o.gameFriend = o.requester = o.requested = false;
                if (F("bResetMailGiftTime")) { P.giftSentAt.Clear(); P.scrollRequestedAt.Clear(); }
                // Every castle-defense unit's card (DefItemBox) that many times; castle defense's reward due; the records of the rankings
                // cleared; the gacha's free ticket there again; those players the Facebook friends.
                if (V("defUnitAllCount") > 0) foreach (var row in State.Tables.Rows("ItemData").Where(x => DataTables.Str(x, "type") == "DefItemBox")) State.Grant(DataTables.Int(row, "id"), (int)V("defUnitAllCount"), null);
                if (F("bSetDefenseRewardFlag")) P.cdNeedCal = true;
                if (F("bRankingReset")) { P.cdScore = P.cdRank = P.gambleBestScore = P.gambleRank = 0; P.cdWave = 0; P.bossBestClearTime = new int[4]; }
                if (F("bResetGachaTicketUseTime")) P.gachaFreeTicket = Math.Max(P.gachaFreeTicket, 1);
                var fb = c.ValueKind == JsonValueKind.Object && c.TryGetProperty("facebookUserIdxs", out var l) && l.ValueKind == JsonValueKind.Array ? l.EnumerateArray().Select(e => (long)e.GetDouble()).ToList() : null;
                if (fb != null) foreach (var o in State.Others) o.facebookFriend = fb.Contains(o.userIdx);
                return new { cheat = JsonNode.Parse(c.ValueKind == JsonValueKind.Object ? c.GetRawText() : "{}") };
            };
            h[10022] = r => new { resultMessage = "ok", commandName = r.S("develCommandLine").Split(' ')[0], finalData = "" };
            h[10024] = r => new { };

            // ---- account ----
            h[10001] = r => new { actualUserIdx = P.userIdx, hasPlayerData = P.created, bBannedUser = P.bBannedUser, bIosTest = false };
            h[10003] = r =>
            {
                string name = r.S("playerName").Trim();
                if (name.Length == 0) return Err(106);          // USER_NAME_IS_TOO_SHORT
                if (P.created) return Err(101);                 // USER_GAME_DATA_ALREADY_EXISTS
                if (State.Others.Any(o => o.playerName == name) || State.Accounts.Values.Any(a => a.created && a.playerName == name)) return Err(103); // USER_NAME_ALREADY_EXIST
                P.created = true; P.playerName = name;
                P.achievements = NewAchievements(); P.achievementsFrom = ServerClock.Now;
                // Every castle defense starts behind the client's default gate, in the gate slot.
                int gate = State.Tables.Constant("CastleDefense", "DefaultGate", "ClientConstant");
                if (gate > 0) P.units.Add(new CastleDefenseUnit { unitNo = gate, unitType = 2, slot = 20 });
                return new { };
            };
            h[10066] = r =>
            {
                string lmid = r.S("lmid");
                if (string.IsNullOrEmpty(r.S("authtoken2"))) return Err(902); // IDPLOGIN_NO_AUTH_TOKEN
                // An IDP id that another account holds offers that account; else the id becomes this account's.
                if (IdpAccount(lmid) is PlayerState o)
                    return new { bExistAccount = true, userIdx = o.userIdx, playerName = o.playerName, ruby = o.ruby, lastStageOrderNumber = LastStageOrder(o), strEncAuth2 = r.S("authtoken2"), legionLevel = o.legionLevel, legionExp = o.legionExp, legionGrade = o.legionGrade };
                P.lmid = lmid;
                return new { bExistAccount = false, userIdx = P.userIdx, playerName = P.playerName, ruby = P.ruby, lastStageOrderNumber = LastStageOrder(), strEncAuth2 = r.S("authtoken2"), legionLevel = P.legionLevel, legionExp = P.legionExp, legionGrade = P.legionGrade };
            };
            h[10068] = r =>
            {
                // Linking to the account that holds the IDP id maps this device to it: the next login answers it.
                if (IdpAccount(r.S("lmid")) is PlayerState o) { P.lmid = ""; State.Devices[token] = o.userIdx; }
                else P.lmid = r.S("lmid");
                return new { };
            };
            // A device-link code answers the account that made it; its end maps the asking device to that account.
            h[10062] = r =>
            {
                string code = r.S("code");
                if (!State.DeviceLinkCodes.TryGetValue(code, out var c) || !State.Accounts.TryGetValue(c.userIdx, out var a)) return Err(8); // USER_NOT_FOUND
                if (c.until < ServerClock.Now) return Err(1400);                                      // DEVICE_LINK_TIME_EXPIRED
                return new { code, userIdx = a.userIdx, playerName = a.playerName, ruby = a.ruby, scroll = a.scroll, lastStageOrderNumber = LastStageOrder(a) };
            };
            h[10064] = r =>
            {
                string code = r.S("code");
                if (!State.DeviceLinkCodes.TryGetValue(code, out var c) || !State.Accounts.ContainsKey(c.userIdx)) return Err(8); // USER_NOT_FOUND
                if (c.until < ServerClock.Now) return Err(1400);                                      // DEVICE_LINK_TIME_EXPIRED
                State.DeviceLinkCodes.Remove(code);
                State.Devices[token] = c.userIdx;
                return new { };
            };
            h[10074] = r =>
            {
                if (State.Tables.Row("UserPortraitData", r.I("userPortraitGuid")) == null) return Err(108); // USER_NOT_EXISTING_USER_PORTRAIT
                P.userPortraitGuid = r.I("userPortraitGuid");
                return new { userPortraitGuid = P.userPortraitGuid };
            };

            // ---- user data ----
            h[10005] = r => new
            {
                userIdx = P.userIdx, playerName = P.playerName, userPortraitGuid = P.userPortraitGuid, ruby = P.ruby, scroll = P.scroll,
                remainingTimeForNextScrollInSecs = ScrollLeft, defSword = P.defSword, remainingTimeForNextDefSwordInSecs = SwordLeft, bossTicket = P.bossTicket,
                AchievementInfoList = P.achievements, waitingTimeForGainingGameFriendGiftInSecs = 0, hasLinkedToFacebook = P.hasLinkedToFacebook,
                pushList = P.pushList, contentActivationList = P.contentActivationList,
            };
            h[10007] = r => new { scenarioInventoryInfo = Inventory(), unlockedStageInfoList = P.stages, itemTutorialStep = P.itemTutorialStep, extendItemSlotCount = P.extendItemSlotCount, scenarioBookRewardGuidList = P.scenarioBookRewardGuidList };
            h[10009] = r => new
            {
                leagueNo = P.leagueNo, defGrade = P.defGrade, needCal = P.cdNeedCal, rank = Cd.rank, score = Cd.score, wave = Cd.wave, stageNo = CdStage(),
                weekBuffRaceID = WeekBuffRace(), weekBuffID = WeekBuff(), remainNextCalSecs = RoundLeft, unitList = P.units, itemList = P.ItemList(),
                legionLevel = P.legionLevel, legionExp = P.legionExp, legionGrade = P.legionGrade, remainNextWeekCalSecs = RoundLeft,
                weekTotalScore = P.weekTotalScore, weekTotalBaseScore = WeekBase(), defLeagueCode = P.defLeagueCode, openedDefGrades = P.openedDefGrades,
            };
            h[10011] = r =>
            {
                var e = GambleRound(P.gambleNeedCal);   // the round of the player's record
                return new { needCal = P.gambleNeedCal, canPlay = P.gambleCanPlay, rank = Place(e, P.userIdx, -1), bestScore = e.records.GetValueOrDefault(P.userIdx), stageGuid = GambleStage(),
                    accumulatedRuby = e.pot, remainNextCalSecs = RoundLeft, remainNextStartSecs = 0L, percent = (long)GamblePercent(e, P.userIdx), rewardRuby = 0L,
                    rewardItemGuid = 0, rewardItemCount = 0, groupList = GambleGroups(e) };
            };
            h[10013] = r => { var (o, s) = (BossShown(1), BossShown(2)); return new
            {
                leagueNumber = 1, remainingTimeForNextOpenInSecs = (int)RoundLeft, originalBossRotationGuid = BossRotation(1), scenarioBossRotationGuid = BossRotation(2),
                originalRewardGroupList = BossGroups(BossRotation(1)), scenarioRewardGroupList = BossGroups(BossRotation(2)), needCalOriginalBoss = P.bossNeedCal[1], needCalScenarioBoss = P.bossNeedCal[2],
                originalBossLeagueGradeGuid = 1, scenarioBossLeagueGradeGuid = 1, originalBossBestClearTime = o.time, scenarioBossBestClearTime = s.time,
                originalRank = o.rank, scenarioRank = s.rank, originalTotalUserCount = o.count, scenarioTotalUserCount = s.count,
                deckUnitInfoList = P.bossDeck, bossTicket = P.bossTicket,
            }; };
            h[10015] = r => new
            {
                scroll = P.scroll, remainingTimeForNextScrollInSecs = ScrollLeft, defSword = P.defSword, remainingTimeForNextDefSwordInSecs = SwordLeft,
                contentActivationList = P.contentActivationList, castleDefenceNeedCal = P.cdNeedCal, castleDefenseRank = Cd.rank, castleDefenseStageNo = CdStage(),
                weekBuffRaceID = WeekBuffRace(), weekBuffID = WeekBuff(), remainNextCalSecs = RoundLeft, legionLevel = P.legionLevel, legionExp = P.legionExp,
                legionGrade = P.legionGrade, needCalGamble = P.gambleNeedCal, canPlayGamble = P.gambleCanPlay, remainNextCalGambleSecs = RoundLeft, remainNextStartGambleSecs = 0L,
            };

            // ---- achievements ----
            h[10018] = r => new { bRefreshed = r.B("bRefresh"), remainingTimeForToday = (int)(ServerClock.Now.Date.AddDays(1) - ServerClock.Now).TotalSeconds,
                remainingTimeForWeek = (int)(WeekStart(ServerClock.Now).AddDays(7) - ServerClock.Now).TotalSeconds, AchievementInfoList = P.achievements };
            h[10020] = r =>
            {
                int guid = r.I("achievementGuid");
                var a = P.achievements.FirstOrDefault(x => x.achievementGuid == guid);
                if (a == null) return Err(950);   // ACHIEVEMENT_NOT_EXIST
                if (!a.bDone) return Err(951);    // ACHIEVEMENT_NOT_DONE
                if (a.bRewarded) return Err(952); // ACHIEVEMENT_ALREADY_REWARDED
                a.bRewarded = true; a.timeAchievementRewarded = new DateTimeOffset(ServerClock.Now).ToUnixTimeSeconds();
                var row = State.Tables.Row("AchievementData", guid);
                // As the client reads the table: reward_val1 is the amount of a currency, or the id of an item (reward_val2 its count).
                int val1 = DataTables.Int(row, "reward_val1");
                switch (DataTables.Str(row, "rewardtype"))
                {
                    case "Ruby": P.ruby += val1; break;
                    case "Scroll": P.scroll = (short)(P.scroll + val1); break;
                    case "Item": State.Grant(val1, Math.Max(1, DataTables.Int(row, "reward_val2")), null); break;
                    case "Gold": State.Grant(State.ItemOfType("Gold"), val1, null); break;
                }
                return new { achievementGuid = guid, finalRuby = P.ruby, finalScroll = P.scroll, finalDefSword = P.defSword };
            };

            // ---- store, billing, mail ----
            h[10026] = r =>
            {
                int guid = r.I("storeGuid");
                var gained = new List<ItemInfo>();
                int rc = ApplyStore(State.Tables.Row("StoreData", guid), false, gained);
                if (rc != 0) return Err(rc);
                return new
                {
                    purchasedStoreGuid = guid, finalRuby = P.ruby, finalScroll = P.scroll, remainingTimeForNextScrollInSecs = ScrollLeft, finalDefSword = P.defSword,
                    remainingTimeForNextDefSwordInSecs = SwordLeft, finalBossTicket = P.bossTicket, finalScenarioInventoryInfo = Inventory(), gainedItemList = gained,
                };
            };
            h[10060] = r =>
            {
                // Only a purchase that billing recorded as paid, once.
                var row = State.Tables.Row("StoreData", r.I("nStoreID"));
                string paid = new[] { "aos_productid", "ios_productid", "one_productid" }.Select(c => DataTables.Str(row, c)).FirstOrDefault(P.paidProducts.Contains);
                if (row != null && paid == null) return Err(403); // STORE_INVALID_ACCESS_TO_THE_PRODUCT
                int rc = ApplyStore(row, true, null);
                if (rc == 0) P.paidProducts.Remove(paid);
                return rc != 0 ? Err(rc) : new { ruby = P.ruby };
            };
            h[10054] = r =>
            {
                long idx = r.L("mailIdx");
                var m = P.mails.FirstOrDefault(x => x.mail_idx == idx);
                if (m == null) return Err(700); // MAIL_THE_MAIL_DOESNT_EXIST
                P.mails.Remove(m);
                var gained = new List<ItemInfo>();
                var units = new List<CastleDefenseUnit>();
                State.Grant(m.itemid, m.itemcount, gained, units);
                return new
                {
                    mailType = m.mailtype, mailIdx = idx, finalRuby = P.ruby, finalScroll = P.scroll, remainingTimeForNextScrollInSecs = ScrollLeft, gainedItemList = gained,
                    waitingTimeForGainingGameFriendGiftInSecs = 0, finalDefSword = P.defSword, remainingTimeForNextDefSwordInSecs = SwordLeft, finalBossTicket = P.bossTicket,
                    gainedUnitList = units, legionLevel = P.legionLevel, legionExp = P.legionExp, legionGrade = P.legionGrade,
                };
            };

            // ---- facebook and friends ----
            h[10028] = r =>
            {
                // The first link earns GameConstant's Friend.FacebookLinkingRewardRuby.
                long reward = P.facebookLinkRewarded ? 0 : Const("Friend", "FacebookLinkingRewardRuby");
                P.hasLinkedToFacebook = P.facebookLinkRewarded = true; P.ruby += reward;
                return new { rubyReward = reward, finalRuby = P.ruby };
            };
            h[10056] = r => P.hasLinkedToFacebook ? new { nickname = P.playerName, profilePicture = State.PortraitBaseUrl + P.userIdx + ".png" } : Err(800); // FACEBOOK_YOU_ARENT_LOGGED_IN_FACEBOOK
            h[10030] = r => !P.hasLinkedToFacebook ? Err(800) : new { facebookFriendInfoList = Friends(true).Select(FacebookFriend).ToArray(), lastRewardedFacebookFriendCount = (sbyte)0 };
            h[10032] = h[10040] = r =>
            {
                long f = r.L("friendUserIdx");
                var o = State.Others.FirstOrDefault(x => x.userIdx == f && (x.gameFriend || x.facebookFriend));
                if (o == null) return Err(603);
                if (GiftWait(P.giftSentAt.GetValueOrDefault(f)) > 0) return Err(601);
                P.giftSentAt[f] = ServerClock.Now;
                return new { friendUserIdx = f };
            };
            h[10034] = r =>
            {
                long f = r.L("friendUserIdx");
                var o = State.Others.FirstOrDefault(x => x.userIdx == f);
                if (o != null) { if (GiftWait(P.scrollRequestedAt.GetValueOrDefault(f)) > 0) return Err(602); P.scrollRequestedAt[f] = ServerClock.Now; }
                return new { friendUserIdx = f };
            };
            h[10036] = r =>
            {
                // Sharing the last finish's rank-up with friends it passed pays Scenario.FacebookFriendRankUpRubyReward once.
                var targets = r.A("targetFriendUserIdxList").Select(e => (long)e.GetDouble()).ToList();
                if (targets.Count == 0 || targets.Except(P.rankUpVictims).Any()) return Err(600); // FRIEND_THE_FACEBOOK_FRIEND_DOESNT_EXIST
                P.rankUpVictims.Clear();
                P.ruby += Const("Scenario", "FacebookFriendRankUpRubyReward");
                return new { finalRuby = P.ruby };
            };
            h[10038] = r => new { gameFriendInfoList = Friends(false).Select(GameFriend).ToArray(), requesterInfoList = State.Others.Where(o => o.requester && !o.gameFriend).Select(GameFriend).ToArray() };
            h[10042] = r => new { friendInfoList = State.Others.Where(o => !o.gameFriend && (r.S("playerName") == "" || o.playerName.IndexOf(r.S("playerName"), StringComparison.OrdinalIgnoreCase) >= 0)).Select(GameFriend).ToArray() };
            h[10044] = r =>
            {
                var o = State.Others.FirstOrDefault(x => x.userIdx == r.L("targetUserIdx"));
                if (o == null) return Err(8);
                if (o.gameFriend) return Err(605);
                if (o.requested) return Err(606);
                o.requested = true;
                return new { targetUserIdx = o.userIdx };
            };
            h[10046] = r =>
            {
                var o = State.Others.FirstOrDefault(x => x.userIdx == r.L("targetUserIdx") && x.requester);
                if (o == null) return Err(609);
                o.requester = false; o.gameFriend = true;
                return new { targetUserIdx = o.userIdx };
            };
            h[10048] = r =>
            {
                var o = State.Others.FirstOrDefault(x => x.userIdx == r.L("targetUserIdx") && x.requester);
                if (o == null) return Err(609);
                o.requester = false;
                return new { targetUserIdx = o.userIdx };
            };
            h[10050] = r =>
            {
                var o = State.Others.FirstOrDefault(x => x.userIdx == r.L("friendUserIdx") && x.gameFriend);
                if (o == null) return Err(603);
                o.gameFriend = false;
                return new { friendUserIdx = o.userIdx };
            };
            h[10052] = r => new
            {
                // Game friends not already in the Facebook list (the client lists both side by side).
                scenarioFriendInfoList = Friends(false).Where(o => !(o.facebookFriend && P.hasLinkedToFacebook))
                    .Select(o => new { userIdx = o.userIdx, playerName = o.playerName, userPortraitGuid = o.userPortraitGuid, unlockedStageInfoList = o.stages.Select(s => new { s.stageGuid, s.highestScore }).ToArray() }).ToArray()
            };

            // ---- gacha ----
            h[10070] = r =>
            {
                var used = new ItemInfo();
                int ticket = r.I("ticketItemNo");
                // A reset paid with a reset ticket or in rubies (the reset ticket's store price), or free once the draws are used up,
                // starts the purchase counts again; a refresh only lists.
                bool reset = ticket > 0 || r.B("bUseRuby") || P.purchaseCount + P.premiumPurchaseCount >= 99;
                if (ticket > 0)
                {
                    if (P.ItemCount(ticket) <= 0) return Err(1201); // GACHA_TICKET_NOT_FOUND
                    P.AddItem(ticket, -1); used = new ItemInfo { itemGuid = ticket, itemCount = P.ItemCount(ticket) };
                }
                else if (r.B("bUseRuby"))
                {
                    int cost = DataTables.Int(State.Tables.Rows("StoreData").FirstOrDefault(x => DataTables.Str(x, "type").Equals("InitializeTicket", StringComparison.OrdinalIgnoreCase)), "price");
                    if (P.ruby < cost) return Err(1203); // GACHA_NOT_ENOUGH_RUBY
                    P.ruby -= cost;
                }
                if (reset) P.purchaseCount = P.premiumPurchaseCount = 0;
                return new
                {
                    finalRuby = P.ruby, usedTicketItem = used, finalGachaFreeTicket = P.gachaFreeTicket, remainingTimeForNextGachaFreeTicketInSecs = FreeTicketLeft,
                    remainingTimeForNextGachaInSecs = 86400, normalList = GachaBoard(1).Select(g => new { g.itemNo, g.itemCount }).ToArray(),
                    premiumList = GachaBoard(2).Select(g => new { g.itemNo, g.itemCount }).ToArray(), purchaseCount = P.purchaseCount, premiumPurchaseCount = P.premiumPurchaseCount, purchaseMaxCount = 99,
                };
            };
            h[10072] = r =>
            {
                int type = r.I("gachaType"), ticket = r.I("ticketItemNo");
                var used = new ItemInfo();
                if (ticket > 0)
                {
                    if (P.ItemCount(ticket) <= 0) return Err(1201);
                    P.AddItem(ticket, -1); used = new ItemInfo { itemGuid = ticket, itemCount = P.ItemCount(ticket) };
                }
                else if (!r.B("bUseRuby") && type == 1)
                {
                    if (P.gachaFreeTicket <= 0 || FreeTicketLeft > 0) return Err(1200); // GACHA_NOT_ENOUGH_FREE_TICKET
                    P.gachaFreeTicket--; P.gachaFreeTicketUsedAt = ServerClock.Now;
                }
                else if (r.B("bUseRuby"))
                {
                    // The client prices a ruby draw as its ticket in the store table.
                    var row = State.Tables.Rows("StoreData").FirstOrDefault(x => DataTables.Str(x, "type").Equals(type == 2 ? "RareTicket" : "NormalTicket", StringComparison.OrdinalIgnoreCase));
                    int cost = DataTables.Int(row, "price");
                    if (P.ruby < cost) return Err(1203); // GACHA_NOT_ENOUGH_RUBY
                    P.ruby -= cost;
                }
                if (type == 2) P.premiumPurchaseCount++; else P.purchaseCount++;
                var gained = new List<ItemInfo>();
                var units = new List<CastleDefenseUnit>();
                // One of the type's rows, by their probability column; a currency prize is named too (the result view finds the drawn row by it).
                var board = GachaBoard(type);
                int roll = State.Random.Next(Math.Max(1, board.Sum(x => x.probability)));
                foreach (var g in board) { if (roll < g.probability) { State.Grant(g.itemNo, g.itemCount, gained, units); if (gained.Count + units.Count == 0) gained.Add(new ItemInfo { itemGuid = g.itemNo, itemCount = g.itemCount }); break; } roll -= g.probability; }
                return new
                {
                    finalGachaFreeTicket = P.gachaFreeTicket, remainingTimeForNextGachaFreeTicketInSecs = FreeTicketLeft, finalRuby = P.ruby, usedTicketItem = used, gainedItemList = gained,
                    gainedUnitList = units, purchaseCount = P.purchaseCount, premiumPurchaseCount = P.premiumPurchaseCount, purchaseMaxCount = 99,
                    legionLevel = P.legionLevel, legionExp = P.legionExp, legionGrade = P.legionGrade,
                };
            };

            // ---- scenario ----
            h[10500] = r =>
            {
                int guid = r.I("stageGuid");
                var s = P.Stage(guid);
                if (s == null) return Err(201); // SCENARIO_NOT_UNLOCKED_STAGE
                if (P.scroll <= 0) return Err(200); // SCENARIO_NOT_ENOUGH_SCROLL
                P.scroll--;
                P.currentStageGuid = guid;
                s.challengeCount++;
                var (item, buff) = DrawRandomBox(guid);
                P.randomBoxItemGuid = item; P.bonusSoldierCalls = 0;
                return new { scroll = P.scroll, remainingTimeForNextScrollInSecs = ScrollLeft, challengeCount = s.challengeCount, itemGuidFromRandomBox = item, buffGuidFromRandomBox = buff, minChallengeCountForBonusSoldier = 0 };
            };
            h[10502] = r =>
            {
                var store = KioskStore(r.I("kioskGuid"));
                int item = DataTables.Int(store, "type_val1");
                if (item != 0) { if (P.ItemCount(item) <= 0) return Err(208); P.AddItem(item, -1); } // SCENARIO_NOT_ENOUGH_SCENARIO_ITEM
                return new { itemTutorialStep = P.itemTutorialStep };
            };
            h[10504] = r =>
            {
                if (P.randomBoxItemGuid == 0) return Err(224); // SCENARIO_ONLY_ONE_ITEM_FROM_RANDOM_BOX_ALLOWED
                P.AddItem(P.randomBoxItemGuid, 1);
                P.randomBoxItemGuid = 0;
                return new { };
            };
            h[10508] = r =>
            {
                // The n-th call in the stage takes AddSoldierData's n-th row (past the last: the last, as the client reads it):
                // the stage's cashitem_add_soldier times its percent, at its store row's price.
                var rows = State.Tables.Rows("AddSoldierData");
                var add = rows.FirstOrDefault(x => DataTables.Int(x, "order") == Math.Min(P.bonusSoldierCalls + 1, rows.Count));
                int price = DataTables.Int(State.Tables.Row("StoreData", DataTables.Int(add, "storeid")), "price");
                if (P.ruby < price) return Err(214); // SCENARIO_NOT_ENOUGH_RUBY_FOR_MORE_SOLDIER
                P.ruby -= price; P.bonusSoldierCalls++;
                int count = DataTables.Int(State.Tables.Row("StageData", P.currentStageGuid), "cashitem_add_soldier") * DataTables.Int(add, "percent") / 100;
                return new { itemTutorialStep = P.itemTutorialStep, gainedBonusSoldierCount = count, finalRuby = P.ruby };
            };
            h[10510] = r =>
            {
                var s = P.Stage(P.currentStageGuid);
                if (s == null) return Err(210); // SCENARIO_HASNT_ENTER_STAGE
                int clearing = r.I("clearingType"), score = r.I("score"), unlocked = 0;
                long Total(List<UnlockedStage> st) => st.Sum(x => (long)x.highestScore);
                long before = Total(P.stages);
                bool first = s.bestClearingTypeEver == 0;
                var units = new List<CastleDefenseUnit>();
                if (clearing > 0)
                {
                    if (first) FirstClear(s.stageGuid, units);
                    if (clearing == TopMark && s.bestClearingTypeEver < TopMark) TopMarkNotices(s.stageGuid);
                    Record("SceStageClear", s.stageGuid);
                    s.bestClearingTypeEver = Math.Max(s.bestClearingTypeEver, clearing);
                    s.highestScore = Math.Max(s.highestScore, score);
                    s.losingStreak = 0;
                    // The stage's item guide is done (the client opens an item slot once this reaches the slot's stage order).
                    P.itemTutorialStep = Math.Max(P.itemTutorialStep, DataTables.Int(State.Tables.Row("StageData", s.stageGuid), "orderid"));
                    if (P.Stage(s.stageGuid + 1) == null && State.Tables.Row("StageData", s.stageGuid + 1) != null) { P.stages.Add(new UnlockedStage { stageGuid = s.stageGuid + 1 }); unlocked = s.stageGuid + 1; }
                }
                else s.losingStreak++;
                // The item bar's counts in IngameItemType's order (rage, bomb, lightning): what the stage used is spent.
                int k = 0;
                foreach (var c in r.A("kioskItemCountList")) { int item = new[] { 101, 111, 121 }[k++]; P.AddItem(item, Math.Min(0, c.GetInt32() - P.ItemCount(item))); }
                var rewards = clearing > 0 ? ClearRewards(s.stageGuid, first, units) : new List<ItemInfo>();
                P.currentStageGuid = 0; P.randomBoxItemGuid = 0;   // the box's item came with its own request
                // The Facebook friends the new total score passed; when it passed any, the player's new place among them and
                // the friends by total score (else newRank 0: no change).
                long after = Total(P.stages);
                long[] victims = Friends(true).Where(o => Total(o.stages) >= before && Total(o.stages) < after).Select(o => o.userIdx).ToArray();
                var sorted = Friends(true).OrderByDescending(o => Total(o.stages)).ToList();
                int newRank = victims.Length == 0 ? 0 : 1 + sorted.Count(o => Total(o.stages) >= after);
                P.rankUpVictims = victims.ToList();
                return new
                {
                    itemTutorialStep = P.itemTutorialStep, score, clearingType = clearing, finalScroll = P.scroll, remainingTimeForNextScrollInSecs = ScrollLeft,
                    losingStreak = s.losingStreak, challengeCount = s.challengeCount, newMinPower = s.minPower, newMaxPower = s.maxPower, newStartPower = s.startPower,
                    finalFreeItemPoint = s.freeItemPoint, newlyUnlockedStageGuid = unlocked, newlyUnlockedStageMinPower = 0, newlyUnlockedStageMaxPower = 0, newlyUnlockedStageStartPower = 0,
                    finalScenarioInventoryInfo = Inventory(), isBossDeckChanged = false, gainedUnitList = units, itemRewardListForDisplay = rewards, newRank,
                    finalSortedFacebookFriendInfoList = newRank == 0 ? new object[0] : sorted.Select(FacebookFriend).ToArray(), victimFriendUserIdxList = victims,
                };
            };
            h[10512] = r =>
            {
                int theme = r.I("themeGuid"), order = r.I("rewardOrderNumber");
                var row = State.Tables.Rows("ScenarioBookRewardData").Where(x => DataTables.Int(x, "theme") == theme).Skip(order - 1).FirstOrDefault();
                if (row == null) return Err(226); // SCENARIO_NOT_EXISTING_BOOK_REWARD_REQUESTED
                int id = DataTables.Int(row, "id");
                if (P.scenarioBookRewardGuidList.Contains(id)) return Err(227); // SCENARIO_ALREADY_GAINED_BOOK_REWARD
                P.scenarioBookRewardGuidList.Add(id);
                var gained = new List<ItemInfo>();
                State.Grant(DataTables.Int(row, "itemid"), DataTables.Int(row, "count"), gained);
                return new { rewardItemInfoList = gained };
            };

            // ---- castle defense ----
            // The league: the player (the record it shows) beside the stand-in's other players, ranked by the round's best score.
            object[] Members() => P.leagueNo <= 0 ? new object[0] : State.Others.Select(o => (object)new { userIdx = o.userIdx, playerName = o.playerName, rank = Rank(o.cdScore) + (Cd.score > o.cdScore ? 1 : 0), wave = o.cdWave, score = o.cdScore, userPortraitGuid = o.userPortraitGuid })
                .Prepend(Self(Rank(Cd.score), Cd.score, Cd.wave)).ToArray();
            // The week's total reaches the DefWeeklyTotalData steps at their percent of the base.
            List<Dictionary<string, string>> Steps(long total) => State.Tables.Rows("DefWeeklyTotalData").Where(x => DataTables.Int(x, "percent") <= total * 100 / WeekBase()).ToList();
            h[11000] = r => P.defSword <= 0 ? Err(1001) /* CASTLE_DEFENSE_NOT_ENOUGH_SWORD */ : new { finalDefSword = --P.defSword, remainingTimeForNextDefSwordInSecs = SwordLeft, castleDefenseStageNo = CdStage(), weekBuffRaceID = WeekBuffRace(), weekBuffID = WeekBuff(), defGrade = P.defGrade, defLeagueCode = P.defLeagueCode };
            h[11002] = r =>
            {
                long score = r.L("score"), before = P.cdScore; int wave = r.I("wave");
                // The first finish places the player in a league of the first grade that both DefLeagueData and CombatGradeData hold.
                if (P.leagueNo <= 0)
                {
                    P.leagueNo = 1; P.defLeagueCode = "1";
                    P.defGrade = DataTables.Int(State.Tables.Rows("DefLeagueData").FirstOrDefault(x => State.Tables.Row("CombatGradeData", DataTables.Int(x, "id")) != null), "id");
                    if (!P.openedDefGrades.Contains(P.defGrade)) P.openedDefGrades.Add(P.defGrade);
                }
                long beforeRank = Rank(before);
                bool renewal = score > P.cdScore;
                if (renewal) { P.cdScore = score; P.cdWave = wave; }
                P.cdRank = Rank(P.cdScore);
                Record("DefPlay", wave);
                // The waves cleared earn their DefWaveData stones (the TranscendentalStone item); each weekly step reached now earns its
                // reward items, one of each.
                var gained = new List<ItemInfo>(); var units = new List<CastleDefenseUnit>();
                int stones = State.Tables.Rows("DefWaveData").Where(x => DataTables.Int(x, "waveid") < wave).Sum(x => DataTables.Int(x, "stone"));
                if (stones > 0) State.Grant(StoneGuid(), stones, gained, units);
                var old = Steps(P.weekTotalScore);
                P.weekTotalScore += score;
                var reached = Steps(P.weekTotalScore).Where(x => !old.Contains(x)).ToList();
                var week = reached.SelectMany(x => DataTables.Str(x, "reward").Split(';')).Select(x => new ItemInfo { itemGuid = int.TryParse(x, out int n) ? n : 0, itemCount = 1 }).Where(x => x.itemGuid != 0).ToList();
                foreach (var x in week) { State.Grant(x.itemGuid, 1, null, units); gained.Add(x); }
                return new
                {
                    needCal = P.cdNeedCal, score, wave = (short)wave, weekTotalScore = P.weekTotalScore, weekTotalBaseScore = WeekBase(), weekTotalPercent = (int)Math.Min(100, P.weekTotalScore * 100 / WeekBase()),
                    lastWeekTotalRewardStep = (long)old.Select(x => DataTables.Int(x, "step")).DefaultIfEmpty(0).Max(), weekTotalRewardStepList = reached.Select(x => DataTables.Int(x, "step")).ToArray(),
                    beforeRank, beforeRankScore = before, afterRank = P.cdRank, afterRankScore = P.cdScore,
                    finalDefSword = P.defSword, remainingTimeForNextDefSwordInSecs = SwordLeft, bRenewalRecord = renewal, victimUserIdxList = r.A("victimUserIdxList").Select(e => (long)e.GetDouble()).ToArray(),
                    gainedItemList = gained, gainedWeekAccumulateItemList = week, gainedUnitList = units, finalItemList = P.ItemList(), userList = Members(),
                };
            };
            h[11004] = r =>
            {
                if (!P.cdNeedCal) return Err(1000); // CASTLE_DEFENSE_NEED_NOT_CALCULATE
                var (score, wave, rank) = Cd;   // the ended round's record and the rank the ranking showed (0: no play)
                // The league's reward for the rank, as the client reads DefLeagueData: r1..r8 of the player's grade (past 8: r8).
                if (rank > 0) P.ruby += DataTables.Int(State.Tables.Row("DefLeagueData", P.defGrade), "r" + Math.Min(rank, 8));
                var res = new { rank, rankScore = score, totalUserCount = (long)Members().Length, wave, finalRuby = P.ruby, finalDefSword = P.defSword, remainingTimeForNextDefSwordInSecs = SwordLeft, bRewardMail = false };
                if (P.cdEndedScore < 0) { P.cdScore = P.cdRank = 0; P.cdWave = 0; }   // due by the console: the next round starts from no record
                P.cdNeedCal = false; P.cdEndedScore = -1;
                return res;
            };
            h[11006] = r => new { userList = Members() };
            h[11008] = r =>
            {
                var slots = r.A("unitSlotList").Select(e => new SlotInfo { unitNo = (int)Req.L(e, "unitNo"), slot = (int)Req.L(e, "slot") }).ToList();
                foreach (var u in P.units) u.slot = 0;
                foreach (var sl in slots) { var u = P.units.FirstOrDefault(x => x.unitNo == sl.unitNo); if (u == null) P.units.Add(u = new CastleDefenseUnit { unitNo = sl.unitNo }); u.slot = sl.slot; }
                return new { unitSlotList = slots };
            };
            h[11012] = r => new { finalDefSword = P.defSword, remainingTimeForNextDefSwordInSecs = SwordLeft, selectedUserIdxList = r.A("selectedUserIdxList").Select(e => (long)e.GetDouble()).ToArray() };
            h[11014] = r =>
            {
                var u = P.units.FirstOrDefault(x => x.unitNo == r.I("unitNo"));
                if (u == null) return Err(1006);   // CASTLE_DEFENSE_UNIT_NOT_EXIST
                // The client's rules (CastleDefenseManager.IsValidLevelUp_Error): at most one level short of the cap, below
                // GameConstant's DefUnitMaxLevel, and the level's exp reached, which the new level spends.
                int need = State.UnitLevelExp(u.unitNo, u.level);
                if (u.level + 1 < u.levelMax || u.level >= Const("CastleDefense", "DefUnitMaxLevel") || u.exp < need) return Err(1009); // CASTLE_DEFENSE_LEVEL_MAX_FULL
                // The cost of the next level (DefUnitLevelUpData) in rubies or in level-up stones (the TranscendentalStone item).
                var cost = State.Tables.Rows("DefUnitLevelUpData").FirstOrDefault(x => DataTables.Int(x, "lv") == u.level + 1);
                int ruby = r.B("bUseRuby") ? DataTables.Int(cost, "ruby") : 0, stones = r.B("bUseRuby") ? 0 : DataTables.Int(cost, "stone");
                int stoneGuid = StoneGuid();
                if (P.ruby < ruby) return Err(1010);                 // CASTLE_DEFENSE_NOT_ENOUGH_RUBY
                if (P.ItemCount(stoneGuid) < stones) return Err(1011); // CASTLE_DEFENSE_NOT_ENOUGH_STONE
                P.ruby -= ruby; P.AddItem(stoneGuid, -stones);
                u.exp -= need; u.level++; u.levelMax++;
                // The legion gains that exp. DefCombatLevelData's exp is what a level needs for the next (up to the table's last
                // level), and the grade is its level's (ServerState.LegionGrade).
                Dictionary<string, string> Lv(int lv) => State.Tables.Rows("DefCombatLevelData").FirstOrDefault(x => DataTables.Int(x, "lv") == lv);
                for (P.legionExp += need; Lv(P.legionLevel + 1) != null && P.legionExp >= DataTables.Int(Lv(P.legionLevel), "exp"); P.legionLevel++) P.legionExp -= DataTables.Int(Lv(P.legionLevel), "exp");
                P.legionGrade = State.LegionGrade(P.legionLevel);
                return new { unitInfo = u, usedRuby = (long)ruby, finalRuby = P.ruby, stoneItem = new ItemInfo { itemGuid = stoneGuid, itemCount = P.ItemCount(stoneGuid) }, legionLevel = P.legionLevel, legionExp = P.legionExp, legionGrade = P.legionGrade };
            };
            h[11016] = r => new { };

            // ---- score challenge (gamble) ----
            h[11500] = r =>
            {
                int fee = Const("ScoreChallenge", "EntranceFee");   // rubies
                if (P.ruby < fee) return Err(1054); // GAMBLE_NOT_ENOUGH_RUBY
                P.ruby -= fee; State.GamblePot += fee;   // the round's pot
                return new { finalRuby = P.ruby, stageGuid = GambleStage(), rewardGroupList = GambleGroups(GambleRound(false)) };
            };
            h[11502] = r =>
            {
                var b = GambleRound(false);
                long score = r.L("score"), before = P.gambleBestScore, beforeRank = Place(b, P.userIdx, -1);
                int beforePercent = GamblePercent(b, P.userIdx);
                bool renewal = score > P.gambleBestScore;
                if (renewal) P.gambleBestScore = score;
                P.gambleRank = 1;   // played in the round
                var e = GambleRound(false);
                return new { score, beforeRank, afterRank = Place(e, P.userIdx, -1), beforeRankScore = before, afterRankScore = P.gambleBestScore, bRenewalRecord = renewal, beforePercent, afterPercent = GamblePercent(e, P.userIdx), groupList = GambleGroups(e) };
            };
            h[11504] = r =>
            {
                if (!P.gambleNeedCal) return Err(1050); // GAMBLE_NEED_NOT_CALCULATE
                var e = GambleRound(true);   // the ended round, as it ended
                int percent = GamblePercent(e, P.userIdx);
                long reward = GambleGroupValues(e).Where(g => percent > 0 && g.percent == GambleGroup(percent)).Select(g => g.ruby).FirstOrDefault();
                P.ruby += reward; e.pot -= reward; e.unpaid.Remove(P.userIdx); P.gambleNeedCal = false;
                return new { rank = Place(e, P.userIdx, -1), rankScore = e.records.GetValueOrDefault(P.userIdx), totalUserCount = (long)e.records.Count, finalRuby = P.ruby, percent, rewardRuby = reward, rewardItemGuid = 0, rewardItemCount = 0, bRewardMail = false, finalItemList = P.ItemList() };
            };

            // ---- boss ----
            h[12000] = r => { if (P.bossTicket <= 0) return Err(1302); // BOSS_NOT_ENOUGH_TICKET
                P.bossMode = Math.Clamp(r.I("bossModeType"), 0, 3); P.bossTicket--; return new { finalBossTicket = P.bossTicket }; };
            h[12002] = r =>
            {
                int t = r.I("clearTimeInMillisecs"), m = P.bossMode, best = P.bossBestClearTime[m];
                long old = Place(BossRound(m, false), P.userIdx);   // the places in the round in play
                if (t > 0 && (best == 0 || t < best)) P.bossBestClearTime[m] = t;
                if (t > 0) Record("BossKill", 1);   // a clear (a time) is a boss kill
                // A clear earns the reward of the tier its time reaches (the rotation row's recordtime1, recordtime2 in seconds,
                // else the third).
                var row = State.Tables.Row("BossAttackRotationData", BossRotation(m));
                int tier = t <= 0 ? 0 : t <= DataTables.Int(row, "recordtime1") * 1000 ? 1 : t <= DataTables.Int(row, "recordtime2") * 1000 ? 2 : 3;
                int item = DataTables.Int(row, "rewardid" + tier), count = DataTables.Int(row, "rewardamount" + tier);
                long ruby = P.ruby;
                if (tier > 0) State.Grant(item, count, null);
                var now = BossRound(m, false);
                return new { clearTimeInMillisecs = t, gainedRuby = P.ruby - ruby, finalRuby = P.ruby, gainedItemGuid = item, gainedItemCount = count, finalInventoryInfo = Inventory(), oldRanking = old, newRanking = Place(now, P.userIdx), totalRankingUserCount = (long)now.records.Count };
            };
            h[12004] = r =>
            {
                int m = Math.Clamp(r.I("bossModeType"), 0, 3);
                if (!P.bossNeedCal[m]) return Err(1305); // BOSS_NO_LEAGUE_REWARD_TO_GET
                var e = BossRound(m, true);   // the ended round, as it ended
                e.unpaid.Remove(P.userIdx); P.bossNeedCal[m] = false;
                // As the client reads BossAttackRankingRewardData of the league grade (1): the rank percent (the rank itself
                // while fewer than 100 play, BossManager.GetRankPercent) within r1end, r2end or r3end earns r1, r2 or r3 rubies; no record, no rank.
                var row = State.Tables.Row("BossAttackRankingRewardData", 1);
                long rank = Place(e, P.userIdx), percent = e.records.Count < 100 ? rank : rank * 100 / e.records.Count;
                long gained = rank == 0 ? 0 : DataTables.Int(row, percent <= DataTables.Int(row, "r1end") ? "r1" : percent <= DataTables.Int(row, "r2end") ? "r2" : "r3");
                P.ruby += gained;
                return new { bossModeType = m, gainedRuby = gained, isRewardSentToMailbox = false, finalRuby = P.ruby };
            };
            h[12006] = r =>
            {
                int m = Math.Clamp(r.I("bossModeType"), 0, 3);
                // With a reward still due, the round that ended, as it ended: all its accounts, claimed or not.
                var e = BossRound(m, P.bossNeedCal[m]);
                var list = Everyone.Where(a => e.records.ContainsKey(a.userIdx)).Select(a => new { userIdx = a.userIdx, playerName = a.playerName, userPortraitGuid = a.userPortraitGuid, ranking = Place(e, a.userIdx), clearTime = (int)e.records[a.userIdx] })
                    .OrderBy(a => a.ranking).ToArray();
                return new { bossModeType = m, leagueGradeGuid = 1, totalRankingUserCount = (long)list.Length, bossRankingInfoList = list };
            };
            h[12008] = r =>
            {
                P.bossDeck = r.A("deckUnitInfoList").Select(e => new SlotInfo { unitNo = (int)Req.L(e, "unitNo"), slot = (int)Req.L(e, "slot") }).ToList();
                return new { deckUnitInfoList = P.bossDeck };
            };
        }
    }
}
