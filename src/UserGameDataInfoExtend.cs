/*
 * Extends the user data record with tutorial-aware reads, cached stage totals, theme ordering and
 * change notifications. playerGold and GetScenarioItemInfoList switch to the tutorial gold and
 * inventory while TutorialManager reports the tutorial inventory as enabled. Invalidate recomputes
 * star totals and the sorted themes, then notifies ruby listeners and updates the scroll manager.
 * The setters for ruby, inventory and push state fire the matching listener after writing. A small
 * class at the end sums a friend's highest scores over the unlocked stages.
 */
using System;
using UnityEngine;

public class UserGameDataInfoExtend : UserGameDataInfo
{
    public delegate void OnChangedLong(long newValue);

    public delegate void OnChangedVoid();

    /// <summary>
    /// Seconds in a minute, an hour and a day.
    /// </summary>
    private const int min = 60;
    private const int hour = 3600;
    private const int day = 86400;

    // 유저 닉네임
    public string nickname;
    // 프로필 사진
    public string profilePicture;

    // 튜토리얼 연동
    public long tutorialGold = 0;
    public long tutorialRuby = 0;

    // 인벤토리
    public cItemInfo[] tutorialScenarioInventory;

    public bool openingMoviePlayed = false;

    public int scenarioStarCount = 0;               // 스테이지 별 개수 총합
    public int scenarioTotalScore = 0;              // 스테이지 점수 총합

    private ThemeData[] _themeDataArray;

    public OnChangedLong OnChangedRubyListenter;
    public OnChangedLong OnChangedQuestPointListenter;
    public Action<ePushSlot, bool> OnChangePushStateListenter;
    public Action OnChangeInventory;

    // Totalscore 같은 경우는 데이터가 잘못되거나 삭제될 수 있다. 잘못 계산할 수 있기 때문에 별점 총합 캐쉬
    public int _stageClearedTotalStarCount = 0;


    public UserGameDataInfoExtend()
        : base()
    {
        // Starts with an empty inventory object, so SetScenarioItemList and GetScenarioItemInfo
        // have an object to work on before SetScenarioInventory is called.
        this.scenarioInventoryInfo = new cScenarioInventoryInfo();
    }

    public long playerGold
    {
        get
        {
            // While the tutorial inventory is enabled, the tutorial balance replaces the real gold
            // field.
            if (Singleton<TutorialManager>.Instance.TutorialInventoryEnable)
            {
                return tutorialGold;
            }
            else
            {
                return gold;
            }
        }
    }

    public int GetClearGrade(int stageId)
    {
        if (this.unlockedStageInfoArray == null)
            return 0;

        // Returns the best clearing type of the first entry for the stage, or 0 if there is none;
        // UpdateUnlockedStageMetaData sums this same value as stars.
        foreach (var unlockedStageInfo in this.unlockedStageInfoArray)
        {
            if (stageId.Equals(unlockedStageInfo.stageGuid))
            {
                return unlockedStageInfo.bestClearingTypeEver;
            }
        }

        return 0;
    }

    /// <summary>
    /// Stage totals come first, then theme sorting, then the ruby listeners, and the scroll update
    /// runs last.
    /// </summary>
    public void Invalidate()
    {
        UpdateStageClearedStartCount();
        UpdateUnlockedStageMetaData();

        SortThemeData();

        InvalidateRuby();

        // UserGameDataInfoExtend Invalidate needs update related with stages.
        Singleton<ScrollManager>.Instance.UpdateScroll();
    }

    public void InvalidateRuby()
    {
        if (OnChangedRubyListenter != null)
        {
            OnChangedRubyListenter(this.ruby);
        }
    }

    public void InvalidatePushState(ePushSlot pushType, bool active)
    {
        if (OnChangePushStateListenter != null)
        {
            OnChangePushStateListenter(pushType, active);
        }
    }

