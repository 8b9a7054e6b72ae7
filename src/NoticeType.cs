using UnityEngine;

/// <summary>
/// Notice kinds with explicit values 0 to 12, so inserting a member cannot renumber the existing
/// ones.
/// </summary>
public enum NoticeType
{
    GainedStar = 0,
    GainedStarMultiple = 1,
    QuestComplete = 2,
    GainedTitle = 3,
    RequestSnsConnect = 4,
    RequestStoreReview = 5,
	OpenCastleDefense = 6,
	DefHeroGain = 7,
    DefRequestMoveLobby = 8,
	OpenBossChallenge = 9,
	OpenScoreChallenge = 10,
    NextTheme = 11,
	LegionLevelUp = 12
}
