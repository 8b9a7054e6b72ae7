/*
 * Keeps the client-side state for the castle defense mode: a regenerating sword currency,
 * countdowns to the league calculation and the weekly close, the league state derived from them,
 * and records of which defense units the player owns or has already seen. Server data comes in
 * through SetSwordData, SetLeagueCloseTime and SetWeekRemainTime. After that, Update advances the
 * sword fill timer and polls the countdowns each frame, and listeners are told only when a
 * whole-second value or the state changes. Every sword change and every push-setting change
 * reschedules the local notifications for a full sword bar and for ten minutes before league
 * close. Unit level-up runs as a chain of message-box callbacks addressed by method name on this
 * object, with the pending unit held in fields between steps.
 */
using ProjectA;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Awake has to run before the Set* methods, because it caches the regen interval and calculation
/// window that they read.
/// </summary>
public class CastleDefenseManager : Singleton<CastleDefenseManager>
{
    private int _sword;
    private int _maxSword;
    /// <summary>
    /// Number of swords added each time the fill timer completes, read from game constants in
    /// Awake.
    /// </summary>
    private int _swordFillAmount;
    /// <summary>
    /// Seconds per fill. The elapsed value counts up from 0 toward it, and the remaining time is
    /// limit minus elapsed.
    /// </summary>
    private float _swordFillLimitTime;
    private float _swordFillElapsedTime;
    /// <summary>
    /// Per-frame work is switched on by SetSwordData and SetLeagueCloseTime. Nothing in this class
    /// sets either flag back to false.
    /// </summary>
    private bool _updateSword;
    private bool _updateModeCloseTime;
    /// <summary>
    /// Makes sure the refresh request in updateCloseTime goes out once. It is cleared when the
    /// server sends new times, or by WaitPacketFlagClear two minutes later.
    /// </summary>
    private bool _waitRefreshPacket;

    /// <summary>
    /// Deadlines on the Time.realtimeSinceStartup clock, compared against it each frame.
    /// </summary>
    private float _expireLeagueCloseTime;
    private float _expireWeekCloseTime;

    /// <summary>
    /// The same deadlines as wall-clock DateTime values, used by OnApplicationPause to rebuild the
    /// realtime deadlines on resume.
    /// </summary>
    private DateTime _expireLeagueCloseDateTime;
    private DateTime _expireWeekCloseDateTime;

    /// <summary>
    /// Context of the pending level-up. UnitLevelUp captures it, and the message-box callbacks read
    /// it later, so only one level-up can be in flight at a time.
    /// </summary>
    private int _levelUpUnitID;
    private int _levelUpUnitLevel;
    private bool _levelUpUseRuby;
    
    private Action _onNewUnitListener;
    private Action<LeagueState> _changeLeagueStateListener;
    private Action<int, int> _changeSwordListener;
    private Action<int> _updateSwordRemainTimeListener;
    private Action<long> _updateWeekCloseTimeListener;
	private Action<long, long> _updateLeagueCloseTimeListener;

    /// <summary>
    /// Change it through SetLeagueState so that listeners get notified.
    /// </summary>
    public LeagueState leagueState = LeagueState.None;

    public bool refreshListAfterLeagueClose = false;
    public bool showRankingListUI = false;
    public bool leagueGetReward = false;

    /// <summary>
    /// Active unit definitions the player has not registered yet. The dictionary serves lookups by
    /// id and the list keeps the sorted display order, so both must be changed together.
    /// </summary>
    public Dictionary<int, DefUnitData> notExitsUnitDict = new Dictionary<int, DefUnitData>();
    public List<DefUnitData> notExitsUnitList = new List<DefUnitData>();

    /// <summary>
    /// Legion level-ups waiting to be shown, one per notice.
    /// </summary>
    public Queue<LegionLevelupInfos> levelUpInfoQueue = new Queue<LegionLevelupInfos>();

    public HaveDefUnitStorage defUnitStorage = null;

    /// <summary>
    /// PlayerPrefs key under which defUnitStorage is saved and loaded.
    /// </summary>
    public static readonly string Key = "CastleDefenseUnitAtlas";

    #region SwordRemainTime
    private const string valueName = "Sword";
    private const string timeName = "Time";
    private const string remainTimeName = "remainTime";
    /// <summary>
    /// Ticks per second, used to turn DateTime.Now.Ticks into whole seconds for the saved sword
    /// timestamp.
    /// </summary>
    private const long tickDivide = TimeSpan.TicksPerSecond * 1;

    /// <summary>
    /// Starts at -1 so the first tick with a non-negative elapsed time always differs and fires the
    /// remaining-time listener.
    /// </summary>
    private int _swordPreFillElapsedTime = -1;
    #endregion

    private bool paused;
    /// <summary>
    /// Last whole-second values published to listeners. The -1 start can never equal a value
    /// clamped at zero, so the first poll always notifies.
    /// </summary>
    public long preLeagueCloseTime = -1;
    public long preLeagueCalculationTime = -1;
    public long preWeekCloseTime = -1;
    /// <summary>
    /// Length in seconds of the calculation window at the end of a league. The default is replaced
    /// from game constants in Awake.
    /// </summary>
    private long _calculationTimeInSecs = 600;
    private readonly long closeExtensionTime = 10;

    protected override void Awake()
    {
        base.Awake();

        // These constants are cached once. SetSwordData, updateSword and updateCloseTime all rely
        // on them.
        _calculationTimeInSecs = Singleton<GameDataManager>.Instance.GameConstant.constantData.CastleDefense.DefCalculationTimeInSecs;
        _swordFillLimitTime = Singleton<GameDataManager>.Instance.GameConstant.constantData.Player.DefaultDefSwordRegenIntervalInSecs;
        _swordFillAmount = Singleton<GameDataManager>.Instance.GameConstant.constantData.Player.DefSwordRegenAmount;
        _maxSword = (int)Singleton<GameDataManager>.Instance.GameConstant.constantData.Currency.MaxDefSword;

        // Restores the seen-unit records. When nothing is saved under Key, it falls back to an
        // empty storage.
        defUnitStorage = PlayerPrefsExtension.GetClass<HaveDefUnitStorage>(Key);
        if (defUnitStorage == null)
            defUnitStorage = new HaveDefUnitStorage();

        // Subscribing its own handler means every sword change, from any source, reschedules the
        // local notifications.
        AddChangeSwordListener(OnChangeSword);
        Singleton<NetDataManager>.Instance.CastleDefense.OnChangeLegionLevelUpListener += OnNotify_LegionLevelUp;
        Singleton<PlayDataManager>.Instance.UserData.OnChangePushStateListenter += OnChangedPushState;

        InitNotExitsUnit();
    }

