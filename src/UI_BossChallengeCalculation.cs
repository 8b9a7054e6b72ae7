/*
 * Shows the settlement screen for the two boss challenge modes, original and scenario, each in its
 * own slot. Awake plays the clear music, wires each slot's rank and reward buttons, then fills
 * both slots from the shared boss state in NetDataManager. Rank buttons open the boss ranking UI
 * on the matching tab. Reward buttons send a ranking reward request only while that mode's needCal
 * flag is set. RefreshBossChallengeCalculation is public, so it can be called again to redraw both
 * slots after the boss state changes.
 */
using UnityEngine;

public class UI_BossChallengeCalculation : UIBase {

    /// <summary>
    /// Serializable so that each slot's widgets can be assigned in the inspector. The same layout
    /// serves both modes.
    /// </summary>
    [System.Serializable]
    public class UI_BossChallengeCalculationSlot
    {
        public UILabel lbBossTitle;
        public UITexture texRewardGrade;
        public UILabel lbRankPercent;
        public UITexture texRewardIcon;
        public UILabel lbRewardCount;
        public UILabel lbRecordTime;

        public UIButton btRankButton;
        public UIButton btRewardButton;
        public UISprite sprCompleteMark;
    }

    public UI_BossChallengeCalculationSlot originalSlot;
    public UI_BossChallengeCalculationSlot scenarioSlot;

    public override void Awake()
    {
        base.Awake();

        Singleton<SoundManager>.Instance.PlayBGM("BGM_StageEnd_Clear", false, 0);

        // Buttons are wired before the first refresh, so handlers exist as soon as the slots are
        // drawn.
        originalSlot.btRankButton.onClick.Add(new EventDelegate(OnClickOriginalRank));
        originalSlot.btRewardButton.onClick.Add(new EventDelegate(OnClickOriginalReward));
        scenarioSlot.btRankButton.onClick.Add(new EventDelegate(OnClickScenarioRank));
        scenarioSlot.btRewardButton.onClick.Add(new EventDelegate(OnClickScenarioReward));

        RefreshBossChallengeCalculation();
    }

    /// <summary>
    /// Both halves follow the same steps. First the boss name comes from the rotation's stage.
    /// Then, if a league grade exists, the rank percent, ruby reward, best time and complete mark
    /// are set. Last, the grade icon is loaded. With no league grade, the placeholders "-" and "0"
    /// stay, and the icon falls back to the castle defense legion grade.
    /// </summary>
    public void RefreshBossChallengeCalculation()
    {
        BossInfo boss = Singleton<NetDataManager>.Instance.Boss;

        StageData bossStage = null;
        // The title is left unchanged when the rotation or its stage is not found.
        BossAttackRotationData rotationData = Singleton<GameDataManager>.Instance.BossAttackRotationDataHandler.GetData(boss.originalBossRotationGuid);
        if (rotationData != null)
        {
            bossStage = Singleton<GameDataManager>.Instance.StageTable.GetData(rotationData.stageId);
        }

        if (bossStage != null)
        {
            originalSlot.lbBossTitle.text = bossStage.name;
        }

        // Format text shared by both slots' rank percent labels.
        string text = Singleton<GameDataManager>.Instance.textDataHandler.GetText(10041);
        // Defaults shown when the player has no league grade for this mode.
        originalSlot.lbRankPercent.text = "-";
        originalSlot.lbRewardCount.text = "0";
        originalSlot.sprCompleteMark.enabled = true;

        BossAttackRankingRewardData rewardGradeData;
        int gradeGuid = 0;

        // A nonzero league grade guid means there is a result to settle. The reward is then
        // derived from grade and percent via BossManager.
        if (boss.originalBossLeagueGradeGuid != 0)
        {
            gradeGuid = boss.originalBossLeagueGradeGuid;

            int percent = Singleton<BossManager>.Instance.GetRankPercent(eBossModeType.BossModeType_Original);
            // A rank of 0 shows "-" even though a percent was computed. That percent is still used
            // for the reward grade below.
            if (Singleton<NetDataManager>.Instance.Boss.originalRank == 0)
            {
                originalSlot.lbRankPercent.text = "-";
            }
            else
            {
                originalSlot.lbRankPercent.text = string.Format(text, percent.ToString());
            }

            BossRewardGrade rewardGrade = Singleton<BossManager>.Instance.GetRewardGradeByPercent(boss.originalBossLeagueGradeGuid, percent);
            int ruby = Singleton<BossManager>.Instance.GetRubyByRewardGrade(boss.originalBossLeagueGradeGuid, rewardGrade);
            originalSlot.lbRewardCount.text = ruby.ToString();
            // Best clear time is in milliseconds, the same conversion as the ranking slot: 83456
            // gives "01:23.456".
            System.DateTime timeSpan = new System.DateTime((long)boss.originalBossBestClearTime * 10000);
            originalSlot.lbRecordTime.text = timeSpan.ToString("mm:ss.fff");

            // The complete mark is hidden while a reward request is still accepted by
            // OnClickOriginalReward.
            if (boss.needCalOriginalBoss == true)
            {
                originalSlot.sprCompleteMark.enabled = false;
            }
        }
        else
        {
            // With no league grade, only the grade icon is shown, taken from the castle defense
            // legion grade.
            gradeGuid = Singleton<NetDataManager>.Instance.CastleDefense.legionGrade;
        }

        // A grade with no reward data clears the icon rather than leaving a stale texture.
        rewardGradeData = Singleton<GameDataManager>.Instance.BossAttackRankingRewardDataHandler.GetData(gradeGuid);

        if (rewardGradeData != null)
        {
            originalSlot.texRewardGrade.mainTexture = Singleton<GameDataManager>.Instance.iconTextureDataHandler.GetIconTexture(rewardGradeData.leagueIcon);
        }
        else
        {
            originalSlot.texRewardGrade.mainTexture = null;
        }

        // 시나리오
        bossStage = null;
        rotationData = Singleton<GameDataManager>.Instance.BossAttackRotationDataHandler.GetData(boss.scenarioBossRotationGuid);
        if (rotationData != null)
        {
            bossStage = Singleton<GameDataManager>.Instance.StageTable.GetData(rotationData.stageId);
        }

        if (bossStage != null)
        {
            scenarioSlot.lbBossTitle.text = bossStage.name;
        }

        scenarioSlot.lbRankPercent.text = "-";
        scenarioSlot.lbRewardCount.text = "0";
        scenarioSlot.sprCompleteMark.enabled = true;

        // Same rule as the original slot: no scenario league grade keeps the placeholders and uses
        // the legion grade for the icon.
        if (boss.scenarioBossLeagueGradeGuid != 0)
        {
            gradeGuid = boss.scenarioBossLeagueGradeGuid;

            int percent = Singleton<BossManager>.Instance.GetRankPercent(eBossModeType.BossModeType_Scenario);
            if (Singleton<NetDataManager>.Instance.Boss.scenarioRank == 0)
            {
                scenarioSlot.lbRankPercent.text = "-";
            }
            else
            {
                scenarioSlot.lbRankPercent.text = string.Format(text, percent.ToString());
            }

            BossRewardGrade rewardGrade = Singleton<BossManager>.Instance.GetRewardGradeByPercent(boss.scenarioBossLeagueGradeGuid, percent);
            int ruby = Singleton<BossManager>.Instance.GetRubyByRewardGrade(boss.scenarioBossLeagueGradeGuid, rewardGrade);
            scenarioSlot.lbRewardCount.text = ruby.ToString();
            System.DateTime timeSpan = new System.DateTime((long)boss.scenarioBossBestClearTime * 10000);
            scenarioSlot.lbRecordTime.text = timeSpan.ToString("mm:ss.fff");

            // Mirrors the original slot: the mark is hidden while OnClickScenarioReward can still
            // send a request.
            if (boss.needCalScenarioBoss == true)
            {
                scenarioSlot.sprCompleteMark.enabled = false;
            }
        }
        else
        {
            gradeGuid = Singleton<NetDataManager>.Instance.CastleDefense.legionGrade;
        }

        
        rewardGradeData = Singleton<GameDataManager>.Instance.BossAttackRankingRewardDataHandler.GetData(gradeGuid);

        if (rewardGradeData != null)
        {
            scenarioSlot.texRewardGrade.mainTexture = Singleton<GameDataManager>.Instance.iconTextureDataHandler.GetIconTexture(rewardGradeData.leagueIcon);
        }
        else
        {
            scenarioSlot.texRewardGrade.mainTexture = null;
        }
    }

