using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The lobby's menu screens, opened by taps from a freshly signed-up player in the lobby.
public class ScreenTests
{
    // A step that did not happen fails with what the screen showed.
    static void Ok(bool done) { if (!done) Assert.Fail(Errors + Screen()); }
    static StringWriter Errors = new StringWriter();
    internal static string Screen() { var w = new StringWriter(); UIStandIn.Dump(w); return w.ToString(); }
    static bool Sent(GameHost host, ePacketOpcode op) { lock (host.Server.State) return host.Server.Received.Any(r => r.opcode == (int)op); }
    static UILabel Label(string name) => Object.FindObjectsOfType<UILabel>().FirstOrDefault(l => l.name == name && l.gameObject.activeInHierarchy);

    static GameHost Lobby(string name, out StandInServers.ServerState state, StandInServers.ServerState given = null)
    {
        System.Console.SetError(Errors = new StringWriter());
        return LoginTests.SignUpToLobby(name, out state, given);
    }

    // A platform mail with 100 rubies is listed; claiming it sends CG_MAIL_READ_REQ and the balance shows 1,100.
    [Fact]
    public void MailboxClaim()
    {
        using var host = Lobby("Mailer", out var state);
        lock (state) { state.Player.ruby = 1000; state.AddMail(1, 2, 100, "GM", "welcome"); }
        Ok(host.RunUntil(() => UIStandIn.Tap("OnMailBox")));
        host.Frames(60);
        Ok(host.RunUntil(() => UIStandIn.Tap("buttonReceive")));
        Ok(host.RunUntil(() => Label("labelRubyCount")?.text == "1,100"));
        Ok(Sent(host, ePacketOpcode.CG_MAIL_READ_REQ));
    }

    // More mails than the gateway's page of 30 are all listed, each next page asked for after the last mail listed.
    [Fact]
    public void MailboxListsEveryPage()
    {
        using var host = Lobby("Pages", out var state);
        lock (state) for (int i = 0; i < 35; i++) state.AddMail(1, 2, 1, "GM", "paged");
        Ok(host.RunUntil(() => UIStandIn.Tap("OnMailBox")));
        var mails = Singleton<NetDataManager>.Instance.dicMailLists[UI_MailBox.TabMailBoxType.MailBoxReward].Values;
        Ok(host.RunUntil(() => mails.Count(m => m.msg == "paged") == 35));
    }

    static string Message(int id) => Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(id);

    // Sound, graphics and push chosen in Options are there after a restart; an empty coupon
    // gets its message and a good one goes through the platform; terms open their page; credits ask.
    [Fact]
    public void OptionsKeptAcrossRestartAndCoupon()
    {
        using var host = Lobby("Options", out var state);
        Ok(host.RunUntil(() => UIStandIn.Tap("OnSetting")));
        host.Frames(10);
        var option = Singleton<UIManager>.Instance.GetUI<UI_Option>("Option");
        Assert.False(option.optionInfo.gameObject.activeSelf);   // the settings tab comes first
        Ok(UIStandIn.Tap("buttonSoundMin_BGM") && UIStandIn.Tap("toggleLowGraphic") && UIStandIn.Tap("togglePushOn"));
        host.Frames(30);
        Ok(UIStandIn.Tap("OnNotify_CHangeTabInfo"));
        Assert.True(option.optionInfo.gameObject.activeSelf && !option.optionConfig.gameObject.activeSelf && option.buttonTab.GetTabIndex() == 1);
        Ok(UIStandIn.Tap("OnNotify_Coupon"));
        Ok(host.RunUntil(() => UIStandIn.Tap("OnNotify_RegisterCoupon")));
        Ok(host.RunUntil(() => Label("uiMessageLabel")?.text == Message(126)));
        Ok(UIStandIn.Tap("OnClickOk"));
        Ok(UIStandIn.Type("labelCouponCode", "standin") && UIStandIn.Tap("OnNotify_RegisterCoupon"));
        Ok(host.RunUntil(() => Label("uiMessageLabel")?.text == Message(127)));
        lock (state) Assert.Contains(state.Player.mails, m => m.msg == "coupon STANDIN" && m.itemid == 2 && m.itemcount == 10);   // the coupon's reward, in the mailbox
        Ok(UIStandIn.Tap("OnClickOk"));
        Ok(UIStandIn.Tap("OnNotify_Terms"));
        Assert.Contains(Benzene.TermsPageUrl, BenzenePluginStandIn.Instance.WebPages);
        Ok(UIStandIn.Tap("OnNotify_Credit"));
        Ok(host.RunUntil(() => Label("uiMessageLabel")?.text == Singleton<GameDataManager>.Instance.textDataHandler.GetText(164)));
        Ok(UIStandIn.Tap("OnClickNo") && UIStandIn.Tap("OnNotify_Close"));
        Ok(host.RunUntil(() => { lock (host.Server.State) return host.Gateway.Received.Any(r => r.path == "/ispush/put"); }));
        Assert.Equal(0f, Singleton<PlayDataManager>.Instance.sound_BGM);
        // The app ends (the engine writes its PlayerPrefs then) and starts again on the same device.
        PlayerPrefs.Save();
        string output = LoginTests.RunHostProcess(host.SaveDir, "frames 400", "tap TouchToStart", "frames 1500", "tap OnSetting", "frames 30", "screen",
            "drag sliderSound_BGM/background sliderSound_BGM/foreground", "frames 30", "screen", "drag sliderSound_BGM/background right", "frames 30", "screen",
            "drag sliderSound_BGM/background left", "frames 30", "screen", "quit");
        // The muted volume, raised by a drag on the slider to half, by a swipe right to full, and a swipe left mutes it.
        Assert.Equal(new[] { "0", "0.5", "1", "0" }, System.Text.RegularExpressions.Regex.Matches(output, @"slider sliderSound_BGM: (\S+)").Select(m => m.Groups[1].Value));
        Assert.Contains("slider toggleLowGraphic: 1", output);
        Assert.Contains("slider togglePushOn: 0", output);
    }

