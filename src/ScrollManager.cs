/*
 * Tracks a regenerating scroll count. While the count is below the maximum from game constants,
 * Update adds unscaled frame time to an elapsed timer. Each time the timer passes FillLimitTime,
 * one scroll is added, the timer restarts and the count and start ticks are saved to PlayerPrefs.
 * Awake loads the saved values and Init turns the time passed since then into extra scrolls;
 * ResetConstractPoint can later set the count and timer directly. Each set through the scroll
 * property fires updateScrollListener, which reschedules or cancels the full-scroll local
 * notification. No time accumulates until Init or the two-argument ResetConstractPoint sets _init.
 */
using System;
using UnityEngine;

[Serializable]
public class ScrollManager : Singleton<ScrollManager>
{
    private const string scroll_StartTime = "scroll_StartTime";
    private const string scroll_Count = "scroll_Count";

    [HideInInspector, SerializeField]
    private short _scroll;
    private float _fillElapsedTime;
    /// <summary>
    /// DateTime ticks at which the current fill began, or 0 at the maximum. It is saved so time
    /// spent outside the app can be credited on load.
    /// </summary>
    private long _fillStartTime;
    private bool _init;
    /// <summary>
    /// Last whole second of elapsed time already reported, so the remaining-time listener fires
    /// once per second change.
    /// </summary>
    private int _prevRemainTime = 0;

    [ExposeProperty]
    public short scroll
    {
        get
        {
            return _scroll;
        }
        // Negative values become 0 and there is no upper clamp here. Every set, even one that
        // leaves the value unchanged, fires updateScrollListener.
        set
        {
            if (value < 0) _scroll = 0;
            else _scroll = value;

            if (null != updateScrollListener)
                updateScrollListener();
        }
    }

    /// <summary>
    /// Seconds per scroll. Awake and ResetFillTime replace the 600 default with PlayDataManager's
    /// value.
    /// </summary>
    public float FillLimitTime = 600;

    public System.Action updateScrollListener;
    public System.Action<int> updateScrollRemainTimeListener;

    /// <summary>
    /// A duplicate instance returns right after base.Awake, so only the singleton loads data and
    /// subscribes. FillLimitTime is set before LoadScrollData because Init divides by it.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        
        if (this != Instance)
            return;

        FillLimitTime = Singleton<PlayDataManager>.Instance.finalScrollChargeRaminTimeSec;

        LoadScrollData();

