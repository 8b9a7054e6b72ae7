/// <summary>
/// Plain record of one user's game state: identity, level and experience, currencies, scroll and
/// sword timers, unlocked stages, achievements, league counters, push settings, content activation,
/// rewards, portrait and tutorial progress. scenarioInventoryInfo can be replaced only by this
/// class or its subclasses.
/// </summary>
public class UserGameDataInfo
{
    public long userIdx;
    public string playerName;
    public short level;
    public int accumulatedExp;
    public long gold;
    public long ruby;
    public short scroll;
    public int remainingTimeForNextScrollInSecs;
    public cUnlockedStageInfo[] unlockedStageInfoArray;
    public sbyte extendItemSlotCount;
    public cAchievementInfo[] AchievementInfoList;
    public int leagueParticipationCount;
    public int leagueQuittingCount;
    public ulong accumulatedOwningPercent;
    public long accumulatedRewardSoldierCount;
    public int accumulatedAttackingCellCount;
    public int defSword;
    public int remainingTimeForNextDefSwordInSecs;
    public bool hasLinkedToFacebook;
    public int waitingTimeForGainingGameFriendGiftInSecs;
    public bool bPushOn;
    public cPushInfo[] pushList;
    public int[] contentActivationList;
    public int[] scenarioBookRewardGuidList;
    public int userPortraitId;
    public int tutorialCompleteStageOrderId;

    public cScenarioInventoryInfo scenarioInventoryInfo { get; protected set; }
}
