using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The lobby hub, shop, gacha, quests and regenerating currencies, each from the
// start (sign-up or login) by taps, against the stand-in servers.
public class LobbyTests
{
    static GameHost Lobby(out StandInServers.ServerState state) => LoginTests.SignUpToLobby("Hero1", out state, setup: p => p.ruby = 1000);

    // A new start of the program on the same device save and server: logs in to the lobby.
    internal static GameHost Relogin(GameHost old, StandInServers.ServerState state)
    {
        string save = old.SaveDir;
        old.Dispose();
        var host = new GameHost(save, true, state) { Out = TextWriter.Null };
        host.Start();
        Assert.True(host.RunUntil(() => UIStandIn.Tap("TouchToStart")));
        Assert.True(host.RunUntil(LoginTests.InLobby));
        return host;
    }

    // Stages 1 and 2 cleared: the lobby tutorial is over and the gacha is open.
    static void ClearTwoStages(StandInServers.ServerState state)
    {
        lock (state)
        {
            state.Player.stages[0].bestClearingTypeEver = 1;
            state.Player.stages.Add(new StandInServers.UnlockedStage { stageGuid = 2, bestClearingTypeEver = 1 });
            state.Player.stages.Add(new StandInServers.UnlockedStage { stageGuid = 3 });
        }
    }

    internal static string Label(string name) => Object.FindObjectsOfType<UILabel>().Where(l => l.name == name && l.gameObject.activeInHierarchy).Select(l => l.text).LastOrDefault();
    static string Label(Component view, string name) => view.GetComponentsInChildren<UILabel>().Where(l => l.name == name).Select(l => l.text).FirstOrDefault();
    static bool Sent(GameHost host, ePacketOpcode op) { lock (host.Server.State) return host.Server.Received.Any(r => r.opcode == (int)op); }

    [Fact]
    public void LobbyShowsServerDataSwitchesModesAndOpensDailyEvents()
    {
        var host = Lobby(out var state);
        try
        {
            Assert.Equal("1,000", Label("labelRubyCount"));
            Assert.Contains("1", Label("_StageNumber"));
            Assert.True(GameObject.Find("Lobby/Scenario/_ArrayScroll_2").activeSelf); // 5 scrolls fill the 3 icons
            var lobby = Object.FindObjectOfType<GameModeLobby>();
            Assert.Equal(string.Format(GameDataManager.Instance.textDataHandler.GetText(78009), 3), Label("_CloseMessage"));   // castle defense opens at stage 3
            Assert.True(host.RunUntil(() => UIStandIn.Tap("OnTouch"), 600)); // the lobby tutorial's guide box
            // Locked content names the stage that opens it; its popup closes by its own tween.
            foreach (var (button, popup) in new[] { ("OnClickDeactivateDefenseEnter", "LockDefenseChallenge"), ("OnClickDeactivateScoreChallengeEnter", "LockScoreChallenge"), ("dailyTaskSimpleViewer", "LockDailyTask") })
            {
                Assert.True(UIStandIn.Tap(button));
                Assert.True(host.RunUntil(() => Singleton<UIManager>.Instance.GetUI<UI_LockContent>(popup) != null));
                host.Frames(15);
                Assert.True(UIStandIn.Tap("OnClickClose"));
                Assert.True(host.RunUntil(() => Singleton<UIManager>.Instance.GetUI<UI_LockContent>(popup) == null, 60));
            }
            Assert.True(UIStandIn.Tap("OnClickBossEnter"));
            Assert.True(host.RunUntil(() => lobby.CurrentMode == GameModeLobby.LobbyMode.BossLobby && !lobby.IsMoving, 600));

            // A later start, after the tutorial, with the platform's weekly attendance event.
            ClearTwoStages(state);
            host = Relogin(host, state);
            Assert.True(host.RunUntil(() => Sent(host, ePacketOpcode.CG_USER_GAME_DATA_SIMPLE_REQ)));
            Assert.True(host.RunUntil(() => UIStandIn.Tap("OnTodayClose"))); // the notice popup comes first
            Assert.True(host.RunUntil(() => Singleton<UIManager>.Instance.GetUI<UI_DailyEvents>() != null));
            var days = Singleton<UIManager>.Instance.GetUI<UI_DailyEvents>().GetComponentsInChildren<UILabel>().Where(l => l.name == "_LabelDailyNumber").Select(l => l.text);
            Assert.Equal(new[] { "1", "2", "3", "4", "5", "6", "7" }, days.OrderBy(d => d).ToArray()); // the event's 7 days
            lock (state) Assert.Single(state.Player.mails, m => m.itemid == 2 && m.itemcount == 10);              // today's (day 1) reward, mailed once
            // The next day of the servers' clock is the second day attended: the calendar shows day 2's reward granted, mailed.
            StandInServers.ServerClock.Source = () => UnityEngine.StandIn.EngineLoop.Now.AddDays(1);
            host = Relogin(host, state);
            Assert.True(host.RunUntil(() => UIStandIn.Tap("OnTodayClose")));
            Assert.True(host.RunUntil(() => Object.FindObjectsOfType<UI_DailyEventsSlot>().Any(x => x._LabelDailyNumber.text == "2" && x._CheckRewardEffect.activeSelf)));
            lock (state) Assert.Equal(2, state.Player.mails.Count(m => m.msg == "attendance"));
        }
        finally { host.Dispose(); }
    }

