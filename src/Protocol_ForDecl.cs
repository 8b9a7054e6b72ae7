/*
 * Declares plain data records for the game protocol: unlocked stages, items, pushes, achievements,
 * friends, social notices, cheats, config pairs, castle-defense units and rankings, gacha and
 * gamble rewards, and boss rankings, decks and rewards. The records hold public fields only and
 * nest through arrays or single members, for example cFacebookFriendInfo holding per-stage entries
 * and a notice. Several declare a Size constant. cCastleDefenseUnit alone adds behaviour, a copy
 * of its fields from another instance.
 */
using UnityEngine;

public class cUnlockedStageInfo
{
	/// <summary>
	/// Size matches the sum of the field widths: seven ints at 4 plus two shorts at 2 gives 28 + 4
	/// = 32.
	/// </summary>
	public const int Size = 32;
	public int stageGuid;
	public int bestClearingTypeEver;
	public int highestScore;
	public short losingStreak;
	public short challengeCount;
	public int minPower;
	public int maxPower;
	public int startPower;
	public int freeItemPoint;
}
public class cItemInfo
{
	public const int Size = 8;
	public int itemGuid;
	public int itemCount;
}
public class cPushInfo
{
	public const int Size = 8;
	public int pushType;
	public int pushValue;
}
public class cScenarioInventoryInfo
{
	public const int Size = 8;
	/// <summary>
	/// The whole inventory is this one array of item/count pairs; cGC_BOSS_FINISH_ATTACK_RES sends
	/// it as finalInventoryInfo.
	/// </summary>
	public cItemInfo[] scenarioItemInfoList;
}
public class cAchievementInfo
{
	/// <summary>
	/// 18 matches two ints (8), two one-byte bools (2) and a long (8).
	/// </summary>
	public const int Size = 18;
	public int achievementGuid;
	public int achievementValue;
	public bool bDone;
	public bool bRewarded;
	public long timeAchievementRewarded;
}
public class cFacebookFriendInfo_UnlockedStageInfo
{
	public int stageGuid;
	public int highestScore;
}
public class cSocialNoticeInfo
{
	public int noticeType;
	public long noticeValue;
	public long noticeValue2;
}
public class cFacebookFriendCastleDefenseInfo
{
	public long userIdx;
	public long castleDefenseRank;
	public long castleDefenseGlobalRank;
	public long castleDefenseRankScore;
	public int castleDefenseGrade;
	public int castleDefenseWave;
}
public class cFacebookFriendInfo
{
	public const int Size = 380;
	public long userIdx;
	public string nickname;
	public string profilePicture;
	public int userPortraitGuid;
	public int lastStageOrderNumber;
	public int totalClearingResultMark;
	public int remainingSecsForSendingGift;
	public int remainingSecsForRequestingScroll;
	public int totalHighestScore;
	/// <summary>
	/// Each entry pairs a stage guid with the best score on it, the same shape as
	/// cScenarioFriendInfo_UnlockedStageInfo.
	/// </summary>
	public cFacebookFriendInfo_UnlockedStageInfo[] unlockedStageInfoList;
	public cSocialNoticeInfo socialNotice;
}
public class cGameFriendInfo
{
	public const int Size = 84;
	public long userIdx;
	public string playerName;
	public int portraitGuid;
	public int totalClearingResultMark;
	public int remainingSecsForSendingGift;
}
public class cScenarioFriendInfo_UnlockedStageInfo
{
	public int stageGuid;
	public int highestScore;
}
public class cScenarioFriendInfo
{
	public const int Size = 84;
	public long userIdx;
	public string playerName;
	public int userPortraitGuid;
	public cScenarioFriendInfo_UnlockedStageInfo[] unlockedStageInfoList;
}
public class cGameCheatInfo
{
	public long ruby;
	public short scroll;
	public int defSword;
	public int bossTicket;
	public int stage;
	public int gachaFreeTicket;
	public bool bResetGachaTicketUseTime;
	public int testMailCount;
	public int itemTutorialStep;
	public int achievement_no;
	public int achievement_value;
	public bool bClearAchievementAll;
	public bool bSetAchievementAll;
	public long pushUserNo;
	public bool bRemoveAccount;
	public bool bRankingReset;
	public bool bFriendReset;
	public bool bResetMailGiftTime;
	public long[] facebookUserIdxs;
	public string item_info;
	public string unit_level_info;
	public int defUnitAllCount;
	public bool bSetDefenseRewardFlag;
}
public class cRevisionConfigInfo
{
	public string name;
	public string value;
}
public class cCastleDefenseUserRanking
{
	public long userIdx;
	public long ranking;
	public string playerName;
	public long score;
	public int grade;
}
public class cCastleDefenseUnit
{
	/// <summary>
	/// 20 matches four ints (16) plus two shorts (4).
	/// </summary>
	public const int Size = 20;
	public int unitNo;
	public int unitType;
	public short level;
	public short levelMax;
	public int exp;
	public int slot;
	/// <summary>
	/// Overwrites each of the six fields with src's values, so the existing object can be updated
	/// in place; src must be non-null or a NullReferenceException is thrown.
	/// </summary>
	public void CopyFrom(cCastleDefenseUnit src)
	{
		unitNo = src.unitNo;
		unitType = src.unitType;
		level = src.level;
		levelMax = src.levelMax;
		exp = src.exp;
		slot = src.slot;
	}
}
public class cCastleDefenseUnitSlot
{
	public int unitNo;
	public int slot;
}
public class cCastleDefenseBarracksInfo
{
	/// <summary>
	/// The barracks is only a unit array; slot assignments live on each unit's slot field.
	/// </summary>
	public cCastleDefenseUnit[] unitList;
}
public class cDefLeagueMember
{
	public long userIdx;
	public string playerName;
	public long rank;
	public int wave;
	public long score;
	public int userPortraitGuid;
}
public class cGachaItemInfo
{
	public const int Size = 8;
	public int itemNo;
	public int itemCount;
}
public class cGambleRewardGroupInfo
{
	/// <summary>
	/// 28 matches three ints (12) and two longs (16).
	/// </summary>
	public const int Size = 28;
	public int percent;
	public long score;
	public long ruby;
	public int itemGuid;
	public int itemCount;
}
public class cBossRankingUserInfo
{
	public long userIdx;
	public string playerName;
	public int userPortraitGuid;
	public long ranking;
	public int clearTime;
}
public class cBossDeckUnitInfo
{
	public const int Size = 8;
	public int unitNo;
	public int slot;
}
public class cBossRewardGroupInfo
{
	public const int Size = 8;
	public int percentage;
	/// <summary>
	/// Holds a clear time in milliseconds, the same unit as the boss attack packets.
	/// </summary>
	public int clearTimeInMillisecs;
}
