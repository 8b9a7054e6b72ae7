/*
 * Holds a unit's combat numbers and the arithmetic that derives and adjusts them. The data
 * constructor sums base, per-unit and per-stage values, scales health and power by stage-mode,
 * achievement and wave multipliers, and fills hp to the new maximum.
 * SetUnitStatusFromUnitStatusVariation later rebuilds the scalable fields from an unmodified
 * origin status, and the Calc methods add deltas and pass the result through MinusToZero, with hp
 * also capped at maxHp.
 */
using UnityEngine;
using System;

[Serializable]
public class UnitStatus {

    public int maxHp;

    public int hp;

    public int power;

    public int defence;

    public int block;

    public int criticalRate;

    public int criticalDamageRate;

    public int normalDamageRate;

    public int minCriticalDamage;
    
    public int maxCriticalDamage;

    public int minNormalDamage;
    
    public int maxNormalDamage;

    public float bump;

    public float aliveTime;

    public float refreshAttackTime;

    public UnitStatus()
    {
        this.maxHp = 0;
        this.hp = 0;
        this.power = 0;
        this.defence = 0;
        this.block = 0;
        this.criticalRate = 0;
        this.criticalDamageRate = 0;
        this.normalDamageRate = 0;
        this.minCriticalDamage = 0;
        this.maxCriticalDamage = 0;
        this.minNormalDamage = 0;
        this.maxNormalDamage = 0;
        this.bump = 0.0f;
        this.aliveTime = 0;
        this.refreshAttackTime = 0.0f;
    }

        public UnitStatus(UnitStatus unitStatusInfo)
    {
        this.maxHp = unitStatusInfo.maxHp;
        this.hp = unitStatusInfo.hp;
        this.power = unitStatusInfo.power;
        this.defence = unitStatusInfo.defence;
        this.block = unitStatusInfo.block;
        this.criticalRate = unitStatusInfo.criticalRate;
        this.criticalDamageRate = unitStatusInfo.criticalDamageRate;
        this.normalDamageRate = unitStatusInfo.normalDamageRate;
        this.minCriticalDamage = unitStatusInfo.minCriticalDamage;
        this.maxCriticalDamage = unitStatusInfo.maxCriticalDamage;
        this.minNormalDamage = unitStatusInfo.minNormalDamage;
        this.maxNormalDamage = unitStatusInfo.maxNormalDamage;
        this.bump = unitStatusInfo.bump;
        this.aliveTime = unitStatusInfo.aliveTime;
        this.refreshAttackTime = unitStatusInfo.refreshAttackTime;
    }

    /// <summary>
    /// Leaves every field at zero when baseStatusData or stageStatusParam is null; unitStatusParam
    /// must not be null. Multipliers apply after the sums and truncate: base maxHp 100 + unit 20 +
    /// stage 30 = 150, times scenarioMaxHp 1.2 and calcHp 1.5, gives 270.
    /// </summary>
    public UnitStatus(BaseStatusData baseStatusData, UnitStatusParam unitStatusParam, StageStatusParam stageStatusParam, AchievementStatusMult achievementStatusMult, DefWaveData defWaveData)
    {
        if (baseStatusData == null)
        {
            return;
        }

        //그 이후로 data에 따른 값을 계산해서 넣어줌
        if (stageStatusParam == null)
        {
            return;
        }

        maxHp = baseStatusData.maxHp + unitStatusParam.maxHp + stageStatusParam.maxHp;
        power = baseStatusData.power + unitStatusParam.power + stageStatusParam.power;
        // bump takes no base value and no multiplier.
        bump = unitStatusParam.bump + stageStatusParam.bump;

        float rateStageMaxHp = 1.0f;
        float rateStagePower = 1.0f;

        // The scenario and achievement multipliers are skipped when startUnityTest is set; the
        // wave multiplier below is not.
        if (Singleton<PlayDataManager>.Instance.startUnityTest == false)
        {
            if (Singleton<StageManager>.Instance.stageMode == StageMode.Scenario)
            {
                rateStageMaxHp *= stageStatusParam.scenarioMaxHp;
                rateStagePower *= stageStatusParam.scenarioPower;
            }
            if (achievementStatusMult != null)
            {
                rateStageMaxHp *= achievementStatusMult.calcHp;
                rateStagePower *= achievementStatusMult.calcAtk;
            }
            
        }

        // Castle defense with wave data multiplies in the wave's hpBuff and atkBuff on top of the
        // others.
        if (Singleton<StageManager>.Instance.stageMode == StageMode.CastleDefense && defWaveData != null)
        {
            rateStageMaxHp *= defWaveData.hpBuff;
            rateStagePower *= defWaveData.atkBuff;
        }

        maxHp = (int)(maxHp * rateStageMaxHp);
        power = (int)(power * rateStagePower);

        defence = baseStatusData.defence;

        block = baseStatusData.block;

        criticalRate = baseStatusData.criticalRate;
        criticalDamageRate = baseStatusData.criticalDamageRate;
        normalDamageRate = baseStatusData.normalDamageRate;

        minCriticalDamage = baseStatusData.minCriticalDamage;
        maxCriticalDamage = baseStatusData.maxCriticalDamage;
        minNormalDamage = baseStatusData.minNormalDamage;
        maxNormalDamage = baseStatusData.maxNormalDamage;

        // hp starts at the already scaled maximum.
        hp = maxHp;

        // These add base and per-unit values but no stage value or multiplier.
        aliveTime = baseStatusData.aliveTime + unitStatusParam.aliveTime;
        refreshAttackTime = baseStatusData.refreshAttackTime + unitStatusParam.refreshAttackTime;
    }

