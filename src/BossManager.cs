/*
 * Tracks boss-mode timing, tickets and ranking rewards. The next open time is stored as an
 * absolute realtimeSinceStartup value, and the calculation window, close time and state are all
 * derived from it. UpdateBossNextOpenTime sends one boss-data request when the window runs out,
 * then waits for SetBossNextOpenTime to arm it again. Reward grades and ruby amounts come from the
 * ranking reward table for a league grade.
 */
using System;
public class BossManager : Singleton<BossManager>
{
    /// <summary>
    /// Absolute time on the realtimeSinceStartup clock when the boss mode next opens.
    /// </summary>
    private float bossNextOpenTime;

    private int _bossTicketPreFillElapsedTime = -1;
    private int _bossTicketFillAmount;
    private int _maxBossTicket;
    /// <summary>
    /// Ticket count set by SetBossTicket and read by GetBossTicket.
    /// </summary>
    private int _bossTicket;
    private bool _updateBossTicket;
    private float _bossTicketFillLimitTime;
    private float _bossTicketFillElapsedTime;
    private bool _updateModeCloseTime;
    private long _initRemainTimeToModeClose;
    /// <summary>
    /// Receives the current and maximum ticket counts.
    /// </summary>
    private Action<int, int> _changeBossTicketListener;
    private Action _changeBossStateListener;

    /// <summary>
    /// Starts true and is cleared by SetBossNextOpenTime. It is set again after a boss-data request
    /// so the request goes out only once.
    /// </summary>
    private bool _waitBossModeData = true;
    private float _bossNextOpenStartTime;

    private UIBossStateType _bossStateType = UIBossStateType.Open;

    protected override void Awake()
    {
        base.Awake();
        // The maximum ticket count comes from the constant table and is cast to int.
        _maxBossTicket = ( int )Singleton<GameDataManager>.Instance.GameConstant.constantData.Currency.MaxBossTicket;
    }

    public UIBossStateType GetBossStateType()
    {
        return _bossStateType;
    }

    /// <summary>
    /// Pending calculation for either boss type takes priority (WaitCalculation), then the
    /// calculation window (CalculationClosing), then Open. Returns true only when the state
    /// changed.
    /// </summary>
    public bool SetBossStateType()
    {
        UIBossStateType nextStateType;
        if (Singleton<NetDataManager>.Instance.Boss.needCalOriginalBoss ||
            Singleton<NetDataManager>.Instance.Boss.needCalScenarioBoss)
        {
            nextStateType = UIBossStateType.WaitCalculation;
        }
        else if (IsCalculationTime())
        {
            nextStateType = UIBossStateType.CalculationClosing;
        }
        else
        {
            nextStateType = UIBossStateType.Open;
        }

        bool bChangeState = false;
        if (_bossStateType != nextStateType)
        {
            bChangeState = true;
        }

        _bossStateType = nextStateType;

        return bChangeState;
    }

    public void SetBossNextOpenTime(long remainingTimeForNextOpenInSecs)
    {
        // 서버에서 내려준 남은 시간 + 로컬 타임 시작 시간
        // 서버에서 리셋이 안되기 때문에 남은 시간을 빼지 않고 원래 다음 오픈 시간으로 둠.
        _bossNextOpenStartTime = UnityEngine.Time.realtimeSinceStartup;
        // For example, 3600 seconds remaining at 1000 seconds since startup gives an open time of
        // 4600.
        bossNextOpenTime = _bossNextOpenStartTime + remainingTimeForNextOpenInSecs;
        _waitBossModeData = false;
    }

    public float GetRemainBossNextOpenTime()
    {
        // Clamped at 0, so an elapsed open time reads as 0, never negative.
        return Math.Max(0.0f, bossNextOpenTime - UnityEngine.Time.realtimeSinceStartup);
    }

