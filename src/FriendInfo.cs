/*
 * Caches friend-related server responses and answers queries over them: which Facebook friends
 * have reached a stage, who scored on a stage, and whether any friends or friend news exist. A
 * null response means no data, and several queries then return null rather than an empty list.
 * SortScenarioRanking builds a ranking of Facebook or scenario friends plus the local player,
 * ordered by highest score descending. It stores the result in a private list that
 * GetScenarioRankList rebuilds only when that list holds at most one entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ProjectA;

public class FriendInfo
{
    public cGC_FACEBOOK_FRIEND_LIST_RES facebookFriendListRes = null;
    public cGC_GAME_FRIEND_LIST_RES gameFriendListRes = null;
    public cGC_GAME_FRIEND_SEND_GIFT_RES gameFriendSendGiftRes = null;
    public cGC_GAME_FRIEND_GET_RECOMMENDED_FRIEND_LIST_RES gameFriendGetRecommendedFriendListRes = null;
    public cGC_GAME_FRIEND_REMOVE_RES gameFriendRemoveRes = null;
    public cScenarioFriendInfoExtend[] scenarioFriendList = null;
    public cGC_GAME_FRIEND_REQUEST_RES gameFriendRequestRes = null;
    public List<long> gameFriendRejectList = new List<long>();
    public List<long> gameFriendRequestSentTargetList = new List<long>();

    /// <summary>
    /// Pairs a friend with that friend's highest score on the queried stage.
    /// </summary>
    public class FriendClearInfo
    {
        public cFacebookFriendInfo friendInfo;
        public int highScore;
    }

    /// <summary>
    /// 스테이지 오픈 시 플레이한 친구 리스트
    /// </summary>
    public List<cFacebookFriendInfo> GetStageArrivedFriends(int stageOrderID)
    {
        // Null means no friend data, as opposed to the empty list returned when no friend matches.
        if (facebookFriendListRes == null || facebookFriendListRes.facebookFriendInfoList == null)
            return null;

        int stageCount = Singleton<GameDataManager>.Instance.ClientConstant.constantData.Scenario.StageCount;

        List<cFacebookFriendInfo> friends = new List<cFacebookFriendInfo>();
        foreach (var item in facebookFriendListRes.facebookFriendInfoList)
        {
            if (item == null)
                continue;
            // A friend's current stage is one past the last stage, capped at stageCount. Example:
            // stageCount 100 and lastStageOrderNumber 100 give min(101, 100) = 100, so friends who
            // finished the last stage still show there.
            if (Mathf.Min(item.lastStageOrderNumber + 1, stageCount) == stageOrderID)
                friends.Add(item);
        }
        return friends;
    }

    /// <summary>
    /// 스테이지 오픈 상태에서 클리어된 친구 리스트(플레이한 친구도 포함됨. 단, 스코어가 1 이상이어야 함)
    /// </summary>
    public List<FriendClearInfo> GetStageClearedFriends(int stageId)
    {
        if (facebookFriendListRes == null || facebookFriendListRes.facebookFriendInfoList == null)
            return null;

        List<FriendClearInfo> stageClearedFriends = new List<FriendClearInfo>();
        foreach (var friend in facebookFriendListRes.facebookFriendInfoList)
        {
            if (friend == null)
                continue;
            // Matches by stage guid, not by order number as GetStageArrivedFriends does, and
            // expects each friend's unlockedStageInfoList to be non-null.
            foreach (var arriveStageId in friend.unlockedStageInfoList)
            {
                // A zero score counts as unlocked but not cleared; the break keeps one entry per
                // friend.
                if (arriveStageId.stageGuid == stageId && arriveStageId.highestScore > 0)
                {
                    FriendClearInfo info = new FriendClearInfo();
                    info.friendInfo = friend;
                    info.highScore = arriveStageId.highestScore;
                    stageClearedFriends.Add(info);
                    break;
                }
            }
        }

        // No match also yields null, so callers test for null, not for an empty list.
        if (stageClearedFriends.Count == 0)
            return null;

        return stageClearedFriends;
    }

    public bool HasFriend()
    {
        // No source at all means no friends.
        if (facebookFriendListRes == null && scenarioFriendList == null)
            return false;

        // A Facebook response with a null or empty list, or an empty scenario array, makes the
        // result false even if the other source has friends.
        if (facebookFriendListRes != null && facebookFriendListRes.facebookFriendInfoList.IsNullOrEmpty())
            return false;

        if (scenarioFriendList != null && scenarioFriendList.Length == 0)
            return false;

        return true;
    }

    public bool HasFriendNews()
    {
        if (facebookFriendListRes == null)
            return false;

        if (facebookFriendListRes.facebookFriendInfoList.IsNullOrEmpty())
            return false;

        for (int i = 0, count = facebookFriendListRes.facebookFriendInfoList.Length; i < count; ++i)
        {
            var friendInfo = facebookFriendListRes.facebookFriendInfoList[i];

            if (friendInfo == null)
                continue;

            var socialNotice = friendInfo.socialNotice;

            if (socialNotice == null)
                continue;

            // Returns true at the first Facebook friend with a nonzero noticeType; null friends
            // and null notices are skipped.
            if (socialNotice.noticeType != 0)
                return true;
        }

        return false;
    }

    #region Scenario Friend

    public class ScenarioRankData
    {
        public long userIdx;
        public cFacebookFriendInfo facebookFriend;
        public cScenarioFriendInfoExtend scenarioFriend;
        public int highestScore;
        public int rank;
    }

    /// <summary>
    /// Cached ranking, filled only by SortScenarioRanking; after each build it includes the local
    /// player's entry.
    /// </summary>
    private List<ScenarioRankData> _scenarioRankList = new List<ScenarioRankData>();

    /// <summary>
    /// 랭크 소트
    /// </summary>
    public void SortScenarioRanking()
    {
        // 모두의 전승 친구 데이타
        _scenarioRankList.Clear();
        // Null Facebook entries are skipped; scenario entries are added as they are.
        if (facebookFriendListRes != null && facebookFriendListRes.facebookFriendInfoList != null)
        {
            for (int i = 0; i < facebookFriendListRes.facebookFriendInfoList.Length; i++)
            {
                if (facebookFriendListRes.facebookFriendInfoList[i] == null)
                    continue;
                ScenarioRankData data = new ScenarioRankData();
                data.facebookFriend = facebookFriendListRes.facebookFriendInfoList[i];
                data.highestScore = data.facebookFriend.totalHighestScore;
                data.userIdx = data.facebookFriend.userIdx;
                _scenarioRankList.Add(data);
            }
        }
        if (scenarioFriendList != null)
        {
            for (int i = 0; i < scenarioFriendList.Length; i++)
            {
                ScenarioRankData data = new ScenarioRankData();
                data.scenarioFriend = scenarioFriendList[i];
                data.highestScore = data.scenarioFriend.highScore;
                data.userIdx = data.scenarioFriend.friendInfo.userIdx;
                _scenarioRankList.Add(data);
            }
        }

        // 자신의 정보를 추가한다.
        ScenarioRankData myRankingData = new ScenarioRankData();
        _scenarioRankList.Add(myRankingData);
        if (facebookFriendListRes != null)
        {
            cFacebookFriendInfo me = new cFacebookFriendInfo();
            me.totalClearingResultMark = Singleton<PlayDataManager>.Instance.UserData.GetStageClearedTotalStarCount();
            me.userIdx = Singleton<PlayDataManager>.Instance.userIdx;
            me.nickname = string.IsNullOrEmpty(Singleton<PlayDataManager>.Instance.UserData.nickname) ? Singleton<PlayDataManager>.Instance.UserData.playerName : Singleton<PlayDataManager>.Instance.UserData.nickname;
            me.profilePicture = Singleton<PlayDataManager>.Instance.UserData.profilePicture;
            me.lastStageOrderNumber = Singleton<GameDataManager>.Instance.StageTable.GetStageOrderID(Singleton<PlayDataManager>.Instance.LatestUnlockedStage.stageGuid);
            me.totalHighestScore = 0;
            // The player's score is the sum of highestScore over every unlocked stage, the same
            // total the other branch computes.
            for (int i = 0; i < Singleton<PlayDataManager>.Instance.UserData.unlockedStageInfoArray.Length; ++i)
            {
                me.totalHighestScore += Singleton<PlayDataManager>.Instance.UserData.unlockedStageInfoArray[i].highestScore;
            }
            myRankingData.facebookFriend = me;
            myRankingData.highestScore = myRankingData.facebookFriend.totalHighestScore;
            myRankingData.userIdx = myRankingData.facebookFriend.userIdx;
        }
        else
        {
            cScenarioFriendInfoExtend me = new cScenarioFriendInfoExtend();
            me.friendInfo = new cScenarioFriendInfo();
            me.friendInfo.playerName = Singleton<PlayDataManager>.Instance.UserData.playerName;
            me.friendInfo.userIdx = Singleton<PlayDataManager>.Instance.userIdx;
            me.friendInfo.unlockedStageInfoList = new cScenarioFriendInfo_UnlockedStageInfo[0];
            me.friendInfo.userPortraitGuid = Singleton<PlayDataManager>.Instance.UserData.userPortraitId;
            int totalHighestValue = 0;
            for (int i = 0; i < Singleton<PlayDataManager>.Instance.UserData.unlockedStageInfoArray.Length; ++i)
            {
                totalHighestValue += Singleton<PlayDataManager>.Instance.UserData.unlockedStageInfoArray[i].highestScore;
            }
            me.highScore = totalHighestValue;
            myRankingData.scenarioFriend = me;
            myRankingData.highestScore = totalHighestValue;
            myRankingData.userIdx = me.friendInfo.userIdx;
        }

        // SortByRanking orders by highestScore descending; List.Sort is not stable, so equal
        // scores may come out in any order.
        _scenarioRankList.Sort(SortByRanking);

        // Ranks follow position, so ties still get distinct ranks. Example: scores 500, 300, 300
        // get ranks 1, 2, 3.
        for (int i = 0; i < _scenarioRankList.Count; i++)
        {
            _scenarioRankList[i].rank = i + 1;
        }
    }

    public List<ScenarioRankData> GetScenarioRankList()
    {
        // A built list always holds the player, so a count of 0 or 1 means it was never built or
        // no friends were found. Otherwise the cached list itself is returned without re-sorting.
        if (1 >= _scenarioRankList.Count)
            SortScenarioRanking();

        return _scenarioRankList;
    }

    int SortByRanking(ScenarioRankData rank1, ScenarioRankData rank2)
    {
        // The arguments are compared in reverse so higher scores sort first.
        return rank2.highestScore.CompareTo(rank1.highestScore);
    }

    #endregion

    // 요청한 친구 리스트 페이지 카운트(>=1)
    public int requestScrollCount = 0;

    public float lastFbFriendListReceivedTime = 0.0f;
    public float lastGameFriendListReceivedTime = 0.0f;
}