    [Fact]
    public void ShopBuysForRubyAndCashPurchaseIsUnpaid()
    {
        var host = LoginTests.SignUpToLobby("Hero1", out var state, setup: p => { p.ruby = 1000; p.itemTutorialStep = 4; });   // the item guides done: the items open
        try
        {
            Assert.True(host.RunUntil(() => UIStandIn.Tap("OnTouch"), 600));
            Assert.True(UIStandIn.Tap("OnShop"));
            // The item shop's in-app event (the stand-in's shoptype 3) counts down on its button; the gacha's shows none.
            Assert.True(host.RunUntil(() => Singleton<NetDataManager>.Instance.ClientEvent.inAppEvent.Select(e => e.enddate - System.DateTime.UtcNow).Any(left => GameObject.Find("Shop/_slotInfo_2/_LabelEventRemainTime")?.GetComponent<UILabel>().text == Singleton<GameDataManager>.Instance.textDataHandler.GetText(2352, left.Days, left.Hours, left.Minutes))));
            Assert.Null(GameObject.Find("Shop/_slotInfo_1/_LabelEventRemainTime"));
            // The gold shop lists the store's gold items of its first tab (item 1); the scroll shop its
            // scroll row, which is sold only to a player without scrolls.
            Assert.True(host.RunUntil(() => UIStandIn.Tap("OnShopGold")));
            host.Frames(5);
            var store = Singleton<GameDataManager>.Instance.storeDataHandler.GetDataList();
            Assert.Equal(store.Count(d => d.type == StoreItemType.SupportItem && d.typeVal1 == 1), Object.FindObjectsOfType<UI_ShopSupportItemSlot>().Length);
            Assert.True(UIStandIn.Tap("OnClickBack"));
            Assert.True(host.RunUntil(() => UIStandIn.Tap("OnShopScroll")));
            Assert.True(host.RunUntil(() => Label("LabelRubyPrice") == store.First(d => d.type == StoreItemType.Heart).price.ToString()));
            Assert.True(UIStandIn.Tap("OnClickBuy"));
            string haveScrolls = Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(36);
            Assert.True(host.RunUntil(() => Object.FindObjectsOfType<UILabel>().Any(l => l.text == haveScrolls)));
            Assert.True(UIStandIn.Tap("OnClickBack"));
            Assert.True(host.RunUntil(() => UIStandIn.Tap("Shop/_slotInfo_2/_UIButton"))); // item shop
            Assert.True(host.RunUntil(() => UIStandIn.Tap("_Button")));                    // the lightning, 10 ruby
            Assert.True(host.RunUntil(() => UIStandIn.Tap("OnClickBuy")));
            Assert.True(host.RunUntil(() => Label("labelRubyCount") == "990"));
            Assert.True(Sent(host, ePacketOpcode.CG_PURCHASE_STORE_ITEM_REQ));
            Assert.Equal("1", Label(Singleton<UIManager>.Instance.GetUI<UI_CommonReceiveItem>("CommonReceiveItem"), "labelCount")); // the received item
            lock (state) Assert.Equal(990, state.Player.ruby);

            Assert.True(UIStandIn.Tap("OnClickBack"));
            Assert.True(host.RunUntil(() => UIStandIn.Tap("Shop/_slotInfo_0/_UIButton"))); // ruby shop: cash items
            Assert.True(host.RunUntil(() => UIStandIn.Tap("originUI_ShopRubySlot(Clone)")));
            Assert.True(host.RunUntil(() => UIStandIn.Tap("OnClickBuy")));
            string failed = Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(MessageData.ePURCHASE_FAIL);
            Assert.True(host.RunUntil(() => Label("uiMessageLabel") == failed));
            Assert.Contains(BenzenePluginStandIn.Instance.Purchases, p => p.StartsWith("ruby_")); // a Ruby row's product id
            lock (state) Assert.Equal(990, state.Player.ruby);
            // Paid (the billing switch only a test sets): the game server grants the row once billing recorded it.
            BenzenePluginStandIn.BillingPaid = true;
            try
            {
                Assert.True(UIStandIn.Tap("OnClickOk"));
                Assert.True(host.RunUntil(() => UIStandIn.Tap("originUI_ShopRubySlot(Clone)")));
                Assert.True(host.RunUntil(() => UIStandIn.Tap("OnClickBuy")));
                Assert.True(host.RunUntil(() => { lock (state) return state.Player.ruby == 990 + 330; }));   // the tapped row, StoreData 2
            }
            finally { BenzenePluginStandIn.BillingPaid = false; }
            lock (state) Assert.Empty(state.Player.paidProducts);

            // Too little ruby: the next start has 3, the item costs 10.
            lock (state) { state.Player.ruby = 3; state.Player.items[1] = 150; }   // and 150 gold (item 1)
            ClearTwoStages(state);
            host = Relogin(host, state);
            Assert.True(host.RunUntil(() => UIStandIn.Tap("OnShop")));
            // The iron armour costs 100 gold: bought once, the second buy offers the gold shop.
            Assert.True(host.RunUntil(() => UIStandIn.Tap("OnShopGold")) && host.RunUntil(() => UIStandIn.Tap("OnIronArmor")) && host.RunUntil(() => UIStandIn.Tap("OnClickBuy")) && host.RunUntil(() => UIStandIn.Tap("OnClickYes")));
            Assert.True(host.RunUntil(() => Singleton<PlayDataManager>.Instance.UserData.GetPlayerCurrency(ItemType.Gold) == 50 && UIStandIn.Tap("OnClick_Close")));
            lock (state) Assert.Equal(50, state.Player.ItemCount(1));
            Assert.True(host.RunUntil(() => UIStandIn.Tap("OnClickBuy")) && host.RunUntil(() => UIStandIn.Tap("OnClickYes")));
            Assert.True(host.RunUntil(() => Label("uiMessageLabel") == Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage((int)MESSAGE.STORE_GOLD_GOTO_GOLD_SHOP_MSG_34)));
            Assert.True(UIStandIn.Tap("OnClickYes") && UIStandIn.Tap("OnClickBack"));
            Assert.True(host.RunUntil(() => UIStandIn.Tap("Shop/_slotInfo_2/_UIButton")));
            Assert.True(host.RunUntil(() => UIStandIn.Tap("_Button")));
            Assert.True(host.RunUntil(() => UIStandIn.Tap("OnClickBuy")));
            string notEnough = Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(14);
            Assert.True(host.RunUntil(() => Label("uiMessageLabel") == notEnough));
        }
        finally { host.Dispose(); }
    }