    public void InitNotExitsUnit()
    {
        // Clearing first makes repeated calls rebuild the collections instead of adding to them.
        // If ids repeat, the first entry wins.
        notExitsUnitDict.Clear();
        notExitsUnitList.Clear();

        List<DefUnitData> list = Singleton<GameDataManager>.Instance.DefUnitDataHandler.GetDataList();
        for (int i = 0; i < list.Count; ++i)
        {
            var data = list[i];
            if (data == null)
                continue;
            if (!data.activation)
                continue;

            if (!notExitsUnitDict.ContainsKey(data.id))
            {
                notExitsUnitDict.Add(data.id, data);
                notExitsUnitList.Add(data);
            }
        }

        // Sorted by DefUnitDataCompare: first by earliest gain stage, then by cost, then by id.
        notExitsUnitList.Sort(DefUnitDataCompare);
    }

    public void SetSwordData(int remainingTime, int sword)
    {
        // Converts the server's remaining time into elapsed time. For example, a limit of 300 with
        // 120 remaining gives an elapsed 180, so the next fill comes in 120 s. Listeners are
        // notified at once, which also reschedules notifications, and then ticking is enabled.
        _swordFillElapsedTime = _swordFillLimitTime - remainingTime;
        _sword = sword;
        if (_changeSwordListener != null) _changeSwordListener(GetSword(), GetMaxSword());
        _updateSword = true;
    }

    public void SetLeagueCloseTime(long remainNextCalSecs)
    {
        _updateModeCloseTime = true;

        _waitRefreshPacket = false;
        // Stores the deadline both on the realtime clock and as a wall-clock DateTime. The
        // immediate updateCloseTime call makes listeners and leagueState reflect the new value
        // without waiting for the next frame.
        _expireLeagueCloseTime = remainNextCalSecs + Time.realtimeSinceStartup;

        _expireLeagueCloseDateTime = DateTime.Now.AddSeconds(remainNextCalSecs);
        this.updateCloseTime();
    }

    /// <summary>
    /// Unlike SetLeagueCloseTime, this does not enable polling. The week countdown only advances
    /// once _updateModeCloseTime has been set by a league close time.
    /// </summary>
    public void SetWeekRemainTime(long remainNextWeekCalSecs)
    {
        _waitRefreshPacket = false;
        _expireWeekCloseTime = remainNextWeekCalSecs + Time.realtimeSinceStartup;

        _expireWeekCloseDateTime = DateTime.Now.AddSeconds(remainNextWeekCalSecs);
    }

    /// <summary>
    /// Unknown or already registered ids are ignored. Otherwise the unit leaves both the dictionary
    /// and the sorted list.
    /// </summary>
    public void RegisterUnit(int charID)
    {
        DefUnitData unitData = null;
        if (!notExitsUnitDict.TryGetValue(charID, out unitData))
            return;

        notExitsUnitDict.Remove(charID);
        notExitsUnitList.Remove(unitData);
    }
    
    public void reserveLocalNotification()
    {
        // With defense push content turned off, both reserved notifications are cancelled and
        // nothing is scheduled.
        if (false == Singleton<PlayDataManager>.Instance.UserData.IsPushContent(ePushSlot.PushSlot_Defense))
        {
            BenzeneManager.Instance.CancelLocalNotification(LocalNotificationReservedType.FullSword);
            BenzeneManager.Instance.CancelLocalNotification(LocalNotificationReservedType.CastleDefenseCloseBefore10min);
            return;
        }
        if (_sword >= _maxSword)
        {
            BenzeneManager.Instance.CancelLocalNotification(LocalNotificationReservedType.FullSword);
        }
        else
        {
            // Time until the bar is full is the current partial fill plus one full interval for
            // each further missing sword. For example, max 5, sword 2, remaining 40.3 s and
            // interval 300 give 41 + 300 * 2 = 641 s.
            int remainTime = Mathf.CeilToInt(GetSwordRemainTime());
            int swordIntervel = _maxSword - _sword;
            if (swordIntervel > 1)
                remainTime += Singleton<GameDataManager>.Instance.GameConstant.constantData.Player.DefaultDefSwordRegenIntervalInSecs * (swordIntervel - 1);
            
            // Cancels first so that rescheduling replaces the earlier FullSword reservation
            // instead of adding another.
            BenzeneManager.Instance.CancelLocalNotification(LocalNotificationReservedType.FullSword);
            BenzeneManager.Instance.SetLocalNotification(LocalNotificationReservedType.FullSword, LocalNotificationType.LN_FullSword, Singleton<GameDataManager>.Instance.textDataHandler.GetText(6106), Singleton<GameDataManager>.Instance.textDataHandler.GetText(10010), DateTime.Now.AddSeconds(remainTime));
        }

        // Targets 600 s before league close. For example, preLeagueCloseTime 1500 schedules the
        // reminder 900 s from now. When 600 s or less remain, targetTime is 0 and nothing is
        // scheduled.
        int finishTime = 600;
        int targetTime = (int)Mathf.Max(0f, (float)(CastleDefenseManager.Instance.preLeagueCloseTime - finishTime));
        if (0 < targetTime)
        {
            BenzeneManager.Instance.CancelLocalNotification(LocalNotificationReservedType.CastleDefenseCloseBefore10min);
            BenzeneManager.Instance.SetLocalNotification(LocalNotificationReservedType.CastleDefenseCloseBefore10min, LocalNotificationType.LN_CastleDefenseCloseBefore10min, Singleton<GameDataManager>.Instance.textDataHandler.GetText(6106), Singleton<GameDataManager>.Instance.textDataHandler.GetText(31333), DateTime.Now.AddSeconds(targetTime));
        }
    }

