using System.Linq;
using UnityEngine;
using Xunit;

// Stage battle: the random box.
public class StageTests
{
    // The scenario tests' own steps: sign-up to the lobby, the stage pin to UI_StageEnter, the begin to the stage scene.
    static object Call(string name, params object[] a) => typeof(ScenarioTests).GetMethod(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, a);
    static T View<T>() where T : Component => Object.FindObjectsOfType<T>().FirstOrDefault(v => v.gameObject.activeInHierarchy);
    static void Press(GameObject go, bool down) => typeof(UICamera).GetMethod("Press", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, new object[] { go, down });

    // The rage slot is empty: tapping it offers the store row of its item (ruby price), and buying sends
    // CG_PURCHASE_STORE_ITEM_REQ; the answer's inventory fills the slot and ruby drops by the price.
    // The begin answer names the box's item (Rage, 101); the stand-in Stage_001's RandomBox appears once the stage
    // time passes the stage's randomboxtime; a lethal hit kills it: UI_ItemNotify shows the item, the Rage slot's
    // count rises, CG_SCENARIO_GAINED_ITEM_FROM_RANDOM_BOX_REQ is sent and its answer handled. The stage's start shows
    // its score condition (text 551); a clear with the clear score earns one star, after which the victory's stamp shows.
    [Fact]
    public void RandomBoxGivesItsItem()
    {
        using var host = (GameHost)Call("SignUp", "Boxer1", (System.Action<StandInServers.PlayerState>)(p =>
            { p.stages[0].bestClearingTypeEver = 3; }));
        lock (host.Server.State) host.Server.State.Random = new System.Random(14);   // its draws: a box (4 < 30 %), then Rage (92 of Buff 50, Buff 30, Item 101 20)
        Call("OpenStageEnter", host, 1);
        Call("BeginStage", host, "Stage_001");
        Assert.Equal(UI_ItemActive.Scenario_ItemRage, PlayDataManager.Instance.ScenarioBeginItemGuidFromRandomBox);
        Assert.True(host.RunUntil(() => View<UI_Dialog>()?.labelTalk.text.Length > 0));
        Assert.True(UIStandIn.Tap("objectSkip"));
        Assert.True(host.RunUntil(() => View<UI_VictoryCondition>()?.labelCondition2.text.Contains(GameDataManager.Instance.textDataHandler.GetText(551, StageManager.Instance.currentStageData.clearScore.ToString("n0"))) == true));   // "Score 1,000 or more"
        Call("StartPlay", host);
        var store = GameDataManager.Instance.storeDataHandler.FindMinNumDataByItemID(UI_ItemActive.Scenario_ItemRage);
        Assert.Equal(PaymentType.Ruby, store.payment);
        long ruby = PlayDataManager.Instance.UserData.ruby;
        Assert.True(UIStandIn.Tap("item1"));
        Assert.True(host.RunUntil(() => View<UI_CommonItemPurchase>()?.GetStoreData() == store));
        Assert.True(UIStandIn.Tap("OnClickBuy"));
        Assert.True(host.RunUntil(() => View<UI_CommonReceiveItem>() != null && View<UI_CommonItemPurchase>() == null));
        Assert.Equal(1, View<UI_ItemActive>().itemActiveInfos[0].count);
        Assert.Equal(ruby - store.price, PlayDataManager.Instance.UserData.ruby);
        var top = UIManager.Instance.topStageUI;
        Assert.True(host.RunUntil(() => !top.gameObject.activeSelf));   // the stage's top view fades out behind the receive window
        Assert.True(UIStandIn.Tap("OnClick_Close"));
        Assert.True(host.RunUntil(() => top.gameObject.activeSelf && top.alpha == 1f));   // and comes back when it closes
        var box = StageManager.Instance.stage.GetComponentsInChildren<RandomBox>(true).Single();
        Assert.True(host.RunUntil(() => box.gameObject.activeSelf, 2000));
        var rage = View<UI_ItemActive>().itemActiveInfos.First(i => i.buffData?.id == UI_ItemActive.Scenario_ItemRage);
        int count = rage.count;
        box.TakeDamage(0, new DamageInfo { damage = box.GetMaxHP() });
        Assert.True(host.RunUntil(() => host.Server.Received.Any(r => r.Item1 == 10504) && View<UI_ItemNotify>() != null));
        Assert.True(host.RunUntil(() => host.Server.State.Player.ItemCount(UI_ItemActive.Scenario_ItemRage) == 2));   // granted by the box's own request
        Assert.Equal(GameDataManager.Instance.textDataHandler.GetText(91101), View<UI_ItemNotify>().labelItemTitle.text);   // "Rage Potion"
        Assert.Equal(count + 1, rage.count);
        Assert.True(UIStandIn.Tap("item" + (System.Array.IndexOf(View<UI_ItemActive>().itemActiveInfos, rage) + 1)));   // a use of the held potion
        Assert.True(host.RunUntil(() => rage.count == count && rage.uiIcon.lbHaveCount.text == count.ToString()));   // the bar shows the lowered count
        // The next request goes out only once the box's answer is handled: the clear's finish carries the box's item,
        // which the server does not grant twice.
        StageManager.Instance.SetClearCount(StageManager.Instance.currentStageData.scenarioClearCount);
        StageManager.Instance.SetScore(StageManager.Instance.currentStageData.clearScore);
        Assert.True(host.RunUntil(() => StageManager.Instance.GetPlayType() == EStagePlayType.LastRewardSoldierShot));
        Object.FindObjectOfType<SoldierLauncher>().SoldierCount = 0;
        Assert.True(host.RunUntil(() => View<UI_Victory>() != null));
        var v = View<UI_Victory>();   // one star: the stamp shows once its appearance ends
        Assert.True(host.RunUntil(() => v.spriteStamp.gameObject.activeSelf) && v.spriteStarArray[0].gameObject.activeSelf && !v.spriteStarArray[1].gameObject.activeSelf);
        Assert.Contains("\"gainedItemGuidFromRandomBoxSoFar\":101", host.Server.Received.Last(r => r.Item1 == 10510).Item2);
        Assert.Equal(1, host.Server.State.Player.ItemCount(UI_ItemActive.Scenario_ItemRage));   // less the one used
    }

