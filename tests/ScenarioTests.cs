using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Scenario lobby and stage entry, stage battle, tutorials, cinematics, scenario dialogs.
public class ScenarioTests
{
    static GameHost SignUp(string name, System.Action<StandInServers.PlayerState> setup = null) => LoginTests.SignUpToLobby(name, out _, setup: setup);

    // A touch on this very object (list rows share their names), delivered as the NGUI touch stand-in does.
    static bool Tap(GameObject go) => (bool)typeof(UICamera).GetMethod("Touch", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, new object[] { go });
    static T View<T>() where T : Component => Object.FindObjectsOfType<T>().FirstOrDefault(v => v.gameObject.activeInHierarchy);
    static bool Sent(GameHost host, int op) { lock (host.Server.State) return host.Server.Received.Any(r => r.Item1 == op); }
    static int Count(GameHost host, int op) { lock (host.Server.State) return host.Server.Received.Count(r => r.Item1 == op); }
    static string Text(int id) => GameDataManager.Instance.textDataHandler.GetText(id);

    // Lobby → scenario lobby (its tutorial box closed) → the pin of the stage → UI_StageEnter.
    static void OpenStageEnter(GameHost host, int stageId)
    {
        if (View<UI_ScenarioLobby>() == null) Assert.True(host.RunUntil(() => UIStandIn.Tap("OnClickScenarioEnter")));
        Assert.True(host.RunUntil(() => View<UI_ScenarioLobby>() != null));
        host.Frames(30);
        if (View<UI_TutorialBox>() != null) Assert.True(UIStandIn.Tap("OnTouch"));
        Assert.True(host.RunUntil(() => Object.FindObjectsOfType<UI_MapSpot>().Any(s => s.StageID == stageId)));
        Assert.True(Tap(Object.FindObjectsOfType<UI_MapSpot>().First(s => s.StageID == stageId).transform.Find("Pin").gameObject));
        Assert.True(host.RunUntil(() => View<UI_StageEnter>() != null));
    }

    // After CG_SCENARIO_BEGIN_STAGE_RES the stage scene loads (from the lobby, when the select-stage camera's
    // Zoom_01 clip sends its end event).
    static void BeginStage(GameHost host, string scene)
    {
        int begun = Count(host, 10500);
        string loaded = null;
        System.Action<string> onLoaded = n => loaded = n;
        UnityEngine.StandIn.EngineLoop.SceneLoaded += onLoaded;
        Assert.True(UIStandIn.Tap("OnEnterStage"));
        Assert.True(host.RunUntil(() => Count(host, 10500) > begun && View<UI_StageEnter>() == null));
        Assert.True(host.RunUntil(() => loaded == scene && GameFramework.Instance.GetGameModeType() == GameModeType.Stage));
        UnityEngine.StandIn.EngineLoop.SceneLoaded -= onLoaded;
    }

    // The lobby's first-visit tutorial runs its box step and its completion step; once stage 1 has been
    // begun, a second start of the program does not play it again.
    [Fact]
    public void LobbyFirstVisitTutorialRunsAndItsCompletionIsKept()
    {
        using var host = SignUp("Tutor1");
        Assert.True(host.RunUntil(() => View<UI_TutorialBox>() != null));
        Assert.Equal(Text(80061), View<UI_TutorialBox>().labelDesc.text);
        Assert.True(PlayDataManager.Instance.IsTutorialMode);
        Assert.True(UIStandIn.Tap("OnTouch"));
        Assert.True(host.RunUntil(() => View<UI_TutorialBox>() == null && !PlayDataManager.Instance.IsTutorialMode));
        OpenStageEnter(host, 1);
        BeginStage(host, "Stage_001");
        Assert.True(TutorialManager.Instance.IsTutorialComplete_ScenarioGuide1());
        string output = LoginTests.RunHostProcess(host.SaveDir, "frames 400", "tap TouchToStart", "frames 1500", "quit");
        Assert.Contains("[scene] LobbyScene", output);
        Assert.DoesNotContain("[view] TutorialBox", output);
    }