    public int GetSword()
    {
        // Clamped so callers never see more than the maximum, even if _sword was set above it.
        return Mathf.Min(_sword, GetMaxSword());
    }

    public void Update()
    {
        // Sword regen runs only after SetSwordData, and countdown polling only after
        // SetLeagueCloseTime.
        float dt = TimeManager.GetUnscaledDeltaTime();

        if (_updateSword)
            this.updateSword(dt);
        if (_updateModeCloseTime)
            this.updateCloseTime();
    }

    /// <summary>
    /// The checks run in priority order. A server-side needCal forces Close, no league gives None,
    /// and otherwise the seconds left to calculation decide. With a window of 600: 1000 s gives
    /// InPlay, 500 s gives Calculation and 0 s gives Close.
    /// </summary>
    private void updateLeagueState()
    {
        if (Singleton<NetDataManager>.Instance.CastleDefense.needCal)
        {
            this.SetLeagueState(LeagueState.Close);
            return;
        }

        if (Singleton<NetDataManager>.Instance.CastleDefense.leagueNo <= 0)
        {
            this.SetLeagueState(LeagueState.None);
            return;
        }

        if (preLeagueCalculationTime <= 0)
        {
            this.SetLeagueState(LeagueState.Close);
            return;
        }

        if (preLeagueCalculationTime <= _calculationTimeInSecs)
        {
            this.SetLeagueState(LeagueState.Calculation);
            return;
        }

        this.SetLeagueState(LeagueState.InPlay);
    }

