/*
 * Holds the local player's castle defense state: league ranking and scores, owned units, and which
 * units occupy hero, archer and gate slots. A unit counts as equipped when its slot is non-zero.
 * UpdateEquippedUnitsByUnitArray rebuilds the equipped hero and archer arrays and the gate from
 * unitArray. The slot-editing methods change unit slots and equippedHeroArray, then run
 * UpdateCost, UpdateBuffActive and a combat power calculation in that order. Hero power reads the
 * buffActiveData entries that UpdateBuffActive fills by array index. Each unit's power is scaled
 * by one plus 0.15 per active buff and truncated to int. Listeners are told about cost, combat
 * power, legion and item-count changes.
 */
using System;
using System.Collections.Generic;


public class CastleDefenseInfo
{
    /// <summary>
    /// Each active buff adds 15% of base power. For example, power 1000 with 2 active buffs gives
    /// 1000 × (2 × 0.15 + 1) = 1300.
    /// </summary>
    private const float        buffMultiple = 0.15f;

    public bool                heroSlotDirty;

    public bool                archerSlotDirty;

    public bool                gateSlotDirty;

    public long                leagueNo;

    public int                  leagueGrade;

    public string               leagueCode;

    public int[]                openLeagueGradeArray;

    public long                weekTotalScore;

    public long                weekTotalBaseScore;

    public int                  stageNo;

    public long                 rank;

    public int                  wave;

    public long                 score;

    public int                 legionGrade;

    public int                  combatPower;

    public int                 useItemNo;

    public int                 useItemCount;

    public int                 totalUserCount;

    public int                 gainedDefShiled;

    public int                 finalCastleSoldier;

    public int                 remainingTimeForNextCastleSoldierInSecs;

    public long                clearScore;
    public int                 clearWave;

    public int                  gainedGold;

    public int                 weekTotalPercent;

    public long                lastWeekTotalRewardStep;
    public int [ ]             weekTotalRewardStepArray;

    public long                beforeRank;
    public long                beforeRankScore;
    public long                afterRank;
    public long                afterRankScore;

    public List<cDefLeagueMember> leagueMemberList = new List<cDefLeagueMember>();

    public cDefLeagueMember    myLeagueInfo;

    public int     calcWave;

    public int     sentClearWaveIndex;

    public long    calcRank;

    public long    calcRankScore;

    public long    calcTotalUserCount;

    /// <summary>
    /// Only SetLegionLevel writes these two values. It also fires the legion listeners.
    /// </summary>
    public int     legionLevel         { get; private set; }

    public int     legionExp           { get; private set; }

    public cItemInfo [ ]    gainedItemArray;

    public cItemInfo []                         gainedWeekAccumulateItemList;    // 입장 시 주간 누적 보상

    public cCastleDefenseUnit [ ]     gainedUnitArray;

    public long     remainNextCalSecs;

    public cCastleDefenseUnit [ ]     unitArray;

    public cCastleDefenseUnit       equippedGate;

    public cCastleDefenseUnit []    equippedArcherArray;

    public cCastleDefenseUnit []    equippedHeroArray;

    public int                     itemTotalCount;

    public bool                    needCal;

    public bool                    bRenewalRecord;

    public float combatPowerHero;

    public float combatPowerArcher;

    public float combatPowerGate;

    /// <summary>
    /// Sums the cached per-category values, so it is current only after the CalcCombatPower methods
    /// have run.
    /// </summary>
    public float combatPowerTotal {
        get {
            return combatPowerHero + combatPowerArcher + combatPowerGate;
        }
    }

    public int    weekBuffRaceID;                                            // 주간 버프 종족 ID
    public int    weekBuffID;                                                // 주간 버프 ID

    public DefWeeklyBuffData weeklyBuffData;

    public EUnitRace [ ] weekBuffUnitRaceArray;                                      // 주간 버프 존재하는 종족 리스트

    public BuffActiveData [ ] buffActiveData;                                     // 버프 활성화 정보들

