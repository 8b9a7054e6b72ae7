/*
 * Holds display and buff-state data for hero cards. HeroSlotInfo is a Unity-serializable set of
 * sprite names and FX prefab names, all kept as strings. BuffActiveData tracks four numbered buff
 * slots, each with a condition flag, a changed flag and a BuffType; activeCount counts the true
 * condition flags and Clear resets all of them. BuffCreateData pairs a hero index with a buff file
 * name.
 */
using System;
using UnityEngine;

/// <summary>
/// Marked Serializable so Unity can store and edit these public string fields when the class is a
/// field of a serialized object.
/// </summary>
[Serializable]
public class HeroSlotInfo
{
    public string spriteNameSkillEmpty;
    public string spriteNameSkillRed;
    public string spriteNameSKillGreen;
    public string spriteNameEmptySlotUpper;
    public string spriteNameEmptySlotUnder;
    public string spriteNameHeroSlotUpper;
    public string spriteNameHeroSlotUnder;
    public string spriteNameFilledPin;
    public string spriteNameEmptyPin;
    public string spriteNameGrade;

    
    public string fxHeroCardEquip;          // 장착
    public string fxHeroCardCheckSkill;     // 스킬 활성상태

    // 버프 타입별 FX Prefab
    public string fxHeroCardSkillAtk;
    public string fxHeroCardSkillBombSoldier;
    public string fxHeroCardSkillDamageAll;
    public string fxHeroCardSkillCriticalDamage;
    public string fxHeroCardSkillCriticalRate;
    public string fxHeroCardSkillBlock;
    public string fxHeroCardSkillHp;
}

/// <summary>
/// The number in each field name ties it to a slot, so buff2Condition, buff2CondChanged and
/// buffType2 all describe the second slot.
/// </summary>
public class BuffActiveData
{
    public bool buff1Condition;
    public bool buff2Condition;
    public bool buff3Condition;
    public bool buff4Condition;

    public bool buff1CondChanged;
    public bool buff2CondChanged;
    public bool buff3CondChanged;
    public bool buff4CondChanged;

    public BuffType buffType1;
    public BuffType buffType2;
    public BuffType buffType3;
    public BuffType buffType4;

    /// <summary>
    /// Resets all twelve fields, so activeCount reads 0 afterwards and every type is NONE.
    /// </summary>
    public void Clear()
    {
        buff1Condition = false;
        buff2Condition = false;
        buff3Condition = false;
        buff4Condition = false;

        buff1CondChanged = false;
        buff2CondChanged = false;
        buff3CondChanged = false;
        buff4CondChanged = false;

        buffType1 = BuffType.NONE;
        buffType2 = BuffType.NONE;
        buffType3 = BuffType.NONE;
        buffType4 = BuffType.NONE;
    }

    /// <summary>
    /// Counts only the condition flags and ignores the changed flags and types, so the result is
    /// always between 0 and 4. For example, true, false, true, false gives 2.
    /// </summary>
    public int activeCount
    {
        get
        {
            int count = 0;
            if(buff1Condition)
            {
                count += 1;
            }
            if(buff2Condition)
            {
                count += 1;
            }
            if(buff3Condition)
            {
                count += 1;
            }
            if(buff4Condition)
            {
                count += 1;
            }
            return count;
        }
    }
}

class BuffCreateData
{
    public int heroIndex;
    public string buffFileName;
}
