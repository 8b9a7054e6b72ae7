/*
 * Holds the rewards a unit grants and pays them into the stage and UI managers. Init records the
 * starting score, AmpWaveReward rescales the score from that record by the current castle-defense
 * wave's score buff, and GainReward pays score, clear count, gold and a random stage buff when ids
 * are set, then counts an enemy kill or, under one clear condition, a player escape.
 */
using UnityEngine;
using System;

[Serializable]
public class RewardProperty : ObjectProperty
{
    public bool enableShowScoreEffect = true;

    public int score;
    public int clearCount;
    public int gold;
    public int[] stageBuffIds;

    private int _originScore;

    public override void Init(UnitBase unitBase)
    {
        base.Init(unitBase);
        _originScore = score;
    }

    public int GetOriginScore()
    {
        return _originScore;
    }

    public void AmpWaveReward()
    {
        if (Singleton<StageManager>.Instance.stageMode == StageMode.CastleDefense)
        {
            WaveInfo waveInfo = Singleton<StageManager>.Instance.GetCurrentWaveInfo();
            if (waveInfo != null)
            {
                DefWaveData defWaveData = waveInfo.GetDefWaveData();
                if (defWaveData != null)
                {
                    // Scales from _originScore, not the current score, so repeated calls do not
                    // compound: 100 with scoreBuff 1.5 gives 150 each time. Outside castle
                    // defense, or with no wave data, score stays as it is.
                    score = (int)(_originScore * defWaveData.scoreBuff);
                }
            }
        }
    }

    public void GainReward(DynamicUnit rewardTargetUnit, float scoreAmp = 1.0f)
    {
        
        // The cast truncates toward zero: score 15 with scoreAmp 1.5 gives 22.
        int amppedScore = (int)(score * scoreAmp);

        // Score is added on both branches; the floating point popup appears only when the effect
        // is enabled and the amount is non-zero.
        if (enableShowScoreEffect && amppedScore != 0)
        {
            Singleton<StageManager>.Instance.AddScore(amppedScore, true);
            Singleton<UIManager>.Instance.CreatePoint(amppedScore, gameObject);
        }
        else
        {
            Singleton<StageManager>.Instance.AddScore(amppedScore, true);
        }

        Singleton<StageManager>.Instance.AddClearCount(clearCount);
        Singleton<StageManager>.Instance.AddGold(gold);
        if(gold > 0)
        {
            Singleton<UIManager>.Instance.CreateRewardFont(_unitBase.gameObject, RewardFontType.Gold, gold);
        }


        if (stageBuffIds != null && stageBuffIds.Length > 0)
        {
            // One id is drawn with equal weight; the integer range excludes its upper bound, so
            // every index from 0 to Length - 1 can be picked.
            int id = UnityEngine.Random.RandomRange(0, stageBuffIds.Length);
            var stageBuffDataHandler = Singleton<GameDataManager>.Instance.stageBuffDataHandler;
            if (stageBuffDataHandler != null)
            {
                var stageBuffData = stageBuffDataHandler.GetStageBuffData(stageBuffIds[id]);
                Singleton<StageManager>.Instance.AddBuff(stageBuffData, rewardTargetUnit, 0);
                Singleton<UIManager>.Instance.ShowBuffNotify(stageBuffData);
            }
        }

        if (_unitBase.GetUnitType() == EUnitType.Enemy)
        {
            Singleton<StageManager>.Instance.AddEnemyKillCount();
        }
        else if(_unitBase.GetUnitType() == EUnitType.Player)
        {
            // When the player's unit is removed, the escaped count rises only under clear
            // condition 4 while the current escaped count is below scenarioClearCount.
            if(Singleton<StageManager>.Instance.currentStageData.clearCondition == 4
                && Singleton<StageManager>.Instance.GetEscapedCount() < Singleton<StageManager>.Instance.currentStageData.scenarioClearCount)
            {
                Singleton<StageManager>.Instance.AddEscapedCount();
            }
        }

    }
}