    /// <summary>
    /// Units with slot 0 are skipped as unequipped. If several gates hold a non-zero slot, the last
    /// one in unitArray wins. When no gate is equipped, equippedGate keeps its previous value.
    /// </summary>
    public void UpdateEquippedUnitsByUnitArray()
    {
        var heroList    = new List<cCastleDefenseUnit>();
        var archerList  = new List<cCastleDefenseUnit>();

        for ( int i = 0; i < this.unitArray.Length; ++i )
        {
            var unitInfo = this.unitArray[ i ];
            if ( unitInfo.slot == 0 )       continue;

            switch( ( eCastleDefenseUnitType )unitInfo.unitType )
            {
            case eCastleDefenseUnitType.eCastleDefenseUnitType_Hero :
                {
                    heroList.Add( unitInfo );
                }
                break;

            case eCastleDefenseUnitType.eCastleDefenseUnitType_Gate :
                {
                    this.equippedGate = unitInfo;
                }
                break;

            case eCastleDefenseUnitType.eCastleDefenseUnitType_Archer :
                {
                    archerList.Add( unitInfo );
                }
                break;
            }
        }

        this.equippedHeroArray      = new cCastleDefenseUnit[ heroList.Count ];
        this.equippedArcherArray    = new cCastleDefenseUnit[ archerList.Count ];

        for ( int i = 0; i < this.equippedHeroArray.Length; ++i )
        {
            this.equippedHeroArray[ i ] = heroList[ i ];
        }

        for ( int i = 0; i < this.equippedArcherArray.Length; ++i )
        {
            this.equippedArcherArray[ i ] = archerList[ i ];
        }

		// Reorders unitArray in place by SortByUnit: level, then exp, then unitNo, all descending.
		Array.Sort( unitArray, SortByUnit);
        // Sorting the equipped arrays by ascending slot makes array index i follow slot order, and
        // buffActiveData[i] depends on that.
        Array.Sort( this.equippedHeroArray, this.SortBySlot );
        Array.Sort( this.equippedArcherArray, this.SortBySlot );

        // Cost and buff state are rebuilt from the new equipped arrays. UpdateBuffActive must run
        // before any hero power calculation.
        UpdateCost();
        UpdateGainedBuffCount();
        UpdateBuffActive();
    }

    int _gainedBuffCount = 0;
    /// <summary>
    /// Counts every non-zero buff id across all hero units in unitArray, equipped or not, up to
    /// four per hero.
    /// </summary>
    public void UpdateGainedBuffCount()
    {
        _gainedBuffCount = 0;

        for ( int i = 0; i < unitArray.Length; ++i )
        {
            var unitInfo = unitArray[ i ];

            if( unitInfo.unitType == (int)eCastleDefenseUnitType.eCastleDefenseUnitType_Hero )
            {
                var data = Singleton<GameDataManager>.Instance.DefUnitLevelDataHandler.GetDataByCharIDLevel( unitInfo.unitNo, unitInfo.level );
                if (data.buffData1.buffId != 0)
                {
                    ++_gainedBuffCount;
                }
                if (data.buffData2.buffId != 0)
                {
                    ++_gainedBuffCount;
                }
                if (data.buffData3.buffId != 0)
                {
                    ++_gainedBuffCount;
                }
                if (data.buffData4.buffId != 0)
                {
                    ++_gainedBuffCount;
                }
            }
        }
    }

    /// <summary>
    /// 유닛 정보 조회용 보조 펑션
    /// </summary>
    public int SortByUnit( cCastleDefenseUnit unit1, cCastleDefenseUnit unit2 )
    {
        // Higher level comes first, then higher exp, then higher unitNo. For example, level 5
        // sorts before level 3, and with equal level and exp, unitNo 12 sorts before 7.
        if( unit1.level < unit2.level )         return 1;
        if( unit1.level > unit2.level )         return -1;
        if( unit1.exp < unit2.exp )             return 1;
        if( unit1.exp > unit2.exp )             return -1;

        return unit2.unitNo.CompareTo( unit1.unitNo );
    }

    /// <summary>
    /// Hero number of slots para sorting
    /// </summary>
    public int SortBySlot( cCastleDefenseUnit unit1, cCastleDefenseUnit unit2 )
    {
        // Ascending slot order, so slot 1 comes first.
        return unit1.slot.CompareTo( unit2.slot );
    }

    public void SetLeagueMemberList( cDefLeagueMember [] defMemberArray )
    {
        // Clearing first means null or empty input leaves an empty list, and the early return then
        // skips the ranking listener.
        leagueMemberList.Clear();

        if( defMemberArray.IsNullOrEmpty() == true )
        {
            return;
        }

        for ( int i = 0; i < defMemberArray.Length; ++i )
        {
            var info = defMemberArray[ i ];

            // rank, score, wave and myLeagueInfo change only when the local user's entry is in the
            // array. Otherwise they keep their old values.
            if( info.userIdx == Singleton<PlayDataManager>.Instance.userIdx )
            {
                myLeagueInfo    = info;

                rank            = info.rank;
                score           = info.score;
                wave            = info.wave;
            }

            leagueMemberList.Add( info );
        }

        if( OnChangeLeagueRanking != null )
        {
            OnChangeLeagueRanking();
        }
    }

