/*
 * Friend ranking popup with two tabs, achievement and scenario friend progress; pressing a tab
 * button leaves only that tab's GameObject active. The refresh control is visible only while
 * SnsConnectManager reports a connection, rechecked on Awake and in UpdateSns, which also forwards
 * the update to each tab that is active.
 */
using UnityEngine;


public class UI_FriendRanking : UIBase {
    public enum TabFriendRankingType
    {
        AchievementRanking = 0,
        ScenFriendProgressRanking,
    }

    public GameObject objectRefresh;
    public UITweener tweenRefreshAni;
    public UI_ArchievementRanking tabAchievementRanking;
    public UI_ScenFriendProgressRanking tabScenFriendProgressRanking;


    void Awake()
    {
        UpdateRefreshState();
    }

    void UpdateRefreshState()
    {
        bool connected = Singleton<SnsConnectManager>.Instance.IsConnected();
        // SetActive is called only when the shown state differs from the connection state.
        if (connected != objectRefresh.activeSelf)
        {
            objectRefresh.SetActive(connected);
        }
    }

    void TabFriendRanking(TabFriendRankingType type)
    {
        // Both tabs are hidden first so that exactly one stays active for either enum value.
        this.tabAchievementRanking.gameObject.SetActive(false);
        this.tabScenFriendProgressRanking.gameObject.SetActive(false);
        switch (type)
        {
            case TabFriendRankingType.AchievementRanking:
                this.tabAchievementRanking.gameObject.SetActive(true);
                break;
            case TabFriendRankingType.ScenFriendProgressRanking:
                this.tabScenFriendProgressRanking.gameObject.SetActive(true);
                break;
        }
    }

    public void OnTabAchievementRanking()
    {
        TabFriendRanking(TabFriendRankingType.AchievementRanking);
    }

    public void OnTabScenFriendProgressRanking()
    {
        TabFriendRanking(TabFriendRankingType.ScenFriendProgressRanking);
    }


    public void OnClose()
    { 
        Singleton<UIManager>.Instance.DestroyUI("FriendRanking");
    }

    public void UpdateSns()
    {
        UpdateRefreshState();
        if (this.tabAchievementRanking.gameObject.activeSelf)
        {
            this.tabAchievementRanking.UpdateSns();
        }
        if (this.tabScenFriendProgressRanking.gameObject.activeSelf)
        {
            this.tabScenFriendProgressRanking.UpdateSns();
        }
    }

    public void OnNotify_Refresh()
    {
        // Unlike OnRefreshFbFriends in the friend popup, no cooldown is applied before the refresh
        // request.
        Singleton<SnsConnectManager>.Instance.RefreshFriendList();
    }
}
