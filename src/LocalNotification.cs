/*
 * Local notification ids starting at 100001, and a parallel reserved-type enum starting at 1.
 */
using UnityEngine;

public enum LocalNotificationType
{
    LN_FullScroll = 100001,
    LN_FullSword,
    LN_ThemeUnsealed,
    LN_CastleDefenseCloseBefore10min,
    LN_ScoreChallengeCloseBefore10min,
}

/// <summary>
/// Listed in the same order as the ids above, so each value is its id minus 100000; FullScroll is 1
/// for 100001.
/// </summary>
public enum LocalNotificationReservedType
{
    FullScroll = 1,
    FullSword = 2,
    ThemeUnsealed = 3,
    CastleDefenseCloseBefore10min = 4,
    ScoreChallengeCloseBefore10min = 5,
}
