using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// From the start: terms, patch header, game-server notices and reconnect, platform SDK calls.
public class PlatformTests
{
    // On a device in Korea (the plug-in's country code) the first start shows the terms view with both
    // pages fetched from the gateway; ticking both boxes and agreeing goes on to login and sign-up, and the
    // saved agreement makes the second start skip the view.
    [Fact]
    public void TermsShownOnFirstStartThenSaved()
    {
        string dir;
        using (var host = StartTests.NewHost())
        {
            dir = host.SaveDir;
            BenzenePluginStandIn.Instance.CountryCode = "KR";
            UI_TermsService terms = null;
            Assert.True(host.RunUntil(() => (terms = Object.FindObjectOfType<UI_TermsService>()) != null
                && terms.webView_PrivacyPolicy.loadState == WebVIewLoadState.Loaded));
            Assert.Equal(WebVIewLoadState.Loaded, terms.webView_TermsService.loadState);
            Assert.False(terms.buttonOK.isEnabled);
            Assert.False(UIStandIn.Tap("TouchToStart"));
            Assert.True(UIStandIn.Tap("toggleTermsService") && UIStandIn.Tap("togglePrivacyPolicy"));
            var today = System.DateTime.Now;   // the agreement's toast: text 18000 with the date
            Assert.Equal(Singleton<GameDataManager>.Instance.textDataHandler.GetText(18000, today.Year, today.Month, today.Day), Object.FindObjectOfType<UI_ToastMessage>().labelText.text);
            Assert.True(terms.buttonOK.isEnabled);
            Assert.True(UIStandIn.Tap("buttonOK"));
            Assert.Equal(1, PlayerPrefs.GetInt(UI_TermsService.SaveTermsSrviceKey, 0));
            Assert.True(host.RunUntil(() => UIStandIn.Tap("TouchToStart")));
            Assert.True(host.RunUntil(() => UIStandIn.Type("inputAccount", "Terms1")));
            Assert.True(host.RunUntil(() => UIStandIn.Tap("buttonCreate")));
            Assert.True(host.RunUntil(() => UIStandIn.Tap("buttonNicknameConfirm")));
            Assert.True(host.RunUntil(LoginTests.InLobby));
        }
        using (var host = new GameHost(dir, servers: false) { Out = TextWriter.Null })
        {
            host.Start();
            BenzenePluginStandIn.Instance.CountryCode = "KR";
            Assert.True(host.RunUntil(() => Object.FindObjectOfType<UI_Title>() != null));
            host.Frames(90);
            Assert.Null(Object.FindObjectOfType<UI_TermsService>());
            Assert.True(UIStandIn.Tap("TouchToStart"));
        }
    }

    // From the start the patch header comes from the gateway's config "patch" address and IsPatchComplete
    // turns true with its resource version; while the header fails the code's retry box shows and login waits.
    [Fact]
    public void PatchHeaderFetchedAndRetriedOnFailure()
    {
        using var host = StartTests.NewHost();
        var rewrite = UnityEngine.StandIn.EngineLoop.UrlRewrite;
        bool down = true;
        UnityEngine.StandIn.EngineLoop.UrlRewrite = u => down && u.Contains("patch_header_aos.json") ? "http://127.0.0.1:1/patch_header_aos.json" : rewrite(u);
        Assert.True(host.RunUntil(() => UIStandIn.Tap("TouchToStart")));
        UI_MessageBox box = null;
        Assert.True(host.RunUntil(() => (box = Object.FindObjectOfType<UI_MessageBox>()) != null && box.uiRetryYesNo.activeInHierarchy));
        host.Frames(60);
        Assert.False(Singleton<PatchManager>.Instance.IsPatchComplete);
        Assert.Empty(host.Server.Received);
        down = false;
        Assert.True(UIStandIn.Tap("OnClickYes"));
        Assert.True(host.RunUntil(() => Singleton<PatchManager>.Instance.IsPatchComplete));
        Assert.Equal(1, Singleton<PatchManager>.Instance.ResourceVersion);
        Assert.StartsWith("KF_LOCAL_", GameFramework.Instance.GetVersion());
        Assert.True(host.RunUntil(() => Object.FindObjectOfType<UI_SignUp>() != null));
    }

    static bool Shows(string message) => Object.FindObjectsOfType<UI_MessageBox>().Any(b => b.gameObject.activeInHierarchy && b.uiMessageLabel.text == message);
    static string Message(int id) => Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(id);