    /// <summary>
    /// Copies in the opposite direction from the copy constructor: this instance's values are
    /// written into the argument.
    /// </summary>
    public void Copy(UnitStatus unitStatusInfo)
    {
        unitStatusInfo.maxHp = this.maxHp;
        unitStatusInfo.hp = this.hp;
        unitStatusInfo.power = this.power;
        unitStatusInfo.defence = this.defence;
        unitStatusInfo.block = this.block;
        unitStatusInfo.criticalRate = this.criticalRate;
        unitStatusInfo.criticalDamageRate = this.criticalDamageRate;
        unitStatusInfo.normalDamageRate = this.normalDamageRate;
        unitStatusInfo.minCriticalDamage = this.minCriticalDamage;
        unitStatusInfo.maxCriticalDamage = this.maxCriticalDamage;
        unitStatusInfo.minNormalDamage = this.minNormalDamage;
        unitStatusInfo.maxNormalDamage = this.maxNormalDamage;
        unitStatusInfo.bump = this.bump;
        unitStatusInfo.aliveTime = this.aliveTime;
        unitStatusInfo.refreshAttackTime = this.refreshAttackTime;
    }

    /// <summary>
    /// Adds the delta, passes it through MinusToZero, then caps at maxHp: hp 80 with maxHp 100 and
    /// +50 gives 100.
    /// </summary>
    public void CalcHP(int calcHp)
    {
        hp += calcHp;
        hp = ProjectA.Util.MinusToZero(hp);
        if (maxHp < hp)
        {
            hp = maxHp;
        }
    }

    public void CalcAtk(int calcAtk)
    {
        power += calcAtk;
        power = ProjectA.Util.MinusToZero(power);
    }

    public void CalcBump(float calcBump)
    {
        bump += calcBump;
        bump = ProjectA.Util.MinusToZero(bump);
    }

    /// <summary>
    /// (원래값 * 버프강화율 * 아이템강화율 + 강화값)
    /// </summary>
    public void SetUnitStatusFromUnitStatusVariation(UnitStatus originUnitStatus, UnitStatusVariation buffStatusVariation, UnitStatusVariation changeStatusVariation)
    {
        // The old maximum is kept so hp can follow a raise. Example: origin maxHp 100, buff rate
        // 0.2, change rate 0.5 and value 10 give 100 × 1.2 × 1.5 + 10 = 190; from an old maxHp of
        // 150, hp gains 40.
        int originMaxHp = maxHp;

        // Only maxHp, power, defence, bump, aliveTime and refreshAttackTime are rebuilt, with int
        // fields truncated; hp, block and the critical and normal damage fields keep their values.
        maxHp = (int)((originUnitStatus.maxHp * (1.0f + buffStatusVariation.maxHp.rate) * (1.0f + changeStatusVariation.maxHp.rate)) + changeStatusVariation.maxHp.value);
        power = (int)((originUnitStatus.power * (1.0f + buffStatusVariation.power.rate) * (1.0f + changeStatusVariation.power.rate)) + changeStatusVariation.power.value);
        defence = (int)((originUnitStatus.defence * (1.0f + buffStatusVariation.defence.rate) * (1.0f + changeStatusVariation.defence.rate)) + changeStatusVariation.defence.value);
        bump = (originUnitStatus.bump * (1.0f + buffStatusVariation.bump.rate) * (1.0f + changeStatusVariation.bump.rate)) + changeStatusVariation.bump.value;
        aliveTime = (originUnitStatus.aliveTime * (1.0f + buffStatusVariation.aliveTime.rate) * (1.0f + changeStatusVariation.aliveTime.rate)) + changeStatusVariation.aliveTime.value;
        refreshAttackTime = (originUnitStatus.refreshAttackTime * (1.0f + buffStatusVariation.refreshAttackTime.rate) * (1.0f + changeStatusVariation.refreshAttackTime.rate)) + changeStatusVariation.refreshAttackTime.value;

        int differenceMaxHp = maxHp - originMaxHp;
        // A lower maximum takes nothing from hp directly; CalcHP(0) only caps it. Example: maxHp
        // 150 to 120 with hp 140 leaves hp 120.
        if (differenceMaxHp > 0)
        {
            CalcHP(differenceMaxHp);
        }
        else
        {
            CalcHP(0);
        }
        // Zero deltas only run power and bump through MinusToZero.
        CalcAtk(0);
        CalcBump(0.0f);
    }

    /// <summary>
    /// Gives a percentage of maxHp; a maxHp of 0 makes this a float division by zero, which yields
    /// NaN or infinity rather than an exception.
    /// </summary>
    public float GetCurrentHPRate()
    {
        float rate = (float)hp / (float)maxHp * 100.0f;
        return rate;
    }

    /// <summary>
    /// Converts a percentage of maxHp into an hp amount, truncated toward zero: maxHp 250 and rate
    /// 10 give 25. A rate of -100 returns exactly -maxHp without going through the float product.
    /// </summary>
    public int GetHPByRate(float rate)
    {
        int calculatedHp = 0;
        if (Mathf.Approximately(-100.0f, rate))
        {
            calculatedHp = -maxHp;
        }
        else
        {
            calculatedHp = (int)((float)maxHp / 100.0f * rate);
        }
        return calculatedHp;
    }
}
