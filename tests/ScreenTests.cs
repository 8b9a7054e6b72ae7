using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// D3-D11, B5: the lobby's menu screens, opened by taps from a freshly signed-up player in the lobby.
public class ScreenTests
{
    // A step that did not happen fails with what the screen showed.
    static void Ok(bool done) { if (!done) Assert.Fail(Errors + Screen()); }
    static StringWriter Errors = new StringWriter();
    static string Screen() { var w = new StringWriter(); UIStandIn.Dump(w); return w.ToString(); }
    static bool Sent(GameHost host, ePacketOpcode op) { lock (host.Server.Received) return host.Server.Received.Any(r => r.opcode == (int)op); }
    static UILabel Label(string name) => Object.FindObjectsOfType<UILabel>().FirstOrDefault(l => l.name == name && l.gameObject.activeInHierarchy);

    // The stand-in server reads the client's tables (what a mail's item is) from the checkout's Resources.
    static GameHost Lobby(string name, out StandInServers.ServerState state)
    {
        UnityEngine.StandIn.EngineLoop.Reset();
        System.Console.SetError(Errors = new StringWriter());
        var host = LoginTests.SignUpToLobby(name, out state);
        host.Server.DataDir = Path.Combine(host.Root, "Resources", "7.GameDatas");
        return host;
    }

    // D3: a platform mail with 100 rubies is listed; claiming it sends CG_MAIL_READ_REQ and the balance shows 1,100.
    [Fact]
    public void D3_MailboxClaim()
    {
        using var host = Lobby("Mailer", out var state);
        lock (state) state.AddMail(1, 2, 100, "GM", "welcome");
        Ok(host.RunUntil(() => UIStandIn.Tap("OnMailBox")));
        host.Frames(60);
        Ok(host.RunUntil(() => UIStandIn.Tap("buttonReceive")));
        Ok(host.RunUntil(() => Label("labelRubyCount")?.text == "1,100"));
        Ok(Sent(host, ePacketOpcode.CG_MAIL_READ_REQ));
    }

    static string Message(int id) => Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(id);

    // D8: sound, graphics and push chosen in Options are there after a restart; an empty coupon
    // gets its message and a good one goes through the platform; terms open their page; credits ask.
    [Fact]
    public void D8_OptionsKeptAcrossRestartAndCoupon()
    {
        using var host = Lobby("Options", out var state);
        Ok(host.RunUntil(() => UIStandIn.Tap("OnSetting")));
        host.Frames(10);
        Ok(UIStandIn.Tap("buttonSoundMin_BGM") && UIStandIn.Tap("toggleLowGraphic") && UIStandIn.Tap("togglePushOn"));
        host.Frames(30);
        Ok(UIStandIn.Tap("OnNotify_CHangeTabInfo") && UIStandIn.Tap("OnNotify_Coupon"));
        Ok(host.RunUntil(() => UIStandIn.Tap("OnNotify_RegisterCoupon")));
        Ok(host.RunUntil(() => Label("uiMessageLabel")?.text == Message(126)));
        Ok(UIStandIn.Tap("OnClickOk"));
        Ok(UIStandIn.Type("labelCouponCode", "standin") && UIStandIn.Tap("OnNotify_RegisterCoupon"));
        Ok(host.RunUntil(() => Label("uiMessageLabel")?.text == Message(127)));
        Ok(UIStandIn.Tap("OnClickOk"));
        Ok(UIStandIn.Tap("OnNotify_Terms"));
        Assert.Contains(Benzene.TermsPageUrl, BenzenePluginStandIn.Instance.WebPages);
        Ok(UIStandIn.Tap("OnNotify_Credit"));
        Ok(host.RunUntil(() => Label("uiMessageLabel")?.text == Singleton<GameDataManager>.Instance.textDataHandler.GetText(164)));
        Ok(UIStandIn.Tap("OnClickNo") && UIStandIn.Tap("OnNotify_Close"));
        Ok(host.RunUntil(() => host.Gateway.Received.Any(r => r.path == "/ispush/put")));
        Assert.Equal(0f, Singleton<PlayDataManager>.Instance.sound_BGM);
        // The app ends (the engine writes its PlayerPrefs then) and starts again on the same device.
        PlayerPrefs.Save();
        string output = LoginTests.RunHostProcess(host.SaveDir, "frames 400", "tap TouchToStart", "frames 1500", "tap OnSetting", "frames 30", "screen", "quit");
        Assert.Contains("slider sliderSound_BGM: 0", output);
        Assert.Contains("slider toggleLowGraphic: 1", output);
        Assert.Contains("slider togglePushOn: 0", output);
    }

    // D11: My info lists the portraits; picking one and confirming sends CG_CHANGE_USER_PORTRAIT_REQ
    // and the menu shows the new portrait.
    [Fact]
    public void D11_ProfilePortraitChange()
    {
        using var host = Lobby("Portrait", out var state);
        Ok(host.RunUntil(() => UIStandIn.Tap("OnMyInformation")));
        host.Frames(5);
        Ok(UIStandIn.Tap("Slot") && UIStandIn.Tap("OnConfirmImage"));
        var menu = Object.FindObjectOfType<UI_GlobalMenu>();
        Ok(host.RunUntil(() => menu.texturePortrait.mainTexture?.name.EndsWith("Portrait_04") == true));
        Ok(Sent(host, ePacketOpcode.CG_CHANGE_USER_PORTRAIT_REQ));
        Assert.Equal(4, state.Player.userPortraitGuid);
    }

