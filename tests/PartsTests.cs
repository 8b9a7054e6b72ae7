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