    // My info lists the portraits; picking one and confirming sends CG_CHANGE_USER_PORTRAIT_REQ
    // and the menu shows the new portrait.
    [Fact]
    public void ProfilePortraitChange()
    {
        using var host = Lobby("Portrait", out var state);
        Ok(host.RunUntil(() => UIStandIn.Tap("OnMyInformation")));
        host.Frames(5);
        // A new player's portrait (the table's first) starts selected.
        Assert.Equal(new[] { 1 }, Object.FindObjectsOfType<UIUserPortraitSlot>().Where(x => x.objSelectable.activeSelf).Select(x => x.GetPortraitId()));
        Ok(UIStandIn.Tap("Slot") && UIStandIn.Tap("OnConfirmImage"));
        var menu = Object.FindObjectOfType<UI_GlobalMenu>();
        Ok(host.RunUntil(() => menu.texturePortrait.mainTexture?.name.EndsWith("Portrait_04") == true));
        Ok(Sent(host, ePacketOpcode.CG_CHANGE_USER_PORTRAIT_REQ));
        Assert.Equal(4, state.Player.userPortraitGuid);
    }

    // Options > device link: this device gets a code with its time left; entered as the new
    // device it is checked (CG_DEVICELINK_CHECKCODE_REQ), shows the player and ends (CG_DEVICELINK_END_REQ).
    [Fact]
    public void DeviceLinkCode()
    {
        using var host = Lobby("Linker", out var state);
        Ok(host.RunUntil(() => UIStandIn.Tap("OnSetting")));
        Ok(host.RunUntil(() => UIStandIn.Tap("OnNotify_CHangeTabInfo") && UIStandIn.Tap("OnNotify_DeviceLink")));
        var log = new StringWriter(); BenzenePluginStandIn.Log = log;
        Ok(host.RunUntil(() => UIStandIn.Tap("OnNotify_OrgDevice")) && UIStandIn.Tap("OnNotify_DeviceApple"));
        Ok(host.RunUntil(() => Label("labelGenCode")?.text.Length == 8 && Label("labelCodeExpireTime").text.Length > 0));
        BenzenePluginStandIn.Log = null;
        Assert.DoesNotContain(Benzene.Instance.AuthToken, log.ToString());   // the code's request is logged without its credentials
        string code = Label("labelGenCode").text;
        Ok(UIStandIn.Tap("objBackButton") && UIStandIn.Tap("objBackButton") && UIStandIn.Tap("OnNotify_NewDevice"));
        Ok(UIStandIn.Tap("OnNotify_CheckCode"));   // no code typed
        Ok(host.RunUntil(() => Label("uiMessageLabel")?.text == Message(47)) && UIStandIn.Tap("OnClickOk"));
        Ok(UIStandIn.Type("inputCode", code) && UIStandIn.Tap("OnNotify_CheckCode"));
        Ok(host.RunUntil(() => Label("labelPlayerInfo")?.text == "Linker"));
        Ok(UIStandIn.Tap("OnNotify_DeviceLinkConfirm"));
        Ok(host.RunUntil(() => Label("uiMessageLabel")?.text == Message(67) && Sent(host, ePacketOpcode.CG_DEVICELINK_END_REQ)));
        Ok(Sent(host, ePacketOpcode.CG_DEVICELINK_CHECKCODE_REQ));
        lock (state) Assert.Empty(state.DeviceLinkCodes);   // the issued code is used up
    }

