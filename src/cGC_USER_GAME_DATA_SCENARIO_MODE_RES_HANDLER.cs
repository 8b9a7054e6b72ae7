/*
 * Applies the scenario mode user data. It logs the packet and stops on a flagged result code.
 * Otherwise it stores the tutorial step, inventory, unlocked stages, slot count and book rewards,
 * and recomputes the scenario total score. It then requests the friend list if none is loaded,
 * reapplies locally kept multiple-clear records and re-sorts the friend scenario ranking.
 */
using System.Collections.Generic;
using JsonFx.Json;
using UnityEngine;

public class cGC_USER_GAME_DATA_SCENARIO_MODE_RES_HANDLER : RecvPacketHandler
{
	public cGC_USER_GAME_DATA_SCENARIO_MODE_RES_HANDLER(){}

	public override ePacketOpcode GetOpcode()
	{
		return ePacketOpcode.GC_USER_GAME_DATA_SCENARIO_MODE_RES;
	}

	private cGC_USER_GAME_DATA_SCENARIO_MODE_RES res;
	public override void RecvPacket(string packetData)
	{
		res = JsonFx.Json.JsonReader.Deserialize<cGC_USER_GAME_DATA_SCENARIO_MODE_RES>(packetData);
		
		// The log line is written before the result-code check, so it appears even for failed
		// responses.
		Singleton<FileLogManager>.Instance.WriteLog(FileLogName.NoticeFlow.ToString(), "Packet - PlayDataManager.Instance.UserData.unlockedStageInfoList", false);

		if ( PacketErrorMsg.CheckResultCode(res.resultCode) )
		{
			return;
		}

        Singleton<PlayDataManager>.Instance.UserData.tutorialCompleteStageOrderId = res.itemTutorialStep;
		Singleton<PlayDataManager>.Instance.UserData.SetScenarioInventory( res.scenarioInventoryInfo );
		

		Singleton<PlayDataManager>.Instance.UserData.unlockedStageInfoArray = res.unlockedStageInfoList;
		Singleton<FileLogManager>.Instance.WriteLog(FileLogName.NoticeFlow.ToString(), "PlayDataManager.Instance.MultipleClearTestData: " + Singleton<PlayDataManager>.Instance.MultipleClearTestData, false);

		Singleton<PlayDataManager>.Instance.UserData.extendItemSlotCount = res.extendItemSlotCount;

		Singleton<PlayDataManager>.Instance.UserData.scenarioBookRewardGuidList = res.scenarioBookRewardGuidList;
		
		Singleton<PlayDataManager>.Instance.UserData.Invalidate();
		Singleton<PlayDataManager>.Instance.UpdateThemeUnlock();

		// The total is reset and then summed over all unlocked stages: highest scores of 120, 0
		// and 80 give 200, and an empty list leaves 0.
		Singleton<PlayDataManager>.Instance.UserData.scenarioTotalScore = 0;
		for(int i=0; i<res.unlockedStageInfoList.Length; ++i)
		{
			Singleton<PlayDataManager>.Instance.UserData.scenarioTotalScore += res.unlockedStageInfoList[i].highestScore;
		}
		// The friend list is requested only when none is loaded, and the refresh time is recorded
		// before sending.
		if( Singleton<NetDataManager>.Instance.Friend.scenarioFriendList == null )
		{
			Singleton<PlayDataManager>.Instance.lastFriendRefreshTime = TimeManager.RealtimeSinceStartup();
			Singleton<NetManager>.Instance.SendPacket( ePacketOpcode.CG_SCENARIO_FRIEND_LIST_REQ, ePacketOpcode.GC_SCENARIO_FRIEND_LIST_RES, new cCG_SCENARIO_FRIEND_LIST_REQ(), false );
		}
		
		ApplyMultipleStageClearData();
        

		// 시나리오 로드된 경우, 친구랭킹 시나리오 보기가 재정렬 되도록 변경
		Singleton<NetDataManager>.Instance.Friend.SortScenarioRanking();
	}

	/// <summary>
	/// Overlays local multiple-clear results onto the server's stage list. A stage whose local
	/// record is not a new record takes that clearRecord as bestClearingTypeEver. New records and
	/// stages without local data keep the server value. Dictionary.Add throws if two local entries
	/// share a stageId.
	/// </summary>
	private void ApplyMultipleStageClearData()
	{
		// 다중 클리어 데이터 정보 반영 여부
		if( Singleton<PlayDataManager>.Instance.ScenarioPlayStageDataList.Count == 0 )
			return;

		List<MultipleClearStageData> mcsd = Singleton<PlayDataManager>.Instance.ScenarioPlayStageDataList;
		var mcList = new Dictionary<int, MultipleClearStageData>();

		for( int i = 0; i < mcsd.Count; i++ )
		{
			mcList.Add( mcsd[i].stageId, mcsd[i] );
		}

		foreach( var unlockInfo in Singleton<PlayDataManager>.Instance.UserData.unlockedStageInfoArray )
		{
			if( !mcList.ContainsKey( unlockInfo.stageGuid ) )
				continue;

			MultipleClearStageData cur = mcList[unlockInfo.stageGuid];

			if( cur.IsNewRecord() )
			{
				continue;
			}
			else
			{
				unlockInfo.bestClearingTypeEver = cur.clearRecord;
			}
		}
	}
}