    // Scenario lobby views (book shelf swipes, star chest, ranking), a stage pin opens UI_StageEnter with its items and friend
    // ranking; with no scroll it offers the heart store; after buying, the stage begins and its scene loads.
    [Fact]
    public void ScenarioLobbyStageEnterRefusesWithoutScrollThenBeginsStage()
    {
        using var host = SignUp("Hero2", p =>
        {
            p.scroll = 0; p.stages[0].bestClearingTypeEver = 3;
            p.stages.Add(new StandInServers.UnlockedStage { stageGuid = 2, bestClearingTypeEver = 3 });
            for (int g = 3; g <= 8; g++) p.stages.Add(new StandInServers.UnlockedStage { stageGuid = g, bestClearingTypeEver = g < 7 ? 3 : g < 8 ? 1 : 0 });
        });
        var player = host.Server.State.Player;
        Assert.True(host.RunUntil(() => UIStandIn.Tap("OnClickScenarioEnter")));
        Assert.True(host.RunUntil(() => View<UI_ScenarioLobby>() != null));
        host.Frames(30);
        Assert.DoesNotContain("Press:", ScreenTests.Screen());   // the lobby's debug touch readout is not shown
        // The played-scenario list replays stage 1's prologue in UI_Dialog.
        Assert.True(UIStandIn.Tap("OnShowPlayedScenario"));
        Assert.True(host.RunUntil(() => Object.FindObjectsOfType<UIScenarioPlayerSlot>().Any(x => x.transform.parent.name == "draggablePanelScenario" && x.buttonPrologue.isEnabled)));
        host.Frames(30);
        Assert.True(Tap(Object.FindObjectsOfType<UIScenarioPlayerSlot>().First(x => x.transform.parent.name == "draggablePanelScenario" && x.buttonPrologue.isEnabled).buttonPrologue.gameObject));
        Assert.True(host.RunUntil(() => View<UI_Dialog>() != null));
        Assert.True(host.RunUntil(() => { UIStandIn.Tap("TouchArea"); return View<UI_Dialog>() == null; }));   // each page (the dialog fades in before it takes a tap)
        Assert.True(host.RunUntil(() => UIStandIn.Tap("ScenarioPlayer/OnClose")));   // once the replay has ended (the lobby's notice popup has its own OnClose)
        Assert.True(host.RunUntil(() => View<UI_ScenarioPlayer>() == null));

        // Stage 7 cleared shows book 2; a right swipe turns back to book 1, a left one to book 2 again.
        var lobby = View<UI_ScenarioLobby>();
        Assert.Equal("2", lobby.labelBookNumber.text);
        foreach (var (dir, book, stage) in new[] { ("right", "1", 1), ("left", "2", 7), ("right", "1", 1) })
        {
            Assert.True(UIStandIn.Drag("SelectStageObjects", dir, host.Frame));
            Assert.True(host.RunUntil(() => lobby.labelBookNumber.text == book && Object.FindObjectsOfType<UI_MapSpot>().Any(s => s.StageID == stage)));
        }
        // The star chests: the theme's three show, its unused fourth slot hidden whole; the first (6 stars) is claimed as order 1, 500 gold,
        // the third (18 stars) as order 3, two of the lightning (121) filed in the inventory, whose popup shows them; no ruby comes.
        Assert.Equal(new[] { 1, 2, 3 }, Object.FindObjectsOfType<UIBookRewardGroupData>().Select(r => r.dataId).OrderBy(i => i));
        long gold = player.ItemCount(1), ruby = player.ruby;
        Assert.True(Tap(Object.FindObjectsOfType<UIBookRewardGroupData>().First(r => r.dataId == 1).buttonItem.gameObject));
        Assert.True(host.RunUntil(() => player.scenarioBookRewardGuidList.SequenceEqual(new[] { 1 }) && player.ItemCount(1) == gold + 500 && View<UI_RewardPopup>() != null));
        Assert.True(Tap(Object.FindObjectsOfType<UIBookRewardGroupData>().First(r => r.dataId == 3).buttonItem.gameObject));
        Assert.True(host.RunUntil(() => player.ItemCount(UI_ItemActive.Scenario_Lightning) == 2 && Singleton<PlayDataManager>.Instance.UserData.GetScenarioItemCount(UI_ItemActive.Scenario_Lightning) == 2
            && Object.FindObjectsOfType<UIRewardSlot>().Any(s => s.gameObject.activeInHierarchy && s.labelreceiveCount.text == "+2")));
        Assert.Equal(ruby, player.ruby);
        Assert.True(UIStandIn.Tap("OnScenarioRanking"));
        Assert.True(host.RunUntil(() => View<UI_ScenarioRanking>()?.GetComponentsInChildren<UILabel>().Any(l => l.text == "StandInFriend1") == true));
        OpenStageEnter(host, 1);
        Assert.Contains(View<UI_StageEnter>().GetComponentsInChildren<UILabel>(), l => l.name == "labelStageName" && l.text.Contains("마을 길"));
        Assert.True(host.RunUntil(() => View<UI_StageRanking>()?.GetComponentsInChildren<UILabel>().Any(l => l.text == "StandInFriend1") == true));
        Assert.True(UIStandIn.Tap("OnEnterStage"));
        Assert.True(host.RunUntil(() => View<UI_CommonItemPurchase>() != null));
        Assert.False(Sent(host, 10500));
        Assert.True(UIStandIn.Tap("OnClickBuy"));
        Assert.True(host.RunUntil(() => ScrollManager.Instance.scroll > 0 && View<UI_CommonItemPurchase>() == null));
        BeginStage(host, "Stage_001");
        Assert.Equal(1, player.Stage(1).challengeCount);
        Assert.Equal(4, player.scroll);                     // the 5 bought, one spent by the begin
        Assert.Equal(4, ScrollManager.Instance.scroll);
    }