    // Clears the running stage with the hero score (as the scenario tests do; or the legend score) and waits for UI_Victory.
    static void Clear(GameHost host, bool legend = false)
    {
        StageManager.Instance.SetClearCount(StageManager.Instance.currentStageData.scenarioClearCount);
        StageManager.Instance.SetScore(legend ? StageManager.Instance.currentStageData.legendScore : StageManager.Instance.currentStageData.heroScore);
        Assert.True(host.RunUntil(() => StageManager.Instance.GetPlayType() == EStagePlayType.LastRewardSoldierShot));
        Object.FindObjectOfType<SoldierLauncher>().SoldierCount = 0;
        Assert.True(host.RunUntil(() => View<UI_Victory>() != null));
    }
    static (int, int)[] Listed() => NetDataManager.Instance.Scenario.scenarioFinishStageRes.itemRewardListForDisplay.Select(i => (i.itemGuid, i.itemCount)).ToArray();

    // A first clear of stage 1 grants and lists StageData's reward_1st, and the play-again clear its reward_2nd
    // (reward_onoff's entries follow when their draw falls in); the victory's reward list shows them. The play-again clear
    // has the legend score: its stamp waits for the third star.
    [Fact]
    public void StageClearGrantsFirstThenRepeatRewards()
    {
        using var host = (GameHost)Call("SignUp", "Winner1", null);
        var stage = GameDataManager.Instance.StageTable.GetStageData(1);
        var p = host.Server.State.Player;
        Assert.True(host.RunUntil(() => UIStandIn.Tap("OnTouch")));   // the lobby's first-visit box
        Call("OpenStageEnter", host, 1);
        Call("BeginStage", host, "Stage_001");
        Assert.True(host.RunUntil(() => View<UI_Dialog>()?.labelTalk.text.Length > 0));
        Assert.True(UIStandIn.Tap("objectSkip"));
        Call("StartPlay", host);
        Clear(host);
        Assert.Equal(stage.reward1stArray.Select(r => (r.itemId, r.itemCount)), Listed().Take(2));   // gold 500, a scroll
        Assert.Equal(1000 + Listed().Where(i => i.Item1 == 1).Sum(i => i.Item2), p.ItemCount(1));
        Assert.True(host.RunUntil(() => UIStandIn.Tap("buttonOk")));   // the scenario rank-up popup
        Assert.True(host.RunUntil(() => View<UI_RewardItemListView>().GetComponentsInChildren<UIRewardItemSlot>().Count(x => x.data?.itemData != null) == Listed().Length));

        int gold = p.ItemCount(1);
        Assert.True(host.RunUntil(() => UIStandIn.Tap("OnPlayAgain")));
        Assert.True(host.RunUntil(() => host.Server.Received.Count(r => r.Item1 == 10500) == 2 && NetDataManager.Instance.Scenario.scenarioFinishStageRes == null));
        Call("StartPlay", host);
        Clear(host, true);
        var v = View<UI_Victory>();   // three stars: the stamp waits for the third one's appearance to end
        Assert.True(host.RunUntil(() => v.spriteStarArray[2].gameObject.activeSelf) && !v.spriteStamp.gameObject.activeSelf);
        Assert.True(host.RunUntil(() => v.spriteStamp.gameObject.activeSelf));
        Assert.Equal(stage.reward2ndArray.Select(r => (r.itemId, r.itemCount)), Listed().Take(1));   // gold 200
        Assert.Equal(gold + Listed().Where(i => i.Item1 == 1).Sum(i => i.Item2), p.ItemCount(1));
    }

