using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// E1-E3: the debug consoles and developer shortcuts, driven by key presses and taps on their IMGUI buttons.
public class ToolsDebugTests
{
    static string[] Messages(Type owner, object obj, string field) =>
        ((IEnumerable)owner.GetField(field, BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance).GetValue(obj))
            .Cast<object>().Select(l => (string)l.GetType().GetField("message").GetValue(l)).ToArray();

    static void Tap(GameHost host, string button) { EngineLoop.PendingGuiTap = button; host.Frame(); Assert.Null(EngineLoop.PendingGuiTap); }

    // E1: a platform config naming a debug environment makes the start open the SDK console; the
    // back-quote key shows it, its log window collects "[..." log lines, and the API test window's
    // buttons call the platform plug-in and the gateway and log the answers.
    [Fact]
    public void E1_BenzeneDebugConsole()
    {
        var server = new StandInServers.GameServer();
        var gateway = new StandInServers.PlatformGateway(game: server) { Env = "dev" };
        server.Start(); gateway.Start();
        try
        {
            using var host = new GameHost(Directory.CreateTempSubdirectory("projecta-e1-").FullName, servers: false) { Out = TextWriter.Null };
            host.Start();
            Assert.True(host.RunUntil(() => UIStandIn.Tap("TouchToStart")));
            Assert.True(host.RunUntil(() => UnityEngine.Object.FindObjectOfType<BenzeneDebugConsole>() != null));
            var console = UnityEngine.Object.FindObjectOfType<BenzeneDebugConsole>();
            Debug.Log("[E1] a line for the log window");
            Assert.Contains("[E1] a line for the log window", Messages(typeof(BenzeneDebugConsole), console, "logs"));

            EngineLoop.PressKey(KeyCode.BackQuote); host.Frame();
            Tap(host, "SetWhite");
            Assert.True(host.RunUntil(() => gateway.Received.Any(r => r.path == "/bento/api/setwhite.php" && r.data.Contains("uid=standin-device-0001"))));
            Tap(host, "BenzeneAPI Test");
            Assert.Equal(0f, Time.timeScale);
            Tap(host, "Core");
            Tap(host, "DeviceLogin");
            Tap(host, "GetMailCount");
            // The answers, as the window lists them: "[code] :: message :: data".
            Assert.True(host.RunUntil(() => Messages(typeof(BenzeneDebugConsole), null, "testLogs").Count(m => m.StartsWith("[0] :: SUC")) >= 2));
            var log = Messages(typeof(BenzeneDebugConsole), null, "testLogs");
            Assert.Contains(log, m => m.StartsWith("[0] :: SUCCESS :: {\"ncode\":\"STANDIN-NCODE-0001\"}"));
            Assert.Contains(log, m => m.StartsWith("[0] :: SUC") && m.Contains("\"1\":{\"count\":0}"));
            Tap(host, "Debug Close");
            Assert.Equal(1f, Time.timeScale);
        }
        finally { server.Stop(); gateway.Stop(); }
    }