    [Fact]
    public void QuestListShowsAchievementsAndFinishedOneIsClaimed()
    {
        using var host = Lobby(out var state);
        Assert.True(host.RunUntil(() => Sent(host, ePacketOpcode.CG_ACHIEVEMENT_LIST_REQ)));
        Assert.True(host.RunUntil(() => UIStandIn.Tap("OnTouch"), 600));
        // The server reports achievement 3 (20 stage clears, 3 scrolls) as done.
        lock (state) { var a = state.Player.achievements.Single(x => x.achievementGuid == 3); a.achievementValue = 20; a.bDone = true; }
        host.Server.Notify((int)ePacketOpcode.GC_ACHIEVEMENT_LIST_UPDATED_NFY, new { AchievementInfoList = state.Player.achievements });
        host.Frames(10);
        Assert.True(UIStandIn.Tap("OnQuest"));
        Assert.True(host.RunUntil(() => Object.FindObjectsOfType<UIQuestItemRenderer>().Any(r => r._achievementInfo?.packetData?.achievementGuid == 3)));
        Assert.True(host.RunUntil(() => UIStandIn.Tap("ButtonReceive")));
        Assert.True(host.RunUntil(() => Singleton<UIManager>.Instance.GetUI<UI_RewardPopup>() != null));
        Assert.True(Sent(host, ePacketOpcode.CG_ACHIEVEMENT_REWARD_REQ));
        var popup = Singleton<UIManager>.Instance.GetUI<UI_RewardPopup>();
        Assert.True(host.RunUntil(() => popup.GetComponentsInChildren<UILabel>().Where(l => l.name == "labelreceiveCount").Select(l => l.text).SequenceEqual(new[] { "+3" })));   // the slot alone, not its template
        lock (state) Assert.Equal(8, state.Player.scroll);
        Assert.True(Object.FindObjectsOfType<UIQuestItemRenderer>().First(r => r._achievementInfo?.packetData?.achievementGuid == 3)._achievementInfo.reciveReward);
        // A row's details open and close; the game-service login (on since sign-up) shows the platform's achievements button.
        Assert.True(UIStandIn.Tap("buttonDetailView_Open"));
        Assert.True(host.RunUntil(() => Object.FindObjectOfType<UIQuestDetail_Desc>() is { } d && d.labelDesc.text == GameDataManager.Instance.textDataHandler.GetText(d._achievementInfo.scriptData.explanationID, d._achievementInfo.scriptData.comparisonValue) && UIStandIn.Tap("buttonDetailView_Close")));
        Assert.True(host.RunUntil(() => Object.FindObjectOfType<UIQuestDetail_Desc>() == null));
        Assert.True(UIStandIn.Tap("OnNotify_ShowVALRARIXAchievements") && BenzenePluginStandIn.Instance.AchievementViews == 1);
        // The other tabs list their group's achievements only; close ends the view.
        static EAchieveClassType[] Rows() => Object.FindObjectsOfType<UIQuestItemRenderer>().Select(r => r._achievementInfo.scriptData.classType).ToArray();
        Assert.True(UIStandIn.Tap("OnNotify_CastleDefense"));
        Assert.True(host.RunUntil(() => Rows().Length == AchievementManager.Instance.castleDefenseList.Count && Rows().All(c => c == EAchieveClassType.CastleDefense)));
        Assert.True(UIStandIn.Tap("OnNotify_Challenge"));
        Assert.True(host.RunUntil(() => Rows().Length == AchievementManager.Instance.achievementList.Count && Rows().All(c => c == EAchieveClassType.Challenge)));
        Assert.NotEmpty(Rows());
        Assert.True(UIStandIn.Tap("OnNotify_Close"));
        Assert.True(host.RunUntil(() => Singleton<UIManager>.Instance.GetUI<UI_Quest>() == null));
        // Logged out of the game service (Options, Info), Quest hides the button.
        Assert.True(UIStandIn.Tap("OnSetting") && host.RunUntil(() => UIStandIn.Tap("OnNotify_CHangeTabInfo")) && UIStandIn.Tap("OnNotify_VALRARIX") && host.RunUntil(() => !Benzene.Instance.IsValrarixLogin));
        Assert.True(UIStandIn.Tap("OnQuest") && host.RunUntil(() => Singleton<UIManager>.Instance.GetUI<UI_Quest>() is { } q && !q.transform.Find("OnNotify_ShowVALRARIXAchievements").gameObject.activeSelf));
    }

