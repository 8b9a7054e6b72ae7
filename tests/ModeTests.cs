using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// C4-C7: the castle-defense, boss and score-challenge sub-lobbies, opened from the lobby by taps, and
// the rules of their stages through the game's own classes.
public class ModeTests
{
    // The player has cleared stages 1..(n-1) on the server (n unlocked), which opens the modes by
    // GameConstant's activation stage order numbers; stage 3 opened the knight (StageData newheroopen 201)
    // and the castle has the default gate and an archer. The client fetches its data again as after a
    // stage, then visits the scenario lobby and comes back, which plays the lobby's content-open effects.
    static GameHost ToMainLobby(out StandInServers.ServerState state, int n = 6, int heroSlot = 1)
    {
        var host = LoginTests.SignUpToLobby("Hero1", out state);
        host.Server.DataDir ??= Path.Combine(host.Root, "Resources", "7.GameDatas");
        Assert.True(host.RunUntil(() => UIStandIn.Tap("OnTouch")));   // the lobby tutorial's box
        lock (state)
        {
            for (int g = 1; g <= n; g++)
            {
                var s = state.Player.Stage(g);
                if (s == null) state.Player.stages.Add(s = new StandInServers.UnlockedStage { stageGuid = g });
                if (g < n) s.bestClearingTypeEver = 1;
            }
            state.Player.units.Add(new StandInServers.CastleDefenseUnit { unitNo = 1, unitType = (int)DefUnitType.Hero, slot = heroSlot });
            state.Player.units.Add(new StandInServers.CastleDefenseUnit { unitNo = 4, unitType = (int)DefUnitType.Gate, slot = 20 });
            state.Player.units.Add(new StandInServers.CastleDefenseUnit { unitNo = 5, unitType = (int)DefUnitType.Archer, slot = 31 });
        }
        int before = host.Server.Requests;
        Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_USER_GAME_DATA_SCENARIO_MODE_REQ, ePacketOpcode.GC_USER_GAME_DATA_SCENARIO_MODE_RES, new cCG_USER_GAME_DATA_SCENARIO_MODE_REQ());
        Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_USER_GAME_DATA_CASTLE_DEFENSE_REQ, ePacketOpcode.GC_USER_GAME_DATA_CASTLE_DEFENSE_RES, new cCG_USER_GAME_DATA_CASTLE_DEFENSE_REQ());
        Assert.True(host.RunUntil(() => host.Server.Requests >= before + 2));
        host.Frames(5);
        Singleton<SceneManager>.Instance.LoadSceneByName(Singleton<SceneManager>.Instance.settingVariable.lobbySceneName);
        host.Frames(5);
        Assert.True(host.RunUntil(LoginTests.InLobby));
        Assert.True(host.RunUntil(() => UIStandIn.Tap("OnClickScenarioEnter")));
        Assert.True(host.RunUntil(() => In(GameModeLobby.LobbyMode.ScenarioLobby)));
        Assert.True(host.RunUntil(() => UIStandIn.Tap("OnModeSelect")));
        Assert.True(host.RunUntil(() => In(GameModeLobby.LobbyMode.MainLobby) && Singleton<PlayDataManager>.Instance.GetOpenFx_ScoreChallenge() != 0
            && Singleton<UIManager>.Instance.GetUI("LobbyInputBlock") == null));
        return host;
    }

    // Taps the lobby's button of a mode, waits for the camera path to end in that sub-lobby and closes
    // the mode's first tutorial box.
    static GameHost ToMode(string button, GameModeLobby.LobbyMode mode, out StandInServers.ServerState state, int heroSlot = 1)
    {
        var host = ToMainLobby(out state, heroSlot: heroSlot);
        Assert.True(host.RunUntil(() => UIStandIn.Tap(button)));
        Assert.True(host.RunUntil(() => In(mode)));
        host.RunUntil(() => UIStandIn.Tap("OnTouch"), 60);
        host.Frames(10);
        return host;
    }

    static bool In(GameModeLobby.LobbyMode m) => Lobby() != null && Lobby().CurrentMode == m && !Lobby().IsMoving;
    static GameModeLobby Lobby() => GameFramework.Instance.GetGameMode() as GameModeLobby;
    static bool Sent(GameHost host, ePacketOpcode op) { lock (host.Server.State) return host.Server.Received.Any(r => r.opcode == (int)op); }
    static bool InStage(string scene, StageMode mode) => Application.loadedLevelName == scene && GameFramework.Instance.GetGameModeType() == GameModeType.Stage
        && Singleton<StageManager>.Instance.stageMode == mode;

    [Fact]
    public void ExploreBarracks()
    {
        using var host = ToMode("OnClickCastleDefenseEnter", GameModeLobby.LobbyMode.CastleDefenseLobby, out var state, heroSlot: 0);
        var err = new StringWriter(); var olderr = System.Console.Error; System.Console.SetError(err);
        try {
        Dbg(host, "b0");
        Assert.True(UIStandIn.Tap("OnClickBarracks"));
        host.Frames(60); Dbg(host, "b1");
        host.RunUntil(() => UIStandIn.Tap("OnTouch"), 30); host.Frames(30); Dbg(host, "b2");
        var card = GameObject.Find("Unit_1").GetComponent<UI_UnitCard>();
        var slot = GameObject.Find("Active_1").GetComponent<UI_UnitCard>();
        System.IO.File.AppendAllText("/tmp/j3/b2.txt", $"card {card.IsUnEquipCard} {card.IsEmptyCard} slot {slot.IsEmptyCard} {slot.IsEquipCard}\n");
        card.OnNotify_Press();
        UnitCardDragManager.Instance.OnEquipCardListener(card, slot);
        host.Frames(30); Dbg(host, "b3");
        Assert.True(UIStandIn.Tap("Unit_1") || UIStandIn.Tap("Active_1"));
        host.Frames(30); Dbg(host, "b4");
        Assert.True(UIStandIn.Tap("OnModeSelect"));
        host.Frames(30); Dbg(host, "b5");
        } finally { System.Console.SetError(olderr); File.WriteAllText("/tmp/j3/b-err.txt", err.ToString()); }
    }

    [Fact]
    public void CastleDefenseLobbyOpensAndBeginSendsBeginAndLoadsStage()
    {
        using var host = ToMode("OnClickCastleDefenseEnter", GameModeLobby.LobbyMode.CastleDefenseLobby, out var state);
        Assert.NotNull(Object.FindObjectOfType<UI_CastleDefenseLobby>());
        Assert.Equal(5, Singleton<CastleDefenseManager>.Instance.GetSword());
        Assert.Contains(Singleton<NetDataManager>.Instance.CastleDefense.unitArray, u => u != null && u.unitNo == 1 && u.slot == 1);
        Assert.True(UIStandIn.Tap("_EnterButton"));
        Assert.True(host.RunUntil(() => InStage("Stage_Defense_001", StageMode.CastleDefense)));
        Assert.True(Sent(host, ePacketOpcode.CG_CASTLE_DEFENSE_BEGIN_REQ));
        host.Frames(300);
        File.WriteAllText("/tmp/j3/c4-play.txt", Singleton<StageManager>.Instance.GetPlayType() + " " + Singleton<StageManager>.Instance.IsPlaying());
        Dbg(host, "c4-stage");
        Assert.True(host.RunUntil(() => UIStandIn.Tap("OnClickPauseExit")));
        host.Frames(10); Dbg(host, "c4-exit");
        Assert.True(host.RunUntil(() => UIStandIn.Tap("OnClickYes"), 100));
        host.Frames(200); Dbg(host, "c4-finish");
    }

    static void Dbg(GameHost host, string name)
    {
        var w = new StringWriter(); UIStandIn.Dump(w);
        w.WriteLine("RECV " + string.Join(" ", host.Server.Received.Select(r => r.opcode)));
        File.WriteAllText("/tmp/j3/" + name + ".txt", w.ToString());
    }

    [Fact]
    public void BossLobbyOpensWithTicketsAndAttackSpendsTicketAndLoadsStage()
    {
        using var host = ToMode("OnClickBossEnter", GameModeLobby.LobbyMode.BossLobby, out var state);
        var ui = Object.FindObjectOfType<UI_BossLobby>();
        Assert.True(host.RunUntil(() => ui.labelBossTicket.text.StartsWith("3/")));
        Assert.True(Sent(host, ePacketOpcode.CG_USER_GAME_DATA_BOSS_REQ));
        Assert.True(host.RunUntil(() => UIStandIn.Tap("_AttackButton")));
        Assert.True(host.RunUntil(() => InStage("Stage_Boss_001", StageMode.Boss)));
        Assert.True(Sent(host, ePacketOpcode.CG_BOSS_BEGIN_ATTACK_REQ));
        Assert.Equal(2, Singleton<BossManager>.Instance.GetBossTicket());
        host.Frames(30);
        Singleton<StageManager>.Instance.Invoke("StageClear", 0f);
        host.Frames(200); Dbg(host, "c6-finish");
    }

    [Fact]
    public void ScoreChallengeLobbyShowsBestScoreAndBeginLoadsStage()
    {
        using var host = ToMainLobby(out var state);
        lock (state) state.Player.gambleBestScore = 4321;
        Assert.True(host.RunUntil(() => UIStandIn.Tap("OnClickScoreChallengeEnter")));
        Assert.True(host.RunUntil(() => In(GameModeLobby.LobbyMode.ScoreChallengeLobby)));
        host.RunUntil(() => UIStandIn.Tap("OnTouch"), 60);
        var ui = Object.FindObjectOfType<UI_GambleLobby>();
        Assert.True(host.RunUntil(() => ui.labelBestScore.text == "4,321"));
        Assert.True(host.RunUntil(() => UIStandIn.Tap("_EnterButton")));
        Assert.True(host.RunUntil(() => InStage("Stage_Gamble_001", StageMode.Gamble)));
        Assert.True(Sent(host, ePacketOpcode.CG_GAMBLE_BEGIN_REQ));
        Assert.True(host.RunUntil(() => UIStandIn.Tap("OnClickPauseExit")));
        host.Frames(10); Dbg(host, "c7-exit");
        Assert.True(host.RunUntil(() => UIStandIn.Tap("OnClickYes"), 100));
        host.Frames(200); Dbg(host, "c7-finish");
    }
}