    // With the game server down a request waits under PacketWaiting and the reconnect box asks to retry;
    // with the server back, retrying reconnects and the request is answered (sign-up reaches the lobby).
    // A result-code error from the server shows PacketErrorMsg's message; the server's restart notice shows
    // the code's message and its button goes back to the title.
    [Fact]
    public void GameServerReconnectErrorAndRestartNotice()
    {
        using var host = StartTests.NewHost();
        var state = host.Server.State;
        Assert.True(host.RunUntil(() => UIStandIn.Tap("TouchToStart")));
        Assert.True(host.RunUntil(() => UIStandIn.Type("inputAccount", "Net1")));
        Assert.True(host.RunUntil(() => UIStandIn.Tap("buttonCreate")));
        host.Server.Stop();
        Assert.True(host.RunUntil(() => UIStandIn.Tap("buttonNicknameConfirm")));
        Assert.True(host.RunUntil(() => Object.FindObjectOfType<UI_ReconnectMessageBox>() != null && Shows(Message(1081))));
        Assert.NotNull(Object.FindObjectOfType<UI_PacketWaiting>());
        Assert.DoesNotContain(host.Server.Received, r => r.opcode == (int)ePacketOpcode.CG_USER_CREATE_GAME_DATA_REQ);
        host.Server.Start();
        Assert.True(UIStandIn.Tap("OnClickYes"));
        Assert.True(host.RunUntil(LoginTests.InLobby));
        Assert.Null(Object.FindObjectOfType<UI_PacketWaiting>());
        Assert.Equal("Net1", state.Player.playerName);

        lock (state) state.AddMail(1, 2, 100, "GM", "gone");
        Assert.True(host.RunUntil(() => UIStandIn.Tap("OnMailBox")));
        host.Frames(60);
        lock (state) state.Player.mails.Clear();
        Assert.True(host.RunUntil(() => UIStandIn.Tap("buttonReceive")));
        Assert.True(host.RunUntil(() => Shows(Message(1556))));
        Assert.True(UIStandIn.Tap("OnClickOk"));

        host.Server.Notify((int)ePacketOpcode.GC_RESTART_REQUIRED_NFY, new { });
        Assert.True(host.RunUntil(() => Shows(Message(68))));
        Assert.True(UIStandIn.Tap("OnClickOk"));
        Assert.True(host.RunUntil(() => Application.loadedLevelName == "Title" && Object.FindObjectOfType<UI_Title>() != null));
    }

    // The platform SDK from the start, for a player past the first stage: config (zone in the version),
    // device login, the mail count (a count makes the client fetch the list), client logs kept by the gateway,
    // login/attendance events and notices (the platform's own, their popup), push events (local notifications) and Options' push switch.
    [Fact]
    public void PlatformServicesCalledAndAnswersUsed()
    {
        using var host = StartTests.NewHost();
        var state = host.Gateway.State;
        lock (state)
        {
            state.Player.created = true; state.Player.playerName = "Plat1";
            state.Player.stages[0].bestClearingTypeEver = 3;
            state.Player.stages.Add(new StandInServers.UnlockedStage { stageGuid = 2 });
            state.AddMail(1, 2, 100, "GM", "hello");
            state.PushEventsJson = "{\"1\":{\"pushdate\":\"2099-01-01 09:00:00\",\"pushdata\":{\"noti_id\":7,\"title\":\"Come back\",\"message\":\"Rubies wait\",\"eidx\":3}}}";
        }
        Assert.True(host.RunUntil(() => UIStandIn.Tap("TouchToStart")));
        Assert.True(host.RunUntil(LoginTests.InLobby));
        Assert.Null(Object.FindObjectOfType<UI_SignUp>());
        var net = Singleton<NetDataManager>.Instance;
        Assert.True(host.RunUntil(() => Singleton<PlayDataManager>.Instance.adminNoticeList?.list?.Count == 1
            && net.ClientEvent.receivedNewAttendEvent.Count == 1 && BenzenePluginStandIn.Instance.Notifications.Contains("3|7|Come back|Rubies wait|2099-01-01 09:00:00")));
        Assert.NotNull(Object.FindObjectOfType<UI_EventImagePopup>());
        Assert.True(Singleton<BenzeneManager>.Instance.IsDeviceLogin);
        Assert.Equal("LOCAL", Benzene.Instance.GetConfigData("zone"));
        Assert.StartsWith("KF_LOCAL_", GameFramework.Instance.GetVersion());
        string[] paths;
        lock (state) paths = host.Gateway.Received.Select(r => r.path).ToArray();
        foreach (var p in new[] { "/config/get", "/mail/getmailcount", "/mail/getmaillist", "/event/checkloginevent", "/event/checkattendevent", "/event/getclientevent", "/event/getclientgroupevent", "/notice/mylist", "/event/getpushevent" })
            Assert.Contains(p, paths);
        Assert.True(host.RunUntil(() => { lock (state) return state.Logs.Any(l => l.Contains("kf_clientlog_sceneloadingend") && l.Contains("LobbyScene")); }));
        Assert.True(host.RunUntil(() => UIStandIn.Tap("OnSetting")));
        host.Frames(10);
        Assert.True(UIStandIn.Tap("togglePushOn") && UIStandIn.Tap("OnNotify_Close"));
        Assert.True(host.RunUntil(() => !Singleton<PlayDataManager>.Instance.UserData.IsPush(ePushSlot.PushSlot_Use)));
        lock (state) Assert.Equal(2, state.Player.pushList.First(x => x.pushType == (int)ePushSlot.PushSlot_Use).pushValue);
    }
}