    // ScenarioData parses into frames of each kind; stage 1's prologue plays them in UI_Dialog when the stage
    // loads (background, BGM, talk, effect, fades, wait-next, terminate) and its seen flag is saved.
    [Fact]
    public void StagePrologueDialogPlaysItsFramesAndSavesSeenFlag()
    {
        using var host = SignUp("Reader1", p => p.stages[0].bestClearingTypeEver = 3);
        var scene = ScenarioDataManager.Instance.GetSceneDataByID(1, 1);
        Assert.Equal(new[] { FrameDataType.SceneTitle, FrameDataType.BgImage, FrameDataType.Bgm, FrameDataType.Talk, FrameDataType.Effect, FrameDataType.Fade,
            FrameDataType.Fade, FrameDataType.Talk, FrameDataType.WaitNext, FrameDataType.Terminate, FrameDataType.Talk }, scene.frameDataList.Select(f => f.type));
        OpenStageEnter(host, 1);
        BeginStage(host, "Stage_001");
        var dialog = UIManager.Instance.Dialog;
        var frames = new System.Collections.Generic.List<int>();
        var talkers = new System.Collections.Generic.HashSet<string>();
        bool bg = false, bgm = false, fx = false; int n = 0;
        dialog.dialogChangeFrameEvent += frames.Add;
        Assert.True(host.RunUntil(() =>
        {
            if (View<UI_Dialog>() == null) return true;
            talkers.Add(dialog.labelCharacterName.text);
            bg |= dialog.textureBg.mainTexture?.name == "BG_Village";
            bgm |= SoundManager.Instance.CurrentBGMName == "BGM_Stage02";
            fx |= GameObject.Find("FX_Prefab_UI_ScenarioStar(Clone)") != null;
            if (++n % 20 == 0) UIStandIn.Tap("TouchArea");
            return false;
        }));
        Assert.Equal(new[] { 5, 6, 2, 7, 8, 9, 3, 10, 11, 4 }, frames.SkipWhile(f => f == 1));
        Assert.True(bg && bgm && fx);
        Assert.Superset(new System.Collections.Generic.HashSet<string> { "마을 주민", "대장" }, talkers);
        Assert.True(ScenarioDataManager.Instance.HasSeenScenario(1, ScenarioSeenType.Prologue));
        Assert.True(File.Exists(Path.Combine(host.SaveDir, "ScenarioSeenData.txt")));
        // Play starts; the pause's give-up asks (message 634) and fails the stage: UI_Defeat, whose lobby
        // button loads the lobby on the scenario lobby.
        StartPlay(host);
        GiveUp(host);
        Assert.Equal(0, LastClearingType(host));
        Assert.True(host.RunUntil(() => UIStandIn.Tap("buttonGotoLobby")));
        Assert.True(host.RunUntil(InScenarioLobby));
    }