    [Fact]
    public void GachaDrawsAndShowsTheItem()
    {
        var host = Lobby(out var state);
        try
        {
            Assert.True(host.RunUntil(() => Sent(host, ePacketOpcode.CG_GACHA_LIST_REQ)));
            ClearTwoStages(state);
            state.Random = new System.Random(1);   // draws by GachaData's probabilities: rows 1 and 4 come first
            host = Relogin(host, state);
            Assert.True(host.RunUntil(() => UIStandIn.Tap("OnShop")));
            Assert.True(host.RunUntil(() => UIStandIn.Tap("Shop/_slotInfo_1/_UIButton")));
            Assert.True(host.RunUntil(() => Singleton<GachaManager>.Instance.gachaInfo_NormalList.Count > 0));
            Assert.True(UIStandIn.Tap("gachaButton_Normal/button"));
            var gacha = Singleton<UIManager>.Instance.GetUI<UI_ShopGacha>();
            Assert.True(gacha.lockGacha);                         // the wheel spins
            Assert.True(host.RunUntil(() => !gacha.lockGacha, 1200)); // and stops
            Assert.True(Sent(host, ePacketOpcode.CG_GACHA_PURCHASE_REQ));
            var result = Singleton<UIManager>.Instance.GetUI<UI_CommonReceiveItem>("CommonReceiveItem");
            Assert.Equal("300", Label(result, "labelCount"));        // the first normal prize: 300 gold
            Assert.Equal("1,000", Label("labelRubyCount"));         // the first draw takes the new player's free ticket
            // The first premium prize is a hero card: the reply's gainedUnitList brings the castle-defense hero.
            result.DestroySelf();
            Assert.True(host.RunUntil(() => UIStandIn.Tap("gachaButton_Premium/button")));
            Assert.True(host.RunUntil(() => { lock (host.Server.State) return !gacha.lockGacha && host.Server.Received.Count(r => r.opcode == (int)ePacketOpcode.CG_GACHA_PURCHASE_REQ) == 2; }, 1200));
            Assert.True(host.RunUntil(() => Singleton<NetDataManager>.Instance.CastleDefense.unitArray.Any(u => u != null && u.unitNo == 1 && u.unitType == (int)DefUnitType.Hero)));
            // Its growth view plays the card's GetStart clip, whose event shows the new mark ("NEW") and starts the gain; then it closes.
            var growth = Singleton<UIManager>.Instance.GetUI<UI_CastleDefenseUnitGrowth>("CastleDefenseUnitGrowth");
            Assert.True(host.RunUntil(() => growth.objectNew.activeSelf && growth.objectNew.GetComponentInChildren<UILabel>()?.text == "NEW" && growth.labelExp.text == "0/100"));
            Assert.True(host.RunUntil(() => growth == null));
            // A draw on a currency row (GachaData row 7, 20 rubies) names its prize, which the result view shows.
            lock (state) state.Random = new System.Random(4);   // 8159 of the premium rows' 10000: row 7
            Assert.True(host.RunUntil(() => UIStandIn.Tap("gachaButton_Premium/button")));
            Assert.True(host.RunUntil(() => { lock (host.Server.State) return !gacha.lockGacha && host.Server.Received.Count(r => r.opcode == (int)ePacketOpcode.CG_GACHA_PURCHASE_REQ) == 3; }, 1200));
            Assert.Equal("20", Label(Singleton<UIManager>.Instance.GetUI<UI_CommonReceiveItem>("CommonReceiveItem"), "labelCount"));
            // A reset (the shop's reset request; its animation is the view's) is charged the reset ticket's store price (20 of
            // the 960 left) and starts the counts again; short of it, it is refused.
            Assert.True(Singleton<GachaManager>.Instance.Send_GachaList());
            Assert.True(host.RunUntil(() => state.Player.ruby == 940 && state.Player.purchaseCount + state.Player.premiumPurchaseCount == 0));
            lock (state) state.Player.ruby = 10;
            Assert.True(Singleton<GachaManager>.Instance.Send_GachaList());
            Assert.True(host.RunUntil(() => Label("uiMessageLabel") == Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(1612)));   // GACHA_NOT_ENOUGH_RUBY
            Assert.Equal(10, state.Player.ruby);
        }
        finally { host.Dispose(); }
    }

