/*
 * Per-part additions to a unit's stats, keyed by partsName, that UnitStatus's data constructor
 * adds to the base values.
 */
using UnityEngine;

[System.Serializable]
public class UnitStatusParam
{
    public string partsName;

    public int maxHp;

    public int power;

    public float bump;

    public float aliveTime;

    public float refreshAttackTime;

    public UnitStatusParam()
    {
        this.maxHp = 0;
        this.power = 0;
        this.bump = 0.0f;
        this.aliveTime = 0.0f;
        this.refreshAttackTime = 0.0f;
    }

    /// <summary>
    /// partsName is not copied here or in Copy: a new copy has a null name and Copy leaves the
    /// target's name as it was.
    /// </summary>
    public UnitStatusParam(UnitStatusParam unitStatusParam)
    {
        this.maxHp = unitStatusParam.maxHp;
        this.power = unitStatusParam.power;
        this.bump = unitStatusParam.bump;
        this.aliveTime = unitStatusParam.aliveTime;
        this.refreshAttackTime = unitStatusParam.refreshAttackTime;
    }

    public void Copy(UnitStatusParam unitStatusParam)
    {
        unitStatusParam.maxHp = this.maxHp;
        unitStatusParam.power = this.power;
        unitStatusParam.bump = this.bump;
        unitStatusParam.aliveTime = this.aliveTime;
        unitStatusParam.refreshAttackTime = this.refreshAttackTime;
    }
}