    private void SortThemeData()
    {
        // The array is rebuilt from ThemeTable on every call, then sorted ascending by themeOrder.
        // Example: orders 3, 1, 2 come out as 1, 2, 3. Array.Sort is not stable, so ties may come
        // out in any order.
        _themeDataArray = new ThemeData[Singleton<GameDataManager>.Instance.ThemeTable.GetCount()];

        for (int i = 0; i < Singleton<GameDataManager>.Instance.ThemeTable.GetCount(); ++i)
        {
            this._themeDataArray[i] = Singleton<GameDataManager>.Instance.ThemeTable.GetThemeDataByIndex(i);
        }

        Array.Sort(_themeDataArray, CompareThemeOrder);
    }

    public int CompareThemeOrder(ThemeData data1, ThemeData data2)
    {
        return data1.themeOrder.CompareTo(data2.themeOrder);
    }

    void UpdateStageClearedStartCount()
    {
        scenarioStarCount = Singleton<PlayDataManager>.Instance.GetClearedStarCount();
    }

    void UpdateUnlockedStageMetaData()
    {
        if (this.unlockedStageInfoArray == null)
            return;

        // The reset happens only after the null check, so a null array keeps the previous total.
        // Example: best clearing types 3, 2 and 1 give a total of 6.
        _stageClearedTotalStarCount = 0;
        foreach (var unlockedStageInfo in this.unlockedStageInfoArray)
        {
            _stageClearedTotalStarCount += unlockedStageInfo.bestClearingTypeEver;
        }
    }

    public int GetStageClearedTotalStarCount()
    {
        return _stageClearedTotalStarCount;
    }

    public int GetLastClearStageOrderID()
    {
        if (this.unlockedStageInfoArray.IsNullOrEmpty())
            return 1;

        var dataHandler = Singleton<GameDataManager>.Instance.StageTable;
        if (dataHandler == null)
            return 1;

        // Example: unlocked stages with orderIds 4, 7 and 2 give 7. Stages missing from StageTable
        // are skipped, and if all of them are missing, maxOrderId reaches Util.Clamp still at
        // int.MinValue.
        int maxOrderId = int.MinValue;
        for (int i = 0; i < this.unlockedStageInfoArray.Length; i++)
        {
            var stageData = dataHandler.GetStageData(this.unlockedStageInfoArray[i].stageGuid);
            if (stageData == null)
                continue;

            maxOrderId = Mathf.Max(maxOrderId, stageData.orderId);
        }

        return ProjectA.Util.Clamp(maxOrderId, 1);
    }

    public void SetRuby(long newRuby)
    {
        ruby = newRuby;
        InvalidateRuby();
    }

    /// <summary>
    /// 아이템을 보유하고 있는 여부
    /// </summary>
    /// <param name="itemGuid"></param>
    public bool HasScenarioItem(int itemGuid)
    {
        // Goes through FindItem, so it follows the tutorial inventory when that is enabled; a
        // count of zero or less returns false.
        cItemInfo foundItem = FindItem(itemGuid);
        if (foundItem == null)
            return false;

        return foundItem.itemCount > 0;
    }

    public void SetScenarioInventory(cScenarioInventoryInfo inventoryInfo)
    {
        this.scenarioInventoryInfo = inventoryInfo;

        if (this.OnChangeInventory != null)
            this.OnChangeInventory();
    }

    public void SetScenarioItemList(cItemInfo[] itemArray)
    {
        // Replaces the item array inside the current inventory object rather than the object
        // itself; the tutorial inventory is left unchanged.
        this.scenarioInventoryInfo.scenarioItemInfoList = itemArray;

        if (this.OnChangeInventory != null)
            this.OnChangeInventory();
    }

    public void SetScenarioItem(int itemGuid, int count)
    {
        // Unknown guids are ignored and OnChangeInventory is not raised. While the tutorial
        // inventory is enabled, FindItem searches that inventory, so the count is written there.
        cItemInfo item = FindItem(itemGuid);
        if (item == null)
            return;

        item.itemCount = count;

        if (this.OnChangeInventory != null)
            this.OnChangeInventory();
    }

    public int GetScenarioItemCount(int itemGuid)
    {
        cItemInfo item = FindItem(itemGuid);
        if (item == null)
            return 0;

        return item.itemCount;
    }

