/*
 * Runs the victory screen after a stage clear, playing a fixed series of reveal steps and then
 * enabling the exit buttons. Init stores the grade, score and scroll values and prepares the
 * surrounding UI. Show activates the window and schedules StartVictory, which starts ProcessFlow.
 * ProcessFlow runs each step coroutine in order, and each step records itself in _phase. OnSkip
 * stops the flow and calls a matching Skip method for the current step and every later one, so
 * each reveal still ends in its final state. The button handlers stop all coroutines before
 * calling the listener the owner has assigned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ProjectA;

public class UI_Victory : UIBase
{
    /// <summary>
    /// Steps are listed in the order ProcessFlow runs them, so the switch in OnSkip can treat every
    /// later value as work that is still to do.
    /// </summary>
    private enum Phase
    {
        None,
        Score,
        Star,
        StageRank,
        ScenarioRank,
        FreeItem,
        RewardItems,
        Achievement,
        OpenedContents,
        ShowButtons,
        Complete
    }

    private const int TID_BOSS_MODE_OPEN = 214;
    private const int TID_CASTLEDEFENSE_MODE_OPEN = 213;
    public UILabel labelScore;
    public UISprite OkButton;
    public UIPanel panel;
    public UISprite[] spriteStarArray;
    public UISprite spriteStamp;
    public UIButton buttonPlayNext;
    public UISprite spriteBestScore;
    public UIFreeItemGroup freeItemGroup;
    public TweensPlayer tweensPlayer;
    public UILabel labelRank;
    public GameObject rankUp;
    public GameObject groupButton;
    public System.Action GotoLobbyListener;
    public System.Action PlayAgainListener;
    public System.Action PlayNextListener;
    /// <summary>
    /// Set only by StartVictory; OnSkip ignores any input before the flow has been started.
    /// </summary>
    private int orgLevel;
    private int currentLevel;
    private int _clearGrade;
    private int _clearScore;
    private int _activeStarCount;
    private bool _isSkip;
    private int _gainedScroll;
    private bool _isSkipable;
    /// <summary>
    /// Written at the start of each step and set to Complete when the flow or a skip ends; OnSkip
    /// and AndroidBackButton read it.
    /// </summary>
    private Phase _phase;
    /// <summary>
    /// Indexed by casting a ContentType, so every content type used here must have a value below 4;
    /// an entry set to true stops that popup from being shown again by this instance.
    /// </summary>
    private bool[] _showContentsOpenArray = new bool[4];
    /// <summary>
    /// Filled only by the skip path, then drained by ShowContentsOpenSkip.
    /// </summary>
    private List<UI_PopupContentsOpen.ContentType> _skipContentsList = new List<UI_PopupContentsOpen.ContentType>();
    /// <summary>
    /// Seconds waited before the score count-up begins; while it runs, _phase is still None.
    /// </summary>
    public float starEffectStartDelay = 2.0f;
    public float starAniDealy = 0.2f;
    public float itemListOffsetY = 65;
    public float stageRankingWaitTime = 1.5f;
    public float rewardItemsWaitTime = 0.75f;
    public float achievementNoticeWaitTime = 1.0f;
    /// <summary>
    /// Each count-up step adds delta time times score times this ratio, so the count-up takes about
    /// 1/scoreUpRatio of summed delta time whatever the score is; the default of 2 gives about 0.5.
    /// </summary>
    public float scoreUpRatio = 2.0f;
    public float newFreeItemPointAppearWaitTime = 0.2f;

    public override void Awake()
    {
        _isSkipable = false;
    }

    private void Update()
    {
    }

    /// <summary>
    /// Must run before Show, because Show uses _clearScore for the ranking and the score-based
    /// steps read all three stored values.
    /// </summary>
    public void Init(int gainedScroll, int clearGrade, int score)
    {
        _gainedScroll = gainedScroll;
        _clearGrade = clearGrade;
        _clearScore = score;
        labelScore.text = string.Empty;
        spriteBestScore.cachedGameObject.SetActive(false);
        // Looks up the stage whose orderId is one higher than the current stage. If there is none,
        // Play Next stays disabled: with orderId 12 and no stage 13, the button is off.
        var stageData =
            Singleton<GameDataManager>.Instance.StageTable.GetStageData_OrderID(
                Singleton<StageManager>.Instance.currentStageData.orderId + 1);
        buttonPlayNext.isEnabled = !(null == stageData);
        freeItemGroup.Init(Singleton<StageManager>.Instance.currentStageData,
            Singleton<PlayDataManager>.Instance.GetUnlockedStageInfo(Singleton<StageManager>.Instance.currentStageData.id),
            true);
        // The HUD is created only if it is missing, which avoids a duplicate; OnDestroy removes it
        // again.
        if (Singleton<UIManager>.Instance.GetUI("InGameShopHUD") == null)
        {
            Singleton<UIManager>.Instance.CreateUI("InGameShopHUD", true, true,
                Singleton<UIManager>.Instance.topStageWindowUI.transform, true);
        }
    }

    /// <summary>
    /// Started through Invoke from Show, which gives the 2-second delay. Skipping becomes possible
    /// only from this point.
    /// </summary>
    public void StartVictory()
    {
        _isSkipable = true;
        StartCoroutine(ProcessFlow());
    }

    private IEnumerator ProcessFlow()
    {
        // Created before the first wait so that a click on the reward list can trigger OnSkip at
        // any time during the flow.
        var itemListView = Singleton<UIManager>.Instance.CreateUI<UI_RewardItemListView>("RewardItemListView", true,
            true, null, true);
        itemListView.OnClickListener += OnSkip;
        itemListView.transform.SetLocalY(itemListOffsetY);

        yield return new WaitForSeconds(starEffectStartDelay);

        // Each step waits for the one before it to finish. Awaiting the nested coroutine keeps
        // this order, and StopAllCoroutines in OnSkip stops them together.
        yield return StartCoroutine(ShowScore());
        yield return StartCoroutine(StarAppear());
        yield return StartCoroutine(StageRanking());
        yield return StartCoroutine(ScenarioRankUp());
        yield return StartCoroutine(UpdateFreeItem());
        yield return StartCoroutine(RewardItems());
        yield return StartCoroutine(ShowAchievement());
        yield return StartCoroutine(NotifyOpenedContents());
        yield return StartCoroutine(ShowButtons());
        _phase = Phase.Complete;
    }

    private IEnumerator ShowScore()
    {
        _phase = Phase.Score;
        // Starts at 1, so a _clearScore of 1 or less skips the loop and writes the final value at
        // once. With score 10000, ratio 2 and a delta of 0.016, each frame adds 320, so the
        // count-up takes about 31 frames.
        float score = 1;
        while (score < _clearScore)
        {
            // 소숫점 제거
            labelScore.text = ((int)score).ToString("n0");
            yield return null;
            score += TimeManager.GetDeltaTime() * _clearScore * scoreUpRatio;
        }

        labelScore.text = _clearScore.ToString("n0");
        // The best-score mark is shown only when this run beats the best score stored for this
        // stage at the start of play. A tie does not show it.
        if (_clearScore > Singleton<PlayDataManager>.Instance.ScenarioBeginStageBestScore)
        {
            spriteBestScore.cachedGameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Same end state as ShowScore without the count-up; ShowScore and this method must be changed
    /// together.
    /// </summary>
    private void SkipShowScore()
    {
        labelScore.text = _clearScore.ToString("n0");
        if (_clearScore > Singleton<PlayDataManager>.Instance.ScenarioBeginStageBestScore)
        {
            spriteBestScore.cachedGameObject.SetActive(true);
        }
    }

    private IEnumerator StarAppear()
    {
        _phase = Phase.Star;
        yield return null;
        // Stars are turned on from index 0 up to _clearGrade - 1, so _clearGrade must not exceed
        // the length of spriteStarArray.
        for (var index = 0; index < _clearGrade; index++)
        {
            spriteStarArray[index].cachedGameObject.SetActive(true);
            yield return new WaitForSeconds(starAniDealy);
        }
    }

    private void SkipStarAppear()
    {
        for (var index = 0; index < _clearGrade; index++)
        {
            spriteStarArray[index].cachedGameObject.SetActive(true);
        }
    }

    private IEnumerator StageRanking()
    {
        _phase = Phase.StageRank;
        yield return null;
        var stageRanking = Singleton<UIManager>.Instance.GetUI<UI_StageRanking>();
        // When no ranking UI is open, the step ends without a wait. Show is the method that
        // creates the ranking UI and calls InitRankingChange.
        if (null != stageRanking)
        {
            stageRanking.RankingChangeEffect();
            yield return new WaitForSeconds(stageRankingWaitTime);
        }
    }

    private void SkipStageRanking()
    {
        var stageRanking = Singleton<UIManager>.Instance.GetUI<UI_StageRanking>();
        if (null != stageRanking)
        {
            stageRanking.RankingChangeEffect();
        }
    }

    private IEnumerator ScenarioRankUp()
    {
        _phase = Phase.ScenarioRank;
        yield return null;

        // Adds up the highest scores of all unlocked stages, and for the current stage uses the
        // larger of its stored best and this clear. With bests of 300 and 500 and a clear of 700
        // on the second stage, the total is 300 + 700 = 1000. A current stage that is not in the
        // array adds nothing.
        var totalScore = 0;
        for (var i = 0; i < Singleton<PlayDataManager>.Instance.UserData.unlockedStageInfoArray.Length; ++i)
        {
            if (Singleton<PlayDataManager>.Instance.UserData.unlockedStageInfoArray[i].stageGuid ==
                Singleton<StageManager>.Instance.currentStageData.id)
            {
                totalScore += Mathf.Max(
                    Singleton<PlayDataManager>.Instance.UserData.unlockedStageInfoArray[i].highestScore, _clearScore);
            }
            else
            {
                totalScore +=
                    Singleton<PlayDataManager>.Instance.UserData.unlockedStageInfoArray[i].highestScore;
            }
        }

        // A rank-up popup is offered only when the total is strictly higher than the total stored
        // at stage start.
        if (totalScore <= Singleton<PlayDataManager>.Instance.ScenarioBeginStageTotalScore)
        {
            yield break;
        }

        if (!Singleton<UIManager>.Instance.CreateScenarioRankUp(null))
        {
            yield break;
        }

        // Waits until the rank-up UI can no longer be found, so the next step starts only after
        // the player has closed it.
        while (null != Singleton<UIManager>.Instance.GetUI<UI_ScenarioRankUp>())
        {
            yield return null;
        }
    }

    /// <summary>
    /// Repeats the total-score rule of ScenarioRankUp but does not wait, so the rank-up popup can
    /// still be open when the later skip steps run.
    /// </summary>
    private void SkipScenarioRankUp()
    {
        var totalScore = 0;
        for (var i = 0; i < Singleton<PlayDataManager>.Instance.UserData.unlockedStageInfoArray.Length; ++i)
        {
            if (Singleton<PlayDataManager>.Instance.UserData.unlockedStageInfoArray[i].stageGuid ==
                Singleton<StageManager>.Instance.currentStageData.id)
            {
                totalScore += Mathf.Max(
                    Singleton<PlayDataManager>.Instance.UserData.unlockedStageInfoArray[i].highestScore, _clearScore);
            }
            else
            {
                totalScore +=
                    Singleton<PlayDataManager>.Instance.UserData.unlockedStageInfoArray[i].highestScore;
            }
        }

        if (totalScore <= Singleton<PlayDataManager>.Instance.ScenarioBeginStageTotalScore)
        {
            return;
        }

        Singleton<UIManager>.Instance.CreateScenarioRankUp(null);
    }

    private IEnumerator UpdateFreeItem()
    {
        _phase = Phase.FreeItem;
        // Three guards end the step early: no finish-stage response, a free-item point value that
        // matches the one stored at stage start, or a final point value below 1 (final - 1 < 0
        // holds only for 0 or less).
        if (Singleton<NetDataManager>.Instance.Scenario.scenarioFinishStageRes == null)
        {
            yield break;
        }

        if (Singleton<NetDataManager>.Instance.Scenario.scenarioFinishStageRes.finalFreeItemPoint ==
            Singleton<PlayDataManager>.Instance.ScenarioBeginStageFreeItemPoint)
        {
            yield break;
        }

        if (0 > Singleton<NetDataManager>.Instance.Scenario.scenarioFinishStageRes.finalFreeItemPoint - 1)
        {
            yield break;
        }


        yield return new WaitForSeconds(newFreeItemPointAppearWaitTime);
        // The new point count is set before the three effect calls, so those effects show the
        // updated count.
        freeItemGroup.SetPlayCount(Singleton<NetDataManager>.Instance.Scenario.scenarioFinishStageRes.finalFreeItemPoint);
        freeItemGroup.ShowFreeItemPointAdd();
        freeItemGroup.ShowFreeItemFulled();
        freeItemGroup.ShowUnlockFreeItemFx();
    }

    /// <summary>
    /// Uses the same guards as UpdateFreeItem, then applies the update at once without the appear
    /// delay.
    /// </summary>
    private void SkipUpdateFreeItem()
    {
        if (Singleton<NetDataManager>.Instance.Scenario.scenarioFinishStageRes == null)
        {
            return;
        }

        if (Singleton<NetDataManager>.Instance.Scenario.scenarioFinishStageRes.finalFreeItemPoint ==
            Singleton<PlayDataManager>.Instance.ScenarioBeginStageFreeItemPoint)
        {
            return;
        }

        if (0 > Singleton<NetDataManager>.Instance.Scenario.scenarioFinishStageRes.finalFreeItemPoint - 1)
        {
            return;
        }

        freeItemGroup.SetPlayCount(Singleton<NetDataManager>.Instance.Scenario.scenarioFinishStageRes.finalFreeItemPoint);
        freeItemGroup.ShowFreeItemPointAdd();
        freeItemGroup.ShowFreeItemFulled();
        freeItemGroup.ShowUnlockFreeItemFx();
    }

    private IEnumerator RewardItems()
    {
        // This check comes before _phase is set, so if there is no response, _phase stays at
        // FreeItem while the flow moves on.
        if (Singleton<NetDataManager>.Instance.Scenario.scenarioFinishStageRes == null)
        {
            yield break;
        }

        _phase = Phase.RewardItems;
        yield return new WaitForSeconds(rewardItemsWaitTime);
        // Reuses the list view that ProcessFlow created, or makes one if it is gone, and sets the
        // same Y offset again.
        var itemListView = Singleton<UIManager>.Instance.GetOrCreateUI<UI_RewardItemListView>("RewardItemListView", true,
            true, null, true);
        if (null != itemListView)
        {
            itemListView.transform.SetLocalY(itemListOffsetY);
            var itemArray = Singleton<NetDataManager>.Instance.Scenario.scenarioFinishStageRes.itemRewardListForDisplay;
            // Adds each item from the server's display list in order, all with
            // RewardItemType.None.
            for (var i = 0; i < itemArray.Length; ++i)
            {
                itemListView.AddItem(itemArray[i].itemGuid, itemArray[i].itemCount, RewardItemType.None);
            }

            if (Singleton<NetDataManager>.Instance.Scenario.scenarioFinishStageRes != null)
            {
                itemListView.AddDefUnit(Singleton<NetDataManager>.Instance.Scenario.scenarioFinishStageRes.gainedUnitList);
            }
        }
    }

    /// <summary>
    /// Sets both item-creation timing fields of the list view to zero.
    /// </summary>
    private void SkipRewardItems()
    {
        var itemListView = Singleton<UIManager>.Instance.GetOrCreateUI<UI_RewardItemListView>("RewardItemListView", true,
            true, null, true);
        if (null != itemListView && Singleton<NetDataManager>.Instance.Scenario.scenarioFinishStageRes != null)
        {
            itemListView.transform.SetLocalY(itemListOffsetY);
            // Like RewardItems, this path reads the finish-stage response only after checking it
            // for null first.
            var itemArray = Singleton<NetDataManager>.Instance.Scenario.scenarioFinishStageRes.itemRewardListForDisplay;
            for (var i = 0; i < itemArray.Length; ++i)
            {
                itemListView.AddItem(itemArray[i].itemGuid, itemArray[i].itemCount, RewardItemType.None);
            }

            if (Singleton<NetDataManager>.Instance.Scenario.scenarioFinishStageRes != null)
            {
                itemListView.AddDefUnit(Singleton<NetDataManager>.Instance.Scenario.scenarioFinishStageRes.gainedUnitList);
            }
        }

        itemListView.itemCreateStartDelay = 0;
        itemListView.itemCreateinterval = 0;
    }

    private IEnumerator ShowAchievement()
    {
        _phase = Phase.Achievement;
        yield return null;

        // ExecuteUpdate runs before the check, so any quest-complete notice queued by this clear
        // is processed before IsHaveNoticeType is asked.
        Singleton<NoticeFlowManager>.Instance.ExecuteUpdate();
        var isHaveNotice = Singleton<NoticeFlowManager>.Instance.IsHaveNoticeType(NoticeType.QuestComplete);
        if (!isHaveNotice)
        {
            yield break;
        }

        // Polls once per frame while IsNoticeTypePlayEnd returns true, then adds a fixed pause
        // before the next step.
        while (Singleton<NoticeFlowManager>.Instance.IsNoticeTypePlayEnd(NoticeType.QuestComplete))
        {
            yield return null;
        }

        yield return new WaitForSeconds(achievementNoticeWaitTime);
    }

    /// <summary>
    /// Only runs the notice update; it does not wait for any notices to play.
    /// </summary>
    private void SkipShowAchievement()
    {
        Singleton<NoticeFlowManager>.Instance.ExecuteUpdate();
    }

    private IEnumerator NotifyOpenedContents()
    {
        _phase = Phase.OpenedContents;
        // Content-open popups are shown only on a stage's first clear, as judged by
        // Util.IsNewCleared.
        if (!Util.IsNewCleared(Singleton<StageManager>.Instance.currentStageId))
        {
            yield break;
        }

        // Each feature whose activation order number equals the current stage's orderId gets its
        // own popup, shown one after another in this fixed order. Several features can share one
        // stage.
        if (Singleton<GameDataManager>.Instance.GameConstant.constantData.CastleDefense.DefActivationStageOrderNumber ==
            Singleton<StageManager>.Instance.currentStageData.orderId)
        {
            yield return ShowContentsOpen(UI_PopupContentsOpen.ContentType.DefenseChallenge);
        }

        if (Singleton<GameDataManager>.Instance.GameConstant.constantData.ScoreChallenge.ActivationStageOrderNumber ==
            Singleton<StageManager>.Instance.currentStageData.orderId)
        {
            yield return ShowContentsOpen(UI_PopupContentsOpen.ContentType.ScoreChallenge);
        }

        if (Singleton<GameDataManager>.Instance.GameConstant.constantData.AchievementDaily.ActivationStageOrderNumber ==
            Singleton<StageManager>.Instance.currentStageData.orderId)
        {
            yield return ShowContentsOpen(UI_PopupContentsOpen.ContentType.DailyQuest);
        }

        if (Singleton<GameDataManager>.Instance.GameConstant.constantData.Gacha.ActivationStageOrderNumber ==
            Singleton<StageManager>.Instance.currentStageData.orderId)
        {
            yield return ShowContentsOpen(UI_PopupContentsOpen.ContentType.ItemWheel);
        }

        yield return null;
    }

    /// <summary>
    /// Shows each content type at most once per instance, even when both the normal path and the
    /// skip path ask for it. Any popup that is already open is destroyed before the new one is
    /// created.
    /// </summary>
    private void ContentsOpen(UI_PopupContentsOpen.ContentType contentType)
    {
        if (_showContentsOpenArray[(int) contentType])
        {
            return;
        }

        Singleton<UIManager>.Instance.DestroyUI("PopupContentsOpen");
        _showContentsOpenArray[(int) contentType] = true;
        var ui = Singleton<UIManager>.Instance.CreateUI<UI_PopupContentsOpen>("PopupContentsOpen", true, true);
        ui.ShowContents(contentType);
    }

    /// <summary>
    /// Finishes only when no PopupContentsOpen UI can be found, which makes the caller wait until
    /// the player closes the popup.
    /// </summary>
    private IEnumerator ShowContentsOpen(UI_PopupContentsOpen.ContentType contentType)
    {
        ContentsOpen(contentType);
        while (null != Singleton<UIManager>.Instance.GetUI("PopupContentsOpen"))
        {
            yield return null;
        }
    }

    /// <summary>
    /// Collects the same content types as NotifyOpenedContents in the same order, then shows them
    /// through a new coroutine. That coroutine starts after OnSkip's StopAllCoroutines, so it keeps
    /// running.
    /// </summary>
    private void SkipNotifyOpenedContents()
    {
        if (!Util.IsNewCleared(Singleton<StageManager>.Instance.currentStageId))
        {
            return;
        }

        if (Singleton<GameDataManager>.Instance.GameConstant.constantData.CastleDefense.DefActivationStageOrderNumber ==
            Singleton<StageManager>.Instance.currentStageData.orderId)
        {
            _skipContentsList.Add(UI_PopupContentsOpen.ContentType.DefenseChallenge);
        }

        if (Singleton<GameDataManager>.Instance.GameConstant.constantData.ScoreChallenge.ActivationStageOrderNumber ==
            Singleton<StageManager>.Instance.currentStageData.orderId)
        {
            _skipContentsList.Add(UI_PopupContentsOpen.ContentType.ScoreChallenge);
        }

        if (Singleton<GameDataManager>.Instance.GameConstant.constantData.AchievementDaily.ActivationStageOrderNumber ==
            Singleton<StageManager>.Instance.currentStageData.orderId)
        {
            _skipContentsList.Add(UI_PopupContentsOpen.ContentType.DailyQuest);
        }

        if (Singleton<GameDataManager>.Instance.GameConstant.constantData.Gacha.ActivationStageOrderNumber ==
            Singleton<StageManager>.Instance.currentStageData.orderId)
        {
            _skipContentsList.Add(UI_PopupContentsOpen.ContentType.ItemWheel);
        }

        StartCoroutine(ShowContentsOpenSkip());
    }

    private IEnumerator ShowContentsOpenSkip()
    {
        // Types already shown through ContentsOpen are skipped, so a skip during the
        // opened-contents step only shows the popups that are still left.
        for (var i = 0; i < _skipContentsList.Count;++i)
        {
            if (_showContentsOpenArray[(int) _skipContentsList[i]])
            {
                continue;
            }

            yield return ShowContentsOpen(_skipContentsList[i]);
        }

        yield return null;
    }

    private IEnumerator ShowButtons()
    {
        _phase = Phase.ShowButtons;
        groupButton.SetActive(true);
        // The fade tween is reset and played from its start each time, so the buttons fade in even
        // if the tween has played before.
        TweenAlpha alpha = groupButton.GetComponent<TweenAlpha>();
        if (null != alpha)
        {
            alpha.ResetToBeginning();
            alpha.PlayForward(0);
        }

        yield return null;
    }

    /// <summary>
    /// Turns on the buttons without the fade.
    /// </summary>
    private void SkipShowButtons()
    {
        groupButton.SetActive(true);
    }

    /// <summary>
    /// The victory UI is destroyed before the listener runs.
    /// </summary>
    public void OnGotoLobby()
    {
        Singleton<UIManager>.Instance.DestroyVictory();
        OnFinish(GotoLobbyListener);
    }

    public void OnPlayAgain()
    {
        // Without at least one scroll, the method stops here and a heart purchase may be shown in
        // place of a restart.
        if (!CheckScroll())
        {
            return;
        }

        // Any entry the alpha processor holds for this panel is removed before a new one is added
        // with values 1, 0 and 3.
        Singleton<UIAlphaProcessor>.Instance.Remove(panel.cachedGameObject);
        Singleton<UIAlphaProcessor>.Instance.AddUI(panel, 1.0f, 0.0f, 3.0f, null);
        OnFinish(PlayAgainListener);
    }

    /// <summary>
    /// Returns true when at least one scroll is held. Otherwise it opens the common purchase UI for
    /// the first store item of type Heart, if there is one, and returns false either way.
    /// </summary>
    private bool CheckScroll()
    {
        if (Singleton<ScrollManager>.Instance.scroll < 1)
        {
            var storeData =
                Singleton<GameDataManager>.Instance.storeDataHandler.FindFirstStoreDataByType(StoreItemType.Heart);
            if (storeData != null)
            {
                var ui = Singleton<UIManager>.Instance.CreateCommonItemPurchase();
                ui.Initialize(storeData);
            }

            return false;
        }

        return true;
    }

    /// <summary>
    /// Gets the heart purchase data from the store data.
    /// </summary>
    private void OnScrollYes(UI_MessageBox msgBox)
    {
        // 상점 데이터에서 하트 구매 데이터 가져온다.
        var storeData =
            Singleton<GameDataManager>.Instance.storeDataHandler.FindFirstStoreDataByType(StoreItemType.Heart);
        if (storeData == null)
        {
            return;
        }

        // If the price is more than the ruby balance, a message box is shown with OpenRubyShop as
        // its callback name and no request is sent. Otherwise a purchase request for the store
        // item is sent.
        if (storeData.price > Singleton<PlayDataManager>.Instance.UserData.ruby)
        {
            Singleton<UIManager>.Instance.MessageBox(
                Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(14), this.gameObject, "OpenRubyShop");
            return;
        }

        var req = new cCG_PURCHASE_STORE_ITEM_REQ();
        req.storeGuid = storeData.id;
        Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_PURCHASE_STORE_ITEM_REQ,
            ePacketOpcode.GC_PURCHASE_STORE_ITEM_RES, req, false);
    }

    private void OpenRubyShop()
    {
        Singleton<UIManager>.Instance.CreateShop(EShopType.Ruby);
    }

    private void OnScrollCancel(UI_MessageBox msgBox)
    {
        if (null != msgBox)
        {
            msgBox.Hide();
        }
    }

    public void OnPlayNext()
    {
        Singleton<UIAlphaProcessor>.Instance.Remove(panel.cachedGameObject);
        Singleton<UIAlphaProcessor>.Instance.AddUI(panel, 1.0f, 0.0f, 3.0f, null);
        OnFinish(PlayNextListener);
    }

    /// <summary>
    /// Stops the reveal flow, including any skip coroutine, before handing control to the listener.
    /// A null listener only stops the coroutines.
    /// </summary>
    private void OnFinish(System.Action listener)
    {
        StopAllCoroutines();
        if (null != listener)
        {
            listener();
        }
    }

    /// <summary>
    /// Acts only once per instance and only after StartVictory. A repeat call, or a call made
    /// before the flow starts, does nothing.
    /// </summary>
    public void OnSkip()
    {
        if (!_isSkipable)
        {
            return;
        }

        if (_isSkip)
        {
            return;
        }

        _isSkip = true;
        StopAllCoroutines();

        // Each case calls the Skip method for its own step and then the method for every later
        // step, in flow order. None and Score share a case because _phase is still None during the
        // first delay. ShowButtons and Complete need little or nothing: Complete matches no case.
        switch (_phase)
        {
            case Phase.None:
            case Phase.Score:
                SkipShowScore();
                SkipStarAppear();
                SkipStageRanking();
                SkipScenarioRankUp();
                SkipUpdateFreeItem();
                SkipRewardItems();
                SkipShowAchievement();
                SkipNotifyOpenedContents();
                SkipShowButtons();
                break;
            case Phase.Star:
                SkipStarAppear();
                SkipStageRanking();
                SkipScenarioRankUp();
                SkipUpdateFreeItem();
                SkipRewardItems();
                SkipShowAchievement();
                SkipNotifyOpenedContents();
                SkipShowButtons();
                break;
            case Phase.StageRank:
                SkipStageRanking();
                SkipScenarioRankUp();
                SkipUpdateFreeItem();
                SkipRewardItems();
                SkipShowAchievement();
                SkipNotifyOpenedContents();
                SkipShowButtons();
                break;
            case Phase.ScenarioRank:
                SkipScenarioRankUp();
                SkipUpdateFreeItem();
                SkipRewardItems();
                SkipShowAchievement();
                SkipNotifyOpenedContents();
                SkipShowButtons();
                break;
            case Phase.FreeItem:
                SkipUpdateFreeItem();
                SkipRewardItems();
                SkipShowAchievement();
                SkipNotifyOpenedContents();
                SkipShowButtons();
                break;
            case Phase.RewardItems:
                SkipRewardItems();
                SkipShowAchievement();
                SkipNotifyOpenedContents();
                SkipShowButtons();
                break;
            case Phase.Achievement:
                SkipShowAchievement();
                SkipNotifyOpenedContents();
                SkipShowButtons();
                break;
            case Phase.OpenedContents:
                SkipNotifyOpenedContents();
                SkipShowButtons();
                break;
            case Phase.ShowButtons:
                SkipShowButtons();
                break;
        }

        // Marking Complete here lets a back-button press after a skip go to the lobby.
        _phase = Phase.Complete;
    }

    public void Show()
    {
        PlayEffects();

        // The window is activated before the ranking UI is looked up. StartVictory runs 2 seconds
        // later through Invoke.
        NGUITools.SetActive(base.gameObject, true);
        Invoke("StartVictory", 2.0f);

        // The ranking UI is created if missing so that the rank label can be filled and the
        // StageRanking step has an effect to play.
        var ui = Singleton<UIManager>.Instance.GetUI<UI_StageRanking>("StageRanking");
        if (null == ui)
        {
            ui = Singleton<UIManager>.Instance.CreateUI<UI_StageRanking>("StageRanking", false);
        }

        if (null != ui)
        {
            labelRank.text = ui.GetMyRank(Singleton<StageManager>.Instance.currentStageId, _clearScore).ToString();
            rankUp.SetActive(ui.IsRankUp());
        }

        ui.InitRankingChange(Singleton<StageManager>.Instance.currentStageId, _clearScore);

        tweensPlayer.PlayTween_ChildrenByAction(UITweener.ActionType.Show, false);
    }

    public void Hide()
    {
        NGUITools.SetActive(base.gameObject, false);
    }

    public void PlayVictoryFire()
    {
        Singleton<SoundManager>.Instance.PlayUISound(UI_Sound.UI_VictoryFire, 1f);
    }

    /// <summary>
    /// Forces a widget into its final visible state: active, animation stopped, scale 1 and alpha
    /// 1.
    /// </summary>
    private void StopAni(UIWidget widget)
    {
        widget.cachedGameObject.SetActive(true);
        var ani = widget.cachedGameObject.GetComponent<Animation>();
        if (null != ani)
        {
            ani.Stop();
        }

        widget.cachedTransform.localScale = Vector3.one;
        var color = widget.color;
        color.a = 1f;
        widget.color = color;
    }

    /// <summary>
    /// Counts star notifications. When the count reaches _clearGrade, the stamp is shown: with a
    /// grade of 3, the third call shows it.
    /// </summary>
    public void OnNotify_ActiveStar()
    {
        _activeStarCount++;
        if (_clearGrade == _activeStarCount)
        {
            spriteStamp.cachedGameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Cancels a pending PlayVictoryFire call so it cannot fire while the window is inactive.
    /// </summary>
    private void OnDisable()
    {
        if (IsInvoking("PlayVictoryFire"))
            CancelInvoke("PlayVictoryFire");
    }

    /// <summary>
    /// Stops the flow and, while the UI manager still exists, destroys the reward list and the shop
    /// HUD that this screen created.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        StopAllCoroutines();
        if (Singleton<UIManager>.IsExistInstance())
        {
            Singleton<UIManager>.Instance.DestroyUI("RewardItemListView");
            Singleton<UIManager>.Instance.DestroyUI("InGameShopHUD");
        }
    }

    /// <summary>
    /// Back goes to the lobby once the flow is complete and skips it otherwise. It always returns
    /// true.
    /// </summary>
    public override bool AndroidBackButton()
    {
        if (_phase == Phase.Complete)
        {
            OnGotoLobby();
        }
        else
        {
            OnSkip();
        }

        return true;
    }
}
