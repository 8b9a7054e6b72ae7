using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The debug consoles and developer shortcuts, reached from a developer's start (--dev) by typed
// lines: taps, key presses and text typed into IMGUI fields.
public class ToolsDebugTests
{
    static string[] Messages(Type owner, object obj, string field) =>
        ((IEnumerable)owner.GetField(field, BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance).GetValue(obj))
            .Cast<object>().Select(l => (string)l.GetType().GetField("message").GetValue(l)).ToArray();

    // Typed lines, as the start reads them; a tap or type that found nothing fails the test.
    static void Do(GameHost host, params string[] lines)
    {
        foreach (var l in lines)
        {
            host.Command(l);
            Assert.Null(EngineLoop.PendingGuiTap);
            Assert.DoesNotContain("[no ", host.Out.ToString());
        }
    }

    // The start as `--dev` makes it (GameHost.Developer before Start), signed in; with an account name, signed up to the lobby.
    static GameHost Start(bool dev, string account = null)
    {
        var host = new GameHost(Directory.CreateTempSubdirectory("projecta-e-").FullName) { Out = new StringWriter() };
        if (dev) host.Developer();
        host.Start();
        Assert.True(host.RunUntil(() => UIStandIn.Tap("TouchToStart")));
        if (account == null) return host;
        Assert.True(host.RunUntil(() => UIStandIn.Type("inputAccount", account)));
        Assert.True(host.RunUntil(() => UIStandIn.Tap("buttonCreate")));
        Assert.True(host.RunUntil(() => UIStandIn.Tap("buttonNicknameConfirm")));
        Assert.True(host.RunUntil(LoginTests.InLobby));
        return host;
    }

    static void ShopFiveTimes(GameHost host) { for (int i = 0; i < 5; i++) { Assert.True(UIStandIn.Tap("OnShop")); host.Frame(); } }

    // The developer's platform answers a development env, so the start makes the SDK console; it
    // collects "[..." log lines, `key BackQuote` shows it, and the API test window's buttons call the
    // platform plug-in and the gateway (a field typed by its order sets the mail types) and list the answers.
    [Fact]
    public void BenzeneDebugConsoleShowsLogsAndApiTest()
    {
        using var host = Start(dev: true);
        Assert.True(host.RunUntil(() => UnityEngine.Object.FindObjectOfType<BenzeneDebugConsole>() != null));
        var console = UnityEngine.Object.FindObjectOfType<BenzeneDebugConsole>();
        Debug.Log("[Test] a line for the log window");
        Assert.Contains("[Test] a line for the log window", Messages(typeof(BenzeneDebugConsole), console, "logs"));

        Do(host, "key BackQuote", "tap SetWhite");
        Assert.True(host.RunUntil(() => host.Gateway.Received.Any(r => r.path == "/bento/api/setwhite.php" && r.data.Contains("uid=standin-device-0001"))));
        Do(host, "tap BenzeneAPI Test");
        Assert.Equal(0f, Time.timeScale);
        Do(host, "tap Core", "tap DeviceLogin", "type #2 1,3", "tap GetMailCount");
        // The answers, as the window lists them: "[code] :: message :: data".
        Assert.True(host.RunUntil(() => Messages(typeof(BenzeneDebugConsole), null, "testLogs").Count(m => m.StartsWith("[0] :: SUC")) >= 2));
        var log = Messages(typeof(BenzeneDebugConsole), null, "testLogs");
        Assert.Contains(log, m => m.StartsWith("[0] :: SUCCESS :: {\"ncode\":\"STANDIN-NCODE-0001\"}"));
        Assert.Contains(log, m => m.StartsWith("[0] :: SUC") && m.EndsWith("{\"1\":{\"count\":0},\"3\":{\"count\":0}}"));
        Do(host, "tap Debug Close");
        Assert.Equal(1f, Time.timeScale);
    }