    /// <summary>
    /// 아이템 찾기
    /// </summary>
    /// <param name="itemGuid"></param>
    public cItemInfo FindItem(int itemGuid)
    {
        // Skips null entries and returns the first item with a matching guid.
        foreach (var item in GetScenarioItemInfoList())
        {
            if (item == null)
                continue;

            if (item.itemGuid != itemGuid)
                continue;

            return item;
        }

        return null;
    }

    /// <summary>
    /// 푸쉬 상태 확인
    /// </summary>
    /// <param name="pushType"></param>
    public bool IsPush(ePushSlot pushType)
    {
        if (pushList != null)
        {
            for (int i = 0; i < pushList.Length; ++i)
            {
                if (pushList[i].pushType != (int)pushType)
                {
                    continue;
                }

                // Only the first entry of the slot type decides the result: a value of 1 is on,
                // and any other value is off.
                return pushList[i].pushValue == 1 ? true : false;
            }
        }

        return false;
    }

    /// <summary>
    /// 푸쉬 컨텐츠 셋 상태 확인
    /// 1보다 작을 경우 해당하지 않는 코드
    /// </summary>
    /// <param name="pushType"></param>
    public bool IsPushContent(ePushSlot pushType)
    {
        // The PushSlot_Use entry acts as a master switch; when it is off, every content slot reads
        // as off.
        if (!IsPush(ePushSlot.PushSlot_Use))
        {
            return false;
        }

        return IsPush(pushType);
    }

    /// <summary>
    /// 푸쉬 정보 갱신
    /// </summary>
    /// <param name="pushType"></param>
    /// <param name="value"></param>
    public void SetPush(ePushSlot pushType, int value)
    {
        // Updates every entry of the slot type, not only the first. The listener is notified even
        // when no entry matched; a value of 2, for example, reports inactive.
        for (int i = 0; i < pushList.Length; ++i)
        {
            var push = pushList[i];

            if (push.pushType != (int)pushType)
            {
                continue;
            }

            push.pushValue = value;
        }

        // 유저 UI갱신
        bool active = value == 1 ? true : false;
        InvalidatePushState(pushType, active);
    }

    public cItemInfo[] GetScenarioItemInfoList()
    {
        if (Singleton<TutorialManager>.Instance.TutorialInventoryEnable)
        {
            return this.tutorialScenarioInventory;
        }
        else
        {
            return scenarioInventoryInfo.scenarioItemInfoList;
        }
    }

    public cItemInfo GetScenarioItemInfo(int itemId)
    {
        // Reads scenarioInventoryInfo directly whatever the tutorial state, unlike FindItem.
        for (int i = 0; i < scenarioInventoryInfo.scenarioItemInfoList.Length; i++)
        {
            if (itemId == scenarioInventoryInfo.scenarioItemInfoList[i].itemGuid)
                return scenarioInventoryInfo.scenarioItemInfoList[i];
        }

        return null;
    }

    /// <summary>
    /// 화폐 리턴
    /// </summary>
    /// <param name="itemType"></param>
    public long GetPlayerCurrency(ItemType itemType)
    {
        switch (itemType)
        {
        // Gold is read as the count of the scenario item whose guid is the Gold enum value, not
        // from the gold field.
        case ItemType.Gold: return this.GetScenarioItemCount((int)ItemType.Gold);
        case ItemType.Ruby: return this.ruby;
        case ItemType.Scroll: return Singleton<ScrollManager>.Instance.scroll;
        case ItemType.DefSword: return Singleton<CastleDefenseManager>.Instance.GetSword();
        }

        // Item types without a case return 0.
        return 0;
    }
}

public class cScenarioFriendInfoExtend
{
    public cScenarioFriendInfo friendInfo;
    public int highScore;

    /// <summary>
    /// Rebuilds the sum from zero on each call. Example: highest scores of 100 and 250 give a
    /// highScore of 350.
    /// </summary>
    public void UpdateHighScore()
    {
        this.highScore = 0;
        for (int i = 0; i < this.friendInfo.unlockedStageInfoList.Length; i++)
        {
            this.highScore += this.friendInfo.unlockedStageInfoList[i].highestScore;
        }
    }
}