    // The stage HUD: the victory condition closes, then the start button starts play.
    static void StartPlay(GameHost host)
    {
        Assert.True(host.RunUntil(() => View<UI_VictoryCondition>() != null));
        Assert.True(UIStandIn.Tap("OnClose"));
        Assert.True(host.RunUntil(() => UIStandIn.Tap("OnStartGame")));
        Assert.True(host.RunUntil(() => StageManager.Instance.IsPlaying()));
    }

    // The pause's give-up, confirmed: the stage fails and UI_Defeat opens.
    static void GiveUp(GameHost host)
    {
        Assert.True(UIStandIn.Tap("OnClickPauseButton"));
        Assert.True(host.RunUntil(() => View<UI_ScenarioPause>() != null));
        host.Frames(30);
        Assert.True(UIStandIn.Tap("OnNotify_GiveUp"));
        Assert.True(host.RunUntil(() => UIStandIn.Tap("OnClickYes")));
        Assert.True(host.RunUntil(() => View<UI_Defeat>() != null));
    }

    static bool InScenarioLobby() => Application.loadedLevelName == "LobbyScene" && GameFramework.Instance.GetGameModeType() == GameModeType.ScenarioLobby
        && Object.FindObjectOfType<UI_GlobalMenu>() != null;

    static int LastClearingType(GameHost host)
    {
        lock (host.Server.State) return System.Text.Json.JsonDocument.Parse(host.Server.Received.Last(r => r.Item1 == 10510).Item2).RootElement.GetProperty("clearingType").GetInt32();
    }