// C5 and C7 rules through the game's own classes, in a started program (engine and data tables loaded).
public class ModeRuleTests
{
    static GameHost Started()
    {
        var host = StartTests.NewHost(servers: false);
        Assert.True(host.RunUntil(() => Application.loadedLevelName == "Title" && Singleton<GameDataManager>.Instance.DefWaveDataHandler?.GetData(1) != null, 2000));
        return host;
    }

    // G4: WaveInfo picks one WavePattern by weight (3:1:6) and keeps only that one active; the wave's
    // time is rated against DefWaveData's thresholds times the pattern's feedBackTimeMultiple.
    [Fact]
    public void WavePatternByWeightAndWaveFeedbackByTime()
    {
        using var host = Started();
        var wave = new GameObject("Wave1");
        var patterns = new[] { 3, 1, 6 }.Select(rate =>
        {
            var go = new GameObject("Pattern" + rate);
            go.transform.parent = wave.transform;
            var p = go.AddComponent<WavePattern>();
            p.wavePatternRate = rate; p.feedBackTimeMultiple = 10f;
            return p;
        }).ToArray();
        var info = wave.AddComponent<WaveInfo>();   // Awake gathers the patterns and the wave's DefWaveData row (id 0 → none)
        info.id = 1; info.Awake();
        Assert.Equal(3, info.GetWavePatterns().Length);
        var counts = new int[3];
        for (int i = 0; i < 3000; i++)
        {
            var picked = info.SelectWavePattern();
            int k = System.Array.IndexOf(patterns, picked);
            counts[k]++;
            Assert.Equal(new[] { k == 0, k == 1, k == 2 }, patterns.Select(p => p.gameObject.activeSelf).ToArray());
        }
        Assert.InRange(counts[0], 750, 1050);    // 30 %
        Assert.InRange(counts[1], 200, 400);     // 10 %
        Assert.InRange(counts[2], 1650, 1950);   // 60 %

        var data = info.GetDefWaveData();
        Assert.NotNull(data);
        var system = new GameObject("WaveSystem").AddComponent<StageWaveSystem>();
        float m = patterns[0].feedBackTimeMultiple;
        Assert.Equal(EWaveFeedBack.Perfect, system.GetWaveFeedBackResult(data.perfect * m - 0.1f, data, m));
        Assert.Equal(EWaveFeedBack.Exellent, system.GetWaveFeedBackResult(data.perfect * m, data, m));
        Assert.Equal(EWaveFeedBack.Great, system.GetWaveFeedBackResult(data.exellent * m, data, m));
        Assert.Equal(EWaveFeedBack.Good, system.GetWaveFeedBackResult(data.great * m, data, m));
        Assert.Equal(EWaveFeedBack.None, system.GetWaveFeedBackResult(data.good * m, data, m));
        Assert.Equal(EWaveFeedBack.Great, system.GetWaveFeedBackResult(data.exellent * 2 * m, data, m * 2));
    }

