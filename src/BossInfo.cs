/*
 * Keeps the player's boss-mode state (tickets, league, rotation and league-grade guids, reward
 * groups, ranks, best clear times and the saved deck), with original and scenario variants held
 * side by side. InitBossUnitArray must run first. It builds unitArray from fresh copies of the
 * shared castle-defense units and gives each unit its deck slot, where slot 0 means not equipped.
 * UpdateEquippedUnitsByUnitArray then gathers the equipped heroes into equippedHeroArray, which
 * holds the same objects as unitArray, so a slot edit shows in both. The editing methods change
 * slot numbers and rebuild or re-sort equippedHeroArray so its order follows slots 1, 2, 3.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using ProjectA;

public class BossInfo
{
    public int bossTicket;
    public int leagueNumber;
    public int remainingTimeForNextOpenInSecs;
    public int originalBossRotationGuid;
    public int scenarioBossRotationGuid;

    public cBossRewardGroupInfo[] originalRewardGroupList;
    public cBossRewardGroupInfo[] scenarioRewardGroupList;

    // 정산 유무
    public bool needCalOriginalBoss = false;
    public bool needCalScenarioBoss = false;

    public int originalBossBestClearTime;
    public int scenarioBossBestClearTime;

    public long originalRank;
    public long scenarioRank;

    public long originalTotalUserCount;
    public long scenarioTotalUserCount;

    public eBossModeType reqBossType;

    public int originalBossLeagueGradeGuid;
    public int scenarioBossLeagueGradeGuid;

    public cBossRankingUserInfo[] originalBossRankingInfoList;
    public cBossRankingUserInfo[] scenarioaBossRankingInfoList;
    public cBossDeckUnitInfo[] deckUnitInfoList;

    public cCastleDefenseUnit[] unitArray;
    public cCastleDefenseUnit[] equippedHeroArray;

    // 보스 클리어 타임
    public int clearTimeInMillisecs;
    // 보스 랭킹 변화 양
    public int rankChanged;

    /// <summary>
    /// Returns the first unit in unitArray whose unitNo matches, ignoring unitType, or null;
    /// unitArray must already be built.
    /// </summary>
    public cCastleDefenseUnit GetCastleDefenseUnit(int unitNo)
    {
        for (int i = 0; i < unitArray.Length; i++)
        {
            cCastleDefenseUnit hero = unitArray[i];
            if (hero.unitNo == unitNo)
                return hero;
        }
        return null;
    }

    public void InitBossUnitArray()
    {
        // Each entry is a new object filled by CopyFrom, so slot changes below land on these
        // instances and not on the shared array's entries.
        unitArray = new cCastleDefenseUnit[Singleton<NetDataManager>.Instance.CastleDefense.unitArray.Length];
        for (int i = 0; i < unitArray.Length; i++)
        {
            unitArray[i] = new cCastleDefenseUnit();
            unitArray[i].CopyFrom(Singleton<NetDataManager>.Instance.CastleDefense.unitArray[i]);
            // Clearing every slot first means only units named in the deck end up equipped.
            unitArray[i].slot = 0;
        }

        // Deck entries whose unitNo has no unit are skipped; with a duplicate unitNo only the
        // first match gets the slot.
        for (int i = 0; i < deckUnitInfoList.Length; i++)
        {
            cCastleDefenseUnit unit = GetCastleDefenseUnit(deckUnitInfoList[i].unitNo);
            if (unit != null)
            {
                unit.slot = deckUnitInfoList[i].slot;
            }
        }
    }

    // 기존 unitArray 정보로 equippedUnitArray 정보를 바꿈
    public void UpdateEquippedUnitsByUnitArray()
    {
        List<cCastleDefenseUnit> equippedHeroList = new List<cCastleDefenseUnit>();
        for (int i = 0; i < unitArray.Length; i++)
        {
            cCastleDefenseUnit hero = unitArray[i];
            // Only heroes with a nonzero slot are collected; other unit types stay out even when
            // slotted.
            if (hero.slot == 0)
                continue;

            switch ((eCastleDefenseUnitType)hero.unitType)
            {
                case eCastleDefenseUnitType.eCastleDefenseUnitType_Hero:
                    {
                        equippedHeroList.Add(hero);
                        break;
                    }
                default:
                    break;
            }
        }
        equippedHeroArray = new cCastleDefenseUnit[equippedHeroList.Count];
        for (int i = 0; i < equippedHeroArray.Length; i++)
        {
            equippedHeroArray[i] = equippedHeroList[i];
        }
        // equippedHeroArray is sorted by slot, so index 0 holds the lowest slot.
        Array.Sort(unitArray, Singleton<NetDataManager>.Instance.CastleDefense.SortByUnit);
        Array.Sort(equippedHeroArray, Singleton<NetDataManager>.Instance.CastleDefense.SortBySlot);
    }

    // equippedHeroArray에 입력된 Hero의 charid를 주면서 impsertIndex(0부터 시작)를 넣으면 해당 위치로 삽입됨
    public int InsertActiveHero(int charid, int insertIndex)
    {
        // charid is looked up as a unitNo; -1 means it is not in unitArray.
        cCastleDefenseUnit hero = GetCastleDefenseUnit(charid);
        if (hero == null)
            return -1;

        // Slots start at 1 and indexes start at 0. The requested slot is capped at the smaller of
        // 3 and the current equipped count, plus one when the hero is not yet equipped. Example:
        // with 2 equipped heroes, moving one of them to index 5 gives slot 2.
        int requestSlot = 1 + insertIndex;
        requestSlot = Util.ClampMax(requestSlot, Math.Min(3, equippedHeroArray.Length + (hero.slot == 0 ? 1 : 0)));

        // A hero not yet equipped grows the array by one. Example: with A in slot 1, B in slot 2
        // and insertIndex 0, the hero gets slot 1, A moves to 2 and B to 3, and the hero is
        // appended and then sorted to the front.
        if (hero.slot == 0)
        {
            hero.slot = requestSlot;

            // 3인전(슬롯이 4개인 구조)도 인라인으로 들어올 수 있음. 따라서 슬롯에 무조건 최대인원을 입력하지 않음.
            cCastleDefenseUnit[] newHeroes = new cCastleDefenseUnit[equippedHeroArray.Length + 1];
            for (int i = 0; i < equippedHeroArray.Length; i++)
            {
                newHeroes[i] = equippedHeroArray[i];

                // Renumbering uses the array index, not the old slot, so equippedHeroArray must
                // already be sorted with contiguous slots.
                if (requestSlot <= 1 + i)
                {
                    newHeroes[i].slot = 1 + i + 1;
                }
                else
                {
                    newHeroes[i].slot = 1 + i;
                }
            }
            newHeroes[newHeroes.Length - 1] = hero;
            equippedHeroArray = newHeroes;
        }
        else
        {
            // Moving an equipped hero renumbers the others in order, skipping it and leaving room
            // at requestSlot. Example: A1, B2, C3 with A moved to index 2 gives B1, C2, A3.
            int startSlot = 1;
            hero.slot = requestSlot;

            for (int i = 0; i < equippedHeroArray.Length; i++)
            {
                if (equippedHeroArray[i].unitNo == hero.unitNo)
                    continue;

                if (requestSlot <= startSlot)
                {
                    equippedHeroArray[i].slot = startSlot + 1;
                }
                else
                {
                    equippedHeroArray[i].slot = startSlot;
                }

                startSlot++;
            }
        }
        Array.Sort(equippedHeroArray, Singleton<NetDataManager>.Instance.CastleDefense.SortBySlot);

        // Returns the slot actually given after clamping, which can differ from insertIndex + 1.
        return requestSlot;
    }

    // HeroArray에 들어있는 charId와 아닌 charId를 스왑한다
    public void SwitchActiveHero(int activeCharId, int deactiveCharId)
    {
        // Both ids must exist in unitArray. a takes b's slot and b's place in equippedHeroArray
        // while b drops to slot 0, so no re-sort is needed.
        cCastleDefenseUnit a = GetCastleDefenseUnit(activeCharId);
        cCastleDefenseUnit b = GetCastleDefenseUnit(deactiveCharId);

        a.slot = b.slot;
        b.slot = 0;
        for (int i = 0; i < equippedHeroArray.Length; i++)
        {
            if (b.unitNo == equippedHeroArray[i].unitNo)
            {
                equippedHeroArray[i] = a;
                break;
            }
        }
    }

    public void SwitchHeroSlots(int charId1, int charId2)
    {
        cCastleDefenseUnit d1 = GetCastleDefenseUnit(charId1);
        cCastleDefenseUnit d2 = GetCastleDefenseUnit(charId2);
        // Swaps the two slot values, then re-sorts so both heroes move to their new positions.
        int tempSlot = d1.slot;
        d1.slot = d2.slot;
        d2.slot = tempSlot;

        Array.Sort(equippedHeroArray, Singleton<NetDataManager>.Instance.CastleDefense.SortBySlot);
    }

    public void SwitchHeroWithEmptySlot(int charId, int destSlot)
    {
        cCastleDefenseUnit unit = GetCastleDefenseUnit(charId);
        // destSlot is taken as given and the unit is appended without a presence check, so the
        // caller supplies an unequipped unit and a free slot.
        unit.slot = destSlot;

        cCastleDefenseUnit[] newHeroes = new cCastleDefenseUnit[equippedHeroArray.Length + 1];
        for (int i = 0; i < equippedHeroArray.Length; i++)
        {
            newHeroes[i] = equippedHeroArray[i];
        }
        newHeroes[newHeroes.Length - 1] = unit;
        equippedHeroArray = newHeroes;

        Array.Sort(equippedHeroArray, Singleton<NetDataManager>.Instance.CastleDefense.SortBySlot);
    }

    public void EquipHero(int charId)
    {
        // Uses the slot after the last one; for example, 2 equipped heroes give slot 3, which
        // assumes slots run 1..n.
        SwitchHeroWithEmptySlot(charId, equippedHeroArray.Length + 1);
    }

    public void RemoveHeroFromSlot(cCastleDefenseUnit removeUnit)
    {
        // The match is by reference, so removeUnit must be the same object held in
        // equippedHeroArray; if it is not found, the array is left unchanged.
        cCastleDefenseUnit[] newArray = new cCastleDefenseUnit[equippedHeroArray.Length - 1];
        int count = equippedHeroArray.Length;
        int removeIndex = -1;
        for (int i = 0; i < count; ++i)
        {
            cCastleDefenseUnit unit = equippedHeroArray[i];
            if (System.Object.ReferenceEquals(unit, removeUnit))
            {
                removeIndex = i;
                break;
            }
        }
        if (removeIndex == -1)
        {
            return;
        }

        int newIndex = 0;
        // Copies every other hero and shifts those after the removed index down one slot. Example:
        // slots 1, 2, 3 with index 0 removed leave 1, 2.
        for (int i = 0; i < equippedHeroArray.Length; i++)
        {
            if (removeIndex == i)
                continue;

            newArray[newIndex++] = equippedHeroArray[i];

            // 원래 있던 슬롯보다 작은것만 땡겨준다.
            if (i > removeIndex)
                equippedHeroArray[i].slot--;
        }

        removeUnit.slot = 0;
        equippedHeroArray = newArray;

        Array.Sort(equippedHeroArray, Singleton<NetDataManager>.Instance.CastleDefense.SortBySlot);
    }

    /// <summary>
    /// Unlike GetCastleDefenseUnit, matches both unitType and unitNo, returning the first such unit
    /// or null.
    /// </summary>
    public cCastleDefenseUnit FindUnitInfo(int unitNo, int unitType)
    {
        int count = unitArray.Length;
        for (int i = 0; i < count; ++i)
        {
            cCastleDefenseUnit temp = unitArray[i];
            if (temp.unitType != unitType)
                continue;

            if (temp.unitNo == unitNo)
                return temp;
        }
        return null;
    }

    /// <summary>
    /// Searches the array passed in, which shadows the field, and returns the first unit with the
    /// given slot or null.
    /// </summary>
    private cCastleDefenseUnit FindHeroBySlot(cCastleDefenseUnit[] unitArray, int slot)
    {
        for (int i = 0; i < unitArray.Length; i++)
        {
            if (unitArray[i].slot == slot)
                return unitArray[i];
        }

        return null;
    }

    public void UpdateUnitInfo(cCastleDefenseUnit newUnit)
    {
        // A unit with no local match is ignored; otherwise the local unit and newUnit are passed
        // to CastleDefenseInfo.UpdateUnitInfo.
        cCastleDefenseUnit unit = FindUnitInfo(newUnit.unitNo, newUnit.unitType);
        if (unit == null)
            return;

        CastleDefenseInfo.UpdateUnitInfo(unit, newUnit);
    }
}