    public bool IsCalculationTime()
    {
        // True in the last CalculationTimeInSecs before opening; for example, with 600 and 500
        // seconds remaining, it is true. It is also true once the remaining time reaches 0.
        if (GetRemainBossNextOpenTime() <= Singleton<GameDataManager>.Instance.GameConstant.constantData.Boss.CalculationTimeInSecs)
        {
            return true;
        }
        return false;
    }

    public float GetRemainCalculationTime()
    {
        if (!IsCalculationTime())
        {
            return 0;
        }
        return GetRemainBossNextOpenTime();
    }

    public float GetRemainBossCloseTime()
    {
        // Time until the calculation window starts; for example, 3000 seconds remaining minus 600
        // gives 2400, clamped at 0.
        return Math.Max(0.0f, GetRemainBossNextOpenTime() - Singleton<GameDataManager>.Instance.GameConstant.constantData.Boss.CalculationTimeInSecs);
    }

    public void SetBossTicket(int bossTicket)
    {
        _bossTicket = bossTicket;
        if (_changeBossTicketListener != null)
        {
            _changeBossTicketListener.Invoke(_bossTicket, GetMaxBossTicket());
        }
    }

    public int GetMaxBossTicket()
    {
        return _maxBossTicket;
    }

    public int GetBossTicket()
    {
        // The reported count never exceeds the maximum, even if the server value does.
        return Math.Min(_bossTicket, GetMaxBossTicket());
    }

    /// <summary>
    /// Updates the shared BossInfo count, not _bossTicket. The result is capped at the maximum; for
    /// example, max 5, count 4 and increase 3 give 5.
    /// </summary>
    public int IncreaseBossTicket(int increaseBossTicket)
    {
        BossInfo bossInfo = Singleton<NetDataManager>.Instance.Boss;
        bossInfo.bossTicket = Math.Min(_maxBossTicket, bossInfo.bossTicket + increaseBossTicket);
        if (_changeBossTicketListener != null)
        {
            _changeBossTicketListener.Invoke(bossInfo.bossTicket, GetMaxBossTicket());
        }
        return bossInfo.bossTicket;
    }