        updateScrollListener += ScrollUpdated;
        Singleton<PlayDataManager>.Instance.UserData.OnChangePushStateListenter += OnChangedPushState;
    }

    /// <summary>
    /// Cancels the full-scroll notification when the count equals the maximum or scenario push is
    /// off; otherwise schedules it for when the count will be full. Example: 3 of 5 scrolls, 120 s
    /// until the next and a 600 s interval give 120 + (2 - 1) × 600 = 720 s.
    /// </summary>
    void ScrollUpdated()
    {
        if (_scroll == Singleton<GameDataManager>.Instance.GameConstant.constantData.Currency.MaxScroll || Singleton<PlayDataManager>.Instance.UserData.IsPushContent(ePushSlot.PushSlot_Scenario) == false)
        {
            Singleton<BenzeneManager>.Instance.CancelLocalNotification(LocalNotificationReservedType.FullScroll);
            return;
        }

        int leftTime = Singleton<PlayDataManager>.Instance.UserData.remainingTimeForNextScrollInSecs;
        int leftNumber = Singleton<GameDataManager>.Instance.GameConstant.constantData.Currency.MaxScroll - _scroll;
        if (leftNumber > 1)
            leftTime += (leftNumber - 1) * Singleton<GameDataManager>.Instance.GameConstant.constantData.Player.DefaultScrollRegenIntervalInSecs;
        else if (leftTime == 0)
            leftTime = Singleton<GameDataManager>.Instance.GameConstant.constantData.Player.DefaultScrollRegenIntervalInSecs;

        // Any earlier reservation is cancelled before the new one is set.
        Singleton<BenzeneManager>.Instance.CancelLocalNotification(LocalNotificationReservedType.FullScroll);
        Singleton<BenzeneManager>.Instance.SetLocalNotification(
            LocalNotificationReservedType.FullScroll,
            LocalNotificationType.LN_FullScroll,
            Singleton<GameDataManager>.Instance.textDataHandler.GetText(6106), 
            Singleton<GameDataManager>.Instance.textDataHandler.GetText(6107),
            DateTime.Now.AddSeconds(leftTime)
            );
    }

    /// <summary>
    /// Unsubscribes only while PlayDataManager still exists. Data is saved only after
    /// initialization, so an instance that never initialized does not write its defaults.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (Singleton<PlayDataManager>.IsExistInstance())
        {
            Singleton<PlayDataManager>.Instance.UserData.OnChangePushStateListenter -= OnChangedPushState;
        }

        if (_init)
            SaveScrollData();
    }

    public bool TryDecreasePoint()
    {
        if (0 >= scroll)
        {
            return false;
        }
        DecreasePoint();
        return true;
    }
    
    /// <summary>
    /// Fills to the maximum and zeroes both timer fields, so Update stops accumulating.
    /// </summary>
    public void IncreasePointToMax()
    {
        scroll = (short)Singleton<GameDataManager>.Instance.GameConstant.constantData.Currency.MaxScroll;
        _fillStartTime = 0;
        _fillElapsedTime = 0;
        ScrollManager.Instance.UpdateScroll();

        if (null != updateScrollListener)
            updateScrollListener();
    }

    public void IncreasePoint()
    {
        // No cap is applied here. On reaching the maximum the timer stops, and if the LineNotice
        // UI exists, a full-charge notice is added.
        ++scroll;
        if (IsMaxPoint())
        {
            _fillStartTime = 0;
            _fillElapsedTime = 0;

            if (null != Singleton<UIManager>.Instance.GetUI("LineNotice"))
            {
                Singleton<UIManager>.Instance.GetUI<UI_LineNotice>("LineNotice").AddSocialNotice(ESocialNoticeType.ScrollFullCharge);
            }
        }
    }

    /// <summary>
    /// Leaving the maximum starts a fresh fill timer; below the maximum the running timer keeps
    /// going. Decreasing at 0 would be clamped back to 0 by the setter, which is why
    /// TryDecreasePoint checks first.
    /// </summary>
    public void DecreasePoint()
    {
        if (IsMaxPoint())
            ResetFillTime();

        --scroll;
    }

    public bool IsMaxPoint()
    {
        if (_scroll >= Singleton<GameDataManager>.Instance.GameConstant.constantData.Currency.MaxScroll)
            return true;

        return false;
    }

    public void ResetFillTime()
    {
        FillLimitTime = Singleton<PlayDataManager>.Instance.finalScrollChargeRaminTimeSec;
        _fillStartTime = System.DateTime.Now.Ticks;
        _fillElapsedTime = 0;
    }

    /// <summary>
    /// Example: limit 600 and elapsed 125.5 give 474.5 seconds.
    /// </summary>
    public float GetRemainTime()
    {
        return FillLimitTime - _fillElapsedTime;
    }

    #region Update
    void Update()
    {
        float deltaTime = TimeManager.GetUnscaledDeltaTime();
        UpdateScroll(deltaTime);
    }

    public void UpdateScroll()
    {
        if (null != updateScrollListener)
            updateScrollListener();
    }

    /// <summary>
    /// Example: limit 600, elapsed 599.98 and delta 0.03 give 600.01, which is greater than 600, so
    /// a scroll is added, the timer restarts at 0 and data is saved. The extra 0.01 s is dropped.
    /// </summary>
    private void UpdateScroll(float deltaTime)
    {
        if (false == _init)
            return;

        if (false == IsMaxPoint())
        {
            _fillElapsedTime += deltaTime;

            if (_prevRemainTime != (int)_fillElapsedTime)
            {
                if (null != updateScrollRemainTimeListener)
                    updateScrollRemainTimeListener((int)GetRemainTime());

                _prevRemainTime = (int)_fillElapsedTime;
            }

            if (_fillElapsedTime > FillLimitTime)
            {
                IncreasePoint();
                ResetFillTime();

                SaveScrollData();
            }
        }
    }
    #endregion

    /// <summary>
    /// Writes the field directly, bypassing the setter's clamp and listener, and leaves the timers
    /// and _init untouched.
    /// </summary>
    public void ResetConstractPoint(short lastPointCount)
    {
        _scroll = lastPointCount;
    }
    
    /// <summary>
    /// Derives the timer from the remaining seconds: limit 600 and remaining 450 give elapsed 150,
    /// and the start is set 150 s back. The factor 1000 × 10000 converts seconds to ticks.
    /// </summary>
    public void ResetConstractPoint(short lastPointCount, long remainingTimeForNextConstractPointInSecs)
    {
        _scroll = lastPointCount;
        _fillElapsedTime = FillLimitTime - remainingTimeForNextConstractPointInSecs;

        if (IsMaxPoint())
        {
            _fillElapsedTime = 0;
            _fillStartTime = 0;
        }
        else
        {
            _fillStartTime = System.DateTime.Now.Ticks - (long)(_fillElapsedTime * 1000f * 10000f);
        }

        _init = true;

        if (null != updateScrollListener)
            updateScrollListener();
    }

    public void Init(short lastPointCount, long lastFillStartTime)
    {
        // Integer tick division yields whole seconds since the saved start; a start of 0 or less
        // credits nothing. Example: limit 600 and 1,500 s give 2 extra scrolls and elapsed 300.
        float period = lastFillStartTime > 0 ? (System.DateTime.Now.Ticks - lastFillStartTime) / 10000000 : 0;

        short count = (short)(period / FillLimitTime);
        scroll = (short)(lastPointCount + count);

        if (IsMaxPoint())
        {
            _fillElapsedTime = 0;
            _fillStartTime = 0;
        }
        else
        {
            _fillElapsedTime = period % FillLimitTime;
            _fillStartTime = System.DateTime.Now.Ticks - (long)(_fillElapsedTime * 1000f * 10000f);
        }

        _init = true;
    }

    #region Save And Load
    /// <summary>
    /// The fallbacks are the current fields, so without saved data the in-memory count and start
    /// are used. An empty start string means start 0 and no offline credit, and an unparsable one
    /// counts as now.
    /// </summary>
    public void LoadScrollData()
    {
        string time = PlayerPrefs.GetString(scroll_StartTime, _fillStartTime.ToString());
        short count = (short)PlayerPrefs.GetInt(scroll_Count, (int)_scroll);
        long startTime = 0;
        if (false == string.IsNullOrEmpty(time))
        {
            if (!long.TryParse(time, out startTime))
            {
                startTime = System.DateTime.Now.Ticks;
            }
        }
        Init(count, startTime);
    }

    public void SaveScrollData()
    {
        PlayerPrefs.SetString(scroll_StartTime, _fillStartTime.ToString());
        PlayerPrefs.SetInt(scroll_Count, _scroll);
        PlayerPrefs.Save();
    }
    #endregion

    /// <summary>
    /// Only the Use and Scenario push slots reschedule the notification; other slots are ignored.
    /// </summary>
    void OnChangedPushState(ePushSlot pushType, bool active)
    {
        switch (pushType)
        {
            case ePushSlot.PushSlot_Use:
            case ePushSlot.PushSlot_Scenario:
                ScrollUpdated();
                break;
        }
    }
}