    [Fact]
    public void GachaResetScrollsInTheNewListAndADrawFollows()
    {
        var host = Lobby(out var state);
        try
        {
            ClearTwoStages(state);
            host = Relogin(host, state);
            Assert.True(host.RunUntil(() => UIStandIn.Tap("OnShop")));
            Assert.True(host.RunUntil(() => UIStandIn.Tap("Shop/_slotInfo_1/_UIButton")));
            Assert.True(host.RunUntil(() => Singleton<GachaManager>.Instance.gachaInfo_NormalList.Count > 0));
            int lists() { lock (state) return host.Server.Received.Count(r => r.opcode == (int)ePacketOpcode.CG_GACHA_LIST_REQ); }
            int before = lists();
            Assert.True(UIStandIn.Tap("gachaButton_Reset/button"));
            var gacha = Singleton<UIManager>.Instance.GetUI<UI_ShopGacha>();
            Assert.True(gacha.lockGacha && gacha.gachaResetAnim_Normal.isPlay);          // the lists scroll
            Assert.True(host.RunUntil(() => !gacha.lockGacha, 1200));                   // and stop on the new list
            Assert.Equal(before + 1, lists());
            Assert.True(UIStandIn.Tap("gachaButton_Normal/button"));                    // the buttons answer again
            Assert.True(host.RunUntil(() => Sent(host, ePacketOpcode.CG_GACHA_PURCHASE_REQ), 1200));
        }
        finally { host.Dispose(); }
    }

