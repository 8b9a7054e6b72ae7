/*
 * Tests for table parsing and local save files. Each test writes its fixture files with Tables or
 * into a fresh NewDir folder, starts the game with Bare or Game, and then checks the handlers, the
 * singletons or the files on disk. Calling Bare a second time on the same save folder acts as the
 * next start, so what was written must come back from disk. Frames advances the engine loop, and
 * the notice and log tests depend on that to show when queued work runs.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

// The table parsers (DataHandlerBase/CSVParser/GenericDataHandler and the XML and JSON handlers);
// Local saves (language file, seen scenarios, notice flow, FileLogManager).
public class RulesDataTests : RulesTest
{
    /// <summary>
    /// Handlers get these paths without an extension while fixtures are written with one, so each
    /// handler picks .txt, .xml or .json from its EDataType.
    /// </summary>
    const string Dir = "7.GameDatas/";

    [Fact]
    public void TabSeparatedTableKeepsHeaderRulesAndFirstIdWins()
    {
        // Mixed-case header (lower-cased by the parser), CRLF and blank lines, a repeated id.
        Tables((Dir + "DefWaveData.txt",
            "WaveID\tClearScore\tScoreBuff\tAtkBuff\tHpBuff\tStone\tItem\tPerfect\tExellent\tGreat\tGood\r\n\r\n" +
            "1\t100\t1\t1\t1\t5\t0\t9\t7\t5\t3\r\n" +
            "2\t250\t1.5\t1\t1\t6\t0\t9\t7\t5\t3\n\n" +
            "1\t999\t1\t1\t1\t7\t0\t9\t7\t5\t3\n"),
            (Dir + "BadWave.txt", "waveid\tclearscore\tscorebuff\tatkbuff\thpbuff\tgold\titem\tperfect\texellent\tgreat\tgood\n1\t1\t1\t1\t1\t1\t1\t1\t1\t1\t1\n"),
            (Dir + "ThemeData.txt", "id\tname\tthemeorder\n2\tForest\t1\n"));
        var h = new GenericDataHandler<DefWaveData>(EDataType.CSV, Dir + "DefWaveData");
        // The blank lines are skipped, but the repeated id 1 still counts as a row: 1, 2 and the
        // second 1 make 3.
        Assert.Equal(3, h.GetCount());
        // Looking up by id gives the first row with that id, so 100 and not 999.
        Assert.Equal(100, h.GetData(1).clearScore);
        // Index 2 is the third stored row, which is the duplicate id 1.
        Assert.Equal(999, h.GetDataByIndex(2).clearScore);
        Assert.Equal(1.5f, h.GetData(2).scoreBuff);
        Assert.Equal(6, h.GetData(2).stone);
        // No row has id 3, so the lookup returns null instead of throwing.
        Assert.Null(h.GetData(3));
        // A column the row class does not know rejects the row.
        Assert.Equal(0, new GenericDataHandler<DefWaveData>(EDataType.CSV, Dir + "BadWave").GetCount());
        // A theme row is found by its name, in any letter case.
        Assert.Equal(2, new ThemeDataHandler(EDataType.CSV, Dir + "ThemeData").GetDataByName("forest")?.id);
    }

    [Fact]
    public void XmlTableSkipsLeadingDeclarationAndOtherNodes()
    {
        // The list mixes an XML declaration, a comment and a Note element in among the UnitPrefab
        // elements.
        Tables((Dir + "UnitPrefabData.xml",
            "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<!-- units -->\n<UnitPrefabList Version=\"1\">\n" +
            "<UnitPrefab Id=\"10\" Name=\"pfA\"><ActionList><Action Name=\"Attack\" Duration=\"0.5\" /><Action Name=\"Die\" Duration=\"1\" /></ActionList></UnitPrefab>\n" +
            "<Note />\n<UnitPrefab Id=\"11\" Name=\"pfB\" />\n</UnitPrefabList>"));
        var h = new UnitPrefabDataHandler(EDataType.XML, Dir + "UnitPrefabData");
        var a = h.GetUnitPrefabData("pfA");
        Assert.Equal(10, a.id);
        // Action children keep their document order.
        Assert.Equal(new[] { "Attack", "Die" }, a._actionInfoList.Select(x => x.name));
        Assert.Equal(11, h.GetUnitPrefabData("pfB").id);
        // The Note element is not read as a prefab, so its name finds nothing.
        Assert.Null(h.GetUnitPrefabData("Note"));
    }

    [Fact]
    public void JsonTablesFillConstantsAndSplitItemLists()
    {
        // MaxGold is larger than int.MaxValue, so the value has to be kept as a long all the way
        // through.
        Tables((Dir + "GameConstant.json", "{\"Currency\":{\"MaxRuby\":500,\"MaxGold\":9000000000,\"MaxScroll\":99,\"MaxDefSword\":7}}"),
               (Dir + "ClientConstant.json", "{\"Scenario\":{\"StageEnterItem\":\"10;20;31\"}}"));
        var g = new GameConstantHandler(EDataType.Json, Dir + "GameConstant");
        Assert.Equal(9000000000L, g.GetMaxCurrency(ItemType.Gold));
        Assert.Equal(500L, g.GetMaxCurrency(ItemType.Ruby));
        Assert.Equal(99L, g.GetMaxCurrency(ItemType.Scroll));
        Assert.Equal(7L, g.GetMaxCurrency(ItemType.DefSword));
        // ConqPoint has no entry in the JSON, so its cap comes back as 0.
        Assert.Equal(0L, g.GetMaxCurrency(ItemType.ConqPoint));
        var c = new ClientConstantHandler(EDataType.Json, Dir + "ClientConstant");
        // The text "10;20;31" is split on ';' and each part parsed as an int.
        Assert.Equal(new[] { 10, 20, 31 }, c.constantData.Scenario.stageEnterItemArray);
    }

    [Fact]
    public void MissingTableLeavesHandlersEmpty()
    {
        // No fixtures are written, so none of the tables below exists on disk.
        Tables();
        var csv = new GenericDataHandler<DefWaveData>(EDataType.CSV, Dir + "Nothing");
        Assert.Equal(0, csv.GetCount());
        Assert.Null(csv.GetData(1));
        // For a missing JSON file the handler leaves constantData null instead of making an empty
        // object.
        Assert.Null(new GameConstantHandler(EDataType.Json, Dir + "Nothing").constantData);
        Assert.Null(new UnitPrefabDataHandler(EDataType.XML, Dir + "Nothing").GetUnitPrefabData("pfA"));
    }
    // The language is saved as "Version\t1" + id and read back on the next start; a file in the
    // old format (no version line) gives English, not yet chosen.
    [Fact]
    public void LanguageChoiceIsSavedAndReadBack()
    {
        string save = NewDir(), file = Path.Combine(save, "Langauge.cfg");
        Bare(save: save);
        var changes = new List<bool>();
        LocalizeManager.Instance.LanguageChangeListener += changes.Add;
        // The file is written during startup, before any language is set.
        Assert.True(File.Exists(file));
        var lm = LocalizeManager.Instance;
        // This assumes the two ids are 1 and 2: if first is 1, other is 3 - 1 = 2.
        int first = lm.CurrentLanguage, other = 3 - first;
        // The calls set the same language, then a new one, then the new one again.
        lm.SetLanguage(first); lm.SetLanguage(other); lm.SetLanguage(other);
        Assert.Equal(new[] { "Version\t1", other.ToString() }, File.ReadAllLines(file));
        // The listener fires once for each SetLanguage call and gets true only for the call that
        // changed the language.
        Assert.Equal(new[] { false, true, false }, changes);
        // A file with the version line and id 1, to be read on the next start.
        File.WriteAllLines(file, new[] { "Version\t1", "1" });
        Bare(save: save);
        // Language id 1 is expected to map to the tag "Kor".
        Assert.Equal((1, "Kor"), (LocalizeManager.Instance.CurrentLanguage, LocalizeManager.Instance.GetLanguageTag()));
        Assert.True(LocalizeManager.Instance.IsLanguageLoaded());
        // A bare id with no version line is the old format.
        File.WriteAllText(file, "1\n");
        Bare(save: save);
        Assert.Equal(LocalizeManager.LanguageEnglishId, LocalizeManager.Instance.CurrentLanguage);
        Assert.False(LocalizeManager.Instance.IsLanguageLoaded());
    }

    // Seen prologues/epilogues are written as "id;prologue;epilogue" lines and read on the next
    // start; a broken file forgets everything instead of failing.
    [Fact]
    public void SeenScenariosAreSavedAndReadBack()
    {
        string save = NewDir(), file = Path.Combine(save, "ScenarioSeenData.txt");
        Bare(save: save);
        ScenarioDataManager.Instance.SetScenarioSeenData(12, ScenarioSeenType.Prologue);
        ScenarioDataManager.Instance.SetScenarioSeenData(12, ScenarioSeenType.Epilogue);
        ScenarioDataManager.Instance.SetScenarioSeenData(3, ScenarioSeenType.Prologue);
        // Each id has one line in the order it was first seen, and the second call for id 12
        // updated its line instead of adding another.
        Assert.Equal(new[] { "12;1;1", "3;1;0" }, File.ReadAllLines(file));
        Bare(save: save);
        var sd = ScenarioDataManager.Instance;
        Assert.True(sd.HasSeenScenario(12, ScenarioSeenType.Epilogue) && sd.HasSeenScenario(3, ScenarioSeenType.Prologue));
        Assert.False(sd.HasSeenScenario(3, ScenarioSeenType.Epilogue) || sd.HasSeenScenario(4, ScenarioSeenType.Prologue));
        // One line that cannot be parsed drops every entry, including the valid line for 12.
        File.WriteAllText(file, "12;1;1\nbroken\n");
        Bare(save: save);
        Assert.False(ScenarioDataManager.Instance.HasSeenScenario(12, ScenarioSeenType.Prologue));
    }

    // Notices wait until every kind is ready, then play one at a time, lowest kind first, under a
    // lobby input block, each until NoticeFinished; GainedStarMultiple plays its whole queue at once.
    [Fact]
    public void NoticesPlayOneAtATimeInKindOrder()
    {
        Game();
        var nf = NoticeFlowManager.Instance;
        var order = new List<string>();
        nf.AddNotice(NoticeType.GainedTitle, () => order.Add("title"));
        nf.AddNotice(NoticeType.QuestComplete, () => order.Add("quest1"));
        nf.AddNotice(NoticeType.QuestComplete, () => order.Add("quest2"));
        nf.AddNotice(NoticeType.GainedStarMultiple, () => order.Add("starA"));
        nf.AddNotice(NoticeType.GainedStarMultiple, () => order.Add("starB"));
        // Queued notices do not start from frames alone.
        Frames(3);
        Assert.Empty(order);
        // ExecuteUpdate is still not enough while any kind has not been marked done.
        nf.ExecuteUpdate();
        Frames(3);
        Assert.Empty(order);
        Assert.False(nf.IsAllNoticeInit());
        // Every NoticeType value is marked ready, so the flow can start.
        foreach (NoticeType t in System.Enum.GetValues(typeof(NoticeType))) nf.DoneNotice(t);
        nf.ExecuteUpdate();
        Frames(3);
        // The order means GainedStarMultiple comes before QuestComplete and GainedTitle in the
        // enum, even though it was added last.
        Assert.Equal(new[] { "starA", "starB" }, order);
        Assert.NotNull(UIManager.Instance.GetUI("LobbyInputBlock"));
        nf.NoticeFinished(NoticeType.GainedStarMultiple);
        // The input block is removed in the same call, before any frame runs.
        Assert.Null(UIManager.Instance.GetUI("LobbyInputBlock"));
        Frames(3);
        // Only the first quest notice has played; the second waits for its own NoticeFinished.
        Assert.Equal("quest1", order.Last());
        nf.NoticeFinished(NoticeType.QuestComplete);
        Frames(1);
        nf.NoticeFinished(NoticeType.QuestComplete);
        Frames(1);
        Assert.Equal(new[] { "starA", "starB", "quest1", "quest2", "title" }, order);
        nf.NoticeFinished(NoticeType.GainedTitle);
        // Once the last kind finishes, every type counts as done.
        Assert.True(nf.IsNoticeAllTypeDone());
    }

    // Log requests are queued and done on the next frame: a clear deletes the log file then.
    [Fact]
    public void FileLogClearsOnTheNextFrame()
    {
        string save = NewDir(), file = Path.Combine(save, "NoticeFlow.txt");
        Bare(save: save);
        File.WriteAllText(file, "old");
        FileLogManager.Instance.ClearLog(FileLogName.NoticeFlow.ToString());
        // ClearLog only queues the request, so the file is still there.
        Assert.True(File.Exists(file));
        Frames(1);
        // The queued clear ran during that frame and deleted the file.
        Assert.False(File.Exists(file));
        File.WriteAllText(file, "old");
        FileLogManager.Instance.DeleteLog(FileLogName.NoticeFlow.ToString());
        // DeleteLog takes effect at once, with no frame in between, unlike ClearLog.
        Assert.False(File.Exists(file));
    }
}