    // E3: the Console scene, loaded by name from the start: the test console's IMGUI buttons sign in
    // to the platform, point the game connection at this machine and send each request; every
    // reply from the stand-in server is logged in the console.
    [Fact]
    public void E3_NetworkTestConsole()
    {
        using var host = StartTests.NewHost();
        Assert.True(host.RunUntil(() => Application.loadedLevelName == "Title"));
        Singleton<SceneManager>.Instance.LoadSceneByName("Console");
        Assert.True(host.RunUntil(() => Application.loadedLevelName == "Console" && UnityEngine.Object.FindObjectOfType<TestNetworkUI>() != null));
        var ui = UnityEngine.Object.FindObjectOfType<TestNetworkUI>();
        var net = UnityEngine.Object.FindObjectOfType<TestNetworkController>();
        void Type(object owner, string field, string text) => owner.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).SetValue(owner, text);
        void Expect(string logged, params string[] taps)
        {
            foreach (var t in taps) Tap(host, t);
            Assert.True(host.RunUntil(() => Messages(typeof(TestNetworkUI), ui, "logs").Any(m => m.Contains(logged)), 600), "not logged: " + logged);
        }
        Expect("Benzene Login succeed", "벤젠로그인", "기본");
        Expect("127.0.0.1:12000에 연결되었습니다", "서버연결", "로컬");
        Expect("packet=GC_USER_LOGIN_RES, result=RESULT_SUCCESS", "로비접속");
        Expect("packet=GC_USER_CREATE_GAME_DATA_RES, result=RESULT_SUCCESS", "계정생성");
        Expect("packet=GC_USER_GAME_DATA_GENERAL_RES, result=RESULT_SUCCESS", "유저데이터조회");
        Expect("packet=GC_GACHA_LIST_RES, result=RESULT_SUCCESS", "가차창", "일반조회");
        Tap(host, "닫기");
        Tap(host, "치트");
        Type(typeof(TestNetworkUI).GetField("cheatInfo", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ui), "ruby", "777"); // typed likewise
        Expect("packet=GC_DEV_CHEAT_RES, result=RESULT_SUCCESS", "치트적용");
        Assert.True(host.RunUntil(() => net.session.user.ruby == 777));
        Expect("packet=GC_MAIL_READ_RES", "메일읽기", "읽기");
        Tap(host, "게임시작");
        Type(ui, "ps_strStageNo", "1"); // typed into the window's text field, which the stand-in does not draw
        Expect("packet=GC_SCENARIO_BEGIN_STAGE_RES", "게임시작");
        Expect("packet=GC_SCENARIO_FINISH_STAGE_RES", "게임종료", "게임종료");
        Expect("packet=GC_SCENARIO_FRIEND_LIST_RES", "소셜창", "친구조회");
        Tap(host, "닫기");
        Expect("packet=GC_USER_GAME_DATA_CASTLE_DEFENSE_RES, result=RESULT_SUCCESS", "수성전창", "기본정보");
        Expect("packet=GC_CASTLE_DEFENSE_BEGIN_RES", "게임시작");
        Tap(host, "닫기");
        Expect("packet=GC_USER_GAME_DATA_GAMBLE_RES, result=RESULT_SUCCESS", "겜블창", "기본정보");
        Expect("packet=GC_GAMBLE_BEGIN_RES", "게임시작");
        Tap(host, "닫기");
        Expect("packet=GC_ACHIEVEMENT_LIST_RES, result=RESULT_SUCCESS", "업적/일일과제", "조회");
        Tap(host, "닫기");
        Expect("packet=GC_USER_GAME_DATA_BOSS_RES, result=RESULT_SUCCESS", "보스창", "기본정보");
        Expect("packet=GC_BOSS_GET_RANKING_LIST_RES", "랭킹조회");
        Tap(host, "닫기");
        Expect("packet=GC_DEV_TED_TEST_RES", "AlexTest", "AlexTest");
        net.SendDevCommand("help");
        Expect("packet=GC_DEVEL_COMMAND_RES");
    }

    // E2: for a user the server flags as a tester, the global menu carries the developer shortcuts:
    // five quick Shop taps load the Console scene; the book-shelf trace shows the shelf's state.
    [Fact]
    public void E2_DeveloperShortcuts()
    {
        UI_BookShelf.BookShelfDevelop = true;
        try
        {
            using var host = StartTests.NewHost();
            Assert.True(host.RunUntil(() => UIStandIn.Tap("TouchToStart")));
            Assert.True(host.RunUntil(() => UIStandIn.Type("inputAccount", "Dev1")));
            // The login answer's tester flag (bBannedUser), which the stand-in server leaves off.
            Singleton<PlayDataManager>.Instance.IsBannedUser = true;
            Assert.True(host.RunUntil(() => UIStandIn.Tap("buttonCreate")));
            Assert.True(host.RunUntil(() => UIStandIn.Tap("buttonNicknameConfirm")));
            Assert.True(host.RunUntil(LoginTests.InLobby));
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<UI_GlobalMenu>().GetComponent<UI_GlobalMenu_Dev>());

            // The develop panel stays for the tester; its clear-game cheat finds no running stage and removes itself.
            var panel = new GameObject("ForDevelop").AddComponent<UI_ForDevelop>();
            host.Frames(2);
            Assert.True(panel != null);
            panel.TestClearGame();
            Assert.NotNull(panel.GetComponent<ProjectA_Cheat>());
            host.Frames(2);
            Assert.Null(panel.GetComponent<ProjectA_Cheat>());

            // The trace (UI_BookShelf.BookShelfDevelop) writes the shelf's state on its label under the
            // scenario lobby view each frame; keypad 4 pushes the shelf left.
            var trace = EngineLoop.AllObjects().First(o => o.name == "BookShelf Trace").GetComponent<UILabel>();
            Assert.StartsWith("ThemeIndex: 1\nDirection: None\n", trace.text);
            EngineLoop.PressKey(KeyCode.Keypad4); host.Frame();
            Assert.StartsWith("ThemeIndex: 1\nDirection: Left\n", trace.text);

            for (int i = 0; i < 5; i++) { Assert.True(UIStandIn.Tap("OnShop")); host.Frame(); }
            Assert.True(host.RunUntil(() => Application.loadedLevelName == "Console" && UnityEngine.Object.FindObjectOfType<TestNetworkUI>() != null));

            // The terms overlay shows the terms screen's addresses and web views.
            Tap(host, "약관동의");
            Assert.NotNull(Singleton<UIManager>.Instance.GetUI<UI_TermsService>("TermsService"));
            var overlay = new GameObject("TermsService_Develop").AddComponent<UI_TermsService_Develop>();
            overlay.label = overlay.gameObject.AddComponent<UILabel>();
            overlay.objContents = overlay.gameObject;
            host.Frame();
            Assert.StartsWith("CountryCode: Empty", overlay.label.text);
            Assert.Contains("Terms init: False  vis: False", overlay.label.text);
        }
        finally { UI_BookShelf.BookShelfDevelop = false; }
    }
}