    /// <summary>
    /// Matches on unitNo alone, ignoring unitType. Returns the first match or null.
    /// </summary>
    public cCastleDefenseUnit GetCastleDefenseUnit( int unitNo )
    {
        for ( int i = 0; i < unitArray.Length; ++i )
        {
            var unit = unitArray[ i ];
            if( unit.unitNo == unitNo )
            {
                return unit;
            }
        }

        return null;
    }

    public Action                OnChangeLeagueRanking;
    public Action<int> OnChangeInvenItemCountListener;

    public Action                   OnChangeCombatPower;

    public void SetLegionLevel( int finalLevel, int finalExp )
    {
        // The level-up listener fires only when a previous level is known (above 0) and the new
        // level is higher. The first set from 0 does not fire it.
        if( legionLevel > 0 && legionLevel < finalLevel )
        {
            if( OnChangeLegionLevelUpListener != null )     OnChangeLegionLevelUpListener( legionLevel, finalLevel );
        }

        legionLevel = finalLevel;
        legionExp   = finalExp;

        // Fires on every call with the stored values, whether or not they changed.
        if( OnChangeLegionInfosListener != null )
        {
            OnChangeLegionInfosListener( legionLevel, legionExp );
        }
    }

    public void InvalidateLegionInfos()
    {
        // Re-sends the current level and exp without changing them.
        if( OnChangeLegionInfosListener == null )       return;

        OnChangeLegionInfosListener( legionLevel, legionExp );
    }

    /// <summary>
    /// 주간 버프 정보 갱신
    /// </summary>
    public void InvalidateWeeklyInfo()
    {
        // When no race data is found, weekBuffUnitRaceArray keeps its previous value.
        // weeklyBuffData, by contrast, is assigned even if the lookup returns null.
        var weeklyBuffRaceData = Singleton<GameDataManager>.Instance.DefWeeklyBuffRaceDataHandler.GetData( weekBuffRaceID );
        if( weeklyBuffRaceData != null )
        {
            this.weekBuffUnitRaceArray = weeklyBuffRaceData.races;
        }

        this.weeklyBuffData = Singleton<GameDataManager>.Instance.DefWeeklyBuffDataHandler.GetData( weekBuffID );
    }

    public void UpdateUnitInfo( cCastleDefenseUnit newUnit )
    {
        // Does nothing when no unit has both this unitNo and this unitType.
        cCastleDefenseUnit orgUnit = FindUnitInfo( newUnit.unitNo, newUnit.unitType );

        if( orgUnit == null )       return;

        UpdateUnitInfo( orgUnit, newUnit );
    }

    public Action<int>      OnChangeCostListener;

    public Action<int, int>                     OnChangeLegionInfosListener;
    public Action<int, int>                     OnChangeLegionLevelUpListener;

    int                                         _cost;

    /// <summary>
    /// Passes each hero's array index as the slot index into the per-unit overload. The sum
    /// therefore depends on buffActiveData having been rebuilt for the current slot order.
    /// </summary>
    public float                     CalcCombatPower_Hero( bool notifyEvent = false )
    {
        combatPowerHero = 0f;
        for ( int i = 0; i < equippedHeroArray.Length; ++i )
        {
            var unitInfo = equippedHeroArray[ i ];
            var unitData = Singleton<GameDataManager>.Instance.DefUnitLevelDataHandler.GetDataByCharIDLevel( unitInfo.unitNo, unitInfo.level );

            combatPowerHero += CalcCombatPower_Hero( unitData, i );
        }

        if( notifyEvent == true )
        {
            if( OnChangeCombatPower != null ) OnChangeCombatPower();
        }

        return combatPowerHero;
    }

    public float                     CalcCombatPower_Archer( bool notifyEvent = false )
    {
        combatPowerArcher = 0f;
        // Reads the equipped archers of the CastleDefense instance held by NetDataManager, not
        // this object's own array.
        for ( int i = 0; i < Singleton<NetDataManager>.Instance.CastleDefense.equippedArcherArray.Length; ++i )
        {
            var unitInfo = Singleton<NetDataManager>.Instance.CastleDefense.equippedArcherArray[ i ];
            var unitData = Singleton<GameDataManager>.Instance.DefUnitLevelDataHandler.GetDataByCharIDLevel( unitInfo.unitNo, unitInfo.level );

            combatPowerArcher += CalcCombatPower_Archer( unitData );
        }

        if( notifyEvent == true )
        {
            if( OnChangeCombatPower != null ) OnChangeCombatPower();
        }

        return combatPowerArcher;
    }