    // Reinforcement: the n-th call in the stage adds the stage's cashitem_add_soldier times AddSoldierData's n-th
    // percent, as the offer shows it (5, then 7), at its store row's price.
    [Fact]
    public void ReinforcementAddsWhatEachOfferPromises()
    {
        using var host = (GameHost)Call("SignUp", "Caller1", (System.Action<StandInServers.PlayerState>)(p => p.stages[0].bestClearingTypeEver = 3));
        Call("OpenStageEnter", host, 1);
        Call("BeginStage", host, "Stage_001");
        Assert.True(host.RunUntil(() => View<UI_Dialog>()?.labelTalk.text.Length > 0));
        Assert.True(UIStandIn.Tap("objectSkip"));
        Call("StartPlay", host);
        Assert.True(UIStandIn.Tap("OnStop"));
        var launcher = Object.FindObjectOfType<SoldierLauncher>();
        foreach (int promised in new[] { 5, 7 })
        {
            launcher.SoldierCount = 0;
            Assert.True(host.RunUntil(() => View<UI_AugmentationForces>() != null));
            Assert.True(UIStandIn.Tap("OnClickOk"));
            Assert.True(host.RunUntil(() => launcher.SoldierCount > 0));
            Assert.Equal(promised, launcher.SoldierCount);
        }
        Assert.Equal(100 - 2 * 3, host.Server.State.Player.ruby);
    }

