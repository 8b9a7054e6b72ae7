using System.IO;
using UnityEngine.StandIn;
using Xunit;

// The game's own classes that were missing, joined as the program joins them.
public class PartsTests
{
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
        using var host = StartTests.NewHost(servers: false);
        Assert.True(host.RunUntil(() => UnityEngine.Application.loadedLevelName == "Title", 2000));
        var ui = Singleton<UIManager>.Instance;
        var failed = new System.Collections.Generic.List<string>();
        foreach (var path in ui.uiPathArray)
        {
            if (ui.GetUI<UIBase>(path.uiName) != null) continue;
            UIBase view = null;
            try { view = ui.CreateUI(path.uiName, false); } catch (System.Exception e) { failed.Add(path.uiName + ": " + e.Message); continue; }
            if (view == null) failed.Add(path.uiName);
            else ui.DestroyUI(path.uiName);
            host.Frames(1);
        }
        Assert.Empty(failed);
    }
}