    // Across devices: a code made on the first device is checked on a new one (`device new`, its own IDP account), which
    // signed up (Player3 is a taken name): it shows the first account, and after the link's restart the new device plays it.
    [Fact]
    public void DeviceLinkMovesNewDeviceToCodesAccount()
    {
        using var host = Lobby("Alpha", out var state);
        Ok(host.RunUntil(() => UIStandIn.Tap("OnSetting")));
        Ok(host.RunUntil(() => UIStandIn.Tap("OnNotify_CHangeTabInfo") && UIStandIn.Tap("OnNotify_DeviceLink")));
        Ok(host.RunUntil(() => UIStandIn.Tap("OnNotify_OrgDevice")) && UIStandIn.Tap("OnNotify_DeviceApple"));
        Ok(host.RunUntil(() => Label("labelGenCode")?.text.Length == 8));
        string code = Label("labelGenCode").text;
        host.Command("device new");
        Ok(host.RunUntil(() => UIStandIn.Tap("TouchToStart")));
        Ok(host.RunUntil(() => UIStandIn.Type("inputAccount", "Player3")) && host.RunUntil(() => UIStandIn.Tap("buttonCreate")) && host.RunUntil(() => UIStandIn.Tap("buttonNicknameConfirm")));
        Ok(host.RunUntil(() => Label("uiMessageLabel")?.text == Message(1311)) && UIStandIn.Tap("OnClickOk"));
        host.Frames(150);   // the sign-up takes no new name for 2 s after one is sent
        Ok(UIStandIn.Type("inputAccount", "Beta") && UIStandIn.Tap("buttonCreate"));
        Ok(host.RunUntil(() => UIStandIn.Tap("buttonNicknameConfirm")));
        Ok(host.RunUntil(LoginTests.InLobby) && Singleton<PlayDataManager>.Instance.UserData.playerName == "Beta");
        Ok(host.RunUntil(() => UIStandIn.Tap("OnSetting")));
        Ok(host.RunUntil(() => UIStandIn.Tap("OnNotify_CHangeTabInfo") && UIStandIn.Tap("OnNotify_DeviceLink")));
        Ok(host.RunUntil(() => UIStandIn.Tap("OnNotify_NewDevice")) && UIStandIn.Type("inputCode", code) && UIStandIn.Tap("OnNotify_CheckCode"));
        Ok(host.RunUntil(() => Label("labelPlayerInfo")?.text == "Alpha") && UIStandIn.Tap("OnNotify_DeviceLinkConfirm"));
        Ok(host.RunUntil(() => Label("uiMessageLabel")?.text == Message(67)) && UIStandIn.Tap("OnClickOk"));
        Ok(host.RunUntil(() => Application.loadedLevelName == "Title" && BenzeneManager.Instance.IsDeviceLogin && UIStandIn.Tap("TouchToStart")));
        Ok(host.RunUntil(() => LoginTests.InLobby() && Singleton<PlayDataManager>.Instance.UserData.playerName == "Alpha"));
    }

    // Device switch: with the purchase view open the first app ends as a quit does (nothing logged); the second
    // device's account uses the coupon the first used, lists its own mail only, and has not received the first's mission,
    // whose claim is refused until it clears stage 1.
    [Fact]
    public void NewDeviceEndsFirstAppAndHasItsOwnMailCouponsAndEvents()
    {
        using var host = Lobby("First", out var state);
        lock (state) { state.AddMail(1, 2, 100, "GM", "first's"); state.Player.usedCoupons.Add("STANDIN"); state.Player.receivedEvents.Add(11); }
        UIStandIn.Tap("OnTouch");
        Ok(UIStandIn.Tap("OnTapRuby") && host.RunUntil(() => UIStandIn.Tap("originUI_ShopRubySlot(Clone)")));
        Ok(host.RunUntil(() => Object.FindObjectOfType<UI_CommonItemPurchase>() != null));
        host.Command("device new");
        Assert.DoesNotContain("[error]", Errors.ToString());
        Ok(host.RunUntil(() => UIStandIn.Tap("TouchToStart")) && host.RunUntil(() => UIStandIn.Type("inputAccount", "Second")));
        Ok(host.RunUntil(() => UIStandIn.Tap("buttonCreate")) && host.RunUntil(() => UIStandIn.Tap("buttonNicknameConfirm")) && host.RunUntil(LoginTests.InLobby));
        var mission = Singleton<NetDataManager>.Instance.ClientEvent.missionevent;
        Ok(host.RunUntil(() => mission.Count > 0));
        Assert.Equal((0, 0), (mission[0].eventdoc["0"].usercount, mission[0].eventdoc["0"].receiveflag));
        Singleton<BenzeneManager>.Instance.ReceiveEventItem(11);
        Ok(host.RunUntil(() => { lock (host.Server.State) return host.Gateway.Received.Any(r => r.path == "/event/receiveeventitem"); }));
        Ok(host.RunUntil(() => UIStandIn.Tap("OnSetting")) && host.RunUntil(() => UIStandIn.Tap("OnNotify_CHangeTabInfo") && UIStandIn.Tap("OnNotify_Coupon")));
        Ok(host.RunUntil(() => UIStandIn.Type("labelCouponCode", "standin")) && UIStandIn.Tap("OnNotify_RegisterCoupon"));
        Ok(host.RunUntil(() => Label("uiMessageLabel")?.text == Message(127)) && UIStandIn.Tap("OnClickOk") && UIStandIn.Tap("OnNotify_Close"));
        Ok(host.RunUntil(() => UIStandIn.Tap("OnMailBox")));
        var mails = Singleton<NetDataManager>.Instance.dicMailLists[UI_MailBox.TabMailBoxType.MailBoxReward].Values;
        Ok(host.RunUntil(() => mails.Any(m => m.msg == "coupon STANDIN")));
        Assert.DoesNotContain(mails, m => m.msg == "first's" || m.msg == "event 11");
        lock (state) Assert.Empty(state.Player.receivedEvents);
    }

