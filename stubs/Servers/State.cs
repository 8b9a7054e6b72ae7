// Stand-in for what the game server and the platform keep about the players: the accounts (each device's game token
// and IDP id name one), shared by GameServer and PlatformGateway, kept between starts in a JSON file. Field names follow the client's packet classes (JsonFx maps by name).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace StandInServers
{
    // The time both stand-in servers count by: the wall clock, or the engine's clock when the host runs them beside the game.
    public static class ServerClock
    {
        public static Func<DateTime> Source = () => DateTime.UtcNow;
        public static DateTime Now => Source();
    }

    public class ItemInfo { public int itemGuid, itemCount; }
    public class PushInfo { public int pushType, pushValue; }
    public class UnlockedStage { public int stageGuid, bestClearingTypeEver, highestScore; public short losingStreak, challengeCount; public int minPower, maxPower, startPower, freeItemPoint; }
    public class AchievementInfo { public int achievementGuid, achievementValue; public bool bDone, bRewarded; public long timeAchievementRewarded; }
    public class CastleDefenseUnit { public int unitNo, unitType; public short level = 1, levelMax = 1; public int exp, slot; }
    public class SlotInfo { public int unitNo, slot; }

    // A mail as the platform lists it (the client's MailInfo), plus what reading it grants.
    public class Mail
    {
        public int mailtype = 1; public long mail_idx; public string sender_name = ""; public int msgid; public string msg = "";
        public int itemid, itemcount; public string facebookurl = ""; public string expire_date = ""; public string gmname = "";
        public Dictionary<string, string> clientoption = new Dictionary<string, string>();
    }

    // Another player the stand-in knows (friends, recommendations, rankings).
    public class OtherUser
    {
        public long userIdx; public string playerName; public int userPortraitGuid;
        public bool facebookFriend, gameFriend, requester, requested;
        public List<UnlockedStage> stages = new List<UnlockedStage>();
        public int noticeType; public long noticeValue, noticeValue2;   // the friend's news (SocialNewsData id), 0 = none
        public long cdScore; public int cdWave;   // the best castle-defense score and wave of the round (the player's league)
    }

    public class PlayerState
    {
        public bool created;
        public bool bBannedUser;   // the account's admin flag (the login reply's bBannedUser): off for a player, on for a developer's account
        public long userIdx = 1;
        public string playerName = "", lmid = "";
        public int userPortraitGuid = 1;   // a new player starts on the portrait table's first row
        public long ruby;   // a new player's currencies: GameConstant's initial values (ServerState.InitialValues)
        public short scroll = 5;
        public int defSword = 5, bossTicket = 3;
        // When the scroll and the castle-defense sword began to regenerate (the next one comes an interval after it).
        public DateTime scrollRegenFrom = ServerClock.Now, defSwordRegenFrom = ServerClock.Now;
        public bool hasLinkedToFacebook, facebookLinkRewarded;
        public List<AchievementInfo> achievements = new List<AchievementInfo>();
        public DateTime achievementsFrom = ServerClock.Now;   // when the daily and weekly rows last started again
        public List<PushInfo> pushList = Enumerable.Range(1, 6).Select(i => new PushInfo { pushType = i, pushValue = 1 }).ToList();
        public int[] contentActivationList = Enumerable.Repeat(1, 9).ToArray();
        // scenario (the item inventory is also the castle-defense item list, as the client treats it)
        public SortedDictionary<int, int> items = new SortedDictionary<int, int>();
        public List<UnlockedStage> stages = new List<UnlockedStage> { new UnlockedStage { stageGuid = 1 } };
        public int itemTutorialStep, currentStageGuid;
        public int randomBoxItemGuid;   // the item drawn for the stage's random box at its begin, until the box's request grants it; 0 = none
        public int bonusSoldierCalls;   // the reinforcements bought since the stage began
        public sbyte extendItemSlotCount;
        public List<int> scenarioBookRewardGuidList = new List<int>();
        public Dictionary<long, DateTime> giftSentAt = new Dictionary<long, DateTime>(), scrollRequestedAt = new Dictionary<long, DateTime>();   // by friend: when this account last sent a gift, asked for scrolls
        public List<long> rankUpVictims = new List<long>();   // the Facebook friends the last stage finish passed, until their share is paid
        // castle defense
        public List<CastleDefenseUnit> units = new List<CastleDefenseUnit>();
        public short legionLevel = 1;
        public int legionExp, legionGrade, defGrade, cdWave;
        public long leagueNo, cdRank, cdScore, weekTotalScore;
        public long cdEndedScore = -1; public int cdEndedWave;   // the record of the round that ended (-1: none), kept apart until its reward is taken
        public string defLeagueCode = "";
        public List<int> openedDefGrades = new List<int>();
        public bool cdNeedCal;
        // gamble (score challenge)
        public bool gambleCanPlay = true, gambleNeedCal;
        public long gambleBestScore, gambleRank;   // gambleRank 1: played in the round (0: not); the places are reckoned from the round
        // boss
        public List<SlotInfo> bossDeck = new List<SlotInfo>();
        public int bossMode;
        public int[] bossBestClearTime = new int[4];
        public bool[] bossNeedCal = new bool[4];
        // gacha
        public int gachaFreeTicket, purchaseCount, premiumPurchaseCount;
        public DateTime gachaFreeTicketUsedAt = DateTime.MinValue;   // the next free ticket may be used GameConstant's interval after it
        // the platform's: the mailbox, the coupons used, the products billing recorded as paid and not yet granted, the events
        // whose reward was received, the days attended ("eventidx:yyyy-MM-dd" of the servers' clock)
        public List<Mail> mails = new List<Mail>();
        public HashSet<string> usedCoupons = new HashSet<string>(), attended = new HashSet<string>();
        public List<string> paidProducts = new List<string>();
        public HashSet<int> receivedEvents = new HashSet<int>();

        public ItemInfo[] ItemList() => items.Where(p => p.Value > 0).Select(p => new ItemInfo { itemGuid = p.Key, itemCount = p.Value }).ToArray();
        public void AddItem(int guid, int count) { if (guid == 0 || count == 0) return; items.TryGetValue(guid, out int c); items[guid] = Math.Max(0, c + count); }
        public int ItemCount(int guid) => items.TryGetValue(guid, out int c) ? c : 0;
        public UnlockedStage Stage(int guid) => stages.FirstOrDefault(s => s.stageGuid == guid);
    }

    // A round of the score challenge or of a boss mode ("Gamble", "Boss1", "Boss2"): each account's record in it by userIdx (a score,
    // a clear time), the accounts still due its reward and the pot not yet paid. A round that ended is kept as it ended.
    public class Round { public string mode = ""; public Dictionary<long, long> records = new Dictionary<long, long>(); public HashSet<long> unpaid = new HashSet<long>(); public long pot; }

    // Rows of the client's own data tables (Resources game data), read when present so that a store
    // purchase, a mail or a book reward grants what the client itself shows.
    public class DataTables
    {
        readonly Dictionary<string, List<Dictionary<string, string>>> cache = new Dictionary<string, List<Dictionary<string, string>>>();
        public string Dir;
        public DataTables(string dir) { Dir = dir; }

        public List<Dictionary<string, string>> Rows(string name)
        {
            if (cache.TryGetValue(name, out var rows)) return rows;
            rows = new List<Dictionary<string, string>>();
            string path = Dir == null ? null : new[] { ".csv", ".tsv", ".txt", ".bytes" }.Select(e => Path.Combine(Dir, name + e)).FirstOrDefault(File.Exists);
            if (path != null)
            {
                var lines = File.ReadAllLines(path).Where(l => l.Trim().Length > 0).ToArray();
                if (lines.Length > 0)
                {
                    char sep = lines[0].Contains('\t') ? '\t' : ',';
                    string[] head = lines[0].Split(sep).Select(h => h.Trim().Trim('"').ToLowerInvariant()).ToArray();
                    foreach (var l in lines.Skip(1))
                    {
                        var cells = l.Split(sep);
                        var row = new Dictionary<string, string>();
                        for (int i = 0; i < head.Length && i < cells.Length; i++) row[head[i]] = cells[i].Trim().Trim('"');
                        rows.Add(row);
                    }
                }
            }
            return cache[name] = rows;
        }

        // A value of the client's GameConstant.json (or another constants file: ClientConstant), 0 when absent.
        public int Constant(string group, string name, string file = "GameConstant")
        {
            if (!constants.TryGetValue(file, out var c))
            {
                string path = Dir == null ? null : Path.Combine(Dir, file + ".json");
                constants[file] = c = path != null && File.Exists(path) ? JsonNode.Parse(File.ReadAllText(path)) : new JsonObject();
            }
            return c[group]?[name] is JsonValue v && v.TryGetValue(out int n) ? n : 0;
        }
        readonly Dictionary<string, JsonNode> constants = new Dictionary<string, JsonNode>();

        public Dictionary<string, string> Row(string name, int id) => Rows(name).FirstOrDefault(r => r.TryGetValue("id", out var v) && v == id.ToString());
        public static int Int(Dictionary<string, string> r, string col) => r != null && r.TryGetValue(col, out var v) && int.TryParse(v, out int n) ? n : 0;
        public static string Str(Dictionary<string, string> r, string col) => r != null && r.TryGetValue(col, out var v) ? v : "";
    }

    // Everything the two stand-in servers share. Lock it (lock (state)) around reads and writes.
    public class ServerState
    {
        public string GameToken = "STANDIN-GAMETOKEN-0001";   // the first device's; device n's ends in n (the plug-in's device login)
        public string SecretKey = "StandInSecret16!";
        public PlayerState Player = new PlayerState();
        [JsonIgnore] public DataTables Tables = new DataTables(null);
        public long NextMailIdx = 1;
        public List<OtherUser> Others = new List<OtherUser>
        {
            // Friend1 has news (type 1, value 3); Friend4 is a game friend who is not on Facebook; Player3 asked to be a game friend.
            new OtherUser { userIdx = 1001, playerName = "StandInFriend1", userPortraitGuid = 1, facebookFriend = true, gameFriend = true, stages = { new UnlockedStage { stageGuid = 1, highestScore = 1200 } }, noticeType = 1, noticeValue = 3, cdScore = 8000, cdWave = 4 },
            new OtherUser { userIdx = 1002, playerName = "StandInFriend2", userPortraitGuid = 2, facebookFriend = true, gameFriend = true, cdScore = 3000, cdWave = 2 },
            new OtherUser { userIdx = 1003, playerName = "Player3", userPortraitGuid = 3, cdScore = 1000, cdWave = 1, requester = true },   // a name a player may type (2-12 letters): taken
            new OtherUser { userIdx = 1004, playerName = "StandInFriend4", userPortraitGuid = 4, gameFriend = true },
        };
        public Dictionary<string, (DateTime until, long userIdx)> DeviceLinkCodes = new Dictionary<string, (DateTime, long)>();   // code -> its end and the account that made it
        public Dictionary<string, ItemInfo> Coupons = new Dictionary<string, ItemInfo> { ["STANDIN"] = new ItemInfo { itemGuid = 2, itemCount = 10 } };   // code -> reward
        [JsonIgnore] public Random Random = new Random();   // the random box's draw (tests may seed it)
        // Every account the stand-in made (by userIdx) and the account each device plays (by its game token).
        public Dictionary<long, PlayerState> Accounts = new Dictionary<long, PlayerState>();
        public Dictionary<string, long> Devices = new Dictionary<string, long>();
        // The weekly rounds of castle defense, the score challenge and the boss: each lasts RoundSecs (the start's --round) from
        // RoundStart (the first request's time); RoundNo counts the rounds that ended.
        [JsonIgnore] public int RoundSecs = 7 * 86400;
        [JsonIgnore] public bool Developer;   // a developer's start (--dev): each account played on it is an admin
        public int RoundNo;
        public long GamblePot;   // the score challenge's entrance fees of the round
        public List<Round> EndedRounds = new List<Round>();   // the rounds that ended, while a reward of theirs is due
        public DateTime RoundStart;
        public DateTime SavedAt;   // the servers' clock when the state was written
        public List<string> Logs = new List<string>();
        public string PortraitBaseUrl = "http://127.0.0.1:2999/portrait/";
        // Platform event and notice payloads as the gateway answers them (JSON objects, the account's counts and flags filled in);
        // tests may set them. By default: a weekly attendance event, a mission event (clear eventcount stages) whose reward is
        // 10 rubies, an in-app event (gain eventcount of the scenario item itemid; its link opens the support-item shop) whose
        // reward is 20 rubies, and an image notice.
        public string AttendEventsJson = "{\"attendevent\":{\"0\":{\"eventidx\":1,\"attendtype\":2,\"maxachievecount\":7," +
            "\"itemnos\":[2,2,2,2,2,2,3],\"itemcounts\":[10,10,10,10,20,20,1],\"userreceiveflag\":1}}}";
        public string ClientEventsJson, PushEventsJson = "{}";
        public string GroupEventsJson = "{\"1\":{\"groupidx\":1,\"grouptype\":5,\"title\":\"Stand-in mission\",\"info\":\"Clear stages\",\"begindate\":\"2026-01-01T00:00:00Z\"," +
            "\"enddate\":\"2099-12-31T00:00:00Z\",\"imglink\":\"\",\"eventdoc\":{\"0\":{\"eidx\":11,\"info\":\"Clear stage 1\",\"rewardinfo\":\"10 ruby\",\"itemnos\":[2],\"itemcounts\":[10]," +
            "\"missionimglink\":\"http://127.0.0.1:2999/portrait/11.png\",\"eventcount\":1}}}," +
            "\"2\":{\"groupidx\":2,\"grouptype\":3,\"title\":\"Stand-in potions\",\"info\":\"Gain rage potions\",\"begindate\":\"2025-12-01T00:00:00Z\"," +
            "\"enddate\":\"2099-12-31T00:00:00Z\",\"imglink\":\"\",\"eventtype\":12,\"itemid\":101,\"shoptype\":3,\"linkshoptype\":3,\"eventcount\":3,\"eventdoc\":{\"0\":{\"eidx\":21," +
            "\"eventtype\":12,\"missionimglink\":\"http://127.0.0.1:2999/portrait/21.png\",\"productname\":\"\",\"itemcount\":3,\"itemnos\":[2],\"itemcounts\":[20]}}}}";
        public string NoticesJson = "{\"list\":[{\"noticeidx\":1,\"noticetype\":2,\"startdate\":\"2026-01-01 00:00:00\",\"enddate\":\"2099-01-01 00:00:00\"," +
            "\"content\":{\"url\":\"http://127.0.0.1:2999/portrait/n1.png\",\"infodoc\":{\"gamelink\":{\"shoptype\":0,\"eventidx\":0,\"cafeidx\":0}}}}]}";

        public ServerState() { ClientEventsJson = AttendEventsJson; }

        // The state as JSON: its public fields, the tables, the draw and the start's round length left out.
        static readonly JsonSerializerOptions Json = new JsonSerializerOptions { IncludeFields = true };
        public void Save(string path) { SavedAt = ServerClock.Now; File.WriteAllText(path, JsonSerializer.Serialize(this, Json)); }
        public static ServerState Load(string path)
        {
            if (!File.Exists(path)) return new ServerState();
            var s = JsonSerializer.Deserialize<ServerState>(File.ReadAllText(path), Json);
            s.Select(s.GameToken);   // a start begins on the first device
            return s;
        }

        // Makes Player the account of the device with this game token: the first device plays the first account,
        // a device not seen before a new one.
        public void Select(string token)
        {
            if (string.IsNullOrEmpty(token)) return;
            Accounts[Player.userIdx] = Player;   // as it stands (a test or the cheat's reset may have replaced it)
            if (!Devices.TryGetValue(token, out long idx)) Devices[token] = idx = Devices.Count == 0 ? Player.userIdx : Accounts.Keys.Max() + 1;
            if (!Accounts.TryGetValue(idx, out var p)) { Accounts[idx] = p = new PlayerState { userIdx = idx }; InitialValues(p); }
            Player = p;
            p.bBannedUser = Developer;   // an admin in a developer's start, a player in a player's
        }

        // A player not yet signed up holds GameConstant's initial values (ruby, scroll, sword, gold, the gacha's free ticket) and its legion level's grade.
        public void InitialValues(PlayerState p)
        {
            if (p.created) return;
            p.ruby = Tables.Constant("Player", "InitialRuby"); p.scroll = (short)Tables.Constant("Player", "InitialScroll"); p.defSword = Tables.Constant("Player", "InitialDefSword");
            p.gachaFreeTicket = Tables.Constant("Gacha", "InitialGachaFreeTicket");
            p.legionGrade = LegionGrade(p.legionLevel);
            int gold = ItemOfType("Gold");
            if (gold != 0) p.items[gold] = Tables.Constant("Player", "InitialGold");
        }

        public Mail AddMail(int mailtype, int itemid, int itemcount, string sender = "GM", string msg = "")
        {
            var m = new Mail { mailtype = mailtype, mail_idx = NextMailIdx++, itemid = itemid, itemcount = itemcount, sender_name = sender, gmname = sender, msg = msg,
                expire_date = ServerClock.Now.AddDays(7).ToString("yyyy-MM-dd HH:mm:ss") };
            Player.mails.Add(m);
            return m;
        }

        // The item table's type for an item id (Ruby, Scroll, DefSword, BossSword ...), "" when unknown.
        public string ItemType(int itemid) => DataTables.Str(Tables.Row("ItemData", itemid), "type");
        // The first item of that type (Gold, TranscendentalStone ...), 0 when none.
        public int ItemOfType(string type) => DataTables.Int(Tables.Rows("ItemData").FirstOrDefault(x => DataTables.Str(x, "type") == type), "id");

        // The legion's grade at a level: CombatGradeData's last whose combatlv the level reaches.
        public int LegionGrade(int level) => DataTables.Int(Tables.Rows("CombatGradeData").LastOrDefault(x => DataTables.Int(x, "combatlv") <= level), "id");

        // The experience a castle-defense unit needs at a level (DefUnitLevelData exp), 0 when the table has no row.
        public int UnitLevelExp(int unitNo, int level) => DataTables.Int(Tables.Rows("DefUnitLevelData").FirstOrDefault(r => DataTables.Int(r, "defunitid") == unitNo && DataTables.Int(r, "level") == level), "exp");

        // A castle-defense unit type's number (DefUnitType) by its name in the tables.
        public static int UnitType(string name) => Array.IndexOf(new[] { "None", "Hero", "Gate", "Archer" }, name);

        // Grants an item to the player: currencies by the item table's type, everything else into the inventory.
        public void Grant(int itemid, int count, List<ItemInfo> gainedItems, List<CastleDefenseUnit> gainedUnits = null)
        {
            var p = Player;
            var row = Tables.Row("ItemData", itemid);
            int unitType = UnitType(DataTables.Str(row, "type_val1"));
            switch (ItemType(itemid))
            {
                // A castle-defense unit's box (a hero card) is the unit type_val2 of its type (DefUnitType), gained once.
                // Each further card of a held unit is experience: its level's DefUnitLevelData exp.
                case "DefItemBox" when unitType > 0:
                    int no = DataTables.Int(row, "type_val2");
                    var u = p.units.FirstOrDefault(x => x.unitNo == no && x.unitType == unitType);
                    if (u == null) { p.units.Add(u = new CastleDefenseUnit { unitNo = no, unitType = unitType }); count--; }
                    u.exp += count * UnitLevelExp(no, u.level);
                    gainedUnits?.Add(u);
                    break;
                case "Ruby": p.ruby += count; break;
                case "Scroll": p.scroll = (short)(p.scroll + count); break;
                case "DefSword": p.defSword += count; break;
                case "BossSword": p.bossTicket += count; break;
                default: p.AddItem(itemid, count); gainedItems?.Add(new ItemInfo { itemGuid = itemid, itemCount = count }); break;
            }
        }
    }
}