    // C7: the round's timers (close = calculation deadline minus GameConstant's calculation window) and
    // the reward grade by percentile, also through the server's reward groups.
    [Fact]
    public void GambleManagerTimersAndRewardGradeByPercentile()
    {
        using var host = Started();
        var gm = Singleton<GambleManager>.Instance;
        int window = Singleton<GameDataManager>.Instance.GameConstant.constantData.ScoreChallenge.CalculationTimeInSecs;
        gm.SetGambleNextCalTime(window + 600);
        Assert.InRange(gm.GetRemainGambleCloseTime(), 599f, 600.01f);
        Assert.False(gm.IsCalculationTime());
        Assert.Equal(0f, gm.GetRemainCalculationTime());
        gm.SetGambleNextCalTime(window - 100);
        Assert.True(gm.IsCalculationTime());
        Assert.Equal(0f, gm.GetRemainGambleCloseTime());
        Assert.InRange(gm.GetRemainCalculationTime(), window - 101f, window - 99.99f);
        gm.SetGambleNextStartTime(30);
        Assert.InRange(gm.GetRemainGambleNextStartTime(), 29f, 30.01f);

        Assert.Equal(GambleRewardGrade.Grade1, gm.GetRewardGradeByPercent(1));
        Assert.Equal(GambleRewardGrade.Grade2, gm.GetRewardGradeByPercent(3));
        Assert.Equal(GambleRewardGrade.Grade3, gm.GetRewardGradeByPercent(4));
        Assert.Equal(GambleRewardGrade.Grade4, gm.GetRewardGradeByPercent(30));
        Assert.Equal(GambleRewardGrade.Grade5, gm.GetRewardGradeByPercent(31));
        Assert.Equal(GambleRewardGrade.Grade6, gm.GetRewardGradeByPercent(71));
        Assert.Equal(70, gm.GetPercentByRewardGrade(GambleRewardGrade.Grade5));

        Singleton<NetDataManager>.Instance.Gamble.groupList = new[]
        {
            new cGambleRewardGroupInfo { percent = 5, score = 5000 }, new cGambleRewardGroupInfo { percent = 100, score = 0 },
            new cGambleRewardGroupInfo { percent = 30, score = 2000 }, new cGambleRewardGroupInfo { percent = 70, score = 500 },
        };
        Assert.Equal(GambleRewardGrade.Grade4, gm.GetRewardGradeByPercent(20, out var group));
        Assert.Equal(30, group.percent);
        Assert.Equal(GambleRewardGrade.Grade5, gm.GetRewardGradeByPercent(30, out group));
        Assert.Equal(GambleRewardGrade.Grade5, gm.GetRewardGradeByScore(1000, out group));
        Assert.Equal(GambleRewardGrade.Grade3, gm.GetRewardGradeByScore(9000, out group));
        Assert.Equal(5, group.percent);
    }
}