    public float                     CalcCombatPower_Gate( bool notifyEvent = false )
    {
        combatPowerGate = 0f;

        // Reads the gate from the NetDataManager's CastleDefense instance. Gate power stays 0 when
        // no gate is set.
        var unitInfo = Singleton<NetDataManager>.Instance.CastleDefense.equippedGate;
        if( unitInfo != null )
        {
            var unitData = Singleton<GameDataManager>.Instance.DefUnitLevelDataHandler.GetDataByCharIDLevel( unitInfo.unitNo, unitInfo.level );

            combatPowerGate = CalcCombatPower_Gate( unitData );
        }

        if( notifyEvent == true )
        {
            if( OnChangeCombatPower != null ) OnChangeCombatPower();
        }

        return combatPowerGate;
    }

    public int                      CalcCombatPower_Hero( DefUnitLevelData defUnitData, int slotIndex )
    {
        // Looks up the buffActiveData entry for this slot index. With no entry the hero gets no
        // buff bonus.
        var hActiveData = buffActiveData.FindItem_Index( slotIndex );
        var buffCount   = hActiveData != null ? hActiveData.activeCount : 0;

        // The cast to int truncates. For example, power 333 with 1 buff gives 382.95, which
        // becomes 382.
        var combatPower = defUnitData.power * ( ( float )buffCount * buffMultiple + 1.0f );
        return ( int )combatPower;
    }

    public int                      CalcCombatPower_Archer( DefUnitLevelData defUnitData )
    {
        // Archers take their active buff count from the level data itself rather than from
        // buffActiveData.
        var buffCount = defUnitData.GetBuffActiveCount();

        var combatPower = defUnitData.power * ( ( float )buffCount * buffMultiple + 1.0f );
        return ( int )combatPower;
    }

    public int                      CalcCombatPower_Gate( DefUnitLevelData defUnitData )
    {
        // Condition checks receive the equipped gate's slot only when this level data belongs to
        // that gate. Any other unit is checked with slot 0.
        var buffSlot = defUnitData.defUnitId == equippedGate.unitNo ? equippedGate.slot : 0;
        var buffCount = 0;
        // Each of the four buffs counts when its id is non-zero and it either has no first
        // condition or its condition passes for buffSlot.
        if( defUnitData.buffData1.buffId != 0 )
        {
            if( defUnitData.buffData1.buffFirstConditionData.conditionType == DefBuffFirstConditionType.None )
            {
                ++buffCount;
            }
            else
            {
                if( defUnitData.buffData1.buffFirstConditionData.conditionValueData.Check( buffSlot, null ) == true )
                {
                    ++buffCount;
                }
            }
        }

        if( defUnitData.buffData2.buffId != 0 )
        {
            if( defUnitData.buffData2.buffFirstConditionData.conditionType == DefBuffFirstConditionType.None )
            {
                ++buffCount;
            }
            else
            {
                if( defUnitData.buffData2.buffFirstConditionData.conditionValueData.Check( buffSlot, null ) == true )
                {
                    ++buffCount;
                }
            }
        }

        if( defUnitData.buffData3.buffId != 0 )
        {
            if( defUnitData.buffData3.buffFirstConditionData.conditionType == DefBuffFirstConditionType.None )
            {
                ++buffCount;
            }
            else
            {
                if( defUnitData.buffData3.buffFirstConditionData.conditionValueData.Check( buffSlot, null ) == true )
                {
                    ++buffCount;
                }
            }
        }

        if( defUnitData.buffData4.buffId != 0 )
        {
            if( defUnitData.buffData4.buffFirstConditionData.conditionType == DefBuffFirstConditionType.None )
            {
                ++buffCount;
            }
            else
            {
                if( defUnitData.buffData4.buffFirstConditionData.conditionValueData.Check( buffSlot, null ) == true )
                {
                    ++buffCount;
                }
            }
        }

        var combatPower = defUnitData.power * ( ( float )buffCount * buffMultiple + 1.0f );
        return ( int )combatPower;
    }

    /// <summary>
    /// Recomputes all three parts without notifying, then fires OnChangeCombatPower a single time.
    /// </summary>
    public void                     CalcCombatPower()
    {
        CalcCombatPower_Hero();
        CalcCombatPower_Archer();
        CalcCombatPower_Gate();

        if( OnChangeCombatPower != null ) OnChangeCombatPower();
    }