    // A draw of the stage's RandomBoxData buff row reaches the client with the begin answer: the box holds the
    // buff, and killing it applies the buff (its notice shows) and asks the server for no item.
    [Fact]
    public void RandomBoxGivesItsBuff()
    {
        using var host = (GameHost)Call("SignUp", "Boxer2", (System.Action<StandInServers.PlayerState>)(p => p.stages[0].bestClearingTypeEver = 3));
        lock (host.Server.State) host.Server.State.Random = new System.Random(1);   // its draws: a box (24 < 30 %), then Buff 1 (11 of Buff 50, Buff 30, Item 20)
        Call("OpenStageEnter", host, 1);
        Call("BeginStage", host, "Stage_001");
        Assert.Equal((1, 0), (PlayDataManager.Instance.ScenarioBeginBuffGuidFromRandomBox, PlayDataManager.Instance.ScenarioBeginItemGuidFromRandomBox));
        Assert.True(host.RunUntil(() => View<UI_Dialog>()?.labelTalk.text.Length > 0));
        Assert.True(UIStandIn.Tap("objectSkip"));
        Call("StartPlay", host);
        var box = StageManager.Instance.stage.GetComponentsInChildren<RandomBox>(true).Single();
        Assert.True(host.RunUntil(() => box.gameObject.activeSelf, 2000));
        Assert.Equal((RandomBoxType.Buff, 1), (box.GetRandomBoxInfo().randomBoxType, box.GetRandomBoxInfo().randomBoxTypeId));
        box.TakeDamage(0, new DamageInfo { damage = box.GetMaxHP() });
        Assert.True(host.RunUntil(() => View<UI_BuffNotify>() != null));
        Assert.DoesNotContain(host.Server.Received, r => r.Item1 == 10504);
    }

    // One clock: a scroll spent by the begin comes back after the regeneration interval of engine frames, on the
    // client and at the server alike (the give-up's finish answers the server's count, which the client takes).
    [Fact]
    public void ScrollWaitedBackCountsTheSameOnClientAndServer()
    {
        using var host = (GameHost)Call("SignUp", "Waiter1", (System.Action<StandInServers.PlayerState>)(p => p.stages[0].bestClearingTypeEver = 3));
        Call("OpenStageEnter", host, 1);
        Call("BeginStage", host, "Stage_001");
        Assert.Equal(4, ScrollManager.Instance.scroll);
        Assert.True(host.RunUntil(() => View<UI_Dialog>()?.labelTalk.text.Length > 0));
        host.Frames((int)(GameDataManager.Instance.GameConstant.constantData.Player.DefaultScrollRegenIntervalInSecs / UnityEngine.StandIn.EngineLoop.FrameTime) + 30);
        Assert.Equal(5, ScrollManager.Instance.scroll);
        Assert.True(UIStandIn.Tap("objectSkip"));
        Call("StartPlay", host);
        Call("GiveUp", host);
        Assert.Equal(5, host.Server.State.Player.scroll);
        Assert.Equal(5, ScrollManager.Instance.scroll);
    }