    private void showBossRanking(eBossModeType bossModeType)
    {
        // If CreateUI returns null, nothing else happens.
        UI_BossRanking ui = Singleton<UIManager>.Instance.CreateUI<UI_BossRanking>("BossRanking", false, true, null, true);
        if (ui != null)
        {
            // Maps the mode's integer value to a zero-based tab index by subtracting one, then
            // selects that tab. The list is then refreshed for the same mode.
            ui.btBossTab.defaultTab = (int)bossModeType - 1;
            if (bossModeType == eBossModeType.BossModeType_Original)
            {
                ui.OnTabOriginalBoss();
            }
            else if (bossModeType == eBossModeType.BossModeType_Scenario)
            {
                ui.OnTabScenarioBoss();
            }
            ui.RefreshBossRanking(bossModeType);
        }
    }

    /// <summary>
    /// Sends the ranking reward request for one mode. The expected response opcode is passed with
    /// it. Nothing on this screen is updated here.
    /// </summary>
    private void reqBossRanking(eBossModeType bossModeType)
    {
        cCG_BOSS_GET_RANKING_REWARD_REQ req = new cCG_BOSS_GET_RANKING_REWARD_REQ();
        req.bossModeType = (int)bossModeType;
        Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_BOSS_GET_RANKING_REWARD_REQ, ePacketOpcode.GC_BOSS_GET_RANKING_REWARD_RES, req, true);
    }

    public void OnClickOriginalRank()
    {
        showBossRanking(eBossModeType.BossModeType_Original);
    }

    /// <summary>
    /// Only sends while needCalOriginalBoss is set, so a settled mode sends nothing.
    /// </summary>
    public void OnClickOriginalReward()
    {
        if (Singleton<NetDataManager>.Instance.Boss.needCalOriginalBoss)
        {
            reqBossRanking(eBossModeType.BossModeType_Original);
        }
    }

    public void OnClickScenarioRank()
    {
        showBossRanking(eBossModeType.BossModeType_Scenario);
    }

    public void OnClickScenarioReward()
    {
        if (Singleton<NetDataManager>.Instance.Boss.needCalScenarioBoss)
        {
            reqBossRanking(eBossModeType.BossModeType_Scenario);
        }
    }

    /// <summary>
    /// Destroys the UI by its registered name "BossChallengeCalculation".
    /// </summary>
    public void OnClickCancel()
    {
        Singleton<UIManager>.Instance.DestroyUI("BossChallengeCalculation");
    }
}