    private void updateCloseTime()
    {
        // tinTime is whole seconds until the calculation ends, clamped at 0. preLeagueCloseTime is
        // the part of that before the calculation window. For example, 1000 s with a 600 s window
        // gives 400 s to close.
        long tinTime = (long)ProjectA.Util.MinusToZero(_expireLeagueCloseTime - Time.realtimeSinceStartup);
        if (preLeagueCalculationTime != tinTime)
        {
            this.preLeagueCloseTime = (long)ProjectA.Util.MinusToZero(tinTime - _calculationTimeInSecs);
            this.preLeagueCalculationTime = tinTime;
            if (null != _updateLeagueCloseTimeListener)
                _updateLeagueCloseTimeListener(this.preLeagueCloseTime, this.preLeagueCalculationTime);
        }

        long weekTime = (long)ProjectA.Util.MinusToZero(_expireWeekCloseTime - Time.realtimeSinceStartup);
        if (preWeekCloseTime != weekTime)
        {
            this.preWeekCloseTime = weekTime;
            if (null != _updateWeekCloseTimeListener)
                _updateWeekCloseTimeListener(this.preWeekCloseTime);
        }

        updateLeagueState();

        // Once the league state is None and both countdowns have run out, fresh castle defense
        // data is requested from the server, at most once while the wait flag is set.
        if (this.leagueState == LeagueState.None && preWeekCloseTime <= 0 && tinTime <= 0 && _waitRefreshPacket == false)
        {
            _waitRefreshPacket = true;
            cCG_USER_GAME_DATA_CASTLE_DEFENSE_REQ req = new cCG_USER_GAME_DATA_CASTLE_DEFENSE_REQ();
            Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_USER_GAME_DATA_CASTLE_DEFENSE_REQ, ePacketOpcode.GC_USER_GAME_DATA_CASTLE_DEFENSE_RES, req, false);

            // Any pending clear is cancelled first so the two-minute timer restarts from this
            // request.
            this.CancelInvoke("WaitPacketFlagClear");
            this.Invoke("WaitPacketFlagClear", 2f * 60);
        }
    }

    protected void updateSword(float dTime)
    {
        // At or above the cap, the count is snapped to the maximum and the fill timer stops
        // advancing.
        if (_sword >= GetMaxSword())
        {
            IncreaseSwordToMax();
            return;
        }

        _swordFillElapsedTime += dTime;

        // The remaining-time listener fires only when the truncated elapsed second changes, so
        // about once per second and not every frame.
        if (_swordPreFillElapsedTime != (int)_swordFillElapsedTime)
        {
            if (_updateSwordRemainTimeListener != null)
                _updateSwordRemainTimeListener((int)GetSwordRemainTime());

            _swordPreFillElapsedTime = (int)_swordFillElapsedTime;
        }

        // Elapsed time resets to 0 after a fill, so any fraction past the limit is dropped rather
        // than carried over.
        if (_swordFillElapsedTime >= _swordFillLimitTime)
        {
            IncreaseSword();
            resetFillTime();
        }
    }

    private void resetFillTime()
    {
        _swordFillElapsedTime = 0;
    }

    public void SetLeagueState(LeagueState state)
    {
        // Setting the same state again is a no-op, so listeners only hear real transitions.
        if (this.leagueState == state)
            return;

        this.leagueState = state;

        if (_changeLeagueStateListener != null)
            _changeLeagueStateListener(state);
    }

    private void WaitPacketFlagClear()
    {
        _waitRefreshPacket = false;
    }

    public float GetSwordRemainTime()
    {
        // Counts down as elapsed grows. For example, a limit of 300 with elapsed 180.5 gives
        // 119.5.
        return _swordFillLimitTime - _swordFillElapsedTime;
    }

    public int IncreaseSword()
    {
        // Adds the fill amount capped at the maximum. For example, max 5, sword 4 and amount 2
        // give 5.
        _sword = Mathf.Min(_maxSword, _sword + _swordFillAmount);
        if (_changeSwordListener != null) _changeSwordListener(GetSword(), GetMaxSword());
        return _sword;
    }

    public int IncreaseSwordToMax()
    {
        // Returns without notifying when already at the maximum. A count above the maximum is
        // pulled down to it and notified.
        if (_sword == _maxSword)
            return _sword;

        _sword = _maxSword;
        if (_changeSwordListener != null) _changeSwordListener(GetSword(), GetMaxSword());
        return _sword;
    }

    public int UseAllSword()
    {
        _sword = 0;
        if (_changeSwordListener != null) _changeSwordListener(GetSword(), GetMaxSword());
        return _sword;
    }

    public void AddChangeSwordListener(Action<int, int> listener)
    {
        // Removing before adding keeps a listener from being registered twice and called twice.
        // Every Add* method below follows this pattern.
        _changeSwordListener -= listener;
        _changeSwordListener += listener;
    }

    public void SubChangeSwordListener(Action<int, int> listener)
    {
        _changeSwordListener -= listener;
    }

    public void AddUpdateSwordRemainTimeListener(Action<int> listener)
    {
        _updateSwordRemainTimeListener -= listener;
        _updateSwordRemainTimeListener += listener;
    }

    public void SubUpdateSwordRemainTimeListener(Action<int> listener)
    {
        _updateSwordRemainTimeListener -= listener;
    }

    public void AddNewUnitListener(Action listener)
    {
        _onNewUnitListener -= listener;
        _onNewUnitListener += listener;
    }

    public void SubNewUnitListener(Action listener)
    {
        _onNewUnitListener -= listener;
    }

    public void AddChangeLeagueStateListener(Action<LeagueState> listener)
    {
        _changeLeagueStateListener -= listener;
        _changeLeagueStateListener += listener;
    }

    public void SubChangeLeagueStateListener(Action<LeagueState> listener)
    {
        _changeLeagueStateListener -= listener;
    }

	public void AddUpdateWeekCloseTime(Action<long> listener)
	{
		_updateWeekCloseTimeListener -= listener;
		_updateWeekCloseTimeListener += listener;
	}

	public void AddUpdateLeagueCloseTime(Action<long,long> listener)
	{
		_updateLeagueCloseTimeListener -= listener;
		_updateLeagueCloseTimeListener += listener;
	}

	public void SubUpdateWeekCloseTime(Action<long> listener)
	{
		_updateWeekCloseTimeListener -= listener;
	}

	public void SubUpdateLeagueCloseTime(Action<long,long> listener)
	{
		_updateLeagueCloseTimeListener -= listener;
	}

    public int GetMaxSword()
    {
        return _maxSword;
    }

    public int GetCurrentSoldierCount()
    {
        // Sums the soldier value from the level table for each hero placed in a slot (slot 0 means
        // unplaced). A hero with no level data adds nothing.
        int soldierCount = 0;
        for (int i = 0; i < Singleton<NetDataManager>.Instance.CastleDefense.unitArray.Length; ++i)
        {
            var serverUnit = Singleton<NetDataManager>.Instance.CastleDefense.unitArray[i];
            if (serverUnit == null)
                continue;

            if (serverUnit.unitType != (int)eCastleDefenseUnitType.eCastleDefenseUnitType_Hero)
                continue;

            if (serverUnit.slot == 0)
                continue;

            DefUnitLevelData unitLevelData = Singleton<GameDataManager>.Instance.DefUnitLevelDataHandler.GetDataByCharIDLevel(serverUnit.unitNo, serverUnit.level);
            if (unitLevelData != null)
                soldierCount += unitLevelData.soldier;
        }

        return soldierCount;
    }

    public bool GetDefUnitRace(int charID, ref DefRaceType outType)
    {
        // Returns false when the character id is not in the defense unit table. In that case
        // outType is left as the caller passed it.
        DefUnitData unitData = Singleton<GameDataManager>.Instance.DefUnitDataHandler.GetData(charID);
        if (unitData == null)
            return false;

        return GetDefUnitRace(unitData, ref outType);
    }
    public bool GetDefUnitRace(DefUnitData defUnitData, ref DefRaceType outType)
    {
        if (defUnitData == null)
            return false;

        UnitData unitData = Singleton<GameDataManager>.Instance.unitDataHandler.GetData(defUnitData.unitId);
        if (unitData == null)
            return false;

        // Only these five races map. For any other race it returns false with outType unchanged.
        switch (unitData.race)
        {
            case EUnitRace.Militia: outType = DefRaceType.MILITIA; break;
            case EUnitRace.Empire: outType = DefRaceType.EMPIRE; break;
            case EUnitRace.Goblin: outType = DefRaceType.GOBLIN; break;
            case EUnitRace.Lycanthrope: outType = DefRaceType.LYCANTHROPE; break;
            case EUnitRace.Elf: outType = DefRaceType.ELF; break;
            default: return false;
        }

        return true;
    }

    public static DefRaceType UnitRaceToDefRace(EUnitRace raceType)
    {
        // Unlike GetDefUnitRace, unmapped races fall back to MILITIA instead of reporting failure.
        switch (raceType)
        {
            case EUnitRace.Militia: return DefRaceType.MILITIA;
            case EUnitRace.Empire: return DefRaceType.EMPIRE;
            case EUnitRace.Goblin: return DefRaceType.GOBLIN;
            case EUnitRace.Elf: return DefRaceType.ELF;
            case EUnitRace.Lycanthrope: return DefRaceType.LYCANTHROPE;
        }

        return DefRaceType.MILITIA;
    }

    public static eCastleDefenseUnitType UnitTypeToServerUnitType(DefUnitType defUnitType)
    {
        switch (defUnitType)
        {
            case DefUnitType.Archer: return eCastleDefenseUnitType.eCastleDefenseUnitType_Archer;
            case DefUnitType.Gate: return eCastleDefenseUnitType.eCastleDefenseUnitType_Gate;
            case DefUnitType.Hero: return eCastleDefenseUnitType.eCastleDefenseUnitType_Hero;
        }

        return eCastleDefenseUnitType.eCastleDefenseUnitType_None;
    }

    public string GetRaceText(EUnitRace raceType)
    {
        DefRaceType defRaceType = UnitRaceToDefRace(raceType);
        return GetRaceText(defRaceType);
    }

    public string GetRaceText(DefRaceType raceType)
    {
        // An unmapped value falls back to the same text as MILITIA.
        switch (raceType)
        {
            case DefRaceType.MILITIA: return Singleton<GameDataManager>.Instance.textDataHandler.GetText(10011);
            case DefRaceType.EMPIRE: return Singleton<GameDataManager>.Instance.textDataHandler.GetText(10012);
            case DefRaceType.GOBLIN: return Singleton<GameDataManager>.Instance.textDataHandler.GetText(10013);
            case DefRaceType.ELF: return Singleton<GameDataManager>.Instance.textDataHandler.GetText(10014);
            case DefRaceType.LYCANTHROPE: return Singleton<GameDataManager>.Instance.textDataHandler.GetText(10015);
        }

        return Singleton<GameDataManager>.Instance.textDataHandler.GetText(10011);
    }

    private string getRaceName(DefUnitData unitData)
    {
        // The bool result is ignored, so a unit whose race cannot be resolved keeps the MILITIA
        // default and is named "Militia".
        DefRaceType raceType = DefRaceType.MILITIA;
        CastleDefenseManager.Instance.GetDefUnitRace(unitData, ref raceType);
        return getRaceName(raceType);
    }

    private string getRaceName(DefRaceType raceType)
    {
        switch (raceType)
        {
            case DefRaceType.ELF: return "Elf";
            case DefRaceType.EMPIRE: return "Empire";
            case DefRaceType.GOBLIN: return "Goblin";
            case DefRaceType.MILITIA: return "Militia";
            case DefRaceType.LYCANTHROPE: return "Lycanthrope";
        }

        return string.Empty;
    }

    public string GetHeroCardUIName(DefRaceType raceType)
    {
        // For example, ELF gives "HeroCard_Elf". A value not listed in getRaceName gives
        // "HeroCard_".
        return string.Format("HeroCard_{0}", getRaceName(raceType));
    }

    public static string GetHeroMaterialName(DefUnitType uniType, int iconID)
    {
        // With iconID 7: Gate gives "CastleGate_Gate0007", Archer gives
        // "CastleDefense_Archer_0007", and any other type gives "HeroCard_Hero_07".
        switch (uniType)
        {
            case DefUnitType.Gate: return string.Format("CastleGate_Gate{0:D4}", iconID);
            case DefUnitType.Archer: return string.Format("CastleDefense_Archer_{0:D4}", iconID);
        }

        return string.Format("HeroCard_Hero_{0:D2}", iconID);
    }

    /// <summary>
    /// First step of the level-up chain. It validates the unit, stores its context, hides the
    /// detail UI and checks cost. It then shows a confirmation box whose OK leads to
    /// OnNotify_CheckCostGold and whose cancel leads to OnNotify_CancelUnitLevelUp.
    /// </summary>
    public void UnitLevelUp(cCastleDefenseUnit unit, bool useRuby)
    {
        if (IsValidLevelUp(unit) == false)
            return;

        _levelUpUnitID = unit.unitNo;
        _levelUpUnitLevel = unit.level;
        _levelUpUseRuby = useRuby;

        UI_HeroDetailInfo uiHeroDetailInfo = Singleton<UIManager>.Instance.GetUI<UI_HeroDetailInfo>();
        if (null != uiHeroDetailInfo)
            uiHeroDetailInfo.SetvisibleUI(false);

        // On failure, IsValidCost shows its own message box. The detail UI stays hidden until that
        // box's cancel callback restores it.
        bool bCostEnough = IsValidCost(useRuby);
        if (false == bCostEnough)
            return;

        if (useRuby)
        {
            // Costs are looked up for the level being reached, one above the current level.
            int rubyCost = Singleton<GameDataManager>.Instance.DefUnitLevelUpDataHandler.FindCost_Ruby(_levelUpUnitLevel + 1);
            string message = Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(141, rubyCost);
            // Callbacks are named by string on this gameObject, so renaming those methods silently
            // breaks the dialog.
            Singleton<UIManager>.Instance.MessageBox(message, this.gameObject, "OnNotify_CheckCostGold", "OnNotify_CancelUnitLevelUp");
        }
        else
        {
            int pieceCost = Singleton<GameDataManager>.Instance.DefUnitLevelUpDataHandler.FindCost_Stone(_levelUpUnitLevel + 1);
            string message = Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(123, pieceCost);
            Singleton<UIManager>.Instance.MessageBox(message, this.gameObject, "OnNotify_CheckCostGold", "OnNotify_CancelUnitLevelUp");
        }
    }

    private void OnNotify_MoveToRubyShop()
    {
        // Closes the growth screen before opening the ruby shop from the insufficient-ruby prompt.
        Singleton<UIManager>.Instance.DestroyUI("CastleDefenseUnitGrowth");
        Singleton<UIManager>.Instance.CreateShop(EShopType.Ruby);
    }

    private void OnNotify_CancelUnitLevelUp()
    {
        // Cancel path: shows again the detail and growth UIs that the level-up flow hid or
        // replaced.
        UI_HeroDetailInfo uiHeroDetailInfo = Singleton<UIManager>.Instance.GetUI<UI_HeroDetailInfo>("HeroDetailInfo");
        if (uiHeroDetailInfo != null)
			uiHeroDetailInfo.SetvisibleUI(true);

        UI_CastleDefenseUnitGrowth uiUnitGroth = Singleton<UIManager>.Instance.GetUI<UI_CastleDefenseUnitGrowth>("CastleDefenseUnitGrowth");
        if (uiUnitGroth)
            uiUnitGroth.gameObject.SetActive(true);
    }

    private void OnNotify_LegionLevelUp(int prevLevel, int finalLevel)
    {
        LegionLevelupInfos legionLevelUpInfo;
        legionLevelUpInfo = new LegionLevelupInfos();
        legionLevelUpInfo.prevLevel = prevLevel;
        legionLevelUpInfo.finalLevel = finalLevel;

        // Enqueued before the gacha check, so a level-up that arrives while the gacha is locked is
        // kept. ProcessLegionLevel can post its notice later.
        levelUpInfoQueue.Enqueue(legionLevelUpInfo);

        UI_ShopGacha uiShopGacha = Singleton<UIManager>.Instance.GetUI<UI_ShopGacha>("ShopGacha");
        if (null != uiShopGacha && uiShopGacha.lockGacha)
            return;

        Singleton<NoticeFlowManager>.Instance.AddNotice(NoticeType.LegionLevelUp, OnNotify_ShowLegionLevelUp);
    }

    public void ProcessLegionLevel()
    {
        // Posts a notice only when something is waiting. Each notice shows one queued entry.
        if (levelUpInfoQueue.Count <= 0)
            return;

        Singleton<NoticeFlowManager>.Instance.AddNotice(NoticeType.LegionLevelUp, OnNotify_ShowLegionLevelUp);
    }

    private void OnNotify_ShowLegionLevelUp()
    {
        // An empty queue does nothing, which covers notices posted more than once for the same
        // entry.
        if (levelUpInfoQueue.Count <= 0)
            return;

        LegionLevelupInfos info = levelUpInfoQueue.Dequeue();

        UI_LegionLevelUp uiLegionLevelUp = Singleton<UIManager>.Instance.CreateUI<UI_LegionLevelUp>("LegionLevelUp", true, true);
        if (null == uiLegionLevelUp)
            return;

        uiLegionLevelUp.Init(info.prevLevel, info.finalLevel);
    }

    private void Send_UnitLevelUp()
    {
        // Uses the context stored by UnitLevelUp. The growth screen is closed before the request
        // goes out.
        Singleton<UIManager>.Instance.DestroyUI("CastleDefenseUnitGrowth");

        cCG_CASTLE_DEFENSE_LEVEL_MAX_UP_REQ req = new cCG_CASTLE_DEFENSE_LEVEL_MAX_UP_REQ();
        req.unitNo = _levelUpUnitID;
        req.bUseRuby = _levelUpUseRuby;
        Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_CASTLE_DEFENSE_LEVEL_MAX_UP_REQ, ePacketOpcode.GC_CASTLE_DEFENSE_LEVEL_MAX_UP_RES, req, false);
    }

    private void OnNotify_CheckCostGold()
    {
        // Cost is checked again at confirm time, since the balance may have changed while the
        // dialog was open.
        if (false == IsValidCost(_levelUpUseRuby))
            return;

        Send_UnitLevelUp();
    }

    public LevelupErrorType IsValidLevelUp_Error(cCastleDefenseUnit unit)
    {
        if (unit == null)
            return LevelupErrorType.EmptyUnit;

        // Level-up is only allowed from one below levelMax upward. For example, with levelMax 10,
        // level 8 gives NotEnoughLevel (9 < 10) and level 9 passes (10 < 10 is false).
        if ((unit.level + 1) < unit.levelMax)
            return LevelupErrorType.NotEnoughLevel;

        // Checks run in order, so a unit failing several rules reports the first one: level, then
        // cap, then experience.
        if (unit.level >= Singleton<GameDataManager>.Instance.GameConstant.constantData.CastleDefense.DefUnitMaxLevel)
            return LevelupErrorType.MaxLevel;

        int expLimit = Singleton<GameDataManager>.Instance.DefUnitLevelDataHandler.GetExp(unit.unitNo, unit.level);
        if (unit.exp < expLimit)
            return LevelupErrorType.NotEnoughExp;

		return LevelupErrorType.Success;
	}	

    public bool IsValidLevelUp(cCastleDefenseUnit unit)
    {
        return LevelupErrorType.Success == IsValidLevelUp_Error(unit);
	}	

    public bool IsValidLevelUp(int unitNo, int level, int exp)
    {
        // Applies the same rules as IsValidLevelUp_Error, but the level limit comes from the
        // level-up table instead of the unit's own levelMax.
        int levelLimit = Singleton<GameDataManager>.Instance.DefUnitLevelUpDataHandler.FindLevelLimit(level);
        if ((level + 1) < levelLimit)
            return false;

        if (level >= Singleton<GameDataManager>.Instance.GameConstant.constantData.CastleDefense.DefUnitMaxLevel)
            return false;

        int expLimit = Singleton<GameDataManager>.Instance.DefUnitLevelDataHandler.GetExp(unitNo, level);
        if (exp < expLimit)
            return false;

        return true;
    }

    public bool IsValidCost(bool useRuby)
    {
        // Reads _levelUpUnitLevel rather than a parameter, so it is only meaningful after
        // UnitLevelUp has stored the unit.
        if (useRuby)
            return CheckCostRuby(_levelUpUnitLevel);
        else
            return CheckCostStone(_levelUpUnitLevel);
    }

    public bool CheckCostRuby(int unitLevel)
    {
        int rubyCost = Singleton<GameDataManager>.Instance.DefUnitLevelUpDataHandler.FindCost_Ruby(unitLevel + 1);
        // A negative cost is treated as unavailable, the same as too few rubies. Either case
        // offers the ruby shop.
        if ((0 > rubyCost) || (Singleton<PlayDataManager>.Instance.UserData.ruby < rubyCost))
        {
            Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(14), this.gameObject, "OnNotify_MoveToRubyShop", "OnNotify_CancelUnitLevelUp");
            return false;
        }

        return true;
    }

    public bool CheckCostStone(int unitLevel)
    {
        int pieceCost = Singleton<GameDataManager>.Instance.DefUnitLevelUpDataHandler.FindCost_Stone(unitLevel + 1);
        // Stone cost is compared with the count of the level-up stone item. On failure only a
        // cancel callback is offered.
        if ((0 > pieceCost) || (Singleton<PlayDataManager>.Instance.UserData.GetScenarioItemCount(ItemDataHandler.levelUpStoneGuid) < pieceCost))
        {
            Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(124), this.gameObject, "OnNotify_CancelUnitLevelUp");
            return false;
        }

        return true;
    }

    public static bool isBuffdataValueToFloat(BuffType buffType)
    {
        // The listed buff types report true and all others false.
        switch (buffType)
        {
            case BuffType.KILL_MP_UP:
            case BuffType.SAVE_MP:
            case BuffType.BUFF_BLOCK:
            case BuffType.BUFF_STAGEBUFF_CRITICAL:
            case BuffType.BUFF_BOMBSOLDIER:
            case BuffType.KILL_HP_UP:
            case BuffType.CHANGE_HP:
            case BuffType.BUFF_ATK:
            case BuffType.BUFF_HP:
            case BuffType.BUFF_ATKHP:
            case BuffType.BUFF_DEF:
            case BuffType.ADDSOLDIER:
            case BuffType.BUFF_CRITICAL:
                return true;
        }

        return false;
    }
    
    public bool isDefModeOpen()
    {
        // Returns false when the PlayData singleton has not been created yet.
        if (!Singleton<PlayDataManager>.IsExistInstance())
            return false;

        return Singleton<PlayDataManager>.Instance.isOpenDefCastleMode();
    }

    public bool IsNewUnit(int charid)
    {
        // A unit counts as new until its id is added to gainedUnitList.
        return !defUnitStorage.gainedUnitList.ContainsKey(charid);
    }

    public void SetUnitCategory(eCastleDefenseUnitType unitType, bool isNew, bool dispatchEvent = true)
    {
        // Unit types other than these three change no flag but still schedule the save.
        switch (unitType)
        {
            case eCastleDefenseUnitType.eCastleDefenseUnitType_Hero: defUnitStorage.newHeroUnit = isNew; break;
            case eCastleDefenseUnitType.eCastleDefenseUnitType_Gate: defUnitStorage.newGateUnit = isNew; break;
            case eCastleDefenseUnitType.eCastleDefenseUnitType_Archer: defUnitStorage.newArcherUnit = isNew; break;
        }

        if (dispatchEvent)
        {
            // Debounced: calls arriving within 0.1 s, such as from the loops below, collapse into
            // one dispatch and one save.
            if (!IsInvoking("Dispatch_NewUnitEvent"))
                Invoke("Dispatch_NewUnitEvent", 0.1f);
        }

        if (!IsInvoking("SaveUnitInfos"))
            Invoke("SaveUnitInfos", 0.1f);
    }

    public void UpdateUnit(eCastleDefenseUnitType unitType)
    {
        // Adds each unit of the given type not yet in gainedUnitList and clears that type's new
        // flag, with one debounced dispatch and save.
        int unitArraySize = Singleton<NetDataManager>.Instance.CastleDefense.unitArray.Length;
        for (int i = 0; i < unitArraySize; ++i)
        {
            var serverUnit = Singleton<NetDataManager>.Instance.CastleDefense.unitArray[i];
            if (serverUnit == null)
                continue;

            if (serverUnit.unitType != (int)unitType)
                continue;

            if (defUnitStorage.gainedUnitList.ContainsKey(serverUnit.unitNo))
                continue;

            defUnitStorage.gainedUnitList.Add(serverUnit.unitNo, true);
            SetUnitCategory((eCastleDefenseUnitType)serverUnit.unitType, false, true);
        }
    }

    public void UpdateDefenseUnit()
    {
        // Same as UpdateUnit, but covers both gate and archer units in one pass.
        int unitArraySize = Singleton<NetDataManager>.Instance.CastleDefense.unitArray.Length;
        for (int i = 0; i < unitArraySize; ++i)
        {
            var serverUnit = Singleton<NetDataManager>.Instance.CastleDefense.unitArray[i];
            if (serverUnit == null)
                continue;

            if (serverUnit.unitType != (int)eCastleDefenseUnitType.eCastleDefenseUnitType_Gate && serverUnit.unitType != (int)eCastleDefenseUnitType.eCastleDefenseUnitType_Archer)
                continue;

            if (defUnitStorage.gainedUnitList.ContainsKey(serverUnit.unitNo))
                continue;

            defUnitStorage.gainedUnitList.Add(serverUnit.unitNo, true);
            SetUnitCategory((eCastleDefenseUnitType)serverUnit.unitType, false, true);
        }
    }

    public void Send_CastleDefenseBegin()
    {
        // Starting a match is refused during Close and Calculation, with an instant message
        // instead of a request.
        if (leagueState == LeagueState.Close || leagueState == LeagueState.Calculation)
            Singleton<UIManager>.Instance.AddInstantMessage(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(185));
        else
        {
            cCG_CASTLE_DEFENSE_BEGIN_REQ req = new cCG_CASTLE_DEFENSE_BEGIN_REQ();
            Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_CASTLE_DEFENSE_BEGIN_REQ, ePacketOpcode.GC_CASTLE_DEFENSE_BEGIN_RES, req, true);
        }
    }

    public void Dispatch_NewUnitEvent()
    {
        _onNewUnitListener.Dispatch();
    }

    /// <summary>
    /// Persists defUnitStorage under Key so the seen-unit records survive restarts.
    /// </summary>
    public void SaveUnitInfos()
    {
        PlayerPrefsExtension.SetClass<HaveDefUnitStorage>(Key, defUnitStorage);
    }

    private void OnChangedPushState(ePushSlot pushType, bool active)
    {
        // Only the general and defense push slots reschedule. Other slots are ignored.
        switch (pushType)
        {
            case ePushSlot.PushSlot_Use:
            case ePushSlot.PushSlot_Defense:
                this.reserveLocalNotification();
                break;
        }
    }

    private void OnChangeSword(int sword, int maxSword)
    {
        this.reserveLocalNotification();
    }

    public bool CalculateTime()
    {
        return true;
    }

    private void OnApplicationPause(bool isPaused)
    {
        // On resume, the realtime deadlines are rebuilt from the stored wall-clock DateTimes so
        // the countdowns follow the wall clock after the app returns.
        if (isPaused == false)
        {
            long tinTime = (long)TimeUtil.SubtractNowSec(_expireLeagueCloseDateTime, true);
            long weekTime = (long)TimeUtil.SubtractNowSec(_expireWeekCloseDateTime, true);

            _expireLeagueCloseTime = tinTime + Time.realtimeSinceStartup;
            _expireWeekCloseTime = weekTime + Time.realtimeSinceStartup;
        }
    }

    private void saveData()
    {
        // Saves the sword count, the current time in whole seconds and the remaining fill time,
        // under keys prefixed with this object's ToString().
        long currentTime = System.DateTime.Now.Ticks / tickDivide;

        PlayerPrefs.SetInt(this.ToString() + valueName, GetSword());
        PlayerPrefs.SetString(this.ToString() + timeName, currentTime.ToString());
        PlayerPrefs.SetString(this.ToString() + remainTimeName, GetSwordRemainTime().ToString());
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Restores swords after time away. For example, with max 5, interval 300, saved count 2 and
    /// 100 s remaining: 50 s away gives count 2 with 50 s left, and 700 s away gives 700 → 400 →
    /// 100, so count 4 with 200 s left.
    /// </summary>
    private void loadData()
    {
        int preData = PlayerPrefs.GetInt(this.ToString() + valueName);
        long preDataTime = long.Parse(PlayerPrefs.GetString(this.ToString() + timeName, (System.DateTime.Now.Ticks / tickDivide).ToString()));
        float preRemainingTime = float.Parse(PlayerPrefs.GetString(this.ToString() + remainTimeName, "0"));
        long currentTime = System.DateTime.Now.Ticks / tickDivide;

        long currentIntervelTime = currentTime - preDataTime;

        long maxIntervelTime = Singleton<GameDataManager>.Instance.GameConstant.constantData.Player.DefaultDefSwordRegenIntervalInSecs;
        int maxData = (int)Singleton<GameDataManager>.Instance.GameConstant.constantData.Currency.MaxDefSword;

        // A saved count already at the cap returns without calling SetSwordData, so regen is not
        // switched on here.
        if (preData >= maxData)
            return;

        if (currentIntervelTime < preRemainingTime)
        {
            this.SetSwordData((int)(preRemainingTime - currentIntervelTime), preData);
            return;
        }

        while (preData < maxData && currentIntervelTime >= maxIntervelTime)
        {
            currentIntervelTime -= maxIntervelTime;
            ++preData;
        }

        if (preData >= maxData)
            this.SetSwordData(0, maxData);
        else
            this.SetSwordData((int)(maxIntervelTime - currentIntervelTime), preData);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Each unsubscribe is guarded because the other singletons may already be gone during
        // teardown.
        if (Singleton<PlayDataManager>.IsExistInstance())
		    Singleton<PlayDataManager>.Instance.UserData.OnChangePushStateListenter -= OnChangedPushState;
        
        if (Singleton<NetDataManager>.IsExistInstance())
            Singleton<NetDataManager>.Instance.CastleDefense.OnChangeLegionLevelUpListener -= OnNotify_LegionLevelUp;

        this.CancelInvoke("WaitPacketFlagClear");
    }

    public int GetLeagueRank()
    {
        // Returns 0 when there is no running league or no league info.
        if (false == IsExistLeague())
            return 0;
            
        if (Singleton<NetDataManager>.Instance.CastleDefense.myLeagueInfo == null)
            return 0;

        return (int)Singleton<NetDataManager>.Instance.CastleDefense.myLeagueInfo.rank;
    }
    
    public bool IsExistLeague()
    {
        // A league counts only while its close countdown is positive, so the Calculation phase
        // already counts as no league.
        if (Singleton<NetDataManager>.Instance.CastleDefense.leagueNo <= 0 || preLeagueCloseTime <= 0)
            return false;

        return true;
    }
    
    public int GetMountingHeroCount()
    {
        // Counts heroes placed in a non-zero slot. A missing unit array gives 0.
        if (Singleton<NetDataManager>.Instance.CastleDefense.unitArray == null)
            return 0;

        int count = 0;
        foreach (var unit in Singleton<NetDataManager>.Instance.CastleDefense.unitArray)
        {
            if (unit != null && unit.unitType == (int)eCastleDefenseUnitType.eCastleDefenseUnitType_Hero && unit.slot != 0)
            {
                count ++;
            }
        }

        return count;
    }

    public static int DefUnitDataCompare(DefUnitData data1, DefUnitData data2)
    {
        // Units with no gain stage sort last through int.MaxValue. Ties are broken by cost and
        // then by id. For example, stage 3 sorts before stage 5 whatever the cost.
        int data1StageOderID = data1.gainStageOderIDArray.IsNullOrEmpty() == false ? data1.gainStageOderIDArray.First() : int.MaxValue;
        int data2StageOderID = data2.gainStageOderIDArray.IsNullOrEmpty() == false ? data2.gainStageOderIDArray.First() : int.MaxValue;
        if (data1StageOderID > data2StageOderID) return 1;
        if (data1StageOderID < data2StageOderID) return -1;

        if (data1.cost > data2.cost) return 1;
        if (data1.cost < data2.cost) return -1;

        return data1.id.CompareTo(data2.id);
    }

    public void EnterCastleDefense()
    {
        // Aborts without changing anything when the current stage is not in the table. Otherwise
        // it closes the result screen, plays the start sound, records the stage and loads its
        // scene in castle defense mode.
        var stageData = Singleton<GameDataManager>.Instance.StageTable.GetData(Singleton<NetDataManager>.Instance.CastleDefense.stageNo);
        if (stageData == null)
            return;

        Singleton<UIManager>.Instance.DestroyUI("CastleDefenseResult");

        Singleton<SoundManager>.Instance.PlaySE("SE_StartDefenseCastleGame", 1f);

        Singleton<StageManager>.Instance.currentStageId = stageData.id;
        Singleton<SceneManager>.Instance.LoadStageSceneByName(stageData.sceneName, stageData.id, StageMode.CastleDefense);
    }
}