    // D9: Options > device link: this device gets a code with its time left; entered as the new
    // device it is checked (CG_DEVICELINK_CHECKCODE_REQ), shows the player and ends (CG_DEVICELINK_END_REQ).
    [Fact]
    public void D9_DeviceLinkCode()
    {
        using var host = Lobby("Linker", out var state);
        Ok(host.RunUntil(() => UIStandIn.Tap("OnSetting")));
        Ok(host.RunUntil(() => UIStandIn.Tap("OnNotify_CHangeTabInfo") && UIStandIn.Tap("OnNotify_DeviceLink")));
        Ok(host.RunUntil(() => UIStandIn.Tap("OnNotify_OrgDevice")) && UIStandIn.Tap("OnNotify_DeviceApple"));
        Ok(host.RunUntil(() => Label("labelGenCode")?.text.Length == 8 && Label("labelCodeExpireTime").text.Length > 0));
        string code = Label("labelGenCode").text;
        Ok(UIStandIn.Tap("objBackButton") && UIStandIn.Tap("objBackButton") && UIStandIn.Tap("OnNotify_NewDevice"));
        Ok(UIStandIn.Type("inputCode", code) && UIStandIn.Tap("OnNotify_CheckCode"));
        Ok(host.RunUntil(() => Label("labelPlayerInfo")?.text == "Linker"));
        Ok(UIStandIn.Tap("OnNotify_DeviceLinkConfirm"));
        Ok(host.RunUntil(() => Label("uiMessageLabel") != null && Sent(host, ePacketOpcode.CG_DEVICELINK_END_REQ)));
        Ok(Sent(host, ePacketOpcode.CG_DEVICELINK_CHECKCODE_REQ));
    }

    // B5: Options > language > English: confirmed, it is saved, the title comes back and the lobby
    // menu is in English.
    [Fact]
    public void B5_LanguageChange()
    {
        using var host = Lobby("Speaker", out var state);
        Ok(host.RunUntil(() => UIStandIn.Tap("OnSetting")));
        Ok(host.RunUntil(() => UIStandIn.Tap("OnNotify_CHangeTabInfo") && UIStandIn.Tap("OnNotify_Language")));
        Ok(host.RunUntil(() => UIStandIn.Tap("langugeButton(Clone)")));
        Ok(host.RunUntil(() => UIStandIn.Tap("OnApply")));
        Ok(host.RunUntil(() => UIStandIn.Tap("OnClickOk")));
        Ok(host.RunUntil(() => Application.loadedLevelName == "Title" && UIStandIn.Tap("TouchToStart")));
        Ok(host.RunUntil(LoginTests.InLobby));
        Ok(host.RunUntil(() => Screen().Contains("label Label: Options")));
        Assert.Equal(LocalizeManager.LanguageEnglishId, Singleton<LocalizeManager>.Instance.CurrentLanguage);
        Assert.True(File.Exists(Path.Combine(host.SaveDir, "Langauge.cfg")));
    }

    // D4: Friends: connecting Facebook fetches the friend list (CG_FACEBOOK_FRIEND_LIST_REQ) whose rows
    // show, a friend's news pops up, a gift goes out (CG_FACEBOOK_FRIEND_SEND_GIFT_REQ), an invite is
    // sent, and the scroll shop asks a friend for scrolls (UI_RequestScroll).
    [Fact]
    public void D4_FriendsGiftInviteScrollRequestNews()
    {
        using var host = Lobby("Social", out var state);
        lock (state) { state.Others[0].noticeType = 1; state.Others[0].noticeValue = 3; }
        Ok(host.RunUntil(() => UIStandIn.Tap("OnFriend")));
        Ok(host.RunUntil(() => UIStandIn.Tap("buttonConnectFb")));
        Ok(host.RunUntil(() => UIStandIn.Tap("OnClickYes")));
        Ok(host.RunUntil(() => Screen().Contains("label labelFriendName: StandInFriend2")));
        Ok(Sent(host, ePacketOpcode.CG_FACEBOOK_FRIEND_LIST_REQ));
        Ok(host.RunUntil(() => Label("_news")?.text == Singleton<GameDataManager>.Instance.textDataHandler.GetText(99601, 3, 0)));
        Ok(UIStandIn.Tap("OnClickClose") && UIStandIn.Tap("buttonSend"));
        Ok(host.RunUntil(() => Sent(host, ePacketOpcode.CG_FACEBOOK_FRIEND_SEND_GIFT_REQ) && Label("labelRemainTime") != null));
        Ok(UIStandIn.Tap("buttonInviteFriends"));
        Ok(host.RunUntil(() => Facebook.Unity.FB.AppRequests.Count > 0));
        Ok(UIStandIn.Tap("OnClose") && UIStandIn.Tap("OnShop"));
        Ok(host.RunUntil(() => UIStandIn.Tap("OnShopScroll")));
        Ok(host.RunUntil(() => UIStandIn.Tap("OnRequestScroll")));
        Ok(host.RunUntil(() => UIStandIn.Tap("toggleCheck")) && UIStandIn.Tap("rqeuestButton"));
        Ok(host.RunUntil(() => Sent(host, ePacketOpcode.CG_FACEBOOK_FRIEND_REQUEST_SCROLL_REQ)));
    }
}
