/*
 * Boss ranking window: the tab handlers send a ranking request packet, and RefreshBossRanking
 * copies the chosen mode's list from NetDataManager, sorts it and drives the draggable list, whose
 * OnChangeIndex callback fills each visible slot. RefreshBossRanking also records the player's
 * index for OnMyData and fills the tab names, region level and league title from game data tables.
 * When the league grade is zero or has no data, it uses the castle-defense legion grade instead.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class UI_BossRanking : UIBase
{
	public UIDraggablePanel draggablePanelBossRanking;
	public UIListTargetHighlight listTargetHighlight;
	
	/// <summary>
	/// Sorted copy of the current mode's ranking. It is null until a mode with data is refreshed,
	/// and it keeps the previous refresh's list if the new mode's source list is null.
	/// </summary>
	List<cBossRankingUserInfo> _bossRankingUserInfoList;
	/// <summary>
	/// Position of the local user in the sorted list; it is -1 until found, and FindIndex also
	/// yields -1 when the user is absent.
	/// </summary>
	int _playerIndex = -1;

	public UILabel lbTabOriginalBoss;
	public UILabel lbTabScenarioBoss;
	public UILabel lbRegionLevel;
	public UILabel lbLeagueTitle;
	public UITexture texLeagueIcon;
	public UIButtonTab btBossTab;

	public eBossModeType _bossModeType;


	/// <summary>
	/// Orders by ranking ascending, then by shorter clearTime, then by userIdx, so equal rows still
	/// get a fixed order even though List.Sort itself is not stable. Example: two rank-3 entries
	/// with times 5000 and 4200 put the 4200 one first.
	/// </summary>
	public int SortCompare(cBossRankingUserInfo data1, cBossRankingUserInfo data2)
	{
		if(data1.ranking < data2.ranking)
		{
			return -1;
		}
		else if(data1.ranking > data2.ranking)
		{
			return 1;
		}
		
		if(data1.clearTime < data2.clearTime)
		{
			return -1;
		}
		else if(data1.clearTime > data2.clearTime)
		{
			return 1;
		}
		
		return data1.userIdx.CompareTo(data2.userIdx);
	}

	public void RefreshBossRanking(eBossModeType bossModeType)
	{
		// This stays 0 for any other mode type, which later selects the legion-grade fallback.
		int combatGrade = 0;
		_bossModeType = bossModeType;
		if(bossModeType == eBossModeType.BossModeType_Original)
		{
			if(null != Singleton<NetDataManager>.Instance.Boss.originalBossRankingInfoList)
			{
				_bossRankingUserInfoList = Singleton<NetDataManager>.Instance.Boss.originalBossRankingInfoList.ToList<cBossRankingUserInfo>();
			}
			combatGrade = Singleton<NetDataManager>.Instance.Boss.originalBossLeagueGradeGuid;
		}
		else if(bossModeType == eBossModeType.BossModeType_Scenario)
		{
			if(null != Singleton<NetDataManager>.Instance.Boss.scenarioaBossRankingInfoList)
			{
				_bossRankingUserInfoList = Singleton<NetDataManager>.Instance.Boss.scenarioaBossRankingInfoList.ToList<cBossRankingUserInfo>();
			}
			combatGrade = Singleton<NetDataManager>.Instance.Boss.scenarioBossLeagueGradeGuid;
		}

		if(null != _bossRankingUserInfoList)
		{
			_bossRankingUserInfoList.Sort(SortCompare);
			
			draggablePanelBossRanking.CellPaddingHeight = UIConfig_List.offsetHeight;
			
			// The list is rebuilt and scrolled back to the top only when the row count changes;
			// otherwise the existing rows are refreshed with the new data.
			if(draggablePanelBossRanking.GetItemCount() != _bossRankingUserInfoList.Count)
			{
				draggablePanelBossRanking.Init(_bossRankingUserInfoList.Count, OnChangeIndex);
				draggablePanelBossRanking.SetDragAmount(0f, 0f, false);
			}
			else
			{
				draggablePanelBossRanking.ResetData();
			}
			
			// Returns -1 when the local user is not in the list.
			_playerIndex = _bossRankingUserInfoList.FindIndex(info => {return info.userIdx == Singleton<PlayDataManager>.Instance.userIdx;});
		}

		// Both tab labels are filled on every refresh, whichever mode was chosen, using each
		// mode's rotation to find its stage name.
		BossAttackRotationData rotationData = Singleton<GameDataManager>.Instance.BossAttackRotationDataHandler.GetData(Singleton<NetDataManager>.Instance.Boss.originalBossRotationGuid);
		if(rotationData != null)
		{
			StageData stageData = Singleton<GameDataManager>.Instance.StageTable.GetData(rotationData.stageId);
			if(stageData != null)
			{
				lbTabOriginalBoss.text = stageData.name;
			}
		}

		rotationData = Singleton<GameDataManager>.Instance.BossAttackRotationDataHandler.GetData(Singleton<NetDataManager>.Instance.Boss.scenarioBossRotationGuid);
		if(rotationData != null)
		{
			StageData stageData = Singleton<GameDataManager>.Instance.StageTable.GetData(rotationData.stageId);
			if(stageData != null)
			{
				lbTabScenarioBoss.text = stageData.name;
			}
		}

		if(lbRegionLevel != null)
		{
			CombatGradeData combatGradeData = null;
			// A zero league grade means none was assigned, so the castle-defense legion grade is
			// looked up instead.
			if(combatGrade != 0)
			{
				combatGradeData = Singleton<GameDataManager>.Instance.CombatGradeDataHandler.GetData(combatGrade);
			}
			else
			{
				combatGradeData = Singleton<GameDataManager>.Instance.CombatGradeDataHandler.GetData(Singleton<NetDataManager>.Instance.CastleDefense.legionGrade);
			}

			if(combatGradeData != null)
			{
				lbRegionLevel.text = string.Format(Singleton<GameDataManager>.Instance.textDataHandler.GetText(10098), combatGradeData.combatLevel);
			}
			else
			{
				lbRegionLevel.text = "-";
			}
		}
		
		if(lbLeagueTitle != null)
		{
			// The reward row is looked up by combatGrade even when it is 0; if no row exists, the
			// legion grade's name and icon are shown instead.
			BossAttackRankingRewardData rankingRewardData = Singleton<GameDataManager>.Instance.BossAttackRankingRewardDataHandler.GetData(combatGrade);

			if(rankingRewardData != null)
			{
				lbLeagueTitle.text = string.Format(Singleton<GameDataManager>.Instance.textDataHandler.GetText(10050), Singleton<GameDataManager>.Instance.textDataHandler.GetText(rankingRewardData.nameId));

				if(texLeagueIcon != null)
				{
					texLeagueIcon.mainTexture = Singleton<GameDataManager>.Instance.iconTextureDataHandler.GetIconTexture(rankingRewardData.leagueIcon);
				}
			}
			else
			{
				CombatGradeData combatGradeData = Singleton<GameDataManager>.Instance.CombatGradeDataHandler.GetData(Singleton<NetDataManager>.Instance.CastleDefense.legionGrade);
				if(combatGradeData != null)
				{
					lbLeagueTitle.text = string.Format(Singleton<GameDataManager>.Instance.textDataHandler.GetText(10050), combatGradeData.name);

					if(texLeagueIcon != null)
					{
						texLeagueIcon.mainTexture = Singleton<GameDataManager>.Instance.iconTextureDataHandler.GetIconTexture(combatGradeData.icon);
					}
				}
			}
		}
	}

	public void requestBossRanking(eBossModeType bossModeType)
	{
		cCG_BOSS_GET_RANKING_LIST_REQ sendData = new cCG_BOSS_GET_RANKING_LIST_REQ();
		sendData.bossModeType = (int)bossModeType;
		Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_BOSS_GET_RANKING_LIST_REQ, ePacketOpcode.GC_BOSS_GET_RANKING_LIST_RES, sendData, true);
	}

	public void OnTabOriginalBoss()
	{
		requestBossRanking(eBossModeType.BossModeType_Original);
	}

	public void OnTabScenarioBoss()
	{
		requestBossRanking(eBossModeType.BossModeType_Scenario);
	}
	
	void OnChangeIndex(UIListItem item, int index)
	{
		// Skips indices outside the list, for example index 10 with 10 entries, which leaves that
		// slot unchanged.
		if(null == _bossRankingUserInfoList) return;
		if(_bossRankingUserInfoList.Count == 0) return;
		if(_bossRankingUserInfoList.Count <= index) return;

		if(null == item.Target) return;
		
		UIBossRankingSlot rankingSlot = item.Target.GetComponent<UIBossRankingSlot>();
		if(null == rankingSlot) return;

		int rank = index + 1;
		{
			// The slot gets the zero-based index, not a 1-based rank.
			rankingSlot.SetData(_bossRankingUserInfoList[index], index, _bossModeType);
		}
	}
	
	public void OnMyData(UIBossRankingSlot target)
	{
		// Looks up the stored player index; a null result leaves the target slot untouched.
		cBossRankingUserInfo rankingInfo = _bossRankingUserInfoList.FindItem_Index(_playerIndex);
		if(null == rankingInfo) return;
		
		{
			target.SetData(rankingInfo, _playerIndex, _bossModeType);
		}
	}
	
	public void OnClose()
	{
		Singleton<UIManager>.Instance.DestroyUI(eUIName.BossRanking.ToString());
	}
}