    // Options > language > English: confirmed, it is saved, the title comes back and the lobby
    // menu is in English.
    [Fact]
    public void LanguageChange()
    {
        using var host = Lobby("Speaker", out var state);
        Ok(host.RunUntil(() => UIStandIn.Tap("OnSetting")));
        Ok(host.RunUntil(() => UIStandIn.Tap("OnNotify_CHangeTabInfo") && UIStandIn.Tap("OnNotify_Language")));
        Ok(host.RunUntil(() => UIStandIn.Tap("langugeButton(Clone)")));
        Ok(host.RunUntil(() => UIStandIn.Tap("OnApply")));
        Ok(host.RunUntil(() => UIStandIn.Tap("OnClickOk")));
        Ok(host.RunUntil(() => Application.loadedLevelName == "Title" && BenzeneManager.Instance.IsDeviceLogin && UIStandIn.Tap("TouchToStart")));
        Ok(host.RunUntil(LoginTests.InLobby));
        Ok(host.RunUntil(() => Screen().Contains("label Label: Options")));
        Assert.Equal(LocalizeManager.LanguageEnglishId, Singleton<LocalizeManager>.Instance.CurrentLanguage);
        Assert.True(File.Exists(Path.Combine(host.SaveDir, "Langauge.cfg")));
        // The gacha's shown rolls use the reloaded item rows, with the grade weights counted once.
        Assert.Equal(100f, GachaDataExtention.sumProbability);
        Assert.All(GachaDataExtention.normalDict.Values.Concat(GachaDataExtention.premiumDict.Values),
            d => Assert.Same(Singleton<GameDataManager>.Instance.itemDataHandler.GetData(d.itemID), d.itemData));
    }