    // The developer's account is the server's admin (bBannedUser): its global menu carries the
    // shortcuts; five quick Quest taps in the scenario lobby add the book-shelf trace (keypad 4 pushes the
    // shelf left; its Setting button opens the shelf settings); in a stage the develop panel's
    // TestClearGame clears it and the result screen opens.
    [Fact]
    public void DeveloperShortcuts()
    {
        using var host = Start(dev: true, account: "Dev1");
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<UI_GlobalMenu>().GetComponent<UI_GlobalMenu_Dev>());
        Assert.True(host.RunUntil(() => UIStandIn.Tap("OnTouch")));
        Assert.True(host.RunUntil(() => UIStandIn.Tap("OnClickScenarioEnter")));
        Assert.True(host.RunUntil(() => UnityEngine.Object.FindObjectOfType<UI_ScenarioLobby>() != null));
        host.Frames(30);
        if (UnityEngine.Object.FindObjectOfType<UI_TutorialBox>() != null) Assert.True(UIStandIn.Tap("OnTouch"));
        for (int i = 0; i < 5; i++) { Assert.True(UIStandIn.Tap("OnQuest")); host.Frame(); }
        Assert.True(host.RunUntil(() => GameObject.Find("BookShelf Trace") != null));
        var trace = GameObject.Find("BookShelf Trace").GetComponent<UILabel>();
        Assert.StartsWith("ThemeIndex: 1\nDirection: None\n", trace.text);
        Do(host, "key Keypad4");
        Assert.StartsWith("ThemeIndex: 1\nDirection: Left\n", trace.text);
        // Once the first book's map is open, keypad 6 then 8 turns a page to the right, 4 then 8 back; the
        // slide clip's events end each turn.
        Assert.True(host.RunUntil(() => UnityEngine.Object.FindObjectsOfType<UI_MapSpot>().Any()));
        Do(host, "key Keypad6", "key Keypad8");
        Assert.Contains("BookAnimComplete: False", trace.text);
        Assert.True(host.RunUntil(() => trace.text.StartsWith("ThemeIndex: 2\nDirection: Right\n") && trace.text.Contains("BookAnimComplete: True"), 60));
        Do(host, "frames 60", "key Keypad4", "key Keypad8");
        Assert.True(host.RunUntil(() => trace.text.StartsWith("ThemeIndex: 1\nDirection: Left\n") && trace.text.Contains("BookAnimComplete: True") && !UnityEngine.Object.FindObjectOfType<UI_BookShelf>().bookAnimation.isPlaying, 60));
        Do(host, "tap Setting");
        var option = UnityEngine.Object.FindObjectOfType<UI_BookShelf_Option>();
        Assert.Equal("[F0A028]SwipeSpeed\n  - 200.0000([FF0000]200.0000[-])[-]", option.objectRoot.transform.Find("SwipeSpeed/Label").GetComponent<UILabel>().text);
        Do(host, "tap OnNotify_Close");
        Assert.Null(UI_BookShelf_Option.instance);

