using System;
using UnityEngine;

public class GambleInfo
{
    /// <summary>
    /// Set when a settlement result is waiting to be processed.
    /// </summary>
    public bool needCal = false;
    public bool canPlay = false;

    public long rank;
    public long bestScore;
    public long bestRank;
    public long score;
    public long beforeRank;
    public long beforeRankScore;
    public long afterRank;
    public long afterRankScore;
    /// <summary>
    /// The percent fields are whole-number rank percentages before and after settlement.
    /// </summary>
    public int beforePercent;
    public int afterPercent;
    public bool bRenewalRecord;
    public int stageGuid;

    // 무한의 탑 시작하면 쌓이는 루비량
    public long accumulatedRuby;
    public long remainNextCalSecs;
    public long remainNextStartSecs;

    public long percent;

    // 누적 루비량(누적되서 보상)
    public long rewardRuby;

    // 보상 아이템 Guid
    public int rewardItemGuid = 0;

    // 보상 아이템 수량
    public int rewardItemCount = 0;

    // 참가 수 (ranking % 에 상관없이 이전 정산시점에 참여한 계수, cal전으로 집계되므로 잘못가는 현상은 없음)
    public long totalUserCount;
    public cGambleRewardGroupInfo[] groupList = null;

    public bool showGambleLobby = false;
}