    [Fact]
    public void DailyTaskViewListsTheDayTasksAndCloses()
    {
        var host = Lobby(out var state);
        try
        {
            // The server's daily tasks: 1 (the main task, 3 clears of 3) and 2 (a row).
            lock (state)
            {
                state.Player.achievements.RemoveAll(a => a.achievementGuid <= 2);
                state.Player.achievements.AddRange(new[] { new StandInServers.AchievementInfo { achievementGuid = 1, achievementValue = 3 }, new StandInServers.AchievementInfo { achievementGuid = 2 } });
            }
            ClearTwoStages(state);
            host = Relogin(host, state);
            Assert.True(host.RunUntil(() => AchievementManager.Instance.dailyList.Count == 2 && Singleton<PlayDataManager>.Instance.GetOpenFx_DailyQuest() != 0)); // after the lobby shows it open
            Assert.True(host.RunUntil(() => UIStandIn.Tap("dailyTaskSimpleViewer")));
            Assert.True(host.RunUntil(() => Singleton<UIManager>.Instance.GetUI<UI_DailyTask>() != null));
            host.Frames(5);
            var view = Singleton<UIManager>.Instance.GetUI<UI_DailyTask>();
            var rows = view.GetComponentsInChildren<UIDailyTaskItemRenderer>();
            Assert.Equal(Singleton<GameDataManager>.Instance.textDataHandler.GetText(94002), Assert.Single(rows).labelName.text);
            Assert.Equal("< 3 / 3 >", Label(view, "labelTaskProgress"));
            Assert.True(UIStandIn.Tap("OnNotify_Close"));
            Assert.True(host.RunUntil(() => Singleton<UIManager>.Instance.GetUI<UI_DailyTask>() == null));
            // With every daily task done, the server's push and the next start's list each send the all-clear analytics event.
            string allClear = "AdjustEventLog eventToken : k9skeh";   // BzAdjustEventToken.dailyTaskAllClear
            var log = new StringWriter(); BenzenePluginStandIn.Log = log;
            lock (state) { foreach (var a in state.Player.achievements.Where(x => x.achievementGuid <= 2)) { a.achievementValue = a.achievementGuid == 1 ? 3 : 1; a.bDone = true; } }
            host.Server.Notify((int)ePacketOpcode.GC_ACHIEVEMENT_LIST_UPDATED_NFY, new { AchievementInfoList = state.Player.achievements });
            Assert.True(host.RunUntil(() => log.ToString().Contains(allClear)));
            BenzenePluginStandIn.Log = log = new StringWriter();
            host = Relogin(host, state);
            Assert.True(host.RunUntil(() => log.ToString().Contains(allClear)));
            BenzenePluginStandIn.Log = null;
        }
        finally { host.Dispose(); }
    }