        // Stage 1 from its pin; the stage's pause-button view holds the develop panel.
        Call("OpenStageEnter", host, 1);
        Call("BeginStage", host, "Stage_001");
        Assert.True(host.RunUntil(() => UnityEngine.Object.FindObjectOfType<UI_Dialog>()?.labelTalk.text.Length > 0));
        Assert.True(UIStandIn.Tap("objectSkip"));
        Call("StartPlay", host);
        Do(host, "tap TestClearGame");
        Assert.True(host.RunUntil(() => UnityEngine.Object.FindObjectOfType<UI_Victory>() != null));
        Assert.Equal(3, System.Text.Json.JsonDocument.Parse(host.Server.Received.Last(r => r.Item1 == 10510).Item2).RootElement.GetProperty("clearingType").GetInt32());
    }
    static object Call(string name, params object[] a) => typeof(ScenarioTests).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, a);

    // A player is no admin: the same taps and key change nothing.
    [Fact]
    public void PlayerHasNoDeveloperTools()
    {
        using var host = Start(dev: false, account: "Player1");
        Assert.Null(UnityEngine.Object.FindObjectOfType<UI_GlobalMenu>().GetComponent<UI_GlobalMenu_Dev>());
        Assert.True(host.RunUntil(() => UIStandIn.Tap("OnTouch")));
        ShopFiveTimes(host);
        Do(host, "key BackQuote", "frames 60");
        Assert.Equal("LobbyScene", Application.loadedLevelName);
        Assert.Null(UnityEngine.Object.FindObjectOfType<BenzeneDebugConsole>());
        Assert.Empty(EngineLoop.GuiShown);
    }

    // Five quick Shop taps load the Console scene; the test console's IMGUI buttons sign in to the
    // platform, point the game connection at this machine (a fixed address of the server select, mapped by
    // the start's setting) and send each request; values are typed into its fields; every reply, errors
    // included, is logged; the friend list's requester is accepted; the cheat's typed ruby, stage and unit (of its type) and a
    // tapped toggle reach the server.
    [Fact]
    public void NetworkTestConsole()
    {
        using var host = Start(dev: true, account: "Dev3");
        Assert.True(host.RunUntil(() => UIStandIn.Tap("OnTouch")));
        ShopFiveTimes(host);
        Assert.True(host.RunUntil(() => Application.loadedLevelName == "Console" && UnityEngine.Object.FindObjectOfType<TestNetworkUI>() != null));
        var ui = UnityEngine.Object.FindObjectOfType<TestNetworkUI>();
        void Expect(string logged, params string[] lines)
        {
            Do(host, lines);
            Assert.True(host.RunUntil(() => Messages(typeof(TestNetworkUI), ui, "logs").Any(m => m.Contains(logged)), 600), "not logged: " + logged + "\n" + string.Join("\n", Messages(typeof(TestNetworkUI), ui, "logs").Select(m => m.Length > 150 ? m.Substring(0, 150) : m)));
        }
        Expect("Benzene Login succeed", "tap 벤젠로그인", "tap 기본");
        Expect("DEV=127.0.0.1 으로 접속하도록", "tap 서버연결", "tap 기존서버");
        Expect("127.0.0.1:12000에 연결되었습니다");
        Expect("packet=GC_USER_LOGIN_RES, result=RESULT_SUCCESS", "tap 로비접속");
        Expect("packet=GC_USER_GAME_DATA_GENERAL_RES, result=RESULT_SUCCESS", "tap 유저데이터조회");
        Expect("packet=GC_MAIL_READ_RES, result=MAIL_THE_MAIL_DOESNT_EXIST", "tap 메일읽기", "type MailNo 99", "tap 읽기");
        Expect("packet=GC_GACHA_LIST_RES, result=RESULT_SUCCESS", "tap 가차창", "tap 일반조회");
        Do(host, "tap 닫기");
        Expect("packet=GC_SCENARIO_BEGIN_STAGE_RES", "tap 게임시작", "type Stage번호 1", "tap 게임시작");
        Expect("packet=GC_SCENARIO_FINISH_STAGE_RES", "tap 게임종료", "type 결과(1:C,2:H,3:L) 0", "tap 게임종료");   // lost: the scroll stays spent
        short scroll = host.Server.State.Player.scroll;
        Expect("packet=GC_GAME_FRIEND_LIST_RES, result=RESULT_SUCCESS", "tap 소셜창", "tap 친구조회");
        Expect("packet=GC_GAME_FRIEND_ACCEPT_RES, result=RESULT_SUCCESS", "tap 친구수락");   // the first requester
        Assert.True(host.Server.State.Others.Single(o => o.userIdx == 1003).gameFriend);
        Do(host, "tap 닫기");
        Expect("packet=GC_USER_GAME_DATA_CASTLE_DEFENSE_RES, result=RESULT_SUCCESS", "tap 수성전창", "tap 기본정보");
        Expect("packet=GC_CASTLE_DEFENSE_BEGIN_RES", "tap 게임시작");
        Do(host, "tap 닫기");
        Expect("packet=GC_USER_GAME_DATA_GAMBLE_RES, result=RESULT_SUCCESS", "tap 겜블창", "tap 기본정보");
        Expect("packet=GC_GAMBLE_BEGIN_RES", "tap 게임시작");
        Do(host, "tap 닫기");
        Expect("packet=GC_ACHIEVEMENT_LIST_RES, result=RESULT_SUCCESS", "tap 업적/일일과제", "tap 조회");
        Do(host, "tap 닫기");
        Expect("packet=GC_USER_GAME_DATA_BOSS_RES, result=RESULT_SUCCESS", "tap 보스창", "tap 기본정보");
        Expect("packet=GC_BOSS_GET_RANKING_LIST_RES", "tap 랭킹조회");
        Do(host, "tap 닫기");
        Expect("packet=GC_DEV_TED_TEST_RES", "tap AlexTest", "tap AlexTest");
        UnityEngine.Object.FindObjectOfType<TestNetworkController>().SendDevCommand("help");
        Expect("packet=GC_DEVEL_COMMAND_RES");

        // The terms overlay shows the terms screen's addresses and web views.
        Do(host, "tap 약관동의");
        Assert.NotNull(Singleton<UIManager>.Instance.GetUI<UI_TermsService>("TermsService"));
        var overlay = new GameObject("TermsService_Develop").AddComponent<UI_TermsService_Develop>();
        overlay.label = overlay.gameObject.AddComponent<UILabel>();
        overlay.objContents = overlay.gameObject;
        host.Frame();
        Assert.StartsWith("CountryCode: Empty", overlay.label.text);
        Assert.Contains("Terms init: False  vis: False", overlay.label.text);
        Do(host, "tap 약관동의");

        // A toggle is tapped by the label drawn before it.
        Expect("packet=GC_DEV_CHEAT_RES, result=RESULT_SUCCESS", "tap 치트", "type 루비 777", "type Stage완료 4", "type 업적번호 1", "type 수성Unit(Unit번호,레벨) 7,2", "tap 모든업적완료", "tap 치트적용");
        var p = host.Server.State.Player;
        Assert.True(p.achievements.Single(a => a.achievementGuid == 1).bDone);
        Assert.Equal(777, p.ruby);
        Assert.Equal(scroll, p.scroll);   // the cheat window held the scroll count after the stage
        Assert.True(host.RunUntil(() => UnityEngine.Object.FindObjectOfType<TestNetworkController>().session.user.ruby == 777));
        Assert.Equal(new[] { 1, 1, 1, 0 }, Enumerable.Range(1, 4).Select(g => p.Stage(g).bestClearingTypeEver).ToArray());
        Assert.Contains(p.units, u => u.unitNo == 1 && u.unitType == (int)DefUnitType.Hero);   // stage 3's first clear opens its hero (StageData newheroopen)
        Assert.Contains(p.units, u => u.unitNo == 7 && u.unitType == (int)DefUnitType.Archer && u.level == 2);   // the unit cheat's archer (DefUnitData)

        // Back in the lobby the global menu shows the new ruby, and castle defense is open (stage 3 cleared).
        Do(host, "tap 로비씬");
        // (the stages come in their own reply, which may follow the ruby's)
        Assert.True(host.RunUntil(() => LoginTests.InLobby() && UnityEngine.Object.FindObjectOfType<UI_GlobalMenu>().labelRubyCount.text == "777"
            && Singleton<PlayDataManager>.Instance.isOpenDefCastleMode()));
    }
}