    public void                     UpdateCost()
    {
        // Sums the table cost of equipped heroes only. Units missing from DefUnitDataHandler add
        // nothing. The listener receives the total.
        _cost = 0;
        for ( int i = 0; i < equippedHeroArray.Length; ++i )
        {
            var unitInfo = equippedHeroArray[ i ];
            var unitData = Singleton<GameDataManager>.Instance.DefUnitDataHandler.GetData( unitInfo.unitNo );
            if( unitData == null )  continue;

            _cost += unitData.cost;
        }

        if( OnChangeCostListener != null ) OnChangeCostListener( _cost );
    }

    public int                      GetMaxCost()
    {
        return CastleDefenseUtil.CalcMaxCost( legionLevel );
    }

    public int                      GetCost()
    {
        return _cost;
    }

    int _satisfiedPreBuffCount;

    public bool IsApplyWeeklyRace( EUnitRace race )
    {
        // A null or empty race list means no race gets the weekly buff.
        if( weekBuffUnitRaceArray.IsNullOrEmpty() == true )
        {
            return false;
        }

        for ( int i = 0; i < weekBuffUnitRaceArray.Length; ++i )
        {
            if( race == weekBuffUnitRaceArray[ i ] )
            {
                return true;
            }
        }

        return false;
    }

    public bool                     IsValidCost()
    {
        // A total cost equal to the maximum still counts as valid.
        return GetMaxCost() >= _cost;
    }

    public void                     UpdateBuffActive()
    {
        if( buffActiveData == null )
        {
            // Allocated once with MaxHeroSlot entries. Entries are index-aligned with the
            // slot-sorted equipped hero array.
            buffActiveData = new BuffActiveData[ Singleton<GameDataManager>.Instance.ClientConstant.constantData.CastleDefense.MaxHeroSlot ];
        }

        // Recounted from zero on every call.
        _satisfiedPreBuffCount = 0;

        var equippedHeroArr = Singleton<NetDataManager>.Instance.CastleDefense.equippedHeroArray;
        var dataHandler     = Singleton<GameDataManager>.Instance.DefUnitLevelDataHandler;
        for ( int i = 0; i < equippedHeroArr.Length; ++i )
        {
            var data = dataHandler.GetDataByCharIDLevel( equippedHeroArr[ i ].unitNo, equippedHeroArr[ i ].level );
            // A hero with no level data keeps its existing entry unchanged.
            if( data == null ) continue;
            if( buffActiveData [ i ] == null )
            {
                buffActiveData[ i ] = new BuffActiveData();
            }

            SetBuffActivateData( data.buffData1, i, ref buffActiveData[ i ].buffType1, ref buffActiveData[ i ].buff1Condition, ref buffActiveData[ i ].buff1CondChanged, ref _satisfiedPreBuffCount, equippedHeroArr[ i ].slot, equippedHeroArr);
            SetBuffActivateData( data.buffData2, i, ref buffActiveData[ i ].buffType2, ref buffActiveData[ i ].buff2Condition, ref buffActiveData[ i ].buff2CondChanged, ref _satisfiedPreBuffCount, equippedHeroArr[ i ].slot, equippedHeroArr);
            SetBuffActivateData( data.buffData3, i, ref buffActiveData[ i ].buffType3, ref buffActiveData[ i ].buff3Condition, ref buffActiveData[ i ].buff3CondChanged, ref _satisfiedPreBuffCount, equippedHeroArr[ i ].slot, equippedHeroArr);
            SetBuffActivateData( data.buffData4, i, ref buffActiveData[ i ].buffType4, ref buffActiveData[ i ].buff4Condition, ref buffActiveData[ i ].buff4CondChanged, ref _satisfiedPreBuffCount, equippedHeroArr[ i ].slot, equippedHeroArr);
        }

        // Entries past the equipped count are cleared, so activations left by removed heroes do
        // not add to hero power.
        for ( int i = equippedHeroArr.Length; i < buffActiveData.Length; ++i )
        {
            if( buffActiveData[ i ] == null )       continue;

            buffActiveData[ i ].Clear();
        }
    }

