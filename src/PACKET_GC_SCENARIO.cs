/// <summary>
/// Declares the request and response bodies of scenario packets. Each request derives from
/// cClientReqBasePacketBody and each response from cClientResBasePacketBody, paired by name for the
/// random box item, in-game purchase, bonus soldier call, stage finish and clearing result mark
/// reward. Every response carries a resultCode. The purchase, bonus soldier and finish responses
/// also return itemTutorialStep, and the purchase and bonus soldier responses return finalRuby.
/// </summary>
public class cCG_SCENARIO_GAINED_ITEM_FROM_RANDOM_BOX_REQ : cClientReqBasePacketBody
{
}

public class cGC_SCENARIO_GAINED_ITEM_FROM_RANDOM_BOX_RES : cClientResBasePacketBody
{
    public int resultCode;
}

public class cCG_SCENARIO_PURCHASE_ITEM_IN_GAME_REQ : cClientReqBasePacketBody
{
    /// <summary>
    /// The purchase, bonus soldier and stage finish requests all begin with these same three
    /// fields.
    /// </summary>
    public int usedFreeItemGuid;
    public int gainedItemGuidFromRandomBoxSoFar;
    public int[] kioskItemCountList; // 인게임 구매 아이템
    public int kioskGuid;
}

public class cGC_SCENARIO_PURCHASE_ITEM_IN_GAME_RES : cClientResBasePacketBody
{
    public int resultCode;

    public int itemTutorialStep;

    public long finalRuby;
    public cScenarioInventoryInfo finalScenarioInventoryInfo;
}

public class cCG_SCENARIO_CALL_BONUS_SOLDIER_REQ : cClientReqBasePacketBody
{
    public int usedFreeItemGuid;
    public int gainedItemGuidFromRandomBoxSoFar;
    public int[] kioskItemCountList; // 인게임 구매 아이템
}

public class cGC_SCENARIO_CALL_BONUS_SOLDIER_RES : cClientResBasePacketBody
{
    public int resultCode;
    public int itemTutorialStep;
    public int gainedBonusSoldierCount;

    public long finalRuby;
}

public class cCG_SCENARIO_FINISH_STAGE_REQ : cClientReqBasePacketBody
{
    public int usedFreeItemGuid;
    public int gainedItemGuidFromRandomBoxSoFar;
    public int[] kioskItemCountList; // 인게임 구매 아이템

    /// <summary>
    /// Counters reported when a stage ends; the response sends score and clearingType back.
    /// </summary>
    public int score;
    public int clearConditionParameter;
    public int clearingType;
    public int survivedSoldierCount;
    public int waitingSoldierCount;
    public int bonusSoldierPopUpCount;
    public int killedEnemyCount;
    public int escapedCount;
    public int usedStrongSoldierCount;
}

public class cGC_SCENARIO_FINISH_STAGE_RES : cClientResBasePacketBody
{
    public int resultCode;
    public int itemTutorialStep;

    public int score;
    public int clearingType;
    public short finalScroll;
    public int remainingTimeForNextScrollInSecs;
    public short losingStreak;
    public short challengeCount;

    // 다음 스테이지에 대한 정보
    public int newMinPower;
    public int newMaxPower;
    public int newStartPower;

    // 무료아이템 포인트
    public int finalFreeItemPoint;

    // 스테이지 해금 관련
    public int newlyUnlockedStageGuid;
    public int newlyUnlockedStageMinPower;
    public int newlyUnlockedStageMaxPower;
    public int newlyUnlockedStageStartPower;

    public cScenarioInventoryInfo finalScenarioInventoryInfo;

    public bool isBossDeckChanged;

    public cCastleDefenseUnit[] gainedUnitList;

    public cItemInfo[] itemRewardListForDisplay;

    /// <summary>
    /// newRank arrives together with the friend list in its final sorted order and the user indexes
    /// listed as victims.
    /// </summary>
    public int newRank;
    public cFacebookFriendInfo[] finalSortedFacebookFriendInfoList;
    public long[] victimFriendUserIdxList;
}

public class cCG_SCENARIO_GET_REWARD_BY_CLEARING_RESULT_MARK_REQ : cClientReqBasePacketBody
{
    public int themeGuid;
    public int rewardOrderNumber;
}

public class cGC_SCENARIO_GET_REWARD_BY_CLEARING_RESULT_MARK_RES : cClientResBasePacketBody
{
    public int resultCode;
    public cItemInfo[] rewardItemInfoList;
}