    // The stand-in Stage_001 scene holds the Stage and launcher objects. The power gauge sets the launch
    // power (a drag up or down moves it), OnStop/OnFire toggle launching, an item slot spends the item on the stage's
    // item bar. Out of soldiers, reinforcement is offered and bought; offered again and declined, the stage fails:
    // CG_SCENARIO_FINISH_STAGE_REQ carries clearing type 0 and the bar's item counts (the server keeps them)
    // and its handler opens UI_Defeat, whose buttons show at the end of its flow, next locked; retry begins the stage again; a clear with the hero score sends
    // clearing type 2 and the handler opens UI_Victory, whose lobby button returns to the scenario lobby.
    [Fact]
    public void StageFinishSendsClearingGradeAndHandlerOpensDefeatThenVictory()
    {
        using var host = SignUp("Fighter1", p =>
        {
            p.stages[0].bestClearingTypeEver = 3; p.AddItem(UI_ItemActive.Scenario_ItemRage, 2);
            p.stages[0].minPower = 50000; p.stages[0].maxPower = 120000; p.stages[0].startPower = 80000;   // kept x100
        });
        OpenStageEnter(host, 1);
        BeginStage(host, "Stage_001");
        // Skipped while the prologue's effect plays, the dialog takes the effect away with it.
        Assert.True(host.RunUntil(() => UIStandIn.Tap("TouchArea") && GameObject.Find("FX_Prefab_UI_ScenarioStar(Clone)") != null));
        Assert.True(UIStandIn.Tap("objectSkip"));
        StartPlay(host);
        Assert.Null(GameObject.Find("FX_Prefab_UI_ScenarioStar(Clone)"));
        // The gauge's launch power comes from the stage's saved power range; its buttons stop and resume launching.
        var launcher = Object.FindObjectOfType<SoldierLauncher>();
        Assert.True(host.RunUntil(() => launcher.shotPower == 800f && View<UI_PowerGauge3>().GetCurrentPower() == 800f));
        // A swipe up on the gauge (200 pixels, more than its height) raises the launch power to the top and the gear's
        // spark plays (PlayParticleGear4 moves particleIndex on); a swipe down lowers it to the bottom.
        var gauge = View<UI_PowerGauge3>();
        var spark = typeof(UI_PowerGauge3).GetField("particleIndex", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        int sparks = (int)spark.GetValue(gauge);
        Assert.True(UIStandIn.Drag("colliderGaugeTouchArea", "up", host.Frame));
        Assert.True(launcher.shotPower == 1200f && (int)spark.GetValue(gauge) != sparks);
        Assert.True(UIStandIn.Drag("colliderGaugeTouchArea", "down", host.Frame));
        Assert.True(launcher.shotPower == 500f);
        // The pause stops time; continue resumes it.
        Assert.True(UIStandIn.Tap("OnClickPauseButton"));
        Assert.True(host.RunUntil(() => View<UI_ScenarioPause>() != null && Time.timeScale == 0f));
        host.Frames(30);
        Assert.True(UIStandIn.Tap("OnNotify_Continue"));
        Assert.True(host.RunUntil(() => View<UI_ScenarioPause>() == null && Time.timeScale > 0f));
        Assert.True(UIStandIn.Tap("OnStop"));
        Assert.False(launcher.autoPlay);
        Assert.True(UIStandIn.Tap("OnFire"));
        Assert.True(launcher.autoPlay);
        // Launching throws nothing (a frame that throws fails the test): the first soldier gets the power-gauge
        // effect, which fades itself out.
        int shots = 0; launcher.OnShotSoldierListener += _ => shots++;
        Assert.True(host.RunUntil(() => shots > 0));

        // The rage potion's slot (built by the bar in the scenario stage) uses the item: the bar's count drops;
        // CG_SCENARIO_USE_ITEM_REQ is castle defense's.
        var rage = View<UI_ItemActive>().itemActiveInfos[0];
        Assert.Equal((UI_ItemActive.Scenario_ItemRage, 2), (rage.buffData.id, rage.count));
        Assert.True(UIStandIn.Tap("item1"));
        Assert.True(host.RunUntil(() => rage.count == 1));
        Assert.False(Sent(host, 10502));
        host.Frames(150);
        // All soldiers launched without a clear: the fail check offers reinforcement, and buying it sends
        // CG_SCENARIO_CALL_BONUS_SOLDIER_REQ and refills the launcher.
        launcher.SoldierCount = 0;
        Assert.True(host.RunUntil(() => View<UI_AugmentationForces>() != null));
        Assert.True(UIStandIn.Tap("OnClickOk"));
        Assert.True(host.RunUntil(() => Sent(host, 10508) && launcher.SoldierCount > 0));
        // Out of soldiers again, reinforcement is offered again; declining it fails the stage.
        launcher.SoldierCount = 0;
        Assert.True(host.RunUntil(() => View<UI_AugmentationForces>() != null && UIStandIn.Tap("OnClickCancel")));
        Assert.True(host.RunUntil(() => View<UI_Defeat>() != null));
        Assert.Equal(0, LastClearingType(host));
        Assert.Equal(1, host.Server.State.Player.ItemCount(UI_ItemActive.Scenario_ItemRage));

        // Its buttons wait in groupButton until its flow ends; stage 2 is not open, so next stays locked.
        Assert.False(UIStandIn.Tap("buttonPlayAgain"));
        Assert.True(host.RunUntil(() => View<UI_Defeat>().groupButton.activeSelf));
        Assert.False(UIStandIn.Tap("buttonPlayNext"));
        Assert.True(UIStandIn.Tap("buttonPlayAgain"));
        Assert.True(host.RunUntil(() => View<UI_StageEnter>() != null));
        BeginStage(host, "Stage_001");
        StartPlay(host);
        // The clear check: the clear count is met and the score reaches the hero score; the remaining soldiers
        // then go out as reward shots and the stage clears once the launcher is empty.
        StageManager.Instance.SetClearCount(StageManager.Instance.currentStageData.scenarioClearCount);
        StageManager.Instance.SetScore(StageManager.Instance.currentStageData.heroScore);
        Assert.True(host.RunUntil(() => StageManager.Instance.GetPlayType() == EStagePlayType.LastRewardSoldierShot));
        Object.FindObjectOfType<SoldierLauncher>().SoldierCount = 0;
        Assert.True(host.RunUntil(() => View<UI_Victory>() != null));
        Assert.Equal(2, LastClearingType(host));
        Assert.Equal(2, host.Server.State.Player.Stage(1).challengeCount);
        Assert.Equal(3, host.Server.State.Player.scroll);   // each begin spent one of the 5
        Assert.True(host.RunUntil(() => UIStandIn.Tap("buttonOk")));   // the scenario rank-up popup, before the victory's buttons
        Assert.True(host.RunUntil(() => UIStandIn.Tap("OnGotoLobby")));
        Assert.True(host.RunUntil(() => InScenarioLobby()));
    }

    // A stage cleared with the top mark advances the daily quest of stage clears (its third today) to done; the server
    // pushes the change (GC_ACHIEVEMENT_LIST_UPDATED_NFY) and the stage's public clearing-mark notice (which the player's own
    // client, in the stage, drops: only a line notice open in the scenario lobby shows it). The quest's reward (500 gold)
    // is claimed once; a second claim is refused.
    [Fact]
    public void TopMarkClearCompletesDailyQuestAndShowsLineNotice()
    {
        using var host = SignUp("Marker", p => p.stages[0].bestClearingTypeEver = 1);
        var state = host.Server.State;
        lock (state) state.Player.achievements.Single(a => a.achievementGuid == 1).achievementValue = 2;
        var log = new StringWriter(); host.Server.Log = log;
        OpenStageEnter(host, 1);
        BeginStage(host, "Stage_001");
        Assert.True(host.RunUntil(() => View<UI_Dialog>()?.labelTalk.text.Length > 0) && UIStandIn.Tap("objectSkip"));
        StartPlay(host);
        StageManager.Instance.PlayForceClear(ScoreType.Legend, true);
        var quest = AchievementManager.Instance.FindAchievement(1);
        Assert.True(host.RunUntil(() => quest.complete && View<UI_Victory>() != null));
        lock (state) Assert.Contains("=> 10059 {\"playerName\":\"Marker\",\"stageGuid\":1}", log.ToString());
        int gold; lock (state) gold = state.Player.ItemCount(1);
        AchievementManager.Instance.Send_ReciveReward(quest);
        Assert.True(host.RunUntil(() => quest.reciveReward && state.Player.ItemCount(1) == gold + 500));
        AchievementManager.Instance.Send_ReciveReward(quest);
        Assert.True(host.RunUntil(() => Object.FindObjectsOfType<UILabel>().Any(l => l.name == "uiMessageLabel")));
        Assert.Equal(gold + 500, state.Player.ItemCount(1));
    }

    // A first clear with the legend score, back in the scenario lobby, flies the stage's three stars from its map
    // spot to the book, and each landing raises the book's star count; book 1's last stage fills it, and the shelf turns to book 2.
    [Fact]
    public void FirstLegendClearFliesStarsToBookCount()
    {
        using var host = SignUp("Starry", p => { p.stages[0].bestClearingTypeEver = 3; for (int g = 2; g <= 6; g++) p.stages.Add(new StandInServers.UnlockedStage { stageGuid = g, bestClearingTypeEver = g < 6 ? 3 : 0 }); });
        // Stage 6's pin, before its clear, shows the hero it opens; a tap opens the hero's info, which its close button closes.
        Assert.True(host.RunUntil(() => UIStandIn.Tap("OnClickScenarioEnter")) && host.RunUntil(() => Object.FindObjectsOfType<UI_MapSpot>().Any(s => s.StageID == 6)));
        var spot = Object.FindObjectsOfType<UI_MapSpot>().First(s => s.StageID == 6);
        Assert.True(spot.textureHero.mainTexture != null && Tap(spot.heroObject) && host.RunUntil(() => View<UI_UnitInfo>() != null));
        Assert.True(Tap(View<UI_UnitInfo>().transform.Find("OnClose").gameObject) && host.RunUntil(() => View<UI_UnitInfo>() == null));
        OpenStageEnter(host, 6);
        BeginStage(host, "Stage_006");
        StartPlay(host);
        StageManager.Instance.PlayForceClear(ScoreType.Legend, true);
        Assert.True(host.RunUntil(() => View<UI_Victory>() != null));
        Assert.True(host.RunUntil(() => UIStandIn.Tap("buttonOk")));   // the scenario rank-up popup, before the victory's buttons
        Assert.True(host.RunUntil(() => UIStandIn.Tap("OnGotoLobby")));
        Assert.True(host.RunUntil(() => InScenarioLobby() && View<UI_ScenarioLobby>() != null));
        var count = View<UI_ScenarioLobby>().labelBookStarCount;
        Assert.Equal("15 / 18", count.text);
        Assert.True(host.RunUntil(() => count.text == "18 / 18"));
        Assert.Equal(18, PlayDataManager.Instance.UserData.scenarioStarCount);   // the clear already counted them
        Assert.True(host.RunUntil(() => View<UI_ScenarioLobby>().labelBookNumber.text == "2"));
    }

    // Credits from the options screen load the credit scene, whose CinematicProcessor opens UI_Cinematic; when
    // its cutscene ends the lobby loads again. In stage 2 the stand-in scene's CinematicObj chain runs: its start
    // puts the game camera at the path's start, a dialog plays, and the dialog's end ends the cinematic.
    [Fact]
    public void CreditsCinematicAndStageCinematicChain()
    {
        using var host = SignUp("Viewer1", p => { p.stages[0].bestClearingTypeEver = 3; p.stages.Add(new StandInServers.UnlockedStage { stageGuid = 2 }); });
        Assert.True(host.RunUntil(() => UIStandIn.Tap("OnSetting")));
        host.Frames(10);
        Assert.True(UIStandIn.Tap("OnNotify_CHangeTabInfo") && UIStandIn.Tap("OnNotify_Credit"));
        Assert.True(host.RunUntil(() => UIStandIn.Tap("OnClickYes")));
        Assert.True(host.RunUntil(() => Application.loadedLevelName == "Credit" && View<UI_Cinematic>() != null));
        Assert.True(host.RunUntil(() => LoginTests.InLobby()));

        OpenStageEnter(host, 2);
        BeginStage(host, "Stage_002");
        // Stage 2 first plays its item-guide tutorial box.
        Assert.True(host.RunUntil(() => UIStandIn.Tap("OnTouch") || View<UI_Dialog>()?.labelTalk.text.Length > 0));
        Assert.True(host.RunUntil(() => View<UI_Dialog>()?.labelTalk.text.Length > 0));
        Assert.Equal(new Vector3(0, 5, -20), CameraManager.Instance.GetGameCamera().transform.position);
        Assert.True(UIStandIn.Tap("objectSkip"));
        Assert.True(host.RunUntil(() => View<UI_VictoryCondition>() != null));
    }
}