    void                            SetBuffActivateData( DefUnitLevelData.BuffData buffData, int index, ref BuffType buffType, ref bool buffCondition, ref bool buffCondChanged, ref int satisfiedPreBuffCount, int slot, cCastleDefenseUnit[] heroArray )
    {
        // A buff with no first condition is active exactly when its id is non-zero, and it is
        // never flagged as changed. A conditioned buff is re-checked with the hero's slot and the
        // whole equipped array. It is flagged as changed only on a false-to-true transition
        // against the value stored from the previous pass. It also adds to satisfiedPreBuffCount
        // when met.
        buffCondChanged = false;

        if( buffData.buffFirstConditionData.conditionType == DefBuffFirstConditionType.None )
        {
            buffCondition   = 0 != buffData.buffId ? true : false;
            buffCondChanged = false;
        }
        else
        {
            var prevBuffCondition = buffCondition;
            buffCondition   = buffData.buffFirstConditionData.conditionValueData.Check( heroArray[ index ].slot, heroArray );
            buffCondChanged = buffCondition && !prevBuffCondition;

            if( buffCondition == true )
            {
                ++satisfiedPreBuffCount;
            }
        }

        // When the id is non-zero but has no table entry, buffType keeps its previous value.
        if( buffData.buffId != 0 )
        {
            var tableData = Singleton<GameDataManager>.Instance.DefUnitBuffDataHandler.GetData(buffData.buffId);
            if( tableData != null )
            {
                buffType = tableData.buffType;
            }
        }
        else
        {
            buffType = BuffType.NONE;
        }
    }

    public void                     SwitchGateSlot( int activeGateCharID )
    {
        // The old gate drops to slot 0 and the chosen unit takes slot 20. Only gate power is
        // recomputed. The equipped arrays are not rebuilt.
        equippedGate.slot = 0;
        equippedGate = GetCastleDefenseUnit( activeGateCharID );
        equippedGate.slot = 20;

        CalcCombatPower_Gate( true );
    }

    public void                     SwitchArcherSlot( int activeCharId, int slot )
    {
        // Swaps two archers' slots. The chosen archer moves into the target slot, and whatever
        // unit held the target slot, of any type, takes the archer's old slot. For example, A in
        // slot 2 and B in slot 5 with target 5 gives A=5 and B=2. If A was unequipped, B goes to
        // 0. If the chosen archer is not found, the occupant also goes to 0.
        int archerSlot        = 0; //보호석 슬롯을 저장한다.

        cCastleDefenseUnit activeArcher = GetCastleDefenseUnit( activeCharId );
        cCastleDefenseUnit archerInSlot = FindHeroBySlot( unitArray, slot );

        // 무조건, 전에 가지고 있던 보호석 <-> 다른 슬롯에 있던 보호석 을 교체다.
        if( activeArcher != null )
        {
            archerSlot = activeArcher.slot;
            activeArcher.slot =  slot;      // 기존에 가지고 있던 보호석 슬롯은, 실제 교체되는 슬롯으로 간다.
        }
        //  다른곳에 있는 보호석을, 지금 슬롯으로 가져온다.
        if( archerInSlot != null )
        {
            archerInSlot.slot = archerSlot;
        }
        // Rebuilds the equipped arrays from the new slots before archer power is recomputed and
        // announced.
        UpdateEquippedUnitsByUnitArray();

        CalcCombatPower_Archer( true );
    }

    public void                     RemoveArcherSlot( int activeCharId )
    {
        cCastleDefenseUnit activeArcher = GetCastleDefenseUnit( activeCharId );
        // An unknown unit leaves everything unchanged.
        if( activeArcher == null )              return; 
        
        activeArcher.slot = 0;
        UpdateEquippedUnitsByUnitArray();

        CalcCombatPower_Archer( true );
    }

    public int                                  InsertActiveHero( int charid, int insertIndex )
    {
        cCastleDefenseUnit hInfo = GetCastleDefenseUnit( charid );
        if ( hInfo == null )
        {
            // Returns -1 when the unit is unknown. Otherwise it returns the 1-based slot actually
            // used.
            return -1;
        }

        // Slots are 1-based, so insertIndex 0 becomes slot 1.
        var insertSlot = 1 + insertIndex;
            // The slot is limited by 10 and the current equipped count (plus one for a new hero),
            // so the hero cannot land beyond the end of the existing run of slots.
            insertSlot = ProjectA.Util.ClampMax( insertSlot, Math.Min( 10, equippedHeroArray.Length + ( hInfo.slot == 0 ? 1 : 0 ) ) );
        // For a newly equipped hero, every existing hero at or after insertSlot moves up by one
        // and the others are renumbered 1, 2, and so on. For example, heroes at 1, 2, 3 with
        // insertIndex 1 become 1, 3, 4, and the new hero takes 2.
        if ( hInfo.slot == 0 )
        {
            hInfo.slot = insertSlot;

            cCastleDefenseUnit[] result = new cCastleDefenseUnit[ equippedHeroArray.Length + 1 ];

            for ( int i = 0; i < equippedHeroArray.Length; ++i )
            {
                result[ i ] = equippedHeroArray[ i ];
                if ( insertSlot <= 1 + i )
                {
                    result[ i ].slot = 1 + i + 1;
                }
                else
                {
                    result[ i ].slot = 1 + i;
                }
            }

            result[ result.Length - 1 ] = hInfo;

            equippedHeroArray = result;
        }
        else
        {
            // For a hero already equipped, the others are renumbered in array order, skipping the
            // moved hero and leaving a gap at insertSlot. For example, A1, B2, C3 with C moved to
            // slot 1 gives A2, B3, C1.
            int slotCount   = 1;
            hInfo.slot      = insertSlot;

            for ( int i = 0; i < equippedHeroArray.Length; ++i )
            {
                if ( equippedHeroArray[ i ].unitNo == hInfo.unitNo )
                    continue;

                if ( insertSlot <= slotCount )
                {
                    equippedHeroArray[ i ].slot = slotCount + 1;
                }
                else
                {
                    equippedHeroArray[ i ].slot = slotCount;
                }
                ++slotCount;
            }
        }

        // Re-sorting restores the index-to-slot alignment before cost, buffs and power are
        // rebuilt.
        Array.Sort( this.equippedHeroArray, this.SortBySlot );

        UpdateCost();

        UpdateBuffActive();

        CalcCombatPower_Hero( true );
        return insertSlot;
    }

