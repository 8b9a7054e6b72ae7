/*
 * Drives a stage's sequence of defence waves and the buffs of the player's defence units. Init
 * reads the stage's WaveRoot, hides every wave, and starts wave 0 plus a polling coroutine. It
 * then builds hero, archer and gate entries from the equipped castle-defence data, or first fills
 * that data from the WaveRoot in test mode. UpdateWaveProcess moves to the next wave whenever the
 * stage score reaches the current wave's clearScore, and NextWaveProcess performs each transition.
 * Hero appearance, hero exit (SetNextDefHeroInfo) and wave clear each update the shared
 * defBuffSecondConditionParameter, then re-run ExecuteDefUnitBuff for the hero, every archer and
 * the gate, in that order. Wave timers advance only through UpdateWaveSystem.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Ranks are ordered from best to worst. PlayWaveFeedBackFx compares against None numerically, so
/// reordering members changes which results are shown.
/// </summary>
public enum EWaveFeedBack
{
    Perfect = 0,
    Exellent,
    Great,
    Good,
    Normal,
    None,
}

public class StageWaveSystem : MonoBehaviourExtend
{
    /// <summary>
    /// Heroes are kept in deployment order and indexed by _currentHeroIdx. SetNextDefHeroInfo
    /// advances the index and clamps it to the last entry.
    /// </summary>
    List<DefUnitInfo> _heroList = new List<DefUnitInfo>();
    int _currentHeroIdx = 0;
    /// <summary>
    /// Each archer entry carries archerOrder, which is its slot minus 31. It is used as the buff
    /// target id for archers.
    /// </summary>
    List<DefUnitInfo> _archerList = new List<DefUnitInfo>();
    /// <summary>
    /// Init sets this to null and replaces it only when a gate group and an equipped gate both
    /// exist. ExecuteDefUnitBuff returns early on null.
    /// </summary>
    DefUnitInfo _gate = new DefUnitInfo();
    /// <summary>
    /// Starts empty, so the length checks in GetWaveInfo, StartWave and UpdateWaveProcess see zero
    /// waves before Init finds a WaveRoot.
    /// </summary>
    WaveInfo[] _waveInfos = new WaveInfo[0];
    /// <summary>
    /// Set true only after Init finds both a stage and a WaveRoot. UpdateWaveSystem accumulates
    /// time only while this is set.
    /// </summary>
    bool _isInit = false;
    /// <summary>
    /// Set true by StartWave only when at least one wave exists. Init and Clear reset it.
    /// </summary>
    bool _isWaveStage = false;
    /// <summary>
    /// Holds the score span of the current wave. Each wave start moves the old end into start and
    /// takes the new wave's clearScore as end. For example, 0–500 becomes 500–1200 when the next
    /// wave has clearScore 1200.
    /// </summary>
    WaveScoreRange waveScoreRange = new WaveScoreRange();
    /// <summary>
    /// Shared context for every second-condition buff check. It is rewritten before each round of
    /// ExecuteDefUnitBuff calls. continueHeroes grows by one entry per hero that appears and is
    /// cleared only in Init.
    /// </summary>
    private DefBuffSecondConditionParameter defBuffSecondConditionParameter = new DefBuffSecondConditionParameter();

    WaveRoot _waveRoot = null;
    /// <summary>
    /// Index into _waveInfos, advanced only by UpdateWaveProcess. It equals _waveInfos.Length after
    /// the last wave is cleared.
    /// </summary>
    int _currentWaveIdx = 0;
    WavePattern _currentWavePattern = null;
    /// <summary>
    /// No method here resets this field. It keeps counting through wave transitions.
    /// </summary>
    public float _totalWaveElapsedTime = 0.0f;
    /// <summary>
    /// Reset to zero when a wave starts. It keeps counting during the one-second transition wait
    /// until NextWaveProcess resets it at the end.
    /// </summary>
    public float _currentWaveElapsedTime = 0.0f;
    DynamicUnit _waveGate = null;
    /// <summary>
    /// Receives the new wave's id and the updated score range at each wave start, including the
    /// first wave.
    /// </summary>
    public Action<int, WaveScoreRange> WaveUpdateListener;

    public DynamicUnit GetWaveGate()
    {
        return _waveGate;
    }

    /// <summary>
    /// Order matters here. The waves must be found and started before the unit lists are built, and
    /// the lists must exist before soldiers are prepared and buffs are evaluated.
    /// </summary>
    public void Init()
    {
        _isWaveStage = false;
        StageManager sm = Singleton<StageManager>.Instance;
        // Without a stage the system stays uninitialised and leaves the wave data from any earlier
        // run in place.
        if (null == sm.stage) {
            _isInit = false;
            return;
        }

        _waveRoot = sm.stage.GetComponentInChildren<WaveRoot>();
        if (null == _waveRoot)  {
            _isInit = false;
            _waveInfos = new WaveInfo[0];
            return;
        }
        // The root is initialised before its waveInfos array is read.
        _waveRoot.Init();
        

        _waveInfos = _waveRoot.waveInfos;		

        // Every wave is hidden. NextWave later activates only the wave that is starting.
        for (int i = 0; i < _waveInfos.Length; ++i) {
            _waveInfos[i].gameObject.SetActive(false);
        }
        _currentWaveIdx = 0;
        _currentWavePattern = null;

        _currentHeroIdx = 0;
        _heroList.Clear();
        _archerList.Clear();
        _gate = null;
        _isInit = true;

        waveScoreRange.Clear();

        // StartCoroutine runs UpdateWaveProcess up to its first yield immediately. The first
        // clear-score check therefore happens before the hero, archer and gate lists below are
        // filled.
        StartWave();
        // In test mode, equipped data is built from the WaveRoot's configured units and written
        // into NetDataManager, so the normal code path below reads it. At most 10 heroes and 3
        // archers are used, so 12 configured characters yield 10 hero entries.
        if( Singleton<PlayDataManager>.Instance.startUnityTest )
        {
            int total = _waveRoot.waveCharacters.Length;
            if( 10 < total ) total = 10;
            Singleton<NetDataManager>.Instance.CastleDefense.equippedHeroArray = new cCastleDefenseUnit[total];
            for( int j = 0 ; j < total ; ++j )
            {
                cCastleDefenseUnit unit = new cCastleDefenseUnit();
                if( null != unit )
                {
                    unit.unitType = 1;
                    unit.level = _waveRoot.waveCharacters[j].level;
                    unit.unitNo = _waveRoot.waveCharacters[j].defUnitCharId;
                    unit.slot = 2;
                }
                Singleton<NetDataManager>.Instance.CastleDefense.equippedHeroArray[j] = unit;
            }


            total = _waveRoot.waveArchers.Length;
            if( 3 < total ) total = 3;
            Singleton<NetDataManager>.Instance.CastleDefense.equippedArcherArray = new cCastleDefenseUnit[total];
            for( int j = 0 ; j < total ; ++j )
            {
                cCastleDefenseUnit unit = new cCastleDefenseUnit();
                if( null != unit )
                {
                    unit.unitType = 3;
                    unit.level = _waveRoot.waveArchers[j].level;
                    unit.unitNo = _waveRoot.waveArchers[j].defUnitCharId;
                    // Archer slots are written as 31 plus the index, so the later subtraction of
                    // 31 gives archer orders 0, 1 and 2.
                    unit.slot = 31+j;
                }
                Singleton<NetDataManager>.Instance.CastleDefense.equippedArcherArray[j] = unit;
            }


            Singleton<NetDataManager>.Instance.CastleDefense.equippedGate = new cCastleDefenseUnit();
            cCastleDefenseUnit gate = new cCastleDefenseUnit();
            if( null != gate )
            {
                gate.unitType = 2;
                gate.level = _waveRoot.waveGate.level;
                gate.unitNo = _waveRoot.waveGate.defUnitCharId;
                gate.slot = 20;
            }
            Singleton<NetDataManager>.Instance.CastleDefense.equippedGate = gate;

        }

        // Only entries with unitType 1 and a nonzero slot become heroes. Each buff slot is enabled
        // only when its buffId is nonzero and its first condition passes for this slot against the
        // full equipped hero array. enableBuff indices 0–3 correspond to buffData1–4.
        cCastleDefenseUnit[] equippedHeroArray = Singleton<NetDataManager>.Instance.CastleDefense.equippedHeroArray;
        if (null != equippedHeroArray) {
            for (int i = 0; i < equippedHeroArray.Length; ++i) {
                cCastleDefenseUnit unitInfo = equippedHeroArray[i];

                if (unitInfo.unitType != 1) {
                    continue;
                }

                if (unitInfo.slot == 0) {
                    continue;
                }
                // A missing level-data row still adds a hero entry, but that entry has no buffs
                // enabled.
                DefUnitLevelData data = Singleton<GameDataManager>.Instance.DefUnitLevelDataHandler.GetDataByCharIDLevel(unitInfo.unitNo, unitInfo.level);
                DefUnitInfo defUnitInfo = new DefUnitInfo();
                defUnitInfo.defUnitLevelData = data;
                if (null != data) {
                    if (null != data.buffData1 && 0 != data.buffData1.buffId) {
                        defUnitInfo.enableBuff[0] = data.buffData1.buffFirstConditionData.conditionValueData.Check(unitInfo.slot, equippedHeroArray);
                    }

                    if (null != data.buffData2 && 0 != data.buffData2.buffId) {
                        defUnitInfo.enableBuff[1] = data.buffData2.buffFirstConditionData.conditionValueData.Check(unitInfo.slot, equippedHeroArray);
                    }

                    if (null != data.buffData3 && 0 != data.buffData3.buffId) {
                        defUnitInfo.enableBuff[2] = data.buffData3.buffFirstConditionData.conditionValueData.Check(unitInfo.slot, equippedHeroArray);
                    }

                    if (null != data.buffData4 && 0 != data.buffData4.buffId) {
                        defUnitInfo.enableBuff[3] = data.buffData4.buffFirstConditionData.conditionValueData.Check(unitInfo.slot, equippedHeroArray);
                    }
                }

                _heroList.Add(defUnitInfo);
            }
        } else  {
            DefUnitLevelData data = Singleton<GameDataManager>.Instance.DefUnitLevelDataHandler.GetData(1);
            DefUnitInfo defUnitInfo = new DefUnitInfo();
            defUnitInfo.defUnitLevelData = data;
            _heroList.Add(defUnitInfo);
        }
        
        // Every equipped archer is added to the list even when its level data is missing. Only
        // archers with data set an order on the group. For example, slot 32 gives order 1.
        WaveArcherGroup archerGroup = sm.stage.GetComponentInChildren<WaveArcherGroup>();
        if (null != archerGroup) {
            cCastleDefenseUnit[] equippedArcherArray = Singleton<NetDataManager>.Instance.CastleDefense.equippedArcherArray;
            if (null != equippedArcherArray) {
                for (int i = 0; i < equippedArcherArray.Length; ++i) {
                    DefUnitLevelData data = Singleton<GameDataManager>.Instance.DefUnitLevelDataHandler.GetDataByCharIDLevel(equippedArcherArray[i].unitNo, equippedArcherArray[i].level);
                    if (null != data) {
                        archerGroup.SetWaveArcherOrder(equippedArcherArray[i].slot - 31, data);
                    }
                    DefUnitInfo defUnitInfo = new DefUnitInfo();
                    defUnitInfo.defUnitLevelData = data;
                    defUnitInfo.archerOrder = equippedArcherArray[i].slot - 31;
                    if (null != data) {
                        if (null != data.buffData1 && 0 != data.buffData1.buffId) {
                            // Archer and gate first conditions are checked against the equipped
                            // hero array, the same array that heroes use, not against the archer
                            // array.
                            defUnitInfo.enableBuff[0] = data.buffData1.buffFirstConditionData.conditionValueData.Check(equippedArcherArray[i].slot, equippedHeroArray);
                        }

                        if (null != data.buffData2 && 0 != data.buffData2.buffId) {
                            defUnitInfo.enableBuff[1] = data.buffData2.buffFirstConditionData.conditionValueData.Check(equippedArcherArray[i].slot, equippedHeroArray);
                        }

                        if (null != data.buffData3 && 0 != data.buffData3.buffId) {
                            defUnitInfo.enableBuff[2] = data.buffData3.buffFirstConditionData.conditionValueData.Check(equippedArcherArray[i].slot, equippedHeroArray);
                        }

                        if (null != data.buffData4 && 0 != data.buffData4.buffId) {
                            defUnitInfo.enableBuff[3] = data.buffData4.buffFirstConditionData.conditionValueData.Check(equippedArcherArray[i].slot, equippedHeroArray);
                        }
                    }

                    _archerList.Add(defUnitInfo);
                }
            }

            // The placeholder group is destroyed once it has been read, whether or not any archers
            // were equipped.
            GameObject.Destroy(archerGroup.gameObject);
        }

        WaveGateGroup gateGroup = sm.stage.GetComponentInChildren<WaveGateGroup>();
        if (null != gateGroup) {
            cCastleDefenseUnit equippedGate = Singleton<NetDataManager>.Instance.CastleDefense.equippedGate;
            if (null != equippedGate) {

                DefUnitLevelData data = Singleton<GameDataManager>.Instance.DefUnitLevelDataHandler.GetDataByCharIDLevel(equippedGate.unitNo, equippedGate.level);
                if (null != data) {
                    // The gate object created by the group supplies the DynamicUnit that
                    // IsWaveGateDead inspects.
                    GameObject waveGate = gateGroup.SetWaveGate(data);
                    if (null != waveGate) {
                        _waveGate = waveGate.GetComponent<DynamicUnit>();
                    }
                }

                DefUnitInfo defUnitInfo = new DefUnitInfo();
                defUnitInfo.defUnitLevelData = data;
                if (null != data) {
                    if (null != data.buffData1 && 0 != data.buffData1.buffId) {
                        defUnitInfo.enableBuff[0] = data.buffData1.buffFirstConditionData.conditionValueData.Check(equippedGate.slot, equippedHeroArray);
                    }

                    if (null != data.buffData2 && 0 != data.buffData2.buffId) {
                        defUnitInfo.enableBuff[1] = data.buffData2.buffFirstConditionData.conditionValueData.Check(equippedGate.slot, equippedHeroArray);
                    }

                    if (null != data.buffData3 && 0 != data.buffData3.buffId) {
                        defUnitInfo.enableBuff[2] = data.buffData3.buffFirstConditionData.conditionValueData.Check(equippedGate.slot, equippedHeroArray);
                    }

                    if (null != data.buffData4 && 0 != data.buffData4.buffId) {
                        defUnitInfo.enableBuff[3] = data.buffData4.buffFirstConditionData.conditionValueData.Check(equippedGate.slot, equippedHeroArray);
                    }
                }
                _gate = defUnitInfo;
            }

            // The gate group is likewise destroyed after it has been read.
            GameObject.Destroy(gateGroup.gameObject);
        }

        PrepareSoldiersByCurrentDefHeroInfo();

        // This sets up the opening "hero appears" event. The wave number is 1-based (index 0
        // becomes 1), and the first hero's unit data is recorded as both appearing and continuing.
        defBuffSecondConditionParameter.continueHeroes.Clear();
        defBuffSecondConditionParameter.currentWaveIdx = _currentWaveIdx +1;
        defBuffSecondConditionParameter.clearWave = false;
        defBuffSecondConditionParameter.appearUnitData = Singleton<GameDataManager>.Instance.DefUnitDataHandler.GetData(GetCurrentDefHeroInfo().defUnitLevelData.defUnitId);
        defBuffSecondConditionParameter.disAppearUnitData = null;
        defBuffSecondConditionParameter.continueHeroes.Add(defBuffSecondConditionParameter.appearUnitData);

        // The weekly buff is applied to the current hero only. Archers and the gate do not receive
        // it.
        ExecuteWeeklyBuff(GetCurrentDefHeroInfo(), Singleton<NetDataManager>.Instance.CastleDefense.weekBuffRaceID, Singleton<NetDataManager>.Instance.CastleDefense.weekBuffID);

        ExecuteDefUnitBuff(GetCurrentDefHeroInfo(), defBuffSecondConditionParameter);
        for (int i = 0; i < _archerList.Count; ++i) {
            ExecuteDefUnitBuff(_archerList[i], defBuffSecondConditionParameter);
        }
        ExecuteDefUnitBuff(_gate, defBuffSecondConditionParameter);
    }

    /// <summary>
    /// This applies only in CastleDefense mode. The gate counts as dead once StageManager no longer
    /// contains it or it reports IsDead. In any other mode the result is false.
    /// </summary>
    public bool IsWaveGateDead()
    {
        if (StageMode.CastleDefense == Singleton<StageManager>.Instance.stageMode) {
            if (false == Singleton<StageManager>.Instance.IsContainObj(_waveGate)) {
                return true;
            }
            if (_waveGate.IsDead()) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns null when the index is past the end of the list, which includes the case of an empty
    /// list.
    /// </summary>
    public DefUnitInfo GetCurrentDefHeroInfo() 
    {
        if (_currentHeroIdx < _heroList.Count) {
            return _heroList[_currentHeroIdx];
        }
        return null;
    }

    public int GetTotalDefHeroCount()
    {
        return _heroList.Count;
    }

    public int GetCurrentDefHeroIndex()
    {
        return _currentHeroIdx;
    }

    /// <summary>
    /// Maps the hero's unit race to the matching wave soldier race and loads that race's normal and
    /// strong soldier characters into the launcher. The soldier count comes from the hero's level
    /// data. A race not listed in the switch keeps MILITIA.
    /// </summary>
    void PrepareSoldiersByCurrentDefHeroInfo()
    {
        DefUnitInfo defHeroInfo = GetCurrentDefHeroInfo();
        if (null != defHeroInfo) {
            DefUnitLevelData data = defHeroInfo.defUnitLevelData;
            if (null != data) {
                UnitData unitData = Singleton<GameDataManager>.Instance.unitDataHandler.GetData(data.unitId);
                DefRaceType defRaceType = DefRaceType.MILITIA;

                switch (unitData.race) {
                    case EUnitRace.Militia:
                        defRaceType = DefRaceType.MILITIA;
                        break;
                    case EUnitRace.Empire:
                        defRaceType = DefRaceType.EMPIRE;
                        break;
                    case EUnitRace.Goblin:
                        defRaceType = DefRaceType.GOBLIN;
                        break;
                    case EUnitRace.Lycanthrope:
                        defRaceType = DefRaceType.LYCANTHROPE;
                        break;
                    case EUnitRace.Elf:
                        defRaceType = DefRaceType.ELF;
                        break;
                }
            
                GameObjectExtend normalUnit = _waveRoot.GetWaveNormalCharacter(defRaceType);
                GameObjectExtend strongUnit = _waveRoot.GetWaveStrongCharacter(defRaceType);
                SoldierLauncher soldierLauncher = Singleton<StageManager>.Instance.GetSoldierLauncher();
                soldierLauncher.PrepareSoldiers(normalUnit, strongUnit);
                soldierLauncher.SoldierCount = defHeroInfo.defUnitLevelData.soldier;
            }
        }
    }

    /// <summary>
    /// The buff is applied at most once, and only when the weekly buff row, the race row, the unit
    /// data and the def-unit data all exist and the unit's race appears in the race list. The
    /// target id is the def-unit id for heroes, the archer order for archers, and 0 otherwise.
    /// </summary>
    public void ExecuteWeeklyBuff(DefUnitInfo defUnitInfo, int weeklyBuffRaceId, int weeklyBuffId)
    {
        if (null == defUnitInfo) {
            return;
        }

        GenericDataHandler<DefWeeklyBuffData> weeklyBuffDataHandler = Singleton<GameDataManager>.Instance.DefWeeklyBuffDataHandler;
        GenericDataHandler<DefWeeklyBuffRaceData> weeklyBuffRaceDataHandler = Singleton<GameDataManager>.Instance.DefWeeklyBuffRaceDataHandler;

        DefWeeklyBuffData weeklyBuffData = weeklyBuffDataHandler.GetData(weeklyBuffId);
        DefWeeklyBuffRaceData weeklyBuffRaceData = weeklyBuffRaceDataHandler.GetData(weeklyBuffRaceId);

        UnitData unitData = Singleton<GameDataManager>.Instance.unitDataHandler.GetData(defUnitInfo.defUnitLevelData.unitId);

        if (null == weeklyBuffData || null == weeklyBuffRaceData || null == unitData) {
            return;
        }

        DefUnitData defUnitData = Singleton<GameDataManager>.Instance.DefUnitDataHandler.GetData(defUnitInfo.defUnitLevelData.defUnitId);
        if (null == defUnitData) {
            return;
        }

        int targetID = 0;
        if (DefUnitType.Hero == defUnitData.unitType) {
            targetID = defUnitData.id;
        } else if ( DefUnitType.Archer == defUnitData.unitType) {
            targetID = defUnitInfo.archerOrder;
        }


        for (int i = 0; i < weeklyBuffRaceData.races.Length; ++i) {
            if (weeklyBuffRaceData.races[i] == unitData.race) {
                if (DefUnitType.Hero == defUnitData.unitType) {
                    targetID = defUnitData.id;
                } else if ( DefUnitType.Archer == defUnitData.unitType) {
                    targetID = defUnitInfo.archerOrder;
                }
                // break stops the loop at the first matching race, so a race listed twice still
                // adds the buff only once.
                Singleton<StageManager>.Instance.AddBuff(weeklyBuffData, null, 0, targetID);
                break;
            }
        }
    }

    /// <summary>
    /// Each of the four buff slots is considered only if Init enabled it and it is not yet marked
    /// used. The slot's second condition must also exist and pass for the given parameter. Init
    /// sets enableBuff entries true only when the matching buffData exists, which is why buffData
    /// is read here without a null check.
    /// </summary>
    public void ExecuteDefUnitBuff(DefUnitInfo defUnitInfo, DefBuffSecondConditionParameter defBuffSecondConditionParameter)
    {
        if (null == defUnitInfo) {
            return;
        }

        DefUnitData defUnitData = Singleton<GameDataManager>.Instance.DefUnitDataHandler.GetData(defUnitInfo.defUnitLevelData.defUnitId);
        if (null == defUnitData) {
            return;
        }

        // The target id is the def-unit id for heroes, the archer order for archers, and 0 for any
        // other unit type such as the gate.
        int targetID = 0;
        if (DefUnitType.Hero == defUnitData.unitType) {
            targetID = defUnitData.id;
        } else if (DefUnitType.Archer == defUnitData.unitType) {
            targetID = defUnitInfo.archerOrder;
        }

        DefUnitBuffData activeBuff = null;

        if (defUnitInfo.enableBuff[0] && false == defUnitInfo.useBuff[0]) {
            if (null != defUnitInfo.defUnitLevelData.buffData1.buffSecondConditionData.conditionValueData
                && defUnitInfo.defUnitLevelData.buffData1.buffSecondConditionData.conditionValueData.Check(defBuffSecondConditionParameter)) {
                DefUnitBuffData defUnitBuffData = Singleton<GameDataManager>.Instance.DefUnitBuffDataHandler.GetData(defUnitInfo.defUnitLevelData.buffData1.buffId);
                if (null != defUnitBuffData) {
                    // ALLWAYS buffs are added at once. A NONE second condition marks the slot used
                    // so it never fires again. CLEAR and REPEAT leave the slot open, so a later
                    // event whose condition passes adds the buff again.
                    if (DefUnitBuffMethodType.ALLWAYS == defUnitBuffData.method) {

                        Singleton<StageManager>.Instance.AddBuff(defUnitBuffData, null, 0, targetID);

                        switch (defUnitInfo.defUnitLevelData.buffData1.buffSecondConditionData.conditionType) {
                            case DefBuffSecondConditionType.NONE:
                                defUnitInfo.useBuff[0] = true;
                                break;
                            case DefBuffSecondConditionType.CLEAR:
                                break;
                            case DefBuffSecondConditionType.REPEAT:
                                break;
                        }

                    } else if (defUnitBuffData.method == DefUnitBuffMethodType.ACTIVE) {
                        defUnitInfo.enableBuff[0] = false;
                        activeBuff = defUnitBuffData;
                    }
                }
            }
        }

        if (defUnitInfo.enableBuff[1] && false == defUnitInfo.useBuff[1]) {
            if (null != defUnitInfo.defUnitLevelData.buffData2.buffSecondConditionData.conditionValueData
                && defUnitInfo.defUnitLevelData.buffData2.buffSecondConditionData.conditionValueData.Check(defBuffSecondConditionParameter)) {
                DefUnitBuffData defUnitBuffData = Singleton<GameDataManager>.Instance.DefUnitBuffDataHandler.GetData(defUnitInfo.defUnitLevelData.buffData2.buffId);
                if (null != defUnitBuffData) {
                    if (DefUnitBuffMethodType.ALLWAYS == defUnitBuffData.method) {

                        Singleton<StageManager>.Instance.AddBuff(defUnitBuffData, null, 0, targetID);

                        switch (defUnitInfo.defUnitLevelData.buffData2.buffSecondConditionData.conditionType) {
                            case DefBuffSecondConditionType.NONE:
                                defUnitInfo.useBuff[1] = true;
                                break;
                            case DefBuffSecondConditionType.CLEAR:
                                break;
                            case DefBuffSecondConditionType.REPEAT:
                                break;
                        }
                    } else if (defUnitBuffData.method == DefUnitBuffMethodType.ACTIVE) {
                        defUnitInfo.enableBuff[1] = false;
                        activeBuff = defUnitBuffData;
                    }

                }
            }
        }

        if (defUnitInfo.enableBuff[2] && false == defUnitInfo.useBuff[2]) {
            if (null != defUnitInfo.defUnitLevelData.buffData3.buffSecondConditionData.conditionValueData
                && defUnitInfo.defUnitLevelData.buffData3.buffSecondConditionData.conditionValueData.Check(defBuffSecondConditionParameter)) {
                DefUnitBuffData defUnitBuffData = Singleton<GameDataManager>.Instance.DefUnitBuffDataHandler.GetData(defUnitInfo.defUnitLevelData.buffData3.buffId);
                if (null != defUnitBuffData) {
                    if (DefUnitBuffMethodType.ALLWAYS == defUnitBuffData.method) {

                        Singleton<StageManager>.Instance.AddBuff(defUnitBuffData, null, 0, targetID);

                        switch (defUnitInfo.defUnitLevelData.buffData3.buffSecondConditionData.conditionType) {
                            case DefBuffSecondConditionType.NONE:
                                defUnitInfo.useBuff[2] = true;
                                break;
                            case DefBuffSecondConditionType.CLEAR:
                                break;
                            case DefBuffSecondConditionType.REPEAT:
                                break;
                        }
                    
                    } else if (defUnitBuffData.method == DefUnitBuffMethodType.ACTIVE) {
                        defUnitInfo.enableBuff[2] = false;
                        activeBuff = defUnitBuffData;
                    }
                }
            }
        }

        if (defUnitInfo.enableBuff[3] && false == defUnitInfo.useBuff[3]) {
            if (null != defUnitInfo.defUnitLevelData.buffData4.buffSecondConditionData.conditionValueData
                && defUnitInfo.defUnitLevelData.buffData4.buffSecondConditionData.conditionValueData.Check(defBuffSecondConditionParameter)) {
                DefUnitBuffData defUnitBuffData = Singleton<GameDataManager>.Instance.DefUnitBuffDataHandler.GetData(defUnitInfo.defUnitLevelData.buffData4.buffId);
                if (null != defUnitBuffData) {
                    if (DefUnitBuffMethodType.ALLWAYS == defUnitBuffData.method) {

                        Singleton<StageManager>.Instance.AddBuff(defUnitBuffData, null, 0, targetID);

                        switch (defUnitInfo.defUnitLevelData.buffData4.buffSecondConditionData.conditionType) {
                            case DefBuffSecondConditionType.NONE:
                                defUnitInfo.useBuff[3] = true;
                                break;
                            case DefBuffSecondConditionType.CLEAR:
                                break;
                            case DefBuffSecondConditionType.REPEAT:
                                break;
                        }
                        
                    } else if (defUnitBuffData.method == DefUnitBuffMethodType.ACTIVE) {
                        defUnitInfo.enableBuff[3] = false;
                        activeBuff = defUnitBuffData;
                    }
                }
            }
        }
        // Only heroes show an ACTIVE buff, in item slot 0 with count 1. For archers and the gate
        // the ACTIVE slot is simply disabled. The UI is created when it does not exist yet.
        if (null != activeBuff && DefUnitType.Hero == defUnitData.unitType) {
            UI_ItemActive ui = Singleton<UIManager>.Instance.GetUI<UI_ItemActive>("ItemActive");
            if (null == ui) {
                ui = (UI_ItemActive)Singleton<UIManager>.Instance.CreateUI("ItemActive", true, true, null, true);
            }
            if (null != ui) {
                UI_ItemActive.ItemActiveInfo info = new UI_ItemActive.ItemActiveInfo();
                info.buffData = activeBuff;
                info.count = 1;
                ui.SetActiveItem(0, info);
            }
        }
    }

    /// <summary>
    /// First runs the "hero leaves" event for the outgoing hero: the item slot is cleared and every
    /// unit's buffs are checked with disAppearUnitData set. Then the index advances. Past the last
    /// hero it is clamped back and no appear event runs; with 3 heroes, index 2 becomes 3 and is
    /// reset to 2. Otherwise soldiers are re-prepared and an appear event runs for the new hero.
    /// The wave number in the parameter is left unchanged.
    /// </summary>
    public void SetNextDefHeroInfo()
    {
        defBuffSecondConditionParameter.disAppearUnitData = Singleton<GameDataManager>.Instance.DefUnitDataHandler.GetData(GetCurrentDefHeroInfo().defUnitLevelData.defUnitId);
        defBuffSecondConditionParameter.appearUnitData = null;
        defBuffSecondConditionParameter.clearWave = false;

        UI_ItemActive ui = Singleton<UIManager>.Instance.GetUI<UI_ItemActive>("ItemActive");
        if (null != ui) {
            ui.SetActiveItem(0, null);
        }
        ExecuteDefUnitBuff(GetCurrentDefHeroInfo(), defBuffSecondConditionParameter);
        for (int i = 0; i < _archerList.Count; ++i) {
            ExecuteDefUnitBuff(_archerList[i], defBuffSecondConditionParameter);
        }
        ExecuteDefUnitBuff(_gate, defBuffSecondConditionParameter);

        _currentHeroIdx++;
        if (_currentHeroIdx >= _heroList.Count) {
            _currentHeroIdx = _heroList.Count - 1;
            return;
        }

        PrepareSoldiersByCurrentDefHeroInfo();

        defBuffSecondConditionParameter.disAppearUnitData = null;
        defBuffSecondConditionParameter.appearUnitData = Singleton<GameDataManager>.Instance.DefUnitDataHandler.GetData(GetCurrentDefHeroInfo().defUnitLevelData.defUnitId);
        defBuffSecondConditionParameter.clearWave = false;

        // The new hero is added to continueHeroes, so later conditions see every hero that has
        // appeared in this battle.
        defBuffSecondConditionParameter.continueHeroes.Add(defBuffSecondConditionParameter.appearUnitData);

        ExecuteWeeklyBuff(GetCurrentDefHeroInfo(), Singleton<NetDataManager>.Instance.CastleDefense.weekBuffRaceID, Singleton<NetDataManager>.Instance.CastleDefense.weekBuffID);
        ExecuteDefUnitBuff(GetCurrentDefHeroInfo(), defBuffSecondConditionParameter);
        for (int i = 0; i < _archerList.Count; ++i) {
            ExecuteDefUnitBuff(_archerList[i], defBuffSecondConditionParameter);
        }
        ExecuteDefUnitBuff(_gate, defBuffSecondConditionParameter);
    }

    /// <summary>
    /// Only the wave-stage flag is reset. Indices, lists and timers stay as they are until the next
    /// Init.
    /// </summary>
    public void Clear()
    {
        _isWaveStage = false;
    }

    /// <summary>
    /// Returns null for any order at or beyond the number of waves.
    /// </summary>
    public WaveInfo GetWaveInfo(int waveOrder) {
        if (_waveInfos.Length > waveOrder) {
            return _waveInfos[waveOrder];
        }
        return null;
    }

    public WaveInfo GetCurrentWaveInfo() {
        return GetWaveInfo(_currentWaveIdx);
    }

    public int GetCurrentWaveIndex() {
        return _currentWaveIdx;
    }

    /// <summary>
    /// Must be called from outside each frame. Time accumulates only after a successful Init.
    /// </summary>
    public void UpdateWaveSystem(float deltaTime) {

        if (!_isInit) {
            return;
        }

        _currentWaveElapsedTime += deltaTime;
        _totalWaveElapsedTime += deltaTime;
    }

    /// <summary>
    /// A wave counts as cleared once the stage score is at least its clearScore. For example, a
    /// clearScore of 500 and a score of 500 gives true. A wave without DefWaveData never clears, so
    /// the process stays on it.
    /// </summary>
    public bool CheckWaveSuccess(WaveInfo waveInfo)
    {
        DefWaveData waveData = waveInfo.GetDefWaveData();
        if (null != waveData && Singleton<StageManager>.Instance.GetScore() >= waveData.clearScore)
        {
            return true;
        }
        return false;
    }

    public bool IsWaveStage()
    {
        return _isWaveStage;
    }

    /// <summary>
    /// NextWave is used only here for wave 0. Later waves go through NextWaveProcess.
    /// </summary>
    public void StartWave()
    {
        if (_waveInfos.Length <= 0) {
            // 웨이브 정보가 구성되어 있지 않습니다.
            return;
        }

		_isWaveStage = true;

		NextWave( _waveInfos[0] );
		StartCoroutine(UpdateWaveProcess());
    }

	/// <summary>
	/// Shifts the score range and ends the previous pattern. It then activates the wave object,
	/// starts a newly selected pattern, resets the wave timer and notifies the listener. It returns
	/// true in every case.
	/// </summary>
	public bool NextWave(WaveInfo waveInfo) {

        DefWaveData waveData = waveInfo.GetDefWaveData();
		if (null != waveData) {
            waveScoreRange.startWaveScore = waveScoreRange.endWaveScore;
            waveScoreRange.endWaveScore = waveData.clearScore;
        }

        if (null != _currentWavePattern) {
            _currentWavePattern.EndWavePattern();
        }

        waveInfo.gameObject.SetActive(true);
        _currentWavePattern = waveInfo.SelectWavePattern();

        if (null != _currentWavePattern) {
            _currentWavePattern.StartWavePattern();
		}

        _currentWaveElapsedTime = 0.0f;

        if (null != WaveUpdateListener)
        {
            WaveUpdateListener.Invoke(waveInfo.id, waveScoreRange);
        }
        return true;
    }

	/// <summary>
	/// Polls once per frame. On a clear, the index is incremented before the transition runs, so
	/// during NextWaveProcess _currentWaveIdx already names the new wave. The previous wave object
	/// is hidden only after the transition finishes. After the last wave the index equals the
	/// length, EndWave is called, and the loop exits.
	/// </summary>
	public IEnumerator UpdateWaveProcess()
    {
		while( _waveInfos.Length > _currentWaveIdx )
        {
			WaveInfo waveInfo = _waveInfos[_currentWaveIdx];
			if( null != waveInfo )
            {
				if( CheckWaveSuccess( waveInfo ) )
                {
					_currentWaveIdx++;
					if( _waveInfos.Length > _currentWaveIdx )
                    {
						WaveInfo newWaveInfo = _waveInfos[_currentWaveIdx];
						yield return StartCoroutine( NextWaveProcess( newWaveInfo, waveInfo ) );
						waveInfo.gameObject.SetActive(false);
					}
                    else
                    {
						EndWave();
                    }
                }
            }
			yield return null;
		}
    }

    /// <summary>
    /// Any existing wave number UI is destroyed first, so only one instance exists at a time.
    /// </summary>
    public void CreateWaveNumberUI(int waveNumber)
    {
        if (null != Singleton<UIManager>.Instance.GetUI<UI_DefWaveNumber>())
        {
            Singleton<UIManager>.Instance.DestroyUI("DefWaveNumber");
        }

        UI_DefWaveNumber waveNumUI = Singleton<UIManager>.Instance.CreateUI<UI_DefWaveNumber>("DefWaveNumber", false, true, null, true);
        waveNumUI.Initialize(waveNumber);
    }

	/// <summary>
	/// A one-second transition. Flagged units are faded out, feedback is shown, the wait runs, then
	/// the flagged units are removed and the new wave's pattern starts. Buffs are evaluated with
	/// clearWave set at the end.
	/// </summary>
	public IEnumerator NextWaveProcess(WaveInfo newWaveInfo,WaveInfo preWaveInfo)
    {
        DefWaveData defWaveData = newWaveInfo.GetDefWaveData();
        if (null != defWaveData)
        {
            waveScoreRange.startWaveScore = waveScoreRange.endWaveScore;
            waveScoreRange.endWaveScore = defWaveData.clearScore;
        }
		
		if( null != _currentWavePattern ) {
			_currentWavePattern.EndWavePattern();
		}

		float nextWaveProcessTime = 1.0f;

		// Only group units and enemies that are flagged isNextWaveDie, enabled and alive are faded
		// out. Their physics is switched off so they stop interacting during the fade.
		UnitList unitList = (UnitList)Singleton<StageManager>.Instance.GetObjListOfType(EObjType.Unit);
		HashSet<ObjBase>[] objHashSetArray = new HashSet<ObjBase>[]{	unitList.GetUnitHashSet(EUnitType.GroupUnit),
																	unitList.GetUnitHashSet(EUnitType.Enemy)};
		List<DynamicUnit> dynamicUnitList = new List<DynamicUnit>();
		for ( int objHashSetArrayIdx = 0; objHashSetArrayIdx < objHashSetArray.Length; ++objHashSetArrayIdx)
		{
			foreach (DynamicUnit dynamicUnit in objHashSetArray[objHashSetArrayIdx])
			{
				if (null == dynamicUnit) {
					continue;
				}
				if( dynamicUnit.isNextWaveDie && dynamicUnit.GetEnableObj() && false == dynamicUnit.IsDead() )
				{
					dynamicUnitList.Add(dynamicUnit);
				}
			}
		}
		for ( int dynamicUnitListIdx = 0; dynamicUnitListIdx < dynamicUnitList.Count; ++dynamicUnitListIdx )
		{
			dynamicUnitList[dynamicUnitListIdx].PlayAction( "FadeOut" );
			Physics2DProperty physics2DProperty = dynamicUnitList[dynamicUnitListIdx].GetPhysics2DProperty();
			if( null != physics2DProperty )
			{
				physics2DProperty.SetEnablePhysics( false );
			}
		}

        if (null != WaveUpdateListener)
        {
            WaveUpdateListener.Invoke(newWaveInfo.id, waveScoreRange);
        }

		// The feedback rank uses the finished wave's elapsed time, since the timer is not reset
		// yet, and the previous wave's data. It also uses the multiplier of the pattern that just
		// ended, because _currentWavePattern is replaced only after the wait.
		EWaveFeedBack waveFeedBack = (null != _currentWavePattern) ? GetWaveFeedBackResult(GetCurrentWaveTime(), preWaveInfo.GetDefWaveData(), _currentWavePattern.feedBackTimeMultiple) : EWaveFeedBack.None;
		// The wave number passed is 1-based for the new wave. Clearing index 0 makes
		// _currentWaveIdx 1, so 2 is shown.
		PlayWaveFeedBackFx( waveFeedBack, _currentWaveIdx + 1 );

		yield return new WaitForSeconds( nextWaveProcessTime );

		// The units are collected again after the wait, so any flagged unit that appeared during
		// the fade is removed as well.
		dynamicUnitList.Clear();
		for ( int objHashSetArrayIdx = 0; objHashSetArrayIdx < objHashSetArray.Length; ++objHashSetArrayIdx)
		{
			foreach (DynamicUnit dynamicUnit in objHashSetArray[objHashSetArrayIdx])
			{
				if (null == dynamicUnit) {
					continue;
				}
				if( dynamicUnit.isNextWaveDie && dynamicUnit.GetEnableObj() && false == dynamicUnit.IsDead() )
				{
					dynamicUnitList.Add(dynamicUnit);
				}
			}
		}
		for ( int dynamicUnitListIdx = 0; dynamicUnitListIdx < dynamicUnitList.Count; ++dynamicUnitListIdx )
		{
			Singleton<StageManager>.Instance.DelObj( dynamicUnitList[dynamicUnitListIdx] );
		}

        newWaveInfo.gameObject.SetActive(true);

		_currentWavePattern = newWaveInfo.SelectWavePattern();

        if (null != _currentWavePattern)
        {
            _currentWavePattern.StartWavePattern();
        }

        // The wave-clear event reports the new wave's 1-based number and no appearing or leaving
        // hero.
        defBuffSecondConditionParameter.disAppearUnitData = null;
        defBuffSecondConditionParameter.appearUnitData = null;
        defBuffSecondConditionParameter.currentWaveIdx = _currentWaveIdx+1;
        defBuffSecondConditionParameter.clearWave = true;

        ExecuteDefUnitBuff(GetCurrentDefHeroInfo(), defBuffSecondConditionParameter);
        for (int i = 0; i < _archerList.Count; ++i) {
            ExecuteDefUnitBuff(_archerList[i], defBuffSecondConditionParameter);
        }
        ExecuteDefUnitBuff(_gate, defBuffSecondConditionParameter);

        _currentWaveElapsedTime = 0;
	}

	public void EndWave()
    {
    }

	public float GetTotalWaveTime()
    {
		return _totalWaveElapsedTime;
	}

	public float GetCurrentWaveTime()
    {
		return _currentWaveElapsedTime;
	}

    public WaveScoreRange GetCurrentWaveScoreRange()
    {
        return waveScoreRange;
    }

	/// <summary>
	/// The thresholds are scaled by the multiplier and checked in order with a strict less-than,
	/// and the first match wins. With perfect 10, exellent 20, great 30, good 40 and a multiplier
	/// of 1.5, the limits are 15, 30, 45 and 60. A time of 25 gives Exellent, and a time of 60
	/// gives None.
	/// </summary>
	public EWaveFeedBack GetWaveFeedBackResult(float currentWaveTime,DefWaveData defWaveData, float feedBackTimeMultiple) {

		float perfectTime = defWaveData.perfect * feedBackTimeMultiple;
		float exellentTime = defWaveData.exellent * feedBackTimeMultiple;
		float greatTime = defWaveData.great * feedBackTimeMultiple;
		float goodTime = defWaveData.good * feedBackTimeMultiple;

        if( perfectTime > currentWaveTime )
        {
			return EWaveFeedBack.Perfect;
		}
        else if( exellentTime > currentWaveTime )
        {
			return EWaveFeedBack.Exellent;
		}
        else if( greatTime > currentWaveTime )
        {
			return EWaveFeedBack.Great;
		}
        else if( goodTime > currentWaveTime )
        {
			return EWaveFeedBack.Good;
        }
		return EWaveFeedBack.None;
	}

	/// <summary>
	/// Results at or beyond None are not displayed. Any other rank is passed to the feedback UI
	/// together with the wave number.
	/// </summary>
	public void PlayWaveFeedBackFx( EWaveFeedBack waveFeedBack ,int nextWave) {

		if( waveFeedBack >= EWaveFeedBack.None )
        {
			return;
		}

		UI_DefWaveFeedback waveFeedBackUI = Singleton<UIManager>.Instance.GetOrCreateUI<UI_DefWaveFeedback>( "DefWaveFeedback", true, true, null ,true);
		if( null != waveFeedBackUI )
        {
			waveFeedBackUI.Init(waveFeedBack , nextWave);
		}
	}
}