    // Stage 3's first clear opens its hero (StageData newheroopen 201): the finish answer's gainedUnitList brings the
    // knight into the castle-defense units. Its total score passes Facebook friend StandInFriend1 (1200) but not
    // StandInFriend2 (0, below the old total): newRank 1 and the friends sorted by total, which the friend ranking and
    // the rank-up view take. The victory's play-next then enters stage 4, which clears and unlocks stage 5; back
    // in the stage select its landing stars drop stage 4's castle-defense item, showing the item's icon.
    [Fact]
    public void FirstClearOfStage3ListsItsHeroAndPassedFriendsRank()
    {
        using var host = (GameHost)Call("SignUp", "Third1", (System.Action<StandInServers.PlayerState>)(p =>
        {
            p.stages[0].bestClearingTypeEver = 1; p.stages[0].highestScore = 1000; p.hasLinkedToFacebook = true; p.itemTutorialStep = 2;   // stage 2's clear
            p.stages.Add(new StandInServers.UnlockedStage { stageGuid = 2, bestClearingTypeEver = 1 }); p.stages.Add(new StandInServers.UnlockedStage { stageGuid = 3 });
        }));
        Call("OpenStageEnter", host, 3);
        Call("BeginStage", host, "Stage_003");
        host.RunUntil(() => UIStandIn.Tap("OnTouch"), 60);   // the item guide's box
        Call("StartPlay", host);
        Clear(host);
        var res = NetDataManager.Instance.Scenario.scenarioFinishStageRes;
        Assert.Equal(3, PlayDataManager.Instance.UserData.tutorialCompleteStageOrderId);   // the clear passed stage 3's item guide: its slot opens
        Assert.Equal((1, (int)DefUnitType.Hero), (res.gainedUnitList.Single().unitNo, res.gainedUnitList.Single().unitType));
        Assert.Contains(NetDataManager.Instance.CastleDefense.unitArray, u => u.unitNo == 1 && u.unitType == (int)DefUnitType.Hero);
        Assert.Equal(new[] { 1001L }, res.victimFriendUserIdxList);
        Assert.Equal(1, res.newRank);
        Assert.Equal(new[] { 1001L, 1002L }, res.finalSortedFacebookFriendInfoList.Select(f => f.userIdx));
        Assert.Equal(new[] { PlayDataManager.Instance.userIdx, 1001L, 1002L }, NetDataManager.Instance.Friend.GetScenarioRankList().Select(r => r.userIdx).Take(3));
        Assert.True(host.RunUntil(() => View<UI_ScenarioRankUp>()?.labelRanking.text == "1"));   // the rank-up view names the friend passed
        Assert.Equal("StandInFriend1", View<UIScenarioRankUpSlot>().labelUserName.text);
        // The victory's play-next enters stage 4 (its stand-in scene Stage_004), which plays and clears.
        Assert.True(UIStandIn.Tap("buttonOk"));
        Assert.True(host.RunUntil(() => UIStandIn.Tap("OnOk")));   // "Castle defense is open!"
        Assert.True(host.RunUntil(() => UIStandIn.Tap("OnPlayNext")));
        Assert.True(host.RunUntil(() => View<UI_StageEnter>() != null));
        // The victory's own panel fades out under the enter view: the screen no longer shows its buttons, nor do they take a tap.
        Assert.True(host.RunUntil(() => View<UI_Victory>().GetComponent<UIPanel>().alpha == 0) && !ScreenTests.Screen().Contains("tap OnPlayNext") && !UIStandIn.Tap("OnGotoLobby"));
        // At its enter view a tap on the second item's slot, which stage 3's clear opened (none held: no clear reward gives
        // the bomb, 111), opens the support-item shop, the view fading out until the shop closes; a held press shows the item's
        // explanation in the tooltip (inactive till then) and the release fades it out.
        var enter = View<UI_StageEnter>(); var tip = enter.tooltip.GetComponent<UIPanel>();
        var slots = enter.freeItemGroup.itemSlot.transform.parent.GetComponentsInChildren<UIStageEnterItemSlot>(); var slot = slots[1].gameObject;
        Assert.Equal(GameDataManager.Instance.textDataHandler.GetText(10096, 4), slots[2].labelUnlockChapter.text);   // the locked third slot: "4 스테이지에서 열림"
        Assert.True(!tip.gameObject.activeSelf && (bool)Call("Tap", slot) && host.RunUntil(() => View<UI_ShopScenarioItem>() != null && enter.GetComponent<UIPanel>().alpha == 0));
        // The shop sells the bomb (111), open (no stage line), with Close and no Back; its row is bought.
        var bomb = View<UI_ShopScenarioItem>().GetComponentsInChildren<UI_ShopScenarioItemList>().Single(l => l._LabelTitle.text == GameDataManager.Instance.itemDataHandler.GetData(UI_ItemActive.Scenario_ItemBomb).name);
        Assert.True(!bomb._LabelChapter.gameObject.activeInHierarchy && !UIStandIn.Tap("OnClickBack") && (bool)Call("Tap", bomb.GetComponentInChildren<UIButton>().gameObject));
        Assert.True(host.RunUntil(() => View<UI_CommonItemPurchase>()?.GetStoreData().typeVal1 == UI_ItemActive.Scenario_ItemBomb) && UIStandIn.Tap("OnClickBuy"));
        Assert.True(host.RunUntil(() => PlayDataManager.Instance.UserData.GetScenarioItemCount(UI_ItemActive.Scenario_ItemBomb) == 1 && View<UI_CommonReceiveItem>() != null) && UIStandIn.Tap("OnClick_Close"));
        Assert.True(UIStandIn.Tap("OnClickClose") && host.RunUntil(() => View<UI_ShopScenarioItem>() == null && enter.GetComponent<UIPanel>().alpha == 1));
        Press(slot, true);
        Assert.True(host.RunUntil(() => tip.alpha == 1) && enter.tooltip.label.text == GameDataManager.Instance.textDataHandler.GetText(91602));
        Press(slot, false);
        Assert.True(host.RunUntil(() => tip.alpha == 0));
        Call("BeginStage", host, "Stage_004");
        Assert.True(host.RunUntil(() => UIStandIn.Tap("OnTouch")));   // the item guide's next box
        Call("StartPlay", host);
        // The bar's bomb slot holds the bought bomb.
        var held = View<UI_ItemActive>().itemActiveInfos[1];
        Assert.Equal((UI_ItemActive.Scenario_ItemBomb, 1), (held.buffData.id, held.count));
        Clear(host);
        Assert.Equal(5, NetDataManager.Instance.Scenario.scenarioFinishStageRes.newlyUnlockedStageGuid);
        // Back in the stage select, with castle defense open each star landing on the book drops stage 4's item
        // (StageData stardefitem 4), whose sprite shows the item's icon.
        Assert.True(host.RunUntil(() => UIStandIn.Tap("OnOk")));   // "Score challenge is open!"
        Assert.True(host.RunUntil(() => UIStandIn.Tap("OnGotoLobby")));
        Assert.True(host.RunUntil(() => View<UI_ScenarioLobby>()?.labelBookStarCount.text == "6 / 18"));
        host.Frame();   // the last drop's Start
        var drops = Object.FindObjectsOfType<UI_DropItem>();
        Assert.NotEmpty(drops);
        Assert.All(drops, d => Assert.Equal(GameDataManager.Instance.itemDataHandler.GetData(4).icon, d.GetComponentInChildren<UISprite>().spriteName));
    }