    public void                     SwitchActiveHero( int activeCharId, int deactiveCharId )
    {
        cCastleDefenseUnit actHeroInfo      = GetCastleDefenseUnit( activeCharId );
        cCastleDefenseUnit deactHeroInfo    = GetCastleDefenseUnit( deactiveCharId );

        // The incoming hero takes the outgoing hero's slot, and the outgoing hero becomes
        // unequipped. The array keeps its order because the slot number stays in use.
        actHeroInfo.slot    = deactHeroInfo.slot;
        deactHeroInfo.slot  = 0;

        for ( int i = 0; i < equippedHeroArray.Length; ++i )
        {
            if ( deactHeroInfo.unitNo == equippedHeroArray[ i ].unitNo )
            {
                equippedHeroArray[ i ] = actHeroInfo;

                if( buffActiveData [ i ] == null )
                {
                    buffActiveData [ i ] = new BuffActiveData();
                }
                // Clearing the entry makes the incoming hero's conditioned buffs start from false,
                // so newly met ones are flagged as changed.
                buffActiveData[ i ].Clear();

                break;
            }
        }

        UpdateCost();

        UpdateBuffActive();

        CalcCombatPower_Hero( true );
    }

    public void                     SwitchHeroSlots( int charId1, int charId2 )
    {
        cCastleDefenseUnit hInfo1   = GetCastleDefenseUnit( charId1 );
        cCastleDefenseUnit hInfo2   = GetCastleDefenseUnit( charId2 );

        // Both units must hold non-zero slots, because each slot minus one is used as a
        // buffActiveData index.
        int temp        = hInfo1.slot;
        hInfo1.slot     = hInfo2.slot;
        hInfo2.slot     = temp;

        // The stored buff states are swapped along with the slots so each hero keeps its own
        // previous condition values.
        var temp2 = buffActiveData[ hInfo1.slot - 1 ];
            buffActiveData[ hInfo1.slot - 1 ] = buffActiveData[ hInfo2.slot - 1 ];
            buffActiveData[ hInfo2.slot - 1 ] = temp2;

        Array.Sort( this.equippedHeroArray, this.SortBySlot );


        UpdateBuffActive();

        CalcCombatPower_Hero( true );
    }

    public void                     SwitchHeroWithEmptySlot( int charId, int destSlot )
    {
        // Appends the hero at destSlot and clears the buffActiveData entry at the new last index.
        // The array must have room, since buffActiveData is sized to MaxHeroSlot.
        cCastleDefenseUnit hInfo = GetCastleDefenseUnit( charId );
        hInfo.slot = destSlot;

        var result  = new cCastleDefenseUnit[ equippedHeroArray.Length + 1 ];
        for( int i = 0; i < equippedHeroArray.Length; ++i )
        {
            result[ i ] = equippedHeroArray[ i ];
        }

        result[ result.Length - 1 ] = hInfo;

        if( buffActiveData [ result.Length - 1 ] == null )
        {
            buffActiveData [ result.Length - 1 ] = new BuffActiveData();
        }
        buffActiveData[ result.Length - 1 ].Clear();

        equippedHeroArray = result;
        Array.Sort( this.equippedHeroArray, this.SortBySlot );


        UpdateCost();

        UpdateBuffActive();

        CalcCombatPower_Hero( true );
    }

    public void                     EquipHero( int charId )
    {
        // Puts the hero in the slot after the current equipped count. For example, with 4 heroes
        // equipped, the new hero takes slot 5.
        SwitchHeroWithEmptySlot( charId, equippedHeroArray.Length + 1);
    }

