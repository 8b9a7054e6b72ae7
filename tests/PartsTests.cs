using System.IO;
using UnityEngine.StandIn;
using Xunit;

// The game's own classes that were missing, joined as the program joins them.
public class PartsTests : System.IDisposable
{
    public void Dispose() => EngineLoop.Reset();   // nothing of this bare world reaches the next test
    static void NewWorld() { EngineLoop.Reset(); EngineLoop.Init(Path.Combine(GameHost.FindRoot(), "Resources"), Path.Combine(Path.GetTempPath(), "projecta-parts")); }

    [Fact]
    public void HandlerFillsNetDataManagerFromPacketBody()
    {
        NewWorld();
        string body = "{\"resultCode\":0,\"bossModeType\":2,\"leagueGradeGuid\":7,\"totalRankingUserCount\":40,"
            + "\"bossRankingInfoList\":[{\"userIdx\":5,\"ranking\":1}]}";
        new cGC_BOSS_GET_RANKING_LIST_RES_HANDLER().RecvPacket(body);
        var boss = Singleton<NetDataManager>.Instance.Boss;
        Assert.Equal(7, boss.scenarioBossLeagueGradeGuid);
        Assert.Equal(40, boss.scenarioTotalUserCount);
        Assert.Single(boss.scenarioaBossRankingInfoList);
        Assert.Equal(0, boss.originalBossLeagueGradeGuid);
    }
}

// Every UI name of the UI Root's path table opens as a view carrying a UIBase, through
// UIManager.CreateUI in the running program (views of a stage's objects are left to the stage).
public class ViewTests
{
    [Fact]
    public void EveryRegisteredViewOpens()
    {
        // The player's data the views read is loaded (the boss data as its lobby asks for it).
        using var host = LoginTests.SignUpToLobby("Viewer", out _);
        Assert.True(host.RunUntil(() => UIStandIn.Tap("OnTouch"), 600));   // the lobby tutorial's guide box
        Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_USER_GAME_DATA_BOSS_REQ, ePacketOpcode.GC_USER_GAME_DATA_BOSS_RES, new cCG_USER_GAME_DATA_BOSS_REQ());
        Assert.True(host.RunUntil(() => Singleton<NetDataManager>.Instance.Boss.equippedHeroArray != null));
        var ui = Singleton<UIManager>.Instance;
        var failed = new System.Collections.Generic.List<string>();
        foreach (var path in ui.uiPathArray)
        {
            if (ui.GetUI<UIBase>(path.uiName) != null) continue;
            if (path.uiName == "Scoremeter" || path.uiName == "WaveScoremeter") continue;   // they read the loaded stage's StageSetup
            try
            {
                UIBase view = ui.CreateUI(path.uiName, false);
                if (view == null) failed.Add(path.uiName);
                else { ui.DestroyUI(path.uiName); UnityEngine.Object.DestroyImmediate(view.gameObject); }   // closed in the frame it opened: no Start
                host.Frames(1);   // throws what the view's Awake threw
            }
            catch (System.Exception e) { failed.Add(path.uiName + ": " + e.Message); }
        }
        Assert.Empty(failed);
    }
}

// The start loads every shipped table through GameDataManager's own handlers with no
// load error; one value read from each format (tab-separated, JSON, XML).
public class ShippedDataTests
{
    [Fact]
    public void EveryTableLoadsAtStart()
    {
        EngineLoop.Reset();   // the last test's world ends outside the start's log
        var errors = new StringWriter();
        var stderr = System.Console.Error;
        System.Console.SetError(errors);
        try
        {
            using var host = StartTests.NewHost(servers: false);
            Assert.True(host.RunUntil(() => UnityEngine.Application.loadedLevelName == "Title", 2000));
        }
        finally { System.Console.SetError(stderr); }
        Assert.False(errors.ToString().Contains("[error]"), errors.ToString());
        var data = Singleton<GameDataManager>.Instance;
        foreach (var p in typeof(GameDataManager).GetProperties())
            if (p.PropertyType.IsGenericType && p.PropertyType.GetGenericTypeDefinition() == typeof(GenericDataHandler<>))
                Assert.True((int)p.PropertyType.GetMethod("GetCount").Invoke(p.GetValue(data), null) > 0, p.Name);
        Assert.Equal("Stage_001", data.StageTable.GetStageData(1).sceneName);
        Assert.Equal(5, data.GameConstant.GetMaxCurrency(ItemType.Scroll));
        Assert.NotNull(data.unitPrefabDataHandler.GetUnitPrefabData("pfPlayer_1"));
    }
}