    // From a developer's start (its account an admin, so the stage's develop panel stays), the panel's TestClearGame
    // clears stage 2 for the first time, which opens Daily Tasks and the gacha (GameConstant's ActivationStageOrderNumber 2):
    // UI_PopupContentsOpen shows each in turn with its open text while the victory's buttons stay hidden, and tapping its
    // OK closes it; the victory then shows its buttons and goes on to the lobby.
    [Fact]
    public void FirstClearOfStage2ShowsOpenedModesThenLobby()
    {
        using var host = LoginTests.SignUpToLobby("Second1", out _, new StandInServers.ServerState { Developer = true }, p =>
        {
            p.stages[0].bestClearingTypeEver = 3; p.stages.Add(new StandInServers.UnlockedStage { stageGuid = 2 });
        });
        Call("OpenStageEnter", host, 2);
        Call("BeginStage", host, "Stage_002");
        Assert.True(host.RunUntil(() => UIStandIn.Tap("OnTouch") || View<UI_Dialog>()?.labelTalk.text.Length > 0));   // the item guide's box
        Assert.True(host.RunUntil(() => View<UI_Dialog>()?.labelTalk.text.Length > 0) && UIStandIn.Tap("objectSkip"));
        Call("StartPlay", host);
        host.Frames(5);   // past UI_ForDevelop.Start
        Assert.True(UIStandIn.Tap("TestClearGame"));   // the stage pause view's develop panel
        Assert.True(host.RunUntil(() => View<UI_Victory>() != null));
        Assert.True(host.RunUntil(() => UIStandIn.Tap("buttonOk")));   // the scenario rank-up popup
        foreach (int id in new[] { 80072, 80073 })   // "Daily Tasks are open!", "The gacha is open!"
        {
            Assert.True(host.RunUntil(() => View<UI_PopupContentsOpen>()?.labelOpenText.text == GameDataManager.Instance.textDataHandler.GetText(id)));
            Assert.False(UIStandIn.Tap("OnGotoLobby"));
            Assert.True(UIStandIn.Tap("OnOk"));
            host.Frame();
        }
        Assert.True(host.RunUntil(() => UIStandIn.Tap("OnGotoLobby")));
        Assert.True(host.RunUntil(() => Application.loadedLevelName == "LobbyScene" && View<UI_ScenarioLobby>() != null));
    }
}