    public void                     RemoveHeroFromSlot( cCastleDefenseUnit removeUnit)
    {
        var result = new cCastleDefenseUnit[equippedHeroArray.Length - 1];
        var length = equippedHeroArray.Length;
        var index = -1;
        for (int i = 0; i < length; ++i)
        {
            var eur = equippedHeroArray[i];
            // Matches by reference, not by unitNo.
            if ((object)eur == (object)removeUnit)
            {
                index = i;
                break;
            }
        }

        // A unit that is not in the equipped array leaves everything unchanged.
        if( index == -1 )       return;

        var count = 0;
        for( int i = 0; i < equippedHeroArray.Length; ++i )
        {
            if( index == i )        continue;

            result[ count++ ] = equippedHeroArray[i];
            // Heroes after the removed one move down a slot to close the gap. For example,
            // removing slot 2 from slots 1 to 4 turns 3 and 4 into 2 and 3.
            if( i > index )
            {
                --equippedHeroArray[ i ].slot;
            }
        }

        removeUnit.slot = 0;

        equippedHeroArray = result;
        Array.Sort( this.equippedHeroArray, this.SortBySlot );

        UpdateCost();

        UpdateBuffActive();

        CalcCombatPower_Hero( true );
    }

    // unitNo 와 unitType 을 가지고 해당 태블릿  정보를 찾는다.
    public cCastleDefenseUnit FindUnitInfo( int unitNo, int unitType )
    {
        // Matches both unitType and unitNo, unlike GetCastleDefenseUnit, which checks unitNo only.
        for ( int i = unitArray.Length, index = 0; index < i; ++index )
        {
            cCastleDefenseUnit hInfo = unitArray[ index ];

            if ( hInfo.unitType != unitType )
            {
                continue;
            }

            if ( hInfo.unitNo == unitNo )
            {
                return hInfo;
            }
        }

        return null;
    }

    private cCastleDefenseUnit FindHeroBySlot( cCastleDefenseUnit[] unitArray, int slot )
    {
        // Searches whichever array is passed in, across all unit types, and returns the first unit
        // with that slot or null.
        for ( int i = 0; i < unitArray.Length; ++i )
        {
            if( unitArray[ i ].slot == slot )
            {
                return unitArray[ i ];
            }
        }

        return null;
    }

    public void    UpdateItemTotalCount()
    {
        itemTotalCount = 0;

        // Counts only items whose item data is in Defense mode, excluding the DefSword type.
        // Unknown guids are skipped, and a null list leaves the total at 0.
        if( Singleton<PlayDataManager>.Instance.UserData.scenarioInventoryInfo.scenarioItemInfoList != null )
        {
            for ( int i = 0; i < Singleton<PlayDataManager>.Instance.UserData.scenarioInventoryInfo.scenarioItemInfoList.Length; ++i )
            {
                ItemData item = Singleton<GameDataManager>.Instance.itemDataHandler.GetItemData( Singleton<PlayDataManager>.Instance.UserData.scenarioInventoryInfo.scenarioItemInfoList[ i ].itemGuid );
                if( item == null )
                    continue;

                if( item.mode != ItemModeType.Defense )
                    continue;

                if( item.type == ItemType.DefSword )
                {
                    continue;
                }

                itemTotalCount += Singleton<PlayDataManager>.Instance.UserData.scenarioInventoryInfo.scenarioItemInfoList[ i ].itemCount;
            }
        }

        // Always dispatches, even when the total is 0.
        OnChangeInvenItemCountListener.Dispatch( itemTotalCount );
    }

    public static void UpdateUnitInfo( cCastleDefenseUnit orgUnit, cCastleDefenseUnit newUnit )
    {
        // Copies level, levelMax and exp only when the unit numbers match. Slot and type are left
        // untouched.
        if ( orgUnit.unitNo != newUnit.unitNo )
        {
            return;
        }

        orgUnit.level       = newUnit.level;
        orgUnit.levelMax    = newUnit.levelMax;
        orgUnit.exp         = newUnit.exp;
    }

    public cDefLeagueMember    FindLeagueMember( long userIdx )
    {
        // Returns null for an empty or null list, or when no member has the given userIdx.
        if( leagueMemberList.IsNullOrEmpty() == true )
        {
            return null;
        }

        for ( int i = 0; i < leagueMemberList.Count; ++i )
        {
            if( leagueMemberList[ i ].userIdx == userIdx )
            {
                return leagueMemberList[ i ];
            }
        }

        return null;
    }
}