    [Fact]
    public void ScrollsAndSwordsRegenerateAndScheduleNotifications()
    {
        var host = Lobby(out var state);
        try
        {
            ClearTwoStages(state);
            // 3 of GameConstant's 5 each; the next scroll and sword are 30 s away (its interval is 600 s).
            lock (state) { state.Player.scroll = 3; state.Player.defSword = 3; state.Player.scrollRegenFrom = state.Player.defSwordRegenFrom = StandInServers.ServerClock.Now.AddSeconds(30 - 600); }
            host = Relogin(host, state);
            var notes = BenzenePluginStandIn.Instance.Notifications;
            Assert.Contains(notes, n => n.StartsWith((int)LocalNotificationReservedType.FullScroll + "|" + (int)LocalNotificationType.LN_FullScroll + "|"));
            Assert.Contains(notes, n => n.StartsWith((int)LocalNotificationReservedType.FullSword + "|" + (int)LocalNotificationType.LN_FullSword + "|"));
            Assert.Equal(3, ScrollManager.Instance.scroll);
            Assert.Equal(3, CastleDefenseManager.Instance.GetSword());
            int before = notes.Count;
            Assert.InRange(ScrollManager.Instance.GetRemainTime(), 1, 30);
            Assert.True(host.RunUntil(() => ScrollManager.Instance.scroll == 4 && CastleDefenseManager.Instance.GetSword() == 4, 2400));
            Assert.True(ScrollManager.Instance.GetRemainTime() > 500); // the next one starts a full interval
            Assert.True(notes.Count > before);                         // and the full-time notices are set again
        }
        finally { host.Dispose(); }
    }

    // In the scenario lobby the global menu's scroll timer shows below 5 scrolls and hides with them when the fifth comes.
    [Fact]
    public void MenuHidesTheScrollTimerAtFullScrolls()
    {
        var host = Lobby(out var state);
        try
        {
            ClearTwoStages(state);
            lock (state) { state.Player.scroll = 4; state.Player.scrollRegenFrom = StandInServers.ServerClock.Now.AddSeconds(30 - 600); }
            host = Relogin(host, state);
            Assert.True(host.RunUntil(() => UIStandIn.Tap("OnClickScenarioEnter")));
            var timer = Object.FindObjectOfType<UI_GlobalMenu>().labelScrollSoldierChargeTime;
            Assert.True(host.RunUntil(() => timer.gameObject.activeInHierarchy && timer.text.StartsWith("00:0")));
            Assert.True(host.RunUntil(() => ScrollManager.Instance.scroll == 5, 2400));
            host.Frames(2);
            Assert.False(timer.gameObject.activeInHierarchy);
        }
        finally { host.Dispose(); }
    }

    // Castle defense's closed message sits in its locked look; once the clears (ModeTests' main lobby, stages 1-5)
    // open the mode and the lobby's content-open effect has played, the button is active and the message is gone.
    [Fact]
    public void CastleDefenseOpensWithoutItsClosedMessage()
    {
        using var host = ModeTests.ToMainLobby(out _);
        Assert.Null(Label("_CloseMessage"));
    }
}