    // Friends: connecting Facebook fetches the friend list (CG_FACEBOOK_FRIEND_LIST_REQ) whose rows
    // show, a friend's news pops up (a held press on a news or friend row shows its text in a tooltip until the release), a gift goes out (CG_FACEBOOK_FRIEND_SEND_GIFT_REQ), an invite is
    // sent, the scroll shop asks a friend for scrolls (UI_RequestScroll); a stage cleared above the
    // friends' scores ends in the rank-up window, whose share to them pays its ruby reward once; a second account has its own waits
    // and links from the scroll shop's request, whose window then opens without a second tap; its Facebook logout there opens none.
    [Fact]
    public void FriendsGiftInviteScrollRequestNewsRankUp()
    {
        var given = new StandInServers.ServerState();
        given.Player.stages[0].bestClearingTypeEver = 3;   // past the first-stage tutorial
        using var host = Lobby("Social", out var state, given);
        lock (state) state.Player.ruby = 1000;
        Ok(host.RunUntil(() => UIStandIn.Tap("OnFriend")));
        var texts = Singleton<GameDataManager>.Instance.textDataHandler;
        Ok(host.RunUntil(() => Label("labelConnectSuggestion")?.text == texts.GetText(3050, texts.GetText(110))));   // not linked: connect to Facebook first
        Assert.Equal(texts.GetText(3051, texts.GetText(110)), Object.FindObjectOfType<UI_Friend>().tabFbFriend.labelInviteSuggestion.text);   // shown with an empty list
        Ok(host.RunUntil(() => UIStandIn.Tap("buttonConnectFb")));
        Assert.DoesNotContain("tap buttonSend", Screen());   // the slot templates start hidden: no send button without a friend
        Ok(host.RunUntil(() => UIStandIn.Tap("OnClickYes")));
        Ok(host.RunUntil(() => Screen().Contains("label labelFriendName: StandInFriend2")));
        Ok(Sent(host, ePacketOpcode.CG_FACEBOOK_FRIEND_LIST_REQ));
        Ok(host.RunUntil(() => Label("labelRubyCount")?.text == "1,010"));   // the link's reward, GameConstant's FacebookLinkingRewardRuby
        Ok(host.RunUntil(() => Label("_news")?.text == Singleton<GameDataManager>.Instance.textDataHandler.GetText(99601, 3, 0)));
        Held(host, "Slot(Clone)", Object.FindObjectOfType<UI_FriendNews>().tooltip, texts.GetText(99601, 3, 0));
        Ok(UIStandIn.Tap("OnClickClose"));
        Held(host, "tabFbFriend/scrollPanel/FriendSlot", Object.FindObjectOfType<UI_Friend>().tooltip, GameObject.Find("tabFbFriend/scrollPanel/FriendSlot").GetComponent<UIFriendSlot>().labelChapter.text);
        Ok(UIStandIn.Tap("buttonSend"));
        Ok(host.RunUntil(() => Sent(host, ePacketOpcode.CG_FACEBOOK_FRIEND_SEND_GIFT_REQ) && Screen().Contains("label labelRemainTime: 24시간")));
        Ok(UIStandIn.Tap("buttonInviteFriends"));
        Ok(host.RunUntil(() => Facebook.Unity.FB.AppRequests.Count > 0));
        Ok(UIStandIn.Tap("OnClose") && UIStandIn.Tap("OnShop"));
        int invites = Facebook.Unity.FB.AppRequests.Count;
        Ok(host.RunUntil(() => UIStandIn.Tap("OnShopScroll")) && UIStandIn.Tap("buttonInvite"));   // the scroll shop invites as the friend view does
        Ok(Facebook.Unity.FB.AppRequests.Count > invites && Facebook.Unity.FB.AppRequests.Last() == texts.GetText(100, "Social") + "\n" + texts.GetText(158));
        Ok(host.RunUntil(() => UIStandIn.Tap("buttonRequestScroll")));
        Ok(host.RunUntil(() => UIStandIn.Tap("toggleCheck")) && UIStandIn.Tap("rqeuestButton"));
        Ok(host.RunUntil(() => Sent(host, ePacketOpcode.CG_FACEBOOK_FRIEND_REQUEST_SCROLL_REQ)));
        Ok(UIStandIn.Tap("OnClose"));
        host.Frames(5);
        while (UIStandIn.Tap("OnClickClose")) host.Frames(5);   // the scroll shop and the shop
        Ok(host.RunUntil(() => UIStandIn.Tap("OnClickScenarioEnter")));
        Ok(host.RunUntil(() => Object.FindObjectsOfType<UI_MapSpot>().Any(m => m.StageID == 1)));
        var pin = Object.FindObjectsOfType<UI_MapSpot>().First(m => m.StageID == 1).transform.Find("Pin").gameObject;
        Ok((bool)typeof(UICamera).GetMethod("Touch", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, new object[] { pin }));
        Ok(host.RunUntil(() => UIStandIn.Tap("OnEnterStage")));
        Ok(host.RunUntil(() => GameFramework.Instance.GetGameModeType() == GameModeType.Stage && Object.FindObjectOfType<UI_Dialog>()?.labelTalk.text.Length > 0));
        Ok(UIStandIn.Tap("objectSkip"));
        Ok(host.RunUntil(() => UIStandIn.Tap("VictoryCondition/OnClose")) && host.RunUntil(() => UIStandIn.Tap("OnStartGame")));
        Ok(host.RunUntil(() => StageManager.Instance.IsPlaying()));
        StageManager.Instance.SetScore(5000);
        StageManager.Instance.PlayForceClear(ScoreType.Hero, true);
        Ok(host.RunUntil(() => Object.FindObjectOfType<UI_ScenarioRankUp>() != null && Screen().Contains("label labelUserName: StandInFriend1"), 6000));
        long ruby = Singleton<PlayDataManager>.Instance.UserData.ruby;
        int reward = Singleton<GameDataManager>.Instance.GameConstant.constantData.Scenario.FacebookFriendRankUpRubyReward;
        Ok(UIStandIn.Tap("slot0/toggleCheck") && UIStandIn.Tap("buttonShare"));   // StandInFriend1
        Ok(host.RunUntil(() => UIStandIn.Tap("OnClickYes")));
        // The share pays GameConstant's FacebookFriendRankUpRubyReward once, with its message; the same share again is refused.
        Ok(host.RunUntil(() => Label("uiMessageLabel")?.text == Message(78)));
        Assert.Equal(ruby + reward, Singleton<PlayDataManager>.Instance.UserData.ruby);
        Ok(UIStandIn.Tap("OnClickOk"));
        var share = new cCG_FACEBOOK_FRIEND_SEND_PUSH_MESSAGE_AFTER_RANK_UP_REQ { targetFriendUserIdxList = new[] { 1001L } };
        Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_FACEBOOK_FRIEND_SEND_PUSH_MESSAGE_AFTER_RANK_UP_REQ, ePacketOpcode.GC_FACEBOOK_FRIEND_SEND_PUSH_MESSAGE_AFTER_RANK_UP_RES, share);
        Ok(host.RunUntil(() => Label("uiMessageLabel")?.text == string.Format(texts.GetText(3050), "페이스북")));   // FRIEND_THE_FACEBOOK_FRIEND_DOESNT_EXIST names the network (text 110)
        Assert.Equal(ruby + reward, Singleton<PlayDataManager>.Instance.UserData.ruby);
        // A second account (another device) keeps its own waits: it may send to the friend the first just did.
        // Unlinked, its request in the scroll shop asks to connect, and the request window opens on the list once linked.
        // Linked, it opens the friend view on the list, without the connect button.
        host.Command("device new");
        Ok(host.RunUntil(() => UIStandIn.Tap("TouchToStart")) && host.RunUntil(() => UIStandIn.Type("inputAccount", "Second")));
        Ok(host.RunUntil(() => UIStandIn.Tap("buttonCreate")) && host.RunUntil(() => UIStandIn.Tap("buttonNicknameConfirm")) && host.RunUntil(LoginTests.InLobby));
        Ok(host.RunUntil(() => UIStandIn.Tap("OnShop")) && host.RunUntil(() => UIStandIn.Tap("OnShopScroll")));
        Ok(host.RunUntil(() => UIStandIn.Tap("buttonRequestScroll")) && host.RunUntil(() => UIStandIn.Tap("OnClickYes")));
        Ok(host.RunUntil(() => UIStandIn.Tap("toggleCheck")) && UIStandIn.Tap("OnClose"));
        host.Frames(5);
        while (UIStandIn.Tap("OnClickClose")) host.Frames(5);
        Ok(host.RunUntil(() => UIStandIn.Tap("OnFriend")));
        Ok(host.RunUntil(() => Screen().Contains("label labelFriendName: StandInFriend1")));
        Assert.DoesNotContain("tap buttonConnectFb", Screen());
        Ok(UIStandIn.Tap("buttonSend") && host.RunUntil(() => Screen().Contains("label labelRemainTime: 24시간")));
        lock (host.Server.State) Assert.Equal(2, host.Server.Received.Count(r => r.opcode == (int)ePacketOpcode.CG_FACEBOOK_FRIEND_SEND_GIFT_REQ && r.json.Contains("\"friendUserIdx\":1002")));   // both accounts to StandInFriend2
        // Logging out of Facebook in Options, over the scroll shop, clears the list and opens no request window.
        Ok(UIStandIn.Tap("OnClose") && UIStandIn.Tap("OnTouch") && host.RunUntil(() => UIStandIn.Tap("OnShop")) && host.RunUntil(() => UIStandIn.Tap("OnShopScroll")));   // the first-visit box held the game's time
        Ok(host.RunUntil(() => UIStandIn.Tap("OnSetting")) && host.RunUntil(() => UIStandIn.Tap("OnNotify_CHangeTabInfo")) && host.RunUntil(() => UIStandIn.Tap("OnNotify_FaceBook")) && host.RunUntil(() => UIStandIn.Tap("OnClickYes")));
        Ok(host.RunUntil(() => Singleton<NetDataManager>.Instance.Friend.facebookFriendListRes == null) && !host.RunUntil(() => Object.FindObjectOfType<UI_RequestScroll>() != null, 30));
    }

    // A held press on a row shows text in its view's tooltip, inactive until then; the release fades the tooltip out.
    static void Held(GameHost host, string row, UI_Tooltip tip, string text)
    {
        bool hidden = !tip.gameObject.activeSelf, shown = false;
        Ok(UIStandIn.Drag(row, row, () => { host.Frame(); shown |= tip.gameObject.activeSelf && tip.label.text == text && tip.GetComponent<UIPanel>().alpha > 0; }));
        Ok(hidden && shown && host.RunUntil(() => tip.GetComponent<UIPanel>().alpha == 0));
    }

    static void ConnectFacebook(GameHost host)
    {
        Ok(host.RunUntil(() => UIStandIn.Tap("OnFriend")));
        Ok(host.RunUntil(() => UIStandIn.Tap("buttonConnectFb")));
        Ok(host.RunUntil(() => UIStandIn.Tap("OnClickYes")));
        Ok(host.RunUntil(() => Screen().Contains("label labelFriendName: StandInFriend2")));
        Ok(UIStandIn.Tap("OnClose"));
    }

    // With the Facebook friends in (linked before a restart on the same save), the achievement ranking lists the
    // friends and the player by rank with their stars, and its refresh brings in a new friend; the friend progress map
    // places their portraits, the scenario ranking lists scores and a stage's entry shows its friend ranking; once that
    // stage is cleared, the map shows its number.
    [Fact]
    public void Rankings()
    {
        var first = Lobby("Ranker", out var state);
        ConnectFacebook(first);
        using var host = LobbyTests.Relogin(first, state);   // quit; the next start on the same save is still signed in to Facebook
        Ok(host.RunUntil(() => UIStandIn.Tap("OnRanking")));
        Ok(host.RunUntil(() => Screen().Contains("label labelRanking: 3")));
        Assert.False(Object.FindObjectOfType<UI_FriendRanking>().tabScenFriendProgressRanking.gameObject.activeSelf);   // it opens on the achievement ranking
        string screen = Screen();
        Assert.Single(screen.Split('\n'), l => l.Contains("label labelFriendName: StandInFriend1"));   // each friend once
        Assert.Contains("label labelFriendName: Ranker", screen);
        Assert.Contains("label labelStarCount: 1\n    label labelRanking: 1\n    label labelFriendName: StandInFriend1", screen.Replace("\r", ""));   // 1,200 on stage 1: one star
        lock (state) state.Others.First(o => o.playerName == "StandInFriend4").facebookFriend = true;
        Ok(UIStandIn.Tap("OnNotify_Refresh"));
        Ok(host.RunUntil(() => Screen().Contains("label labelFriendName: StandInFriend4")));
        Ok(UIStandIn.Tap("OnTabScenFriendProgressRanking"));
        Ok(host.RunUntil(() => Object.FindObjectsOfType<UITexture>().Count(t => t.name.StartsWith("texFriendUserPic")) >= 2));
        Ok(UIStandIn.Tap("OnClose"));
        UIStandIn.Tap("OnTouch");   // the lobby's first-time guide box
        Ok(host.RunUntil(() => UIStandIn.Tap("OnClickScenarioEnter")));
        Ok(host.RunUntil(() => UIStandIn.Tap("OnScenarioRanking")));
        Ok(host.RunUntil(() => Screen().Contains("label labelUserName: StandInFriend2")));
        Assert.Contains("label labelTotalScore: 1,200", Screen());
        // A stage's pin on the map opens the stage entry with its friend ranking.
        host.Frames(60);
        UIStandIn.Tap("OnTouch");   // the scenario lobby's guide box
        Ok(host.RunUntil(() => UIStandIn.Tap("Pin")));
        Ok(host.RunUntil(() => Object.FindObjectOfType<UI_StageRanking>() != null && Screen().Contains("label labelName: StandInFriend1")));
        Assert.Contains("label labelScore: 1,200", Screen());
        Ok(UIStandIn.Tap("StageEnter/OnClose"));   // closes the entry and its ranking
        Ok(host.RunUntil(() => Object.FindObjectOfType<UI_StageEnter>() == null && Object.FindObjectOfType<UI_StageRanking>() == null));
        lock (state) state.Player.stages[0].bestClearingTypeEver = 1;
        Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_USER_GAME_DATA_SCENARIO_MODE_REQ, ePacketOpcode.GC_USER_GAME_DATA_SCENARIO_MODE_RES, new cCG_USER_GAME_DATA_SCENARIO_MODE_REQ());
        Ok(host.RunUntil(() => Singleton<PlayDataManager>.Instance.IsCleardStage(1)));
        Ok(UIStandIn.Tap("OnRanking"));
        Ok(host.RunUntil(() => UIStandIn.Tap("OnTabScenFriendProgressRanking")));
        Ok(host.RunUntil(() => Object.FindObjectsOfType<UILabel>().Any(l => l.transform.parent.name.StartsWith("sprStageClearSlot") && l.text == "1")));
    }

    // A player past the first stage meets the platform's notice (the image popup, "hide today"
    // kept) and then the attendance calendar with its days; the event button shows its "new" badge
    // and opens the board, where a mission reward is claimed through the platform; the two
    // public-notice pushes run in the scenario lobby's line-notice ticker.
    [Fact]
    public void EventsAttendanceNoticesAndLineNotice()
    {
        var given = new StandInServers.ServerState();
        given.Player.stages[0].bestClearingTypeEver = 3;
        given.Player.items[101] = 3;   // the in-app event's 3 rage potions
        using var host = Lobby("Eventful", out var state, given);
        Ok(host.RunUntil(() => Object.FindObjectOfType<UI_EventImagePopup>() != null) && UIStandIn.Tap("OnTodayClose"));
        Assert.NotEqual("0", PlayerPrefs.GetString("EventImagePopup", "0"));
        // Then the new attendance day opens the calendar by itself.
        Ok(host.RunUntil(() => Screen().Contains("label _LabelDailyNumber: 7") && Label("_LabelRewardName")?.text == Singleton<GameDataManager>.Instance.itemDataHandler.GetItemData(2).name));
        Ok(UIStandIn.Tap("OnClickClose"));
        var events = Singleton<NetDataManager>.Instance.ClientEvent;
        Ok(host.RunUntil(() => events.missionevent.Count > 0 && Screen().Contains("label newEvent: NEW")));
        host.Frames(5);
        Ok(UIStandIn.Tap("buttonEvent"));
        // The board's last row is the mission event.
        Ok(host.RunUntil(() => UIStandIn.Tap("_OriginSlot(Clone)")));
        Ok(host.RunUntil(() => Label("_LabelContent")?.text == "Clear stage 1" && UIStandIn.Tap("_ReceiveButton")));
        Ok(host.RunUntil(() => state.Player.receivedEvents.Contains(11) && Screen().Contains("tap _ComplateButton (disabled)")));
        lock (state) Assert.Contains(state.Player.mails, m => m.msg == "event 11" && m.itemid == 2 && m.itemcount == 10);   // the mission's reward, in the mailbox
        lock (state) Assert.Contains(state.Player.mails, m => m.msg == "attendance" && m.itemid == 2 && m.itemcount == 10); // and day 1's attendance reward
        Ok(UIStandIn.Tap("OnClickClose"));
        host.Frames(5);
        // The board's second row is the in-app event: its banner, progress and ready reward; its shop slot leaves for the support-item shop.
        Ok(UIStandIn.Tap("_OriginSlot(Clone)#2"));
        Ok(host.RunUntil(() => Screen() is var s && s.Contains("label _LabelTitle: Stand-in potions") && s.Contains("label _LabelCount: (3 / 3)") && s.Contains("label _LabelReward: " + Singleton<GameDataManager>.Instance.itemDataHandler.GetItemData(2).name + " x20") && UIStandIn.Tap("_ReceiveButton")));
        Ok(host.RunUntil(() => state.Player.receivedEvents.Contains(21) && Screen().Contains("tap _ComplateButton (disabled)") && UIStandIn.Tap("OnClickMoveShop")));
        Ok(host.RunUntil(() => Singleton<UIManager>.Instance.GetUI("ShopScenarioItem") != null && Singleton<UIManager>.Instance.GetUI("OperationalEvents") == null) && UIStandIn.Tap("OnClickClose"));
        host.Frames(5);
        Ok(UIStandIn.Tap("OnClickClose"));
        host.Frames(5);
        Ok(host.RunUntil(() => UIStandIn.Tap("OnClickScenarioEnter")));
        Ok(host.RunUntil(() => Object.FindObjectOfType<UI_LineNotice>() != null && Time.timeScale == 1f));
        host.Server.Notify((int)ePacketOpcode.GC_PUBLIC_NOTICE_STAGE_CLEARING_RESULT_MARK_COMPLETED_NFY, new { playerName = "StandInFriend1", stageGuid = 1 });
        host.Server.Notify((int)ePacketOpcode.GC_PUBLIC_NOTICE_THEME_CLEARING_RESULT_MARK_COMPLETED_NFY, new { playerName = "StandInFriend2", themeGuid = 1 });
        var pub = Singleton<GameDataManager>.Instance.publicNoticeDataHandler;
        string stage = pub.GetText((int)EPublicNoticeType.StageClearResultMarkCompleted, "StandInFriend1", Singleton<GameDataManager>.Instance.StageTable.GetStageData(1).name);
        string theme = pub.GetText((int)EPublicNoticeType.ThemeClearResultMarkCompleted, "StandInFriend2", 1);
        Ok(host.RunUntil(() => Label("labelNotifyMessage")?.text == stage || Label("labelNotifyMessage")?.text == theme));
    }

    // Options > account: the signed-up player is linked to the IDP; logging out shows "link",
    // logging in again (CG_VALRARIX_LOGIN_REQ) finds the IDP id held by another game account,
    // which is offered for switching; confirming with the typed word links it (CG_VALRARIX_MAPPING_REQ)
    // and the game restarts at the title, playing that account.
    [Fact]
    public void IdpLogoutLoginSwitchAndLink()
    {
        using var host = Lobby("Linked", out var state);
        var text = Singleton<GameDataManager>.Instance.textDataHandler;
        Ok(host.RunUntil(() => UIStandIn.Tap("OnSetting")));
        Ok(host.RunUntil(() => UIStandIn.Tap("OnNotify_CHangeTabInfo")));
        Ok(host.RunUntil(() => Label("labelVALRARIX_Connect")?.text == text.GetText(3132)));
        Ok(UIStandIn.Tap("OnNotify_VALRARIX"));
        Ok(host.RunUntil(() => Label("labelVALRARIX_Connect").text == text.GetText(3131)));
        lock (state) state.Accounts[7] = new StandInServers.PlayerState { userIdx = 7, created = true, playerName = "Other7", lmid = state.Player.lmid };
        Ok(UIStandIn.Tap("OnNotify_VALRARIX"));
        Ok(host.RunUntil(() => Label("labelUserName")?.text == "Other7"));
        Ok(Sent(host, ePacketOpcode.CG_VALRARIX_LOGIN_REQ));
        Ok(Label("labelHigestChapter").text == text.GetText(519, 0));   // Other7's furthest stage (none cleared)
        Ok(UIStandIn.Tap("OnClickYes"));
        Ok(host.RunUntil(() => UIStandIn.Type("inputText", text.GetText(54))));
        // The confirm form: the input with yes and no, without the notice's button.
        Ok(Object.FindObjectOfType<UI_SwitchAccountMessageBox>().GetComponentsInChildren<UIButton>().Select(b => b.name).SequenceEqual(new[] { "OnClickYes", "OnClickNo" }));
        Ok(UIStandIn.Tap("OnClickYes"));
        Ok(host.RunUntil(() => Label("uiMessageLabel")?.text == Message(1601)));
        Ok(Sent(host, ePacketOpcode.CG_VALRARIX_MAPPING_REQ) && state.Devices.ContainsValue(7));
        Ok(UIStandIn.Tap("OnClickOk"));
        Ok(host.RunUntil(() => Application.loadedLevelName == "Title" && Object.FindObjectOfType<UI_Title>() != null));
        // The next login answers the linked account.
        // The restart begins the platform login again, and the title's start begins it once more; a tap before the first has
        // logged in lets the patch read the config that the second is reloading (as a quick tap on a device would).
        Ok(host.RunUntil(() => BenzeneManager.Instance.IsDeviceLogin && UIStandIn.Tap("TouchToStart")));
        Ok(host.RunUntil(() => LoginTests.InLobby() && Singleton<PlayDataManager>.Instance.UserData.playerName == "Other7"));
    }

}
