/*
 * Keeps the client's achievement and daily-task state in shared AchievementInfo objects. Init
 * builds one entry per active script row and indexes it by id. It sorts the entries into per-class
 * lists and links consecutive ids of the same category and type into step chains, each headed by
 * its first step. Server packets then arrive through SetAchievementList, UpdateAchievements,
 * ReciveReward, CompletedAchievementNotify and Recive_RefreshAchievementList; these update the
 * entries, recount claimable ones and raise the listeners. A coroutine polls every five seconds
 * and asks the server for a list refresh once the daily reset time has passed and no daily reward
 * is left unclaimed. Ids already unlocked on the platform are saved in PlayerPrefs so they are not
 * unlocked twice.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ProjectA;
using UnityEngine;

public class AchievementManager : Singleton<AchievementManager>
{
    /// <summary>
    /// PlayerPrefs key under which the UnlockAchieveStorage is restored in Init and saved by
    /// SaveUnlockStorage.
    /// </summary>
    public static readonly string UnlockAchievementKey = "UnlockAchievement";

    public static readonly string QuestCategoryIconNameFormat = "Quest_{0}_Img";
    /// <summary>
    /// The {0:000} specifier pads the index to three digits, so LoadPlayerTitleTxture(7) loads a
    /// path ending in "List007_Img".
    /// </summary>
    public static readonly string TitleIconName = "5.Textures/3.UI/PlayerTitle/Common_Title114x150List{0:000}_Img";

    /// <summary>
    /// Only Recive_RefreshAchievementList sets this. Until the first refresh response arrives,
    /// UpdateRefresh returns at once, so the placeholder value of _expireTimeToday can never
    /// trigger a refresh.
    /// </summary>
    private bool _InitRefresh = false;                           // 갱신 초기화
    /// <summary>
    /// Local clock time at which the current daily period ends. It is computed as Now plus the
    /// number of seconds the server reports as remaining.
    /// </summary>
    private DateTime _expireTimeToday = System.DateTime.Now;     // 오늘의 퀘스트 종료시간 (서버 시간)
    /// <summary>
    /// True from the moment a refresh is scheduled until the response arrives or the 60-second
    /// timeout clears it. While it is true, UpdateRefresh schedules nothing.
    /// </summary>
    private bool _waitReciveRefreshPacket = false;
    /// <summary>
    /// Stored rather than passed along, because the send may happen later through Invoke and must
    /// still carry the caller's bRefresh value.
    /// </summary>
    private bool _refreshAchievementList = false;

    public double remainingTimeForToday
    {
        // Seconds from now until the daily expiry, as computed by TimeUtil.SubtractNowSec.
        get => TimeUtil.SubtractNowSec(_expireTimeToday, true);
    }


    /// <summary>
    /// Raised after UpdateAchievements has applied a whole packet batch and recounted all three
    /// classes.
    /// </summary>
    public Action OnChangedAchievementListenter;                        // 리스트 갱신 리스너
    /// <summary>
    /// Receives the daily, week and achievement counts, in that order, from Dispatch_CompleteCount.
    /// </summary>
    public Action<int, int, int> OnChangedCompleteCountListener;    // 완료 갯수 리스너
    /// <summary>
    /// Raised last in ReciveReward, after the entry is marked rewarded and the reward popup is
    /// requested.
    /// </summary>
    public Action<AchievementInfo> OnReciveRewardAchievementListener;

    // 업적 정보 목록
    private int _dailyCompleteCount = 0;
    private int _weekCompleteCount = 0;
    private int _achievemenCompleteCount = 0;
    /// <summary>
    /// Each count setter ignores an unchanged value. Otherwise it schedules Dispatch_CompleteCount
    /// 0.1 s later unless a dispatch is already pending. So when UpdateAchievements changes all
    /// three counts in one pass, listeners get a single call with all three new values.
    /// </summary>
    public int dailyCompleteCount { get { return _dailyCompleteCount; } private set { if (_dailyCompleteCount == value) return; _dailyCompleteCount = value; if (false == IsInvoking("Dispatch_CompleteCount")) Invoke("Dispatch_CompleteCount", 0.1f); } }
    public int weekCompleteCount { get { return _weekCompleteCount; } private set { if (_weekCompleteCount == value) return; _weekCompleteCount = value; if (false == IsInvoking("Dispatch_CompleteCount")) Invoke("Dispatch_CompleteCount", 0.1f); } }
    public int achievemenCompleteCount { get { return _achievemenCompleteCount; } private set { if (_achievemenCompleteCount == value) return; _achievemenCompleteCount = value; if (false == IsInvoking("Dispatch_CompleteCount")) Invoke("Dispatch_CompleteCount", 0.1f); } }


    /// <summary>
    /// Bounds in seconds for the random delay before an automatic refresh request (x is the
    /// minimum, y the maximum). IsOverTime also uses y as its threshold.
    /// </summary>
    public Vector2 refreshDelay_RandomRange = new Vector2(5f, 80f);

    // 본 데이터
    public cAchievementInfo[] packetArray;
    /// <summary>
    /// Rebuilt from scratch by each SetAchievementList call. It holds only the Daily-category
    /// entries named in that packet.
    /// </summary>
    public List<AchievementInfo> dailyList = new List<AchievementInfo>();                  // 일일임무 리스트  
    public List<AchievementInfo> scenarioList = new List<AchievementInfo>();
    public List<AchievementInfo> castleDefenseList = new List<AchievementInfo>();
    public List<AchievementInfo> achievementList = new List<AchievementInfo>();
    /// <summary>
    /// Claimable entries gathered by CompletedAchievementNotify. CompletedAchievementAlarm drains
    /// the list once it has handed the entries to the alarm UI.
    /// </summary>
    public List<AchievementInfo> completedAchievementList = new List<AchievementInfo>(); // 완료된 임무 리스트

    /// <summary>
    /// Holds every active script entry by id, including later Exploit chain steps that the class
    /// lists leave out. All packet handlers reach entries only through this dictionary.
    /// </summary>
    public Dictionary<int, AchievementInfo> achievemenDict = new Dictionary<int, AchievementInfo>();

    // 플랫폼 업적 해제 정보
    public UnlockAchieveStorage unlockStorage = null;

    /// <summary>
    /// Must run before any packet handler, since those handlers find entries only through
    /// achievemenDict. Calling it a second time would make Dictionary.Add throw on the first
    /// repeated id.
    /// </summary>
    public void Init()
    {
        AchievementDataHandler dataHandler = GameDataManager.Instance.achievementDataHandler;

        var dataList = dataHandler.GetDataList();
        for (int i = 0; i < dataList.Count; ++i)
        {
            var scriptData = dataList[i];
            if (null == scriptData)
                continue;

            // 비활성은 넣지 않는다
            if (false == scriptData.activation)
                continue;

            AchievementInfo info = new AchievementInfo();
            info.id = scriptData.id;
            info.max = scriptData.comparisonValue;
            info.scriptData = scriptData;

            // 기본값 
            info.defaultValue = Util.MinusToZero(scriptData.comparisonValue - scriptData.comparisonRealValue);
            info.curr = info.defaultValue;

            // 연결 리스트 구성
            info.Head = info;

            // The entry is added before the Exploit filter, so later Exploit steps stay reachable
            // by id and through their chain even though no list holds them.
            achievemenDict.Add(scriptData.id, info);

            // 재도전 불가능한 한계 단계 업적은 리스트에 넣지 않는다.
            if (EAchieveCategory.Exploit == scriptData.category)
            {
                // For Exploit achievements, only step 1 goes into a class list. The list shows the
                // whole chain through that head, using FindLastInfo.
                if (1 < scriptData.gruopStep)
                    continue;
            }

            // 클래스별 분류
            var classList = FindListByClass(scriptData);

            if (null != classList)
                classList.Add(info);
        }

        // 스텝별로 업적을 묶어 하나의 리스트에 표시하기 위해 그룹으로 묶음 클래스별 1,2,3 업적을 연결함

        // info : 각 클래스별 업적 1단계
        foreach (var info in achievemenDict)
        {
            var curr = info.Value;

            if (null == curr)
                continue;

            int id = curr.scriptData.id;
            // Walks the ids following each entry (id+1, id+2, and so on) and links them while the
            // next id exists, is not a step 1, and shares the entry's category and type. Example:
            // ids 50 (step 1), 51 (step 2) and 52 (step 1) give the chain 50→51, which stops at
            // 52. A gap in the ids also ends a chain, because FindAchievement then returns null.
            while (true)
            {
                AchievementInfo next = FindAchievement(++id);
                if (null == next)
                    break;

                // 다음 업적이 1단계라면 다른 업적이다.
                if (1 == next.scriptData.gruopStep)
                    break;

                // 분류가 다르면 해당 업적의 다음 업적이 아니다.
                if (curr.scriptData.category != next.scriptData.category)
                    break;
                if (curr.scriptData.type != next.scriptData.type)
                    break;

                curr.Next = next;
                next.Prev = curr;
                next.Head = curr.Head;

                curr = next;
            }
        }

        // 대상 업적 리스트를 복구한다        
        unlockStorage = PlayerPrefsExtension.GetClass<UnlockAchieveStorage>(UnlockAchievementKey);

        if (null == unlockStorage)
        {
            unlockStorage = new UnlockAchieveStorage();
        }
    }

    /// <summary>
    /// Returns true only for the ValueSet and Accumulate comparison types.
    /// </summary>
    private bool IsDefulatValue(AchievementInfo info)
    {
        switch(info.scriptData.comparisonType)
        {
            case EAchieveComparisonType.ValueSet:
            case EAchieveComparisonType.Accumulate:
                return true;
        }

        return false;
    }

    private void Start()
    {
        StartCoroutine(UpdateCoroutine());
    }

    /// <summary>
    /// Waits one frame, then calls UpdateRefresh every five seconds for as long as the component
    /// lives.
    /// </summary>
    private IEnumerator UpdateCoroutine()
    {
        yield return null;

        while (true)
        {
            UpdateRefresh();

            yield return new WaitForSeconds(5.0f);
        }
    }

    /// <summary>
    /// Every gate must pass before a refresh is scheduled: a first refresh response has arrived, no
    /// request is pending, the daily expiry has passed, and no daily reward is still claimable. The
    /// delay is drawn uniformly between x and y, which is 5 to 80 seconds by default.
    /// </summary>
    private void UpdateRefresh()
    {
        // 해제
        if (false == _InitRefresh)
            return;

        // 기다림
        if (true == _waitReciveRefreshPacket)
            return;

        // 시간 체크
        if (false == IsExpireTime_Today())
            return;

        if (false == IsDailyTask_AllComplete())
            return;

        float delay = UnityEngine.Random.Range(refreshDelay_RandomRange.x, refreshDelay_RandomRange.y);
        RefreshAchievementList(true, delay);
    }

    /// <summary>
    /// Sets the wait flag at once, so polling cannot schedule a second request during the delay. A
    /// delay of zero or less sends the request immediately.
    /// </summary>
    public void RefreshAchievementList(bool refresh, float delay = 0.0f)
    {
        _waitReciveRefreshPacket = true;
        _refreshAchievementList = refresh;

        if (0 < delay)
        {
            Invoke("Send_RefreshAchievementList", delay);
        }
        else
        {
            Send_RefreshAchievementList();
        }
    }

    /// <summary>
    /// Sends the list request with the stored refresh flag. It then restarts a 60-second timer that
    /// clears the wait flag if no response arrives. CancelInvoke runs first, so repeated sends keep
    /// only one timer.
    /// </summary>
    private void Send_RefreshAchievementList()
    {
        _waitReciveRefreshPacket = true;

        cCG_ACHIEVEMENT_LIST_REQ request = new cCG_ACHIEVEMENT_LIST_REQ();
        request.bRefresh = _refreshAchievementList;
        NetManager.Instance.SendPacket(ePacketOpcode.CG_ACHIEVEMENT_LIST_REQ, ePacketOpcode.GC_ACHIEVEMENT_LIST_RES, request, false);

        // 응답 받지 못했을때
        CancelInvoke("WaitPacketFlagClear");
        Invoke("WaitPacketFlagClear", 60f);
    }

    private void WaitPacketFlagClear()
    {
        _waitReciveRefreshPacket = false;
    }

    /// <summary>
    /// Counts the list entries whose chain's current step, as returned by FindLastInfo, is complete
    /// but not yet rewarded. Example: step 1 rewarded and step 2 complete but unrewarded makes
    /// FindLastInfo return step 2, which adds one. Each list entry adds at most one.
    /// </summary>
    private int CalcCompleteCount(List<AchievementInfo> achievementList)
    {
        int count = 0;

        for (int i = 0, max = achievementList.Count; i < max; ++i)
        {
            var info = achievementList[i].FindLastInfo();

            if (false == info.IsCanReciveReward())
                continue;

            count += 1;
        }

        return count;
    }

    /// <summary>
    /// Scenario, CastleDefense and Challenge each map to a list. Any other class type returns null,
    /// and such entries live only in achievemenDict.
    /// </summary>
    private List<AchievementInfo> FindListByClass(AchievementData scriptData)
    {
        switch (scriptData.classType)
        {
            case EAchieveClassType.Scenario:
                return scenarioList;

            case EAchieveClassType.CastleDefense:
                return castleDefenseList;

            case EAchieveClassType.Challenge:
                return achievementList;
        }

        return null;
    }



    #region Packet
    /// <summary>
    /// Keeps the raw array and rebuilds dailyList from the Daily entries whose ids are known. The
    /// packet's values are not applied here; UpdateAchievements is the method that calls SetData.
    /// </summary>
    public void SetAchievementList(cAchievementInfo[] achievementInfoArray)
    {        
        packetArray = achievementInfoArray;

        dailyList.Clear();

        for (int i = 0; i < packetArray.Length; ++i)
        {            
            AchievementInfo info = FindAchievement(packetArray[i].achievementGuid);
            if (null == info)
                continue;

            if (EAchieveCategory.Daily != info.scriptData.category)
                continue;

            dailyList.Add(info);
        }
    }

    /// <summary>
    /// Applies each known packet entry through SetData, which also refreshes its UI, and unlocks
    /// finished entries on the platform. Then it recounts all three classes and notifies list
    /// listeners. Unknown ids are skipped.
    /// </summary>
    public void UpdateAchievements(cAchievementInfo[] achievementInfoArray)
    {
        foreach (var achievementInfo in achievementInfoArray)
        {
            var info = FindAchievement(achievementInfo.achievementGuid);
            if (null == info)
                continue;

            info.SetData(achievementInfo);

            if (true == info.IsDone)
            {
                BenzeneUnlock_Achievement(info.scriptData);
            }
        }

        UpdateAchievementCompleteCount(EAchieveClassType.Scenario);
        UpdateAchievementCompleteCount(EAchieveClassType.CastleDefense);
        UpdateAchievementCompleteCount(EAchieveClassType.Challenge);

        if (null != OnChangedAchievementListenter)
            OnChangedAchievementListenter();
    }

    /// <summary>
    /// Scenario feeds dailyCompleteCount, CastleDefense feeds weekCompleteCount, and Challenge
    /// feeds achievemenCompleteCount. Any other class type changes no count.
    /// </summary>
    private void UpdateAchievementCompleteCount(EAchieveClassType classType)
    {
        switch (classType)
        {
            case EAchieveClassType.Scenario:        dailyCompleteCount = CalcCompleteCount(scenarioList);        break;
            case EAchieveClassType.CastleDefense:   weekCompleteCount = CalcCompleteCount(castleDefenseList);    break;
            case EAchieveClassType.Challenge:       achievemenCompleteCount = CalcCompleteCount(achievementList); break;
        }
    }



    public void Dispatch_CompleteCount()
    {
        ActionExtentions.Dispatch(OnChangedCompleteCountListener, dailyCompleteCount, weekCompleteCount, achievemenCompleteCount);
    }

    /// <summary>
    /// Only sends the reward request; null is ignored. The entry's local state changes later, when
    /// ReciveReward handles the server's response.
    /// </summary>
    public void Send_ReciveReward(AchievementInfo info)
    {
        if (null == info)
            return;

        cCG_ACHIEVEMENT_REWARD_REQ request = new cCG_ACHIEVEMENT_REWARD_REQ();
        request.achievementGuid = info.scriptData.id;
        NetManager.Instance.SendPacket(ePacketOpcode.CG_ACHIEVEMENT_REWARD_REQ, ePacketOpcode.GC_ACHIEVEMENT_REWARD_RES, request, true);
    }

    /// <summary>
    /// Marks the entry rewarded on both the info and its stored packet so the two agree, then
    /// recounts only that entry's class. If the entry is Daily, the reset time has passed and no
    /// daily reward remains claimable, it requests a refresh immediately, without the random delay
    /// used by polling.
    /// </summary>
    public void ReciveReward(int id)
    {
        var info = FindAchievement(id);

        if (null == info)
            return;

        info.reciveReward = true;
        info.packetData.bRewarded = true;
        info.UpdateUI();

        if (info.IsDone)
        {
            BenzeneUnlock_Achievement(info.scriptData);
        }

        UpdateAchievementCompleteCount(info.scriptData.classType);

        var ui_rewardPopup = Singleton<UIManager>.Instance.GetOrCreateUI<UI_RewardPopup>("RewardPopup", true, true, null, true);
        if (null != ui_rewardPopup)
        {
            ui_rewardPopup.CreatePopup_Quest(info.scriptData.rewardType, info.scriptData.reward_Val1);
        }

        if (EAchieveCategory.Daily == info.scriptData.category)
        {                        
            if (true == IsExpireTime_Today())
            {                             
                if (true == IsDailyTask_AllComplete())
                {
                    RefreshAchievementList(true);
                }
            }            
        }

        if (null != OnReciveRewardAchievementListener)
        {
            OnReciveRewardAchievementListener(info);
        }
    }

    /// <summary>
    /// Adds each known, claimable id to completedAchievementList and queues
    /// CompletedAchievementAlarm with the notice flow. The QuestComplete notice count is cleared
    /// first if no alarm UI is open. Entries from several notifies pile up until the alarm runs and
    /// are shown together.
    /// </summary>
    public void CompletedAchievementNotify(cAchievementInfo[] achievementInfoList)
    {
        for (int i = 0; i < achievementInfoList.Length; ++i)
        {
            var achievementInfo = FindAchievement(achievementInfoList[i].achievementGuid);

            if (null == achievementInfo)
                continue;

            if (false == achievementInfo.IsCanReciveReward())
                continue;

            completedAchievementList.Add(achievementInfo);
        }

        if (0 == completedAchievementList.Count)
            return;

        if (null == UIManager.Instance.GetUI("QuestCompleteAlram"))
            NoticeFlowManager.Instance.NoticeCountClear(NoticeType.QuestComplete);

        NoticeFlowManager.Instance.AddNotice(NoticeType.QuestComplete, CompletedAchievementAlarm);
    }

    /// <summary>
    /// Sets the new expiry from the server's remaining seconds and enables polling through
    /// _InitRefresh. It also clears the wait flag and resets every entry to its default values,
    /// refreshing each entry's UI.
    /// </summary>
    public void Recive_RefreshAchievementList(bool refresh, int remainTime_Today)
    {        
        _InitRefresh = true;

        // 재설정 시간
        _expireTimeToday = System.DateTime.Now.AddSeconds(remainTime_Today);        

        // 대기 해제
        _waitReciveRefreshPacket = false;

        // 초기화
        foreach (var item in achievemenDict)
        {
            item.Value.Clear();
        }
    }

    #endregion

    #region Func

    /// <summary>
    /// With nothing pending, it tells the notice flow that the QuestComplete notice is finished.
    /// Otherwise it sorts the pending entries by point, highest first, hands them to the alarm UI,
    /// and empties the list.
    /// </summary>
    private void CompletedAchievementAlarm()
    {
        if (0 == completedAchievementList.Count)
        {
            NoticeFlowManager.Instance.NoticeFinished(NoticeType.QuestComplete);
            return;
        }

        completedAchievementList.Sort(CompareFacebookFriendInfo);

        UI_QuestCompleteAlram completeUI = Singleton<UIManager>.Instance.GetOrCreateUI<UI_QuestCompleteAlram>("QuestCompleteAlram", false, true, null, true);

        if (null != completeUI)
            completeUI.AddAchievementInfo(completedAchievementList);

        completedAchievementList.Clear();
    }

    /// <summary>
    /// Compares against the device's local clock, so the expiry is judged on local time rather than
    /// server time.
    /// </summary>
    public bool IsExpireTime_Today()
    {        
        return _expireTimeToday <= System.DateTime.Now;
    }

    public void SetExpireTime(int remainTIme)
    {
        _expireTimeToday = System.DateTime.Now.AddSeconds(remainTIme);        
    }

    /// <summary>
    /// Returns false as soon as any daily entry is complete but not yet rewarded. Entries still in
    /// progress never make it false, and an empty list returns true.
    /// </summary>
    public bool IsDailyTask_AllComplete()
    {
        for (int i = 0; i < dailyList.Count; ++i)
        {
            if (dailyList[i].IsCanReciveReward())
                return false;
        }

        return true;
    }

    // 일일임무가 모두 완료되었는지 체크하는 함수
    public bool IsDailyTask_AllDone()
    {
        // A null or empty daily list counts as not done. Otherwise every entry must be complete,
        // whether or not its reward has been taken.
        if (null == dailyList ||
            0 >= dailyList.Count)
        {
            return false;
        }

        for (int i = 0; i < dailyList.Count; ++i)
        {
            if (false == dailyList[i].IsDone && false == dailyList[i].IsReward)
                return false;
        }

        return true;
    }

    /// <summary>
    /// Checks run in this order: completed, not already rewarded, then the scroll, gold and ruby
    /// caps. The first failure shows its own message and returns false, so the player sees at most
    /// one message.
    /// </summary>
    public bool CheckError(AchievementInfo info)
    {
        if (false == info.complete)
        {
            Singleton<UIManager>.Instance.AddInstantMessage(GameDataManager.Instance.textDataHandler.GetText(10108), 0f);
            return false;
        }

        if (true == info.reciveReward)
        {
            Singleton<UIManager>.Instance.AddInstantMessage(GameDataManager.Instance.textDataHandler.GetText(10109), 0f);
            return false;
        }

        if (false == CheckScroll(info))
        {
            return false;
        }

        if (false == CheckGold(info))
        {
            return false;
        }

        if (false == CheckRuby(info))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Applies only to Scroll rewards. When CheckMaxCurrency(Scroll, reward_Val1) fails, it shows a
    /// message box whose buttons call OnNotify_Ok and OnNotify_Cancel on this object.
    /// </summary>
    public bool CheckScroll(AchievementInfo info)
    {
        if (EAchieveRewardType.Scroll != info.scriptData.rewardType)
            return true;

        if (false == Singleton<PlayDataManager>.Instance.CheckMaxCurrency(ItemType.Scroll, info.scriptData.reward_Val1))
        {                        
            string itemName = GameDataManager.Instance.messageDataHandler.GetMessage(1554);
            Singleton<UIManager>.Instance.MessageBox(itemName, this.gameObject, "OnNotify_Ok", "OnNotify_Cancel", false);

            return false;
        }

        return true;
    }

    /// <summary>
    /// Applies only to Gold rewards. When CheckMaxCurrency rejects reward_Val1, it formats message
    /// 1603 with the gold item name and a currency constant, then shows it in a message box.
    /// </summary>
    public bool CheckGold(AchievementInfo info)
    {
        if (EAchieveRewardType.Gold != info.scriptData.rewardType)
            return true;

        if (false == Singleton<PlayDataManager>.Instance.CheckMaxCurrency(ItemType.Gold, info.scriptData.reward_Val1))
        {
            string itemName = GameDataManager.Instance.textDataHandler.GetText(5073); // 텍스트 번호
            string fmt = GameDataManager.Instance.messageDataHandler.GetMessage(1603); // 메세지 아이디

            string strMessage = string.Format(fmt, itemName, GameDataManager.Instance.GameConstant.constantData.Currency.MaxRuby);
            Singleton<UIManager>.Instance.MessageBox(strMessage, this.gameObject, "OnNotify_Ok", "OnNotify_Cancel", false);

            return false;
        }

        return true;
    }

    /// <summary>
    /// Same pattern as CheckGold, but for Ruby rewards, using the ruby item name.
    /// </summary>
    public bool CheckRuby(AchievementInfo info)
    {
        if (EAchieveRewardType.Ruby != info.scriptData.rewardType)
            return true;

        if (false == Singleton<PlayDataManager>.Instance.CheckMaxCurrency(ItemType.Ruby, info.scriptData.reward_Val1))
        {
            string itemName = GameDataManager.Instance.textDataHandler.GetText(5074); // 텍스트 번호
            string fmt = GameDataManager.Instance.messageDataHandler.GetMessage(1603); // 메세지 아이디

            string strMessage = string.Format(fmt, itemName, GameDataManager.Instance.GameConstant.constantData.Currency.MaxRuby);
            Singleton<UIManager>.Instance.MessageBox(strMessage, this.gameObject, "OnNotify_Ok", "OnNotify_Cancel", false);

            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns null for any id that Init did not add.
    /// </summary>
    public AchievementInfo FindAchievement(int id)
    {
        AchievementInfo info;

        if (false == achievemenDict.TryGetValue(id, out info))
            return null;

        return info;
    }

    /// <summary>
    /// For example, titleIndex 12 loads the path built from TitleIconName ending in "List012_Img".
    /// </summary>
    public Texture LoadPlayerTitleTxture(int titleIndex)
    {
        return Util.ResourceLoad<Texture>(ResourceType.Anything, string.Format(TitleIconName, titleIndex));
    }

    #endregion


    // Benzene
    private void BenzeneUnlock_Achievement(AchievementData data)
    {
        // Returns at once on iOS. Otherwise it needs both platform ids to be non-empty and the id
        // not yet recorded. On Android it calls Benzene.Instance.UnlockAchievement with googleID.
        // It then records the id whether or not any platform call was made, and schedules one save
        // 0.1 s later for any number of unlocks in that window.
        if (Util.IsPlatform_IOS())
            return;

        if (string.IsNullOrEmpty(data.googleID) || string.IsNullOrEmpty(data.appleID))
            return;

        if (true == unlockStorage.dictionary.ContainsKey(data.id))
            return;

        if (Util.IsPlatform_Andriod())
        {
            Benzene.Instance.UnlockAchievement(data.googleID);
        }
        else if (Util.IsPlatform_IOS())
        {
            Benzene.Instance.UnlockAchievement(data.appleID);
        }

        // 업적 해제 등록
        unlockStorage.dictionary.Add(data.id, true);

        if (false == IsInvoking("SaveUnlockStorage"))
            Invoke("SaveUnlockStorage", 0.1f);
    }

    /// <summary>
    /// Writes the whole unlock set under UnlockAchievementKey.
    /// </summary>
    private void SaveUnlockStorage()
    {
        if (null == unlockStorage)
            return;

        PlayerPrefsExtension.SetClass<UnlockAchieveStorage>(UnlockAchievementKey, unlockStorage);
    }


    /// <summary>
    /// Acts only on resume. If the expiry passed at least refreshDelay_RandomRange.y seconds ago
    /// and a delayed send is still waiting, it cancels that send and sends right away.
    /// </summary>
    void OnApplicationPause(bool isPaused)
    {
        if (true == isPaused)
            return;

        if (false == IsOverTime(TimeUtil.SubtractNowSec(_expireTimeToday, false)))
            return;

        if (true == IsInvoking("Send_RefreshAchievementList"))
        {
            // 실행했을때 초기화된 시간으로 다시 갱신 됨.
            // 응답을 받지 못했으면 다시 보냄
            // 서버에 이미 보내져서 응답대기중일 수 있음(1~2회)
            CancelInvoke("Send_RefreshAchievementList");
            Send_RefreshAchievementList();
        }
    }

    /// <summary>
    /// A positive remaining time means not over. Otherwise the result is true when the overshoot
    /// reaches y. With y = 80, -100 gives true and -30 gives false.
    /// </summary>
    bool IsOverTime(double remainTimeSec)
    {
        // 시간이 남아있다. false
        if (0 < remainTimeSec)
            return false;

        // 지연 랜덤 시간을 초과 했다. true
        return refreshDelay_RandomRange.y <= MathUtil.Abs(remainTimeSec);
    }

    /// <summary>
    /// Stops the pending timeout and save timers so they do not fire after the component is gone.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        CancelInvoke("WaitPacketFlagClear");
        CancelInvoke("SaveUnlockStorage");
    }

    /// <summary>
    /// Comparison for List.Sort that puts higher point values first and treats equal points as
    /// equal. Because List.Sort is unstable, the order of equal entries is not kept.
    /// </summary>
    public static int CompareFacebookFriendInfo(AchievementInfo value_l, AchievementInfo value_r)
    {
        if (value_l.scriptData.point < value_r.scriptData.point)
            return 1;
        if (value_l.scriptData.point > value_r.scriptData.point)
            return -1;

        return 0;
    }

    /// <summary>
    /// Replaces achievementList with count copies of script row 171, given ids 1000+i. These
    /// entries are never added to achievemenDict, so FindAchievement cannot find them. Each is its
    /// own Head, so FindLastInfo returns the entry itself.
    /// </summary>
    public void CreateFake_AchievementInfo(int count)
    {
        achievementList.Clear();

        var scriptData = GameDataManager.Instance.achievementDataHandler.GetData(171);

        for (int i = 0; i < count; ++i)
        {
            AchievementInfo info = new AchievementInfo();

            info.Head = info;
            info.scriptData = new AchievementData();
            info.scriptData.id              = 1000 + i;
            info.scriptData.category        = scriptData.category;
            info.scriptData.nameID          = scriptData.nameID;
            info.scriptData.nameLink        = scriptData.nameLink;
            info.scriptData.type            = scriptData.type;
            info.scriptData.gruopStep       = scriptData.gruopStep;
            info.scriptData.comparisonType  = scriptData.comparisonType;
            info.scriptData.comparisonValue = scriptData.comparisonValue;
            info.scriptData.Type_Val1       = scriptData.Type_Val1;
            info.scriptData.Type_Val2       = scriptData.Type_Val2;
            info.scriptData.IconName        = scriptData.IconName;
            info.scriptData.rewardType      = scriptData.rewardType;
            info.scriptData.reward_Val1     = scriptData.reward_Val1;
            info.scriptData.reward_Val2     = scriptData.reward_Val2;
            info.scriptData.point           = scriptData.point;
            info.scriptData.explanationID   = scriptData.explanationID;
            info.scriptData.explanationLink = scriptData.explanationLink;
            info.scriptData.activation      = scriptData.activation;

            achievementList.Add(info);
        }
    }
}
