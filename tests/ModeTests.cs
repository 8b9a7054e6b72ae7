using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The castle-defense, boss and score-challenge sub-lobbies, opened from the lobby by taps, and
// the rules of their stages through the game's own classes.
public class ModeTests
{
    // The player has cleared stages 1..(n-1) on the server (n unlocked), which opens the modes by
    // GameConstant's activation stage order numbers; stage 3 opened the knight (StageData newheroopen 201)
    // and the castle has the default gate and an archer. The client fetches its data again as after a
    // stage, then visits the scenario lobby and comes back, which plays the lobby's content-open effects.
    internal static GameHost ToMainLobby(out StandInServers.ServerState state, int n = 6, int heroSlot = 1, System.Action<StandInServers.PlayerState> more = null)
    {
        var host = LoginTests.SignUpToLobby("Hero1", out state, setup: p => p.ruby = 1000);
        OpenModes(host, state, n, heroSlot, more);
        return host;
    }
    // The same for the account a device already signed up (a second device's).
    static void OpenModes(GameHost host, StandInServers.ServerState state, int n = 6, int heroSlot = 1, System.Action<StandInServers.PlayerState> more = null)
    {
        Assert.True(host.RunUntil(() => UIStandIn.Tap("OnTouch")));   // the lobby tutorial's box
        lock (state)
        {
            for (int g = 1; g <= n; g++)
            {
                var s = state.Player.Stage(g);
                if (s == null) state.Player.stages.Add(s = new StandInServers.UnlockedStage { stageGuid = g });
                if (g < n) s.bestClearingTypeEver = 1;
            }
            state.Player.units.Add(new StandInServers.CastleDefenseUnit { unitNo = 1, unitType = (int)DefUnitType.Hero, slot = heroSlot });   // beside the sign-up's default gate
            state.Player.units.Add(new StandInServers.CastleDefenseUnit { unitNo = 5, unitType = (int)DefUnitType.Archer, slot = 31 });
            more?.Invoke(state.Player);
        }
        int before = host.Server.Requests;
        Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_USER_GAME_DATA_SCENARIO_MODE_REQ, ePacketOpcode.GC_USER_GAME_DATA_SCENARIO_MODE_RES, new cCG_USER_GAME_DATA_SCENARIO_MODE_REQ());
        Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_USER_GAME_DATA_CASTLE_DEFENSE_REQ, ePacketOpcode.GC_USER_GAME_DATA_CASTLE_DEFENSE_RES, new cCG_USER_GAME_DATA_CASTLE_DEFENSE_REQ());
        Assert.True(host.RunUntil(() => host.Server.Requests >= before + 2 && Singleton<PlayDataManager>.Instance.IsCleardStage(n - 1)
            && Singleton<NetDataManager>.Instance.CastleDefense.unitArray.Length >= 3));
        host.Frames(5);
        Singleton<SceneManager>.Instance.LoadSceneByName(Singleton<SceneManager>.Instance.settingVariable.lobbySceneName);
        host.Frames(5);
        Assert.True(host.RunUntil(() => LoginTests.InLobby() && In(GameModeLobby.LobbyMode.MainLobby)));
        host.Frames(30);
        Assert.True(host.RunUntil(() => UIStandIn.Tap("OnClickScenarioEnter")));
        Assert.True(host.RunUntil(() => In(GameModeLobby.LobbyMode.ScenarioLobby)));
        Assert.True(host.RunUntil(() => UIStandIn.Tap("OnModeSelect")));
        Assert.True(host.RunUntil(() => In(GameModeLobby.LobbyMode.MainLobby) && Singleton<PlayDataManager>.Instance.GetOpenFx_ScoreChallenge() != 0
            && Singleton<UIManager>.Instance.GetUI("LobbyInputBlock") == null));
    }

    // Opens a deck view (barracks or boss deck), closes its first-visit box and drags the knight onto the first slot.
    static void PlaceKnight(GameHost host, string deckButton)
    {
        Assert.True(UIStandIn.Tap(deckButton));
        host.Frames(60);
        host.RunUntil(() => UIStandIn.Tap("OnTouch"), 30); host.Frames(30);
        Assert.True(UIStandIn.Drag("Unit_1", "Active_1", host.Frame));
        host.Frames(10);
    }

    // Taps the lobby's button of a mode, waits for the camera path to end in that sub-lobby and closes
    // the mode's first tutorial box.
    static GameHost ToMode(string button, GameModeLobby.LobbyMode mode, out StandInServers.ServerState state, int heroSlot = 1, System.Action<StandInServers.PlayerState> more = null)
    {
        var host = ToMainLobby(out state, heroSlot: heroSlot, more: more);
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

    static string Message(int id) => Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(id);
    static string ShownMessage() { var m = Object.FindObjectsOfType<UI_MessageBox>().FirstOrDefault(x => x.gameObject.activeInHierarchy); return m == null ? null : m.uiMessageLabel.text; }

    // The barracks equip the knight (dragged onto the first hero slot; the deck cost within its maximum is not red) and the first back key closes them; the knight's info shows no level-up
    // buttons short of its level's exp until mailed cards of the held knight add that exp (DefUnitLevelData); the level-up then checks stones
    // (too few: message 124), then rubies, asks, and sends LEVEL_MAX_UP, which spends the exp; the growth view's own buttons level it up
    // again (stones: too few, then mailed ones); each level-up adds the exp it spent to the legion, whose level-up popup shows and
    // closes by its hide tween (the second with a new grade); the league ranking shows; the round's end (the stand-in's clock) keeps its record in the
    // lobby and ranking until its reward, which pays its rank; the new round has no record.
    [Fact]
    public void CastleDefenseBarracksRankingAndLevelUp()
    {
        using var host = ToMode("OnClickCastleDefenseEnter", GameModeLobby.LobbyMode.CastleDefenseLobby, out var state, heroSlot: 0,
            more: p => { p.leagueNo = 1; p.cdScore = 777; });
        Assert.True(Sent(host, ePacketOpcode.CG_CASTLE_DEFENSE_TOTAL_RANKING_INFO_REQ));
        Assert.True(UIStandIn.Tap("OnTooltip_WeekBuff"));   // the week buff's text (DefWeeklyBuffData) with its value, 10 shown as 10 %, above its races
        Assert.Contains("+10%\n", Object.FindObjectOfType<UI_Tooltip>().label.text);
        // The week buff's icon, then one per race of the week (DefWeeklyBuffRaceData); the lobby's debug touch readout is not shown.
        string[] WeekIcons() => Object.FindObjectOfType<UI_CastleDefenseLobby>()._OriginWeekBuff.transform.parent.GetComponentsInChildren<UISprite>().Where(x => x.gameObject.activeSelf && x.name != "Back").Select(x => x.spriteName).ToArray();
        var weekIcons = Singleton<GameDataManager>.Instance.DefWeeklyBuffRaceDataHandler.GetData(Singleton<NetDataManager>.Instance.CastleDefense.weekBuffRaceID).icons.Prepend(Singleton<NetDataManager>.Instance.CastleDefense.weeklyBuffData.icon).ToArray();
        Assert.Equal(weekIcons, WeekIcons());
        Assert.DoesNotContain("Press: False", ScreenTests.Screen());
        Assert.True(UIStandIn.Tap("OnClickRanking"));
        Assert.True(host.RunUntil(() => Object.FindObjectOfType<UI_CastleDefenseRanking>() != null));
        host.Frames(30);
        var ranking = Object.FindObjectOfType<UI_CastleDefenseRanking>();   // no league grade yet: the new legion's (level 1: CombatGradeData's bronze)
        Assert.Equal(("Lv.1", "브론즈 리그"), (ranking.labelLeagueLevel.text, ranking.labelLeagueGrade.text));
        Assert.Contains(Object.FindObjectsOfType<UICastleDefenseRankingSlot>(), x => x.labelName.text == "Hero1" && x.labelScore.text.Contains("777"));
        Assert.True(UIStandIn.Tap("OnNotify_OpenLeagueRewardView"));   // the league rewards (after their guide box), closed by their own control
        host.RunUntil(() => UIStandIn.Tap("OnTouch"), 30);
        Assert.True(UIStandIn.Tap("CastleDefenseLeagueRewardView/OnNotify_Close"));
        Assert.True(host.RunUntil(() => Object.FindObjectOfType<UI_CastleDefenseLeagueRewardView>() == null));
        Assert.True(UIStandIn.Tap("OnNotify_Close"));
        host.Frames(30);
        PlaceKnight(host, "OnClickBarracks");
        var cost = Object.FindObjectOfType<UICastleDefensePlayerInfo>().labelCost;   // the deck's cost, within its maximum, in the normal colour
        Assert.Equal(cost.colorNormal, cost.label.color);
        Assert.True(UIStandIn.Tap("Active_1"));
        host.Frames(30);
        var info = Object.FindObjectOfType<UI_UnitInfoSimpleView>();
        Assert.False(info.objLevelupRoot.activeSelf || info.labelTip.gameObject.activeSelf);   // short of exp: no level-up buttons
        void Mail(int item, int count) { long mail; lock (state) mail = state.AddMail(1, item, count).mail_idx;
            Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_MAIL_READ_REQ, ePacketOpcode.GC_MAIL_READ_RES, new cCG_MAIL_READ_REQ { mailIdx = mail }); }
        Mail(201, 3);   // three of the knight's cards (ItemData 201): the exp of levels 1 and 2
        Assert.True(host.RunUntil(() => Singleton<NetDataManager>.Instance.CastleDefense.unitArray.First(u => u != null && u.unitNo == 1).exp == 300));
        Assert.True(UIStandIn.Tap("Active_1") && UIStandIn.Tap("Active_1"));   // the card again: the view shows the buttons
        host.Frames(10);
        Assert.True(UIStandIn.Tap("btnLevelupStone"));
        host.Frames(10);
        Assert.Equal(Message(124), ShownMessage());
        Assert.True(UIStandIn.Tap("OnClickOk"));
        host.Frames(10);
        Assert.True(UIStandIn.Tap("btnLevelupRuby"));
        host.Frames(10);
        Assert.True(UIStandIn.Tap("OnClickYes"));
        Assert.True(host.RunUntil(() => Sent(host, ePacketOpcode.CG_CASTLE_DEFENSE_LEVEL_MAX_UP_REQ)));
        host.Frames(30);
        lock (state) Assert.Equal(990, state.Player.ruby);
        // The reply is applied: the new level cap and the ruby left.
        Assert.True(host.RunUntil(() => Singleton<PlayDataManager>.Instance.UserData.ruby == 990));
        var knight = Singleton<NetDataManager>.Instance.CastleDefense.unitArray.First(u => u != null && u.unitNo == 1);
        Assert.Equal((2, 2, 200), (knight.level, knight.levelMax, knight.exp));
        // The legion gains the 100 exp it spent, what its level 1 needs (DefCombatLevelData): its popup shows level 2, in the same grade (CombatGradeData).
        lock (state) Assert.Equal((2, 0, 1), (state.Player.legionLevel, state.Player.legionExp, state.Player.legionGrade));
        var up = Object.FindObjectOfType<UI_LegionLevelUp>();
        Assert.True(up != null && up.labelLevel.text == "2" && !up.objGradeUpFx.activeSelf && !up.labelGradeUp.transform.parent.gameObject.activeSelf);
        // The growth view plays the card's GetExp clip, whose event starts the gain: it shows the new level, then its buttons.
        var growth = Singleton<UIManager>.Instance.GetUI<UI_CastleDefenseUnitGrowth>("CastleDefenseUnitGrowth");
        host.RunUntil(() => UIStandIn.Tap("OnTouch"), 30);   // the guide box over it stops the time
        Assert.True(host.RunUntil(() => growth.labelUnitLevel.text == "2" && growth.labelExp.text.StartsWith("200/")));
        Assert.False(growth.objectNew.activeSelf || growth.objCloseButton.activeSelf);   // a held unit's card: no new mark; no close while it plays
        // Its stats by name with their gains (DefUnitLevelData: the knight's level 1 to 2), a stat that stays the same without one.
        UIUnitGrowthStatus[] Stats() => growth.appendStatusGrid.GetComponentsInChildren<UIUnitGrowthStatus>();
        Assert.True(host.RunUntil(() => Stats().Length == 3));
        Assert.Equal(new[] { ("공격력", "48", "+8"), ("체력", "480", "+80"), ("병사", "5", "") }, Stats().Select(x => (x.labelStatusName.text, x.labelStatusValue.text, x.labelStatusAddValue.text)));
        Assert.True(host.RunUntil(() => up == null && Singleton<UIManager>.Instance.GetUI("LobbyInputBlock") == null));   // its hide tween's end closed it, and the notice flow's block
        Assert.True(host.RunUntil(() => UIStandIn.Tap("OnNotify_LevelUpStone")));
        Assert.Equal((Color.red, Color.white), (growth.labelLevelUpStone.label.color, growth.labelLevelUpRuby.label.color));   // stones short, rubies enough
        Assert.Equal(Message(124), ShownMessage());
        Assert.True(UIStandIn.Tap("OnClickOk"));
        Mail(ItemDataHandler.levelUpStoneGuid, 10);   // level 3's stones
        Assert.True(host.RunUntil(() => Singleton<PlayDataManager>.Instance.UserData.GetScenarioItemCount(ItemDataHandler.levelUpStoneGuid) == 10));
        lock (state) state.Player.legionExp = 1200;   // as if other units' level-ups had added it: with the next 200 it covers levels 2 to 4 (200 + 400 + 800)
        Assert.True(UIStandIn.Tap("OnNotify_LevelUpStone") && UIStandIn.Tap("OnClickYes"));
        Assert.True(host.RunUntil(() => Singleton<NetDataManager>.Instance.CastleDefense.unitArray.First(u => u != null && u.unitNo == 1).level == 3));
        // Level 5 (the table's last, exp left 0) reaches the second grade's combatlv: the second popup plays the grade change, then closes.
        lock (state) Assert.Equal((5, 0, 2), (state.Player.legionLevel, state.Player.legionExp, state.Player.legionGrade));
        Assert.True(host.RunUntil(() => (up = Object.FindObjectOfType<UI_LegionLevelUp>()) != null && up.labelLevel.text == "5"));
        Assert.True(host.RunUntil(() => up.objGradeUpFx.activeSelf && up.textureFinalIcon.gameObject.activeSelf && up.labelGradeUp.transform.parent.gameObject.activeSelf));
        Assert.True(host.RunUntil(() => up == null));
        growth = Singleton<UIManager>.Instance.GetUI<UI_CastleDefenseUnitGrowth>("CastleDefenseUnitGrowth");
        Assert.True(host.RunUntil(() => growth == null));   // the top level: no more buttons, it closes
        Assert.True(UIStandIn.Tap("UnitInfoSimpleView/OnNotify_Close")); host.Frames(10);
        // The archer and gate tabs show their units, the hero tab comes back (each after the guide box it raised).
        void Guide() { host.RunUntil(() => UIStandIn.Tap("OnTouch"), 30); host.Frames(10); }
        Guide();
        Assert.True(UIStandIn.Tap("ClickArcherButton")); Guide();
        Assert.NotNull(Object.FindObjectOfType<UI_CastleDefenseArchers>());
        Assert.True(UIStandIn.Tap("ClickGateButton")); Guide();
        Assert.NotNull(Object.FindObjectOfType<UI_CastleDefenseGates>());
        Assert.Null(Object.FindObjectOfType<UI_CastleDefenseArchers>());
        Assert.True(UIStandIn.Tap("ClickHeroButton")); Guide();
        Assert.NotNull(Object.FindObjectOfType<UI_CastleDefenseHeroes>());
        // The status toggle shows the cards' stats (hidden before) at the unit's level: the knight's level 3 (DefUnitLevelData 56 atk, 560 hp).
        var card = GameObject.Find("Active_1").GetComponent<UI_UnitCard>();
        Assert.False(card.status.gameObject.activeInHierarchy);
        Assert.True(card.labelLevel.gameObject.activeInHierarchy && card.labelCost.gameObject.activeInHierarchy && card.sliderExp.gameObject.activeInHierarchy);
        Assert.True(UIStandIn.Tap("toggleStatus")); host.Frames(5);
        Assert.True(card.status.gameObject.activeInHierarchy && !card.objContent.activeSelf);
        Assert.False(card.labelLevel.gameObject.activeInHierarchy || card.labelCost.gameObject.activeInHierarchy || card.sliderExp.gameObject.activeInHierarchy);   // only the stats show
        Assert.Equal(("56", "560"), (card.status.labelAtk.text, card.status.labelHp.text));
        // a sideways swipe on a card is no scroll (these lists have none): the card takes drags after it, off the deck (dropped on no card) and on again
        int Slot() => Singleton<NetDataManager>.Instance.CastleDefense.unitArray.First(u => u != null && u.unitNo == 1).slot;
        Assert.True(UIStandIn.Drag("Active_1", "left", host.Frame) && UIStandIn.Drag("Active_1", "ClickHeroButton", host.Frame)); host.Frames(10);
        Assert.Equal(0, Slot());
        Assert.True(UIStandIn.Drag("Unit_1", "left", host.Frame) && UIStandIn.Drag("Unit_1", "Active_1", host.Frame)); host.Frames(10);
        Assert.Equal(1, Slot());
        // The back key closes the barracks at once (the hero tab's filter starts closed), which sends the new slots.
        UnityEngine.StandIn.EngineLoop.PressKey(KeyCode.Escape); host.Frames(2);
        Assert.Null(Singleton<UIManager>.Instance.GetUI("CastleDefenseBarracks"));
        Assert.True(host.RunUntil(() => Sent(host, ePacketOpcode.CG_CASTLE_DEFENSE_UPDATE_UNIT_REQ)));
        host.RunUntil(() => UIStandIn.Tap("OnTouch"), 30);   // the castle-defense lobby's next guide box
        Assert.Equal(weekIcons, WeekIcons());   // the lobby shown again: no extra clones
        Assert.True(UIStandIn.Tap("OnModeSelect"));
        Assert.True(host.RunUntil(() => In(GameModeLobby.LobbyMode.MainLobby)));
        lock (state) Assert.Equal(1, state.Player.units.First(u => u.unitNo == 1).slot);
        // The shop's sword row: a player who holds swords is told so (message 116).
        Assert.True(UIStandIn.Tap("OnShop"));
        Assert.True(host.RunUntil(() => UIStandIn.Tap("OnShopCastleDefenceSword")));
        Assert.True(host.RunUntil(() => UIStandIn.Tap("_ShopCastleDefenseSoldierSlot(Clone)/OnClickBuy")));
        Assert.Equal(Message(116), ShownMessage());
        Assert.True(UIStandIn.Tap("OnClickOk"));
        Assert.True(UIStandIn.Tap("ShopDefSword/OnClickBack") && UIStandIn.Tap("Shop/OnClickClose"));   // back to the shop (a second shop shows Back, not Close), which closes
        host.Frames(5);
        Assert.Null(Singleton<UIManager>.Instance.GetUI<UI_Shop>());
        // The round ends with the player's 777 at wave 3 (the test sets rank 4 in grade 1's league, the rank that a finish of 777 would place): the lobby's data shows the ended round's record,
        // the lobby's castle-defense button the ranking with the reward, which pays that rank; then the new round shows no record.
        lock (state) { state.Player.cdRank = 4; state.Player.cdWave = 3; state.Player.defGrade = 1; state.RoundStart = StandInServers.ServerClock.Now.AddSeconds(-state.RoundSecs); }
        int before = host.Server.Requests;
        Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_USER_GAME_DATA_CASTLE_DEFENSE_REQ, ePacketOpcode.GC_USER_GAME_DATA_CASTLE_DEFENSE_RES, new cCG_USER_GAME_DATA_CASTLE_DEFENSE_REQ());
        Assert.True(host.RunUntil(() => host.Server.Requests > before && Singleton<CastleDefenseManager>.Instance.leagueState == LeagueState.Close));
        var cdInfo = Singleton<NetDataManager>.Instance.CastleDefense;
        Assert.Equal((777L, 3, 4L), (cdInfo.score, cdInfo.wave, cdInfo.rank));
        host.Frames(10);
        Assert.True(UIStandIn.Tap("OnClickCastleDefenseEnter"));
        host.Frames(60);
        Assert.Contains(Object.FindObjectsOfType<UICastleDefenseRankingSlot>(), x => x.labelName.text == "Hero1" && x.labelScore.text == "777" && x.labelRanking.text == "4");
        Assert.True(UIStandIn.Tap("objRewardButton"));
        Assert.True(host.RunUntil(() => Sent(host, ePacketOpcode.CG_CASTLE_DEFENSE_GET_REWARD_REQ) && Object.FindObjectOfType<UI_RewardPopup>() != null));
        Assert.Equal((4L, 777L, 3, 5L), (cdInfo.calcRank, cdInfo.calcRankScore, cdInfo.calcWave, cdInfo.calcTotalUserCount));
        int league = Singleton<GameDataManager>.Instance.DefLeagueDataHandler.FindLeagueReward(1, 4);   // grade 1, rank 4: three other players scored more than 777
        Assert.True(league > 0);
        lock (state) Assert.Equal(990 + league, state.Player.ruby);
        Assert.True(host.RunUntil(() => !cdInfo.needCal && (cdInfo.score, cdInfo.wave, cdInfo.rank) == (0L, 0, 0L)));
    }

    // The lobby's taps on a hero slot and a weekly reward show their tooltips, and a short drag on the lobby hides the tooltip and
    // the panels (a second shows the panels); begin spends a sword (CG_CASTLE_DEFENSE_BEGIN_REQ) and loads the castle-defense stage; giving up
    // (pause exit, yes) ends it through StageManager's fail, which sends CG_CASTLE_DEFENSE_FINISH_REQ and
    // opens the result, which places the player in the league (its weekly reward's tooltip closes by the background); back in the lobby without swords, enter offers to buy them (message 100);
    // bought, the next stage's meter marks the league member ahead in its wave, and passing that member's score opens the rank-up.
    [Fact]
    public void CastleDefenseBeginLoadsStageAndFinishOpensResult()
    {
        using var host = ToMode("OnClickCastleDefenseEnter", GameModeLobby.LobbyMode.CastleDefenseLobby, out var state,
            more: p => { p.defSword = 1; p.itemTutorialStep = 2; p.AddItem(UI_ItemActive.Scenario_ItemRage, 1); });
        Assert.NotNull(Object.FindObjectOfType<UI_CastleDefenseLobby>());
        Assert.Equal(1, Singleton<CastleDefenseManager>.Instance.GetSword());
        Assert.Equal(new[] { true, false, false, false, false }, Object.FindObjectOfType<UI_GlobalMenu>().swordImageList.Select(i => i.activeSelf));   // the menu's sword icons
        Assert.Contains(Singleton<NetDataManager>.Instance.CastleDefense.unitArray, u => u != null && u.unitNo == 1 && u.slot == 1);
        Assert.True(UIStandIn.Tap("HeroSlot_0"));   // the equipped knight's tooltip
        Assert.EndsWith("\nLv.1", Object.FindObjectOfType<UI_Tooltip>().label.text);
        Assert.True(UIStandIn.Tap("prefabSlot(Clone)#2"));   // the second weekly reward (DefWeeklyTotalData)
        Assert.Equal(Singleton<GameDataManager>.Instance.DefWeeklyTotalDataHandler.GetDataList()[1].desc, Object.FindObjectOfType<UI_Tooltip>().label.text);
        // A short drag on the lobby (its touch gesture's drag end) fades the tooltip and the panels (slots, combat power, weekly rewards) off the screen; a second shows the panels again.
        var lobby = Object.FindObjectOfType<UI_CastleDefenseLobby>();
        string[] shown = { lobby._Tooltip.label.text, "tap HeroSlot_0", "label labelCombatPower", "tap prefabSlot(Clone)" };
        host.Frames(10);
        Assert.All(shown, x => Assert.Contains(x, ScreenTests.Screen()));
        Assert.True(UIStandIn.Drag("HeroSlot_0", "HeroSlot_1", host.Frame));
        Assert.False(lobby._Tooltip.active);
        Assert.True(host.RunUntil(() => !lobby._PanelMyInfo.activeSelf && !lobby._playHideLobby));   // its hide tween's end
        Assert.All(shown, x => Assert.DoesNotContain(x, ScreenTests.Screen()));
        Assert.True(UIStandIn.Drag("touchGesture", "touchGesture", host.Frame) && lobby._PanelMyInfo.activeSelf);
        Assert.True(host.RunUntil(() => shown.Skip(1).All(ScreenTests.Screen().Contains)));
        Assert.True(UIStandIn.Tap("_EnterButton"));
        Assert.True(host.RunUntil(() => InStage("Stage_Defense_001", StageMode.CastleDefense)));
        Assert.True(Sent(host, ePacketOpcode.CG_CASTLE_DEFENSE_BEGIN_REQ));
        Assert.Equal(0, Singleton<CastleDefenseManager>.Instance.GetSword());
        // The scene's WaveRoot runs its first wave behind the equipped gate; the score meter shows wave 1, and
        // the first wave's clear score moves the waves and the meter on to wave 2.
        Assert.True(host.RunUntil(() => UIStandIn.Tap("OnStartGame")));
        Assert.True(host.RunUntil(() => Object.FindObjectOfType<UI_WaveScoremeter>()?.labelWave.text == "1" && Singleton<StageManager>.Instance.IsPlaying()));
        var deck = Object.FindObjectOfType<UI_CastleDefenseInGameDeck>(); // the in-stage deck shows the knight on slot 1 only
        Assert.Equal(new[] { true, false, false, false, false }, deck.heroList.Select(h => h.gameObject.activeSelf));
        Assert.Equal(Singleton<GameDataManager>.Instance.DefUnitDataHandler.GetData(1).icon, deck.heroList[0].imageUnitPortrait.spriteName);
        Assert.Equal((0, 1), (Singleton<StageManager>.Instance.GetCurrentWaveIndex(), Singleton<StageManager>.Instance.GetCurrentWaveInfo().id));
        Assert.False(Singleton<StageManager>.Instance.IsWaveGateDead());
        Singleton<StageManager>.Instance.SetScore(Singleton<GameDataManager>.Instance.DefWaveDataHandler.GetData(1).clearScore);
        Assert.True(host.RunUntil(() => Singleton<StageManager>.Instance.GetCurrentWaveIndex() == 1 && Object.FindObjectOfType<UI_WaveScoremeter>().labelWave.text == "2"));
        // The item bar, opened the way StageWaveSystem opens it when a hero's active skill comes up: it builds the three items, locks those whose item-tutorial stage is not done yet (rage's is),
        // lifts the icons and their colliders by 125, and a use sends CG_SCENARIO_USE_ITEM_REQ.
        var bar = (UI_ItemActive)Singleton<UIManager>.Instance.CreateUI("ItemActive", true, true, null, true);
        Assert.Equal(new[] { false, true, true }, bar.itemActiveInfos.Select(i => i.uiIcon.IsLock()));
        Assert.Equal((125f, 125f), (bar.itemActiveInfos[0].uiIcon.transform.localPosition.y, bar.itemIconParentArray[0].GetComponent<BoxCollider>().center.y));
        Assert.True(UIStandIn.Tap("item1"));
        Assert.True(host.RunUntil(() => Sent(host, ePacketOpcode.CG_SCENARIO_USE_ITEM_REQ) && state.Player.ItemCount(UI_ItemActive.Scenario_ItemRage) == 0));
        Assert.True(host.RunUntil(() => UIStandIn.Tap("OnClickPauseExit")));
        Assert.Equal(Message(1624), ShownMessage());
        Assert.True(UIStandIn.Tap("OnClickYes"));
        Assert.True(Singleton<StageManager>.Instance.StagePlayGiveUp);
        Assert.True(host.RunUntil(() => Sent(host, ePacketOpcode.CG_CASTLE_DEFENSE_FINISH_REQ) && Object.FindObjectOfType<UI_CastleDefenseResult>() != null));
        host.Frames(30);
        // The first finish places the player in the league, from below the other players (rank 4) to below the two who scored more (rank 3);
        // the cleared wave's stone (DefWaveData) and the first weekly step (10 % of DefWeeklyTotalDefault: a stone and a sword) are gained.
        var cd = Singleton<NetDataManager>.Instance.CastleDefense;
        Assert.Equal((4L, 3L, 1L), (cd.beforeRank, cd.afterRank, cd.leagueNo));
        Assert.Equal("1위 상승!", Object.FindObjectOfType<UI_CastleDefenseResult>().labelRankChanged.text);   // text 31000 with the places moved
        Assert.Equal(new[] { (5, 1), (5, 1), (4, 1) }, cd.gainedItemArray.Select(i => (i.itemGuid, i.itemCount)));
        Assert.Equal(new[] { 5, 4 }, cd.gainedWeekAccumulateItemList.Select(i => i.itemGuid));
        lock (state) Assert.Equal(new[] { true, false }, new[] { 2, 5 }.Select(g => state.Player.achievements.Single(a => a.achievementGuid == g).bDone));   // a play, not a boss kill
        // The result lists the wave's stone and, once the weekly gauge crosses the first step, the step's stone and sword.
        Assert.True(host.RunUntil(() => Object.FindObjectsOfType<UIRewardItemSlot>().Count(s => s.data != null) == 3, 300));
        Assert.Equal(new[] { 4, 5, 5 }, Object.FindObjectsOfType<UIRewardItemSlot>().Where(s => s.data != null).Select(s => s.data.itemData.id).OrderBy(i => i));
        var result = Object.FindObjectOfType<UI_CastleDefenseResult>();   // a weekly reward's tooltip, closed by the background
        Assert.True(UIStandIn.Tap("prefabSlot(Clone)") && result.tooltip.active && host.RunUntil(() => ScreenTests.Screen().Contains(result.tooltip.label.text), 10));
        Assert.True(UIStandIn.Tap("OnEndITooltip") && !result.tooltip.active && host.RunUntil(() => !ScreenTests.Screen().Contains(result.tooltip.label.text), 10));
        lock (state) state.Player.defSword = 0;   // the step's sword spent
        Assert.True(UIStandIn.Tap("OnOk"));
        Assert.True(host.RunUntil(() => In(GameModeLobby.LobbyMode.CastleDefenseLobby)));
        host.Frames(30);
        Assert.True(UIStandIn.Tap("_EnterButton"));
        host.Frames(5);
        var swords = Singleton<GameDataManager>.Instance.storeDataHandler.FindFirstStoreDataByType(StoreItemType.DefenseSoldier);
        Assert.Equal(string.Format(Message(100), swords.price), ShownMessage());
        // Swords bought, the next stage's meter marks the league member ahead in its wave (StandInFriend1, wave 4, 8000),
        // and the score passing that member opens the rank-up with it.
        Assert.True(UIStandIn.Tap("OnClickYes"));
        Assert.True(host.RunUntil(() => Singleton<CastleDefenseManager>.Instance.GetSword() > 0));
        Assert.True(UIStandIn.Tap("_EnterButton"));
        Assert.True(host.RunUntil(() => UIStandIn.Tap("OnStartGame")));
        Assert.True(host.RunUntil(() => Object.FindObjectOfType<UI_WaveScoremeter>()?.labelScore.text == "0" && Singleton<StageManager>.Instance.IsPlaying()));
        Singleton<StageManager>.Instance.SetScore(6000);
        Assert.True(host.RunUntil(() => Object.FindObjectOfType<UI_WaveScoremeter>().labelWave.text == "4"));
        Assert.Equal(new[] { 1001L }, Object.FindObjectsOfType<UICastleDefenseFriendScoreSlot>().Select(s => s.userInfo.userIdx));
        Singleton<StageManager>.Instance.SetScore(8000);
        var member = cd.leagueMemberList.Single(m => m.userIdx == 1001);
        Assert.True(host.RunUntil(() => Object.FindObjectOfType<UI_CastleDefenseRankUp>()?.labelRank.text == Singleton<GameDataManager>.Instance.textDataHandler.GetText(10044, member.rank)));
    }

    // The archer tab's three slots take the three held archers, closing sends them, and the next visit shows them there; with a second gate
    // held, enter warns that the default gate is equipped (message 132), whose move opens the gate tab, where the second gate is switched in and sent
    // in slot 20; after a record (best wave 1) the stage's score meter opens on its best-wave gauge.
    [Fact]
    public void ArchersAndGateArePlacedAndKeptAndARecordLightsTheMeter()
    {
        using var host = ToMode("OnClickCastleDefenseEnter", GameModeLobby.LobbyMode.CastleDefenseLobby, out var state,
            more: p => { p.units.First(u => u.unitNo == 5).slot = 0; p.cdScore = 500; p.cdWave = 1;
                foreach (int no in new[] { 7, 8 }) p.units.Add(new StandInServers.CastleDefenseUnit { unitNo = no, unitType = (int)DefUnitType.Archer });
                p.units.Add(new StandInServers.CastleDefenseUnit { unitNo = 9, unitType = (int)DefUnitType.Gate }); });
        void Guide() { host.Frames(30); host.RunUntil(() => UIStandIn.Tap("OnTouch"), 30); host.Frames(30); }
        void Archers() { Assert.True(UIStandIn.Tap("OnClickBarracks")); Guide(); Assert.True(UIStandIn.Tap("ClickArcherButton")); Guide(); }
        Archers();
        Assert.True(UIStandIn.Drag("Unit_1", "Active_1", host.Frame));
        // a typed tap lifts its finger: after a tap on the placed archer's card (its info), the next card takes the drag onto the next slot
        Assert.True(UIStandIn.Tap("Active_1")); host.Frames(10);
        for (int i = 2; i <= 3; i++) Assert.True(UIStandIn.Drag("Unit_1", "Active_" + i, host.Frame));
        Assert.True(UIStandIn.Tap("OnClose"));
        Assert.True(host.RunUntil(() => { lock (state) return state.Player.units.Where(u => u.unitType == (int)DefUnitType.Archer).Sum(u => u.slot) == 31 + 32 + 33; }));
        host.Frames(10);
        Archers();
        lock (state) Assert.All(new[] { 1, 2, 3 }, i => Assert.Equal(state.Player.units.First(u => u.slot == 30 + i).unitNo, GameObject.Find("Active_" + i).GetComponent<UI_UnitCard>().unitInfo.unitNo));
        Assert.True(UIStandIn.Tap("OnClose"));
        host.Frames(10);
        Assert.True(UIStandIn.Tap("_EnterButton"));
        host.Frames(5);
        Assert.Equal(Message(132), ShownMessage());
        Assert.True(UIStandIn.Tap("OnClickNo")); Guide();
        Assert.NotNull(Object.FindObjectOfType<UI_CastleDefenseGates>());
        Assert.True(UIStandIn.Drag("Unit_1", "prefabUnitCard(Clone)", host.Frame));
        Assert.True(UIStandIn.Tap("OnClose"));
        Assert.True(host.RunUntil(() => { lock (state) return state.Player.units.Single(u => u.slot == 20).unitNo == 9; }));
        host.Frames(10);
        Assert.True(UIStandIn.Tap("_EnterButton"));
        Assert.True(host.RunUntil(() => UIStandIn.Tap("OnStartGame")));
        Assert.True(host.RunUntil(() => Object.FindObjectOfType<UI_WaveScoremeter>()?.rendererGaugeEffect.gameObject.activeSelf == true));
    }

    // The boss lobby asks for CG_USER_GAME_DATA_BOSS_REQ and shows the tickets; the deck (UI_BossHeroes)
    // takes the knight and sends CG_BOSS_UPDATE_DECK_REQ on close; the ranking asks CG_BOSS_GET_RANKING_LIST_REQ;
    // attack spends a ticket and loads the boss stage, whose clear sends CG_BOSS_FINISH_ATTACK_REQ and opens
    // UI_BossResult with the reward of the tier the clear time reaches, whose retry attacks again; the device's home button and back open the
    // pause view, whose give-up fails the attack (no record: no rank) and returns through the result to the boss lobby; back in the lobby without tickets, attack offers the ticket;
    // the round's end brings a ticket; the closed round's reward (UI_BossChallengeCalculation) pays its top group's rubies (the rank percent within r1end) and
    // sends CG_BOSS_GET_RANKING_REWARD_REQ. Another account's faster clear (1 ms) ranks the player 2 of 2; its ranking keeps both after the other claims
    // and a second round ends; the claim leaves a clear of the round in play.
    [Fact]
    public void BossLobbyDeckRankingAttackAndReward()
    {
        using var host = ToMode("OnClickBossEnter", GameModeLobby.LobbyMode.BossLobby, out var state, heroSlot: 0);
        var ui = Object.FindObjectOfType<UI_BossLobby>();
        Assert.True(host.RunUntil(() => ui.labelBossTicket.text == "3/9"));   // MaxBossTicket
        Assert.True(Sent(host, ePacketOpcode.CG_USER_GAME_DATA_BOSS_REQ));
        Assert.Equal((1, 2), (Singleton<NetDataManager>.Instance.Boss.originalBossRotationGuid, Singleton<NetDataManager>.Instance.Boss.scenarioBossRotationGuid));   // each mode's own row
        PlaceKnight(host, "OnClickDeck");
        Assert.True(UIStandIn.Tap("BossHeroes/OnClose"));
        Assert.True(host.RunUntil(() => Sent(host, ePacketOpcode.CG_BOSS_UPDATE_DECK_REQ)));
        host.Frames(10);
        lock (state) Assert.Contains(state.Player.bossDeck, d => d.unitNo == 1);
        Assert.True(UIStandIn.Tap("OnClickRanking"));
        Assert.True(host.RunUntil(() => Sent(host, ePacketOpcode.CG_BOSS_GET_RANKING_LIST_REQ) && Object.FindObjectOfType<UI_BossRanking>() != null));
        host.Frames(10);
        Assert.True(UIStandIn.Tap("BossRanking/OnClose"));
        host.Frames(10);
        var rival = new StandInServers.PlayerState { userIdx = 99, created = true, playerName = "Rival" };
        rival.bossBestClearTime[1] = 1;
        lock (state) state.Accounts[99] = rival;
        long held; lock (state) held = state.Player.scroll;
        Assert.True(host.RunUntil(() => UIStandIn.Tap("_AttackButton")));
        Assert.True(host.RunUntil(() => InStage("Stage_Boss_001", StageMode.Boss)));
        Assert.True(Sent(host, ePacketOpcode.CG_BOSS_BEGIN_ATTACK_REQ));
        Assert.Equal(2, Singleton<BossManager>.Instance.GetBossTicket());
        // The loading ends (PF_BossRoot's soldiers are made) and the boss timer counts down.
        Assert.True(host.RunUntil(() => Object.FindObjectOfType<UI_SceneLoading>() == null && UIStandIn.Tap("OnClose")));
        Assert.True(host.RunUntil(() => UIStandIn.Tap("OnStartGame")));
        Assert.True(host.RunUntil(() => Singleton<StageManager>.Instance.IsPlaying() && Object.FindObjectOfType<UI_BossScoremeter>() != null));
        var timer = Object.FindObjectOfType<UI_BossScoremeter>().labelRemainTime;
        string before = timer.text;
        Assert.True(host.RunUntil(() => timer.text != before));
        Singleton<StageManager>.Instance.Invoke("StageClear", 0f);
        Assert.True(host.RunUntil(() => Sent(host, ePacketOpcode.CG_BOSS_FINISH_ATTACK_REQ) && Object.FindObjectOfType<UI_BossResult>() != null));
        host.Frames(30);
        var groups = Object.FindObjectOfType<UI_BossResult>().uiBossRewards.Select(x => int.Parse(x.lbRewardCount.text)).ToArray();
        Assert.True(groups[0] > groups[1] && groups[1] > groups[2]);   // the rubies fall from the top group down
        // The clear earns the reward of the tier its time reaches: within recordtime1, recordtime2, else the third (BossAttackRotationData).
        var rot = Singleton<GameDataManager>.Instance.BossAttackRotationDataHandler.GetData(1);
        long t; lock (state) t = System.Text.Json.JsonDocument.Parse(host.Server.Received.Last(r => r.opcode == (int)ePacketOpcode.CG_BOSS_FINISH_ATTACK_REQ).json).RootElement.GetProperty("clearTimeInMillisecs").GetInt64();
        var (item, count) = t <= rot.recordTime1 * 1000 ? (rot.rewardId1, rot.rewardAmount1) : t <= rot.recordTime2 * 1000 ? (rot.rewardId2, rot.rewardAmount2) : (rot.rewardId3, rot.rewardAmount3);
        lock (state) Assert.Equal(count, item == 2 ? state.Player.ruby - 1000 : item == 3 ? state.Player.scroll - held : state.Player.ItemCount(item));
        Assert.Equal((2L, 2L), (Singleton<NetDataManager>.Instance.Boss.originalRank, Singleton<NetDataManager>.Instance.Boss.originalTotalUserCount));
        lock (state) Assert.True(state.Player.achievements.Single(a => a.achievementGuid == 5).bDone);   // the clear is a boss kill
        lock (state) { state.Player.bossBestClearTime[1] = 0; }   // a new round: no record
        // The result's retry attacks again; the boss HUD has no pause button: the device going to the
        // background and back (typed `home`) opens the pause view, whose give-up (asked, message 634) fails
        // the attack with clear time 0, and the result's cancel returns to the boss lobby.
        Assert.True(UIStandIn.Tap("BossResult/OnClickOk"));
        Assert.True(host.RunUntil(() => Singleton<BossManager>.Instance.GetBossTicket() == 1 && Object.FindObjectOfType<UI_BossResult>() == null
            && InStage("Stage_Boss_001", StageMode.Boss) && Object.FindObjectOfType<UI_SceneLoading>() == null && UIStandIn.Tap("OnClose")));
        Assert.True(host.RunUntil(() => UIStandIn.Tap("OnStartGame")));
        Assert.True(host.RunUntil(() => Singleton<StageManager>.Instance.IsPlaying()));
        host.Command("home");
        Assert.True(host.RunUntil(() => Object.FindObjectOfType<UI_ScenarioPause>() != null));
        Assert.True(host.RunUntil(() => { lock (state) return host.Gateway.Received.Any(r => r.path == "/gametoken/validate"); }));   // the resume rechecks the login
        host.Frames(30);
        Assert.True(UIStandIn.Tap("OnNotify_GiveUp"));
        Assert.Equal(Message(634), ShownMessage());
        Assert.True(UIStandIn.Tap("OnClickYes"));
        Assert.True(host.RunUntil(() => Object.FindObjectOfType<UI_BossResult>() != null));
        lock (state) Assert.Equal(0, System.Text.Json.JsonDocument.Parse(host.Server.Received.Last(r => r.opcode == (int)ePacketOpcode.CG_BOSS_FINISH_ATTACK_REQ).json)
            .RootElement.GetProperty("clearTimeInMillisecs").GetInt64());
        Assert.False(Singleton<BossManager>.Instance.IsApplyUser(eBossModeType.BossModeType_Original));
        host.Frames(30);
        lock (state) state.Player.bossTicket = 0;
        Assert.True(UIStandIn.Tap("BossResult/OnClickCancel"));
        Assert.True(host.RunUntil(() => In(GameModeLobby.LobbyMode.BossLobby) && Singleton<BossManager>.Instance.GetBossTicket() == 0));
        host.RunUntil(() => UIStandIn.Tap("OnTouch"), 30);
        host.Frames(30);
        Assert.True(UIStandIn.Tap("_AttackButton"));
        host.Frames(5);
        var ticket = Singleton<GameDataManager>.Instance.storeDataHandler.FindFirstStoreDataByType(StoreItemType.BossTicket);
        Assert.StartsWith(Singleton<GameDataManager>.Instance.textDataHandler.GetText(448, ticket.price), ShownMessage());
        Assert.True(UIStandIn.Tap("OnClickNo"));
        // The round closes with the player's 95 s behind the other's 1 ms: the lobby's data shows the pending reward and the new round's
        // ticket; the lobby button then opens the calculation.
        lock (state) { state.Player.bossBestClearTime[1] = 95000; state.RoundStart = StandInServers.ServerClock.Now.AddSeconds(-state.RoundSecs); }
        Assert.True(UIStandIn.Tap("OnModeSelect"));
        Assert.True(host.RunUntil(() => In(GameModeLobby.LobbyMode.MainLobby)));
        Assert.True(host.RunUntil(() => UIStandIn.Tap("OnClickBossEnter")));
        Assert.True(host.RunUntil(() => In(GameModeLobby.LobbyMode.BossLobby) && Singleton<NetDataManager>.Instance.Boss.needCalOriginalBoss));
        Assert.True(host.RunUntil(() => Object.FindObjectOfType<UI_BossLobby>().labelBossTicket.text == "1/9"));
        Assert.True(UIStandIn.Tap("OnModeSelect"));
        Assert.True(host.RunUntil(() => In(GameModeLobby.LobbyMode.MainLobby)));
        Assert.True(host.RunUntil(() => UIStandIn.Tap("OnClickBossEnter")));
        Assert.True(host.RunUntil(() => Object.FindObjectOfType<UI_BossChallengeCalculation>() != null));
        host.Frames(10);
        string shown = Object.FindObjectOfType<UI_BossChallengeCalculation>().originalSlot.lbRewardCount.text;   // the client's own reckoning
        Assert.Equal(groups[0].ToString(), shown);   // rank 2 of 2 is within r1end: the top group's rubies, as the result listed them
        lock (state) { state.Devices["rival"] = 99; host.Server.Handle(RivalRequest(ePacketOpcode.CG_BOSS_GET_RANKING_REWARD_REQ, "{\"bossModeType\":1}", state.SecretKey)); }   // the other claims first
        lock (state) state.RoundStart = StandInServers.ServerClock.Now.AddSeconds(-state.RoundSecs);   // and a second round ends, with no clear
        Assert.True(UIStandIn.Tap("OnClickOriginalRank"));   // the ranking of the first lists both rows, the player's with its time
        string Rank(long r) => Singleton<GameDataManager>.Instance.textDataHandler.GetText(10041, r);
        Assert.True(host.RunUntil(() => Object.FindObjectsOfType<UIBossRankingSlot>().Any(x => x.labelUserName.text == "Hero1" && x.labelTotalScore.text == "01:35.000" && x.labelRank.text == Rank(2))
            && Object.FindObjectsOfType<UIBossRankingSlot>().Any(x => x.labelUserName.text == "Rival" && x.labelRank.text == Rank(1))));
        Assert.Equal(2L, Singleton<NetDataManager>.Instance.Boss.originalTotalUserCount);
        Assert.True(UIStandIn.Tap("BossRanking/OnClose"));
        long ruby; lock (state) { ruby = state.Player.ruby; state.Player.bossBestClearTime[1] = 80000; }   // a clear of the round in play
        Assert.True(UIStandIn.Tap("OnClickOriginalReward"));   // the client's own claim (beside the other's) pays the first round's reward and keeps the new record
        Assert.True(host.RunUntil(() => { lock (state) return host.Server.Received.Count(r => r.opcode == (int)ePacketOpcode.CG_BOSS_GET_RANKING_REWARD_REQ) == 2 && Object.FindObjectOfType<UI_RewardPopup>() != null; }));
        lock (state) Assert.Equal(ruby + long.Parse(shown), state.Player.ruby);
        Assert.True(host.RunUntil(() => Singleton<NetDataManager>.Instance.Boss.originalBossBestClearTime == 80000 && Singleton<NetDataManager>.Instance.Boss.originalRank == 1));
    }

    // A request of the other account's device (token "rival") as the client frames it.
    static byte[] RivalRequest(ePacketOpcode op, string json, string key) => StandInServers.Codec.Frame((int)op, System.Text.Encoding.UTF8.GetBytes("rival"),
        StandInServers.Codec.Aes(key, System.Text.Encoding.UTF8.GetBytes(json), true));

    // The scenario boss (its condition stage 12 cleared) loads its own stage, Stage_Boss_002, whose timer runs.
    [Fact]
    public void ScenarioBossStageRunsItsTimer()
    {
        using var host = ToMode("OnClickBossEnter", GameModeLobby.LobbyMode.BossLobby, out var state,
            more: p => p.stages.Add(new StandInServers.UnlockedStage { stageGuid = 12, bestClearingTypeEver = 1 }));
        Assert.True(UIStandIn.Tap("OnClickScenarioBoss"));
        Assert.True(host.RunUntil(() => UIStandIn.Tap("_AttackButton")));
        Assert.True(host.RunUntil(() => InStage("Stage_Boss_002", StageMode.Boss) && Object.FindObjectOfType<UI_SceneLoading>() == null && UIStandIn.Tap("OnClose")));
        Assert.True(host.RunUntil(() => UIStandIn.Tap("OnStartGame")));
        Assert.True(host.RunUntil(() => Singleton<StageManager>.Instance.IsPlaying() && Object.FindObjectOfType<UI_BossScoremeter>() != null));
        var timer = Object.FindObjectOfType<UI_BossScoremeter>().labelRemainTime;
        string before = timer.text;
        Assert.True(host.RunUntil(() => timer.text != before));
    }

    // The score-challenge lobby asks CG_USER_GAME_DATA_GAMBLE_REQ and shows the best score, the reward grade (top percent) and
    // the round's pot; start sends CG_GAMBLE_BEGIN_REQ and loads the stage; exit (yes) sends CG_GAMBLE_FINISH_REQ and opens the
    // result; back in the lobby it asks for the data again. A second device's account sees the first one's fee in the pot, scores
    // less and sees both fees and its rank, 2 of 2 (top 100 %); the round ends by the clock and the client's timer asks. It then plays
    // (scoring more than the first) in the next round, which ends too. The first device, started again, opens the calculation of
    // its round as it ended (1 of 2: top 50 %, the pot's group), whose OK sends CG_GAMBLE_GET_REWARD_REQ, pays what it showed (both
    // fees, not the next round's) and shows the reward popup.
    [Fact]
    public void ScoreChallengeBeginFinishAndWeeklyReward()
    {
        using var host = ToMainLobby(out var state);
        string first = host.SaveDir;
        int fee = Singleton<GameDataManager>.Instance.GameConstant.constantData.ScoreChallenge.EntranceFee;
        string Top(long percent) => Singleton<GameDataManager>.Instance.textDataHandler.GetText(10041, percent);
        UI_GambleLobby ui = null;
        // From the main lobby: the score-challenge lobby shows the pot, start pays the fee, the stage scores, exit opens the result.
        void Play(int score, long pot)
        {
            Assert.True(host.RunUntil(() => UIStandIn.Tap("OnClickScoreChallengeEnter")));
            Assert.True(host.RunUntil(() => In(GameModeLobby.LobbyMode.ScoreChallengeLobby)));
            host.RunUntil(() => UIStandIn.Tap("OnTouch"), 60);
            ui = Object.FindObjectOfType<UI_GambleLobby>();
            Assert.True(host.RunUntil(() => Sent(host, ePacketOpcode.CG_USER_GAME_DATA_GAMBLE_REQ) && ui.labelAccumulatedRuby.text == pot.ToString("n0")));
            Assert.Equal("-", ui.labelRank.text);
            Assert.True(host.RunUntil(() => UIStandIn.Tap("_EnterButton")));
            Assert.True(host.RunUntil(() => InStage("Stage_Gamble_001", StageMode.Gamble) && Object.FindObjectOfType<UI_SceneLoading>() == null));
            Assert.True(Sent(host, ePacketOpcode.CG_GAMBLE_BEGIN_REQ));
            Assert.Equal(1000 - fee, Singleton<PlayDataManager>.Instance.UserData.ruby);
            Singleton<StageManager>.Instance.AddScore(score);   // the stage's kills
            Assert.True(host.RunUntil(() => UIStandIn.Tap("OnClickPauseExit")));
            Assert.Equal(Message(1624), ShownMessage());
            Assert.True(UIStandIn.Tap("OnClickYes"));
            Assert.True(host.RunUntil(() => Sent(host, ePacketOpcode.CG_GAMBLE_FINISH_REQ) && Object.FindObjectOfType<UI_GambleResult>() != null));
            host.Frames(10);
        }
        Play(4321, 0);
        Assert.True(UIStandIn.Tap("GambleResult/OnClickOk"));
        Assert.True(host.RunUntil(() => In(GameModeLobby.LobbyMode.ScoreChallengeLobby) && (ui = Object.FindObjectOfType<UI_GambleLobby>())?.labelBestScore.text == "4,321"));
        Assert.True(host.RunUntil(() => ui.labelRank.text == Top(100) && ui.labelAccumulatedRuby.text == fee.ToString("n0")));
        host.Command("device new");
        Assert.True(host.RunUntil(() => UIStandIn.Tap("TouchToStart")) && host.RunUntil(() => UIStandIn.Type("inputAccount", "Rival")));
        Assert.True(host.RunUntil(() => UIStandIn.Tap("buttonCreate")) && host.RunUntil(() => UIStandIn.Tap("buttonNicknameConfirm")) && host.RunUntil(LoginTests.InLobby));
        OpenModes(host, state, more: p => p.ruby = 1000);
        Play(1000, fee);
        lock (state) state.RoundStart = StandInServers.ServerClock.Now.AddSeconds(5 - state.RoundSecs);   // the round ends in 5 s
        Assert.True(UIStandIn.Tap("GambleResult/OnClickOk"));
        Assert.True(host.RunUntil(() => In(GameModeLobby.LobbyMode.ScoreChallengeLobby) && (ui = Object.FindObjectOfType<UI_GambleLobby>())?.labelBestScore.text == "1,000"));
        Assert.True(host.RunUntil(() => ui.labelRank.text == Top(100) && ui.labelAccumulatedRuby.text == (2 * fee).ToString("n0")));
        Assert.Equal(2, Singleton<NetDataManager>.Instance.Gamble.rank);
        host.RunUntil(() => UIStandIn.Tap("OnTouch"), 60);
        Assert.True(host.RunUntil(() => Singleton<NetDataManager>.Instance.Gamble.needCal));
        lock (state)   // the second account's device plays a game of the next round (ahead of the first) and that round ends too
        {
            state.Devices["rival"] = state.Player.userIdx;
            host.Server.Handle(RivalRequest(ePacketOpcode.CG_GAMBLE_BEGIN_REQ, "{}", state.SecretKey));
            host.Server.Handle(RivalRequest(ePacketOpcode.CG_GAMBLE_FINISH_REQ, "{\"score\":5000}", state.SecretKey));
            state.RoundStart = StandInServers.ServerClock.Now.AddSeconds(-state.RoundSecs);
        }

        using var again = new GameHost(first, state: state) { Out = TextWriter.Null };
        again.Start();
        Assert.True(again.RunUntil(() => UIStandIn.Tap("TouchToStart")) && again.RunUntil(() => LoginTests.InLobby() && In(GameModeLobby.LobbyMode.MainLobby)));
        Assert.True(again.RunUntil(() => UIStandIn.Tap("OnClickScoreChallengeEnter")));
        Assert.True(again.RunUntil(() => Object.FindObjectOfType<UI_ScoreChallengeCalculation>() != null));
        again.Frames(10);
        var calc = Object.FindObjectOfType<UI_ScoreChallengeCalculation>();
        Assert.Equal((Top(50), (2 * fee).ToString("n0")), (calc.lbRankPercent.text, calc.lbRewardCount.text));
        Assert.True(UIStandIn.Tap("ScoreChallengeCalculation/OnClickOk"));
        Assert.True(again.RunUntil(() => Sent(again, ePacketOpcode.CG_GAMBLE_GET_REWARD_REQ) && Object.FindObjectOfType<UI_RewardPopup>() != null));
        var g = Singleton<NetDataManager>.Instance.Gamble;
        Assert.Equal((2L * fee, 1L, 2L, 1000L + fee), (g.rewardRuby, g.rank, g.totalUserCount, Singleton<PlayDataManager>.Instance.UserData.ruby));   // both fees
    }

}

// Score-challenge rules through the game's own classes, in a started program (engine and data tables loaded).
public class ModeRuleTests
{
    static GameHost Started()
    {
        var host = StartTests.NewHost(servers: false);
        Assert.True(host.RunUntil(() => Application.loadedLevelName == "Title" && Singleton<GameDataManager>.Instance.DefWaveDataHandler?.GetData(1) != null, 2000));
        return host;
    }

    // The round's timers (close = calculation deadline minus GameConstant's calculation window) and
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
        gm.SetGambleNextCalTime(window - 10);
        Assert.True(gm.IsCalculationTime());
        Assert.Equal(0f, gm.GetRemainGambleCloseTime());
        Assert.InRange(gm.GetRemainCalculationTime(), window - 11f, window - 9.99f);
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