    /// <summary>
    /// A rank of 0 in the chosen mode means the user is not counted. Any other mode type returns
    /// true.
    /// </summary>
    public bool IsApplyUser(eBossModeType bossModeType)
    {
        if (bossModeType == eBossModeType.BossModeType_Original)
        {
            if (Singleton<NetDataManager>.Instance.Boss.originalRank == 0)
            {
                return false;
            }
        }
        else if (bossModeType == eBossModeType.BossModeType_Scenario)
        {
            if (Singleton<NetDataManager>.Instance.Boss.scenarioRank == 0)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Under 100 users, the raw rank is returned. Otherwise the result is the truncated percentile;
    /// for example, rank 37 of 1000 gives 3. Unknown modes return 100.
    /// </summary>
    public int GetRankPercent(eBossModeType bossModeType)
    {
        BossInfo bossInfo = Singleton<NetDataManager>.Instance.Boss;

        if (bossModeType == eBossModeType.BossModeType_Original)
        {
            if (bossInfo.originalTotalUserCount < 100)
            {
                return (int)bossInfo.originalRank;
            }

            float percent = (float)bossInfo.originalRank / (float)bossInfo.originalTotalUserCount * 100;
            return (int)percent;
        }
        else if (bossModeType == eBossModeType.BossModeType_Scenario)
        {
            if (bossInfo.scenarioTotalUserCount < 100)
            {
                return (int)bossInfo.scenarioRank;
            }
            float percent = (float)bossInfo.scenarioRank / (float)bossInfo.scenarioTotalUserCount * 100;
            return (int)percent;
        }
        else
        {
            return 100;
        }
    }

    public BossRewardGrade GetRewardGradeByPercent(int leagueGradeGuid, int percent)
    {
        // A league grade of 0 falls back to the user's legion grade.
        if (leagueGradeGuid == 0)
        {
            leagueGradeGuid = Singleton<NetDataManager>.Instance.CastleDefense.legionGrade;
        }

        BossAttackRankingRewardData data = Singleton<GameDataManager>.Instance.BossAttackRankingRewardDataHandler.GetData(leagueGradeGuid);
        if (data != null)
        {
            // Bounds are inclusive and checked in order. Past r3End, or with no table row, the
            // result is Grade3.
            if (percent <= data.r1End)
            {
                return BossRewardGrade.Grade1;
            }
            else if (percent <= data.r2End)
            {
                return BossRewardGrade.Grade2;
            }
            else if (percent <= data.r3End)
            {
                return BossRewardGrade.Grade3;
            }
        }

        return BossRewardGrade.Grade3;
    }

    /// <summary>
    /// Inverse of GetRewardGradeByPercent: returns the upper percent bound of the grade, or 100
    /// when no row or grade matches.
    /// </summary>
    public int GetPercentByRewardGrade(int leagueGradeGuid, BossRewardGrade gambleRewardGrade)
    {
        if (leagueGradeGuid == 0)
        {
            leagueGradeGuid = Singleton<NetDataManager>.Instance.CastleDefense.legionGrade;
        }
        BossAttackRankingRewardData data = Singleton<GameDataManager>.Instance.BossAttackRankingRewardDataHandler.GetData(leagueGradeGuid);
        if (data != null)
        {
            switch (gambleRewardGrade)
            {
                case BossRewardGrade.Grade1:
                    return data.r1End;

                case BossRewardGrade.Grade2:
                    return data.r2End;

                case BossRewardGrade.Grade3:
                    return data.r3End;
            }
        }

        return 100;
    }

    /// <summary>
    /// Unlike the two methods above, a grade of 0 is looked up as is. A missing row yields 0
    /// rubies.
    /// </summary>
    public int GetRubyByRewardGrade(int leagueGrade, BossRewardGrade gambleRewardGrade)
    {
        BossAttackRankingRewardData data = Singleton<GameDataManager>.Instance.BossAttackRankingRewardDataHandler.GetData(leagueGrade);
        if (data != null)
        {
            switch (gambleRewardGrade)
            {
                case BossRewardGrade.Grade1:
                    return data.r1;

                case BossRewardGrade.Grade2:
                    return data.r2;

                case BossRewardGrade.Grade3:
                    return data.r3;
            }
        }

        return 0;
    }

    public bool isBossModeOpen()
    {
        // Returns false when no PlayDataManager instance exists yet.
        if (!Singleton<PlayDataManager>.IsExistInstance())
        {
            return false;
        }
        return Singleton<PlayDataManager>.Instance.isOpenBossMode();
    }

    public void Update()
    {
    }

    public void UpdateBossNextOpenTime()
    {
        // Fires once the remaining time has reached 0, the user is in a league, no request is
        // already waiting, and neither boss type has a calculation pending.
        if (IsCalculationTime() && GetRemainCalculationTime() == 0.0f && Singleton<NetDataManager>.Instance.Boss.leagueNumber > 0 &&
            _waitBossModeData == false && !Singleton<NetDataManager>.Instance.Boss.needCalOriginalBoss && !Singleton<NetDataManager>.Instance.Boss.needCalScenarioBoss)
        {
            var req = new cCG_USER_GAME_DATA_BOSS_REQ();
            Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_USER_GAME_DATA_BOSS_REQ, ePacketOpcode.GC_USER_GAME_DATA_BOSS_RES, req, false);
            _waitBossModeData = true;
        }
    }

    public void AddChangeBossStateListener(Action listener)
    {
        // Removing before adding keeps a listener from being registered twice.
        _changeBossStateListener -= listener;
        _changeBossStateListener += listener;
    }

    public void SubChangeBossStateListener(Action listener)
    {
        _changeBossStateListener -= listener;
    }

    public void AddChangeBossTicketListener(Action<int, int> listener)
    {
        _changeBossTicketListener -= listener;
        _changeBossTicketListener += listener;
    }

    public void SubChangeBossTicketListener(Action<int, int> listener)
    {
        _changeBossTicketListener -= listener;
    }
}
