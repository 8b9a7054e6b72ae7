/*
 * Scenario ranking list that loads NetDataManager's rank list into a draggable panel and pins the
 * player's own row through a highlight helper. UpdateRank re-sorts the shared list and reruns
 * Init, which rebuilds the panel only when the row count changed.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_ScenarioRanking : UIBase
{
    public UIDraggablePanel draggablePanelScenario;
    public UIListTargetHighlight listTargetHighlight;

    private List<FriendInfo.ScenarioRankData> _scenarioRankingDataList;
    private int _playerIndex = -1;

    void Start()
    {
        Init();
    }

    void Init()
    {
        _scenarioRankingDataList = Singleton<NetDataManager>.Instance.Friend.GetScenarioRankList();
        draggablePanelScenario.CellPaddingHeight = UIConfig_List.offsetHeight;

        // A different count needs a full Init with the new size and a scroll back to the top; the
        // same count only refreshes the rows through ResetData.
        if( draggablePanelScenario.GetItemCount() != _scenarioRankingDataList.Count )
        {
            draggablePanelScenario.Init(_scenarioRankingDataList.Count, OnChangeIndex);
            draggablePanelScenario.SetDragAmount(0.0f, 0.0f, false);
        }
        else
        {
            draggablePanelScenario.ResetData();
        }

        // FindIndex gives -1 when the player is not in the list; that value goes unchanged to the
        // highlight helper and to OnMyData.
        _playerIndex = _scenarioRankingDataList.FindIndex((FriendInfo.ScenarioRankData info) => { return info.userIdx == Singleton<PlayDataManager>.Instance.userIdx; });
        listTargetHighlight.Initialize<UIScenarioRankingSlot>(OnMyData, _playerIndex);
    }

    public void UpdateRank()
    {
        Singleton<NetDataManager>.Instance.Friend.SortScenarioRanking();

        Init();
    }

    void OnChangeIndex(UIListItem item, int index)
    {
        if (_scenarioRankingDataList.Count == 0)
            return;

        // Indexes at or past Count are ignored, for example index 10 with 10 entries.
        if (_scenarioRankingDataList.Count <= index)
            return;

        if (null == item.Target)
            return;

        UIScenarioRankingSlot slot = item.Target.GetComponent<UIScenarioRankingSlot>();
        if (null == slot)
            return;

        slot.SetData(_scenarioRankingDataList[index], index);
    }

    public void OnMyData( UIScenarioRankingSlot target )
    {
        var data = _scenarioRankingDataList.FindItem_Index(_playerIndex);
        if (null == data) 
            return;

        target.SetData(data, _playerIndex);
    }

	public void OnClose()
    {
		Singleton<UIManager>.Instance.DestroyUI ("ScenarioRanking");
	}
}
