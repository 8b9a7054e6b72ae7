/*
 * Drives the castle defense league ranking screen. Awake subscribes to close-time updates and
 * ranking changes and hides the global menu. OnDestroy unsubscribes and shows the menu again. Each
 * ranking change reruns Refrsh, which reads the member list, league state and grade, fills the
 * grade labels and icon, sizes the virtual scroll list to the member count and finds the player's
 * own row. The scroll list then calls OnNotify_ChangeIndex for each row it shows, which fills the
 * slot from the member at that index and the grade's league data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UI_CastleDefenseRanking : UIBase
{
    public UIDraggablePanel scrollView;
    public GameObject objRefreshBtn;
    public GameObject objEmptyListTip;

    public UITexture textureLeagueGrade;
    public UIDigitalClock digitalClock;
    public UILabel labelLeagueLevel;
    public UILabel labelLeagueGrade;

    public UIListTargetHighlight targetHighlight;

    /// <summary>
    /// After Refrsh this is the same list object that the network data holds.
    /// </summary>
    private List<cDefLeagueMember> _leagueUserList = new List<cDefLeagueMember>();

    private LeagueState _leagueState;

    /// <summary>
    /// Index of the player's row, or -1 when the player is not in the list.
    /// </summary>
    private int _myIndex = -1;

    private bool _leagueGetReward;

    private DefLeagueData _defLeagueData;

    public override void Awake()
    {
        Singleton<CastleDefenseManager>.Instance.AddUpdateLeagueCloseTime(this.OnNotify_UpdateLeagueCloseTime);

        // The stored close time is applied right away instead of waiting for a notification.
        OnNotify_UpdateLeagueCloseTime(Singleton<CastleDefenseManager>.Instance.preLeagueCloseTime, Singleton<CastleDefenseManager>.Instance.preLeagueCalculationTime);

        // Removing the handler before adding it keeps a single subscription even if Awake runs
        // again on this component.
        Singleton<NetDataManager>.Instance.CastleDefense.OnChangeLeagueRanking -= this.OnNotify_ChangeLeagueInfo;
        Singleton<NetDataManager>.Instance.CastleDefense.OnChangeLeagueRanking += this.OnNotify_ChangeLeagueInfo;

        UIBase globalMenu = Singleton<UIManager>.Instance.GetUI("GlobalMenu");
        if (null != globalMenu)
        {
            globalMenu.gameObject.SetActive(false);
        }
    }

    private void Start()
    {
        Refrsh();
    }

    public void Refrsh()
    {
        _leagueUserList = Singleton<NetDataManager>.Instance.CastleDefense.leagueMemberList;

        _leagueState = Singleton<CastleDefenseManager>.Instance.leagueState;
        // In the Event or Close state, the refresh button is hidden and the clock is set to zero.
        if (_leagueState == LeagueState.Event || _leagueState == LeagueState.Close)
        {
            objRefreshBtn.SetActive(false);

            // 리그 종료까지 참가잔여시간
            digitalClock.SetValue(0L);
        }

        // The empty-list tip depends only on the state being None, not on the member count.
        bool isEmpty = (_leagueState == LeagueState.None);
        if (objEmptyListTip.activeSelf != isEmpty)
        {
            objEmptyListTip.SetActive(isEmpty);
        }

        int grade = Singleton<NetDataManager>.Instance.CastleDefense.leagueGrade;
        // A league grade of zero or less falls back to legionGrade, and the chosen grade selects
        // both the display data and _defLeagueData.
        if (grade <= 0)
            grade = Singleton<NetDataManager>.Instance.CastleDefense.legionGrade;
        
        CombatGradeData gradeData = Singleton<GameDataManager>.Instance.CombatGradeDataHandler.GetData(grade);

        if (gradeData != null){
            labelLeagueLevel.text = Singleton<GameDataManager>.Instance.textDataHandler.GetText(10314, gradeData.combatLevel);
            labelLeagueGrade.text = Singleton<GameDataManager>.Instance.textDataHandler.GetText(16204, gradeData.name, Singleton<NetDataManager>.Instance.CastleDefense.leagueCode);
            textureLeagueGrade.mainTexture = Singleton<GameDataManager>.Instance.iconTextureDataHandler.GetIconTexture(gradeData.icon);
        }

        _defLeagueData = Singleton<GameDataManager>.Instance.DefLeagueDataHandler.GetData(grade);

        scrollView.CellPaddingHeight = UIConfig_List.offsetHeight;
        // The list scrolls back to the top before it is re-initialised with the new count.
        scrollView.SetDragAmount(0f, 0f, false);
        scrollView.Init(_leagueUserList.Count, OnNotify_ChangeIndex);

        _myIndex = _leagueUserList.FindIndex((cDefLeagueMember info) =>
        {
            return info.userIdx == Singleton<PlayDataManager>.Instance.userIdx;
        });

        targetHighlight.enabled = false;
    }

    public void InitLeague(List<cDefLeagueMember> leagueMemberList)
    {
        // Nothing changes when IsNullOrEmpty holds. Otherwise the list is cleared and refilled in
        // order.
        if (leagueMemberList.IsNullOrEmpty() == true)
        {
            return;
        }

        _leagueUserList.Clear();

        for (int i = 0; i < leagueMemberList.Count; i++)
        {
            _leagueUserList.Add(leagueMemberList[i]);
        }
    }

    public void LeagueGetReward()
    {
        _leagueGetReward = true;
        // The flag is set before ResetData so that rows filled afterwards pass it to UpdateReward.
        scrollView.ResetData();
    }

    /// <summary>
    /// This orders by rank ascending, then score descending, then userIdx ascending. For example,
    /// two rank-3 members with scores 900 and 800 put the 900 first.
    /// </summary>
    public int SortCompaor(cDefLeagueMember data1, cDefLeagueMember data2)
    {
        if (data1.rank < data2.rank)
        {
            return -1;
        }
        else if (data1.rank > data2.rank)
        {
            return 1;
        }

        if (data1.score > data2.score)
        {
            return -1;
        }
        else if (data1.score < data2.score)
        {
            return 1;
        }

        return data1.userIdx.CompareTo(data2.userIdx);
    }

    private void OnNotify_UpdateLeagueCloseTime(long leagueCloseTime, long leagueCalculationTime)
    {
        digitalClock.SetValue(leagueCloseTime);
    }

    /// <summary>
    /// This orders by rank ascending and breaks ties by userIdx, ignoring score.
    /// </summary>
    public int CompareFrendListByScore(cDefLeagueMember data1, cDefLeagueMember data2)
    {
        if (data1.rank > data2.rank)
        {
            return 1;
        }
        else if (data1.rank < data2.rank)
        {
            return -1;
        }

        return data1.userIdx.CompareTo(data2.userIdx);
    }

    public void OnNotify_RefreshRanking()
    {
        // No request is sent while the league is closed and the manager's
        // refreshListAfterLeagueClose flag is set.
        if (_leagueState == LeagueState.Close && Singleton<CastleDefenseManager>.Instance.refreshListAfterLeagueClose == true)
        {
            return;
        }

        cCG_CASTLE_DEFENSE_TOTAL_RANKING_INFO_REQ packetInfo = new cCG_CASTLE_DEFENSE_TOTAL_RANKING_INFO_REQ();
        
        Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_CASTLE_DEFENSE_TOTAL_RANKING_INFO_REQ, ePacketOpcode.GC_CASTLE_DEFENSE_TOTAL_RANKING_INFO_RES, packetInfo, true);
    }

    public void OnNotify_ChangeLeagueInfo()
    {
        Refrsh();
    }

    public void OnNotify_MyLeagueInfo(UICastleDefenseRankingSlot rankingSlot)
    {
        cDefLeagueMember myInfo = _leagueUserList.FindItem_Index(_myIndex);
        if (myInfo == null)
        {
            return;
        }

        rankingSlot.SetData(myInfo, _defLeagueData);
        rankingSlot.UpdateReward(_leagueState == LeagueState.Close, _leagueGetReward);
    }

    private void OnNotify_ChangeIndex(UIListItem item, int index)
    {
        UICastleDefenseRankingSlot slot = item.Target.GetComponent<UICastleDefenseRankingSlot>();
        if (null == slot)
        {
            return;
        }

        cDefLeagueMember leagueInfo = _leagueUserList.FindItem_Index(index);
        if (leagueInfo == null)
        {
            return;
        }

        // Rewards count as calculated only in the Close state, and the player's own slot uses the
        // same rule.
        bool calculationFinish = _leagueState == LeagueState.Close;
        
        slot.index = index;
        slot.SetData(leagueInfo, _defLeagueData);
        slot.UpdateReward(calculationFinish, _leagueGetReward);
    }

    public void OnNotify_OpenLeagueRewardView()
    {
        Singleton<UIManager>.Instance.CreateUI<UI_CastleDefenseLeagueRewardView>("CastleDefenseLeagueRewardView", false, true, null, true);
    }

    public void OnNotify_Close()
    {
        Singleton<UIManager>.Instance.DestroyUI("CastleDefenseRanking");
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Each singleton is checked before use because any of them may already be gone during
        // teardown.
        if (Singleton<CastleDefenseManager>.IsExistInstance() == true)
        {
            Singleton<CastleDefenseManager>.Instance.SubUpdateLeagueCloseTime(this.OnNotify_UpdateLeagueCloseTime);
        }

        if (Singleton<NetDataManager>.IsExistInstance() == true)
        {
            Singleton<NetDataManager>.Instance.CastleDefense.OnChangeLeagueRanking -= this.OnNotify_ChangeLeagueInfo;
        }

        if (Singleton<UIManager>.IsExistInstance() == true)
        {
            UIBase globalMenu = Singleton<UIManager>.Instance.GetUI("GlobalMenu");
            if (null != globalMenu)
            {
                globalMenu.gameObject.SetActive(true);
            }
        }
    }
}
