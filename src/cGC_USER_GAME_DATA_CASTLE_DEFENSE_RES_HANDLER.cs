/*
 * Loads the full castle defense state from the server response once the result-code check passes.
 * It overwrites league, score, buff and timer fields and replaces the unit array, opened league
 * grades and scenario item inventory. It then registers each unit, recomputes derived values,
 * resets league flags and timers, and reinitializes open lobby UIs. Finally it requests the total
 * ranking when the player is in a league.
 */
using UnityEngine;
using JsonFx.Json;

public class cGC_USER_GAME_DATA_CASTLE_DEFENSE_RES_HANDLER : RecvPacketHandler
{
	public cGC_USER_GAME_DATA_CASTLE_DEFENSE_RES_HANDLER() {}

	public override ePacketOpcode GetOpcode()
	{
		return ePacketOpcode.GC_USER_GAME_DATA_CASTLE_DEFENSE_RES;
	}

	private cGC_USER_GAME_DATA_CASTLE_DEFENSE_RES res;

	public override void RecvPacket(string packetData)
	{
        res = JsonFx.Json.JsonReader.Deserialize<cGC_USER_GAME_DATA_CASTLE_DEFENSE_RES>(packetData);

        if (PacketErrorMsg.CheckResultCode(res.resultCode))
        {
        	return;
        }

        Singleton<NetDataManager>.Instance.CastleDefense.needCal = res.needCal;
		Singleton<NetDataManager>.Instance.CastleDefense.leagueNo = res.leagueNo;
		Singleton<NetDataManager>.Instance.CastleDefense.leagueGrade = res.defGrade;
		Singleton<NetDataManager>.Instance.CastleDefense.leagueCode = res.defLeagueCode;
		Singleton<NetDataManager>.Instance.CastleDefense.rank = res.rank;
		Singleton<NetDataManager>.Instance.CastleDefense.wave = res.wave;
		Singleton<NetDataManager>.Instance.CastleDefense.score = res.score;
		Singleton<NetDataManager>.Instance.CastleDefense.weekTotalScore = res.weekTotalScore;
		Singleton<NetDataManager>.Instance.CastleDefense.weekTotalBaseScore = res.weekTotalBaseScore;
		Singleton<NetDataManager>.Instance.CastleDefense.stageNo = res.stageNo;
		Singleton<NetDataManager>.Instance.CastleDefense.legionGrade = res.legionGrade;
		Singleton<NetDataManager>.Instance.CastleDefense.weekBuffRaceID = res.weekBuffRaceID;
		Singleton<NetDataManager>.Instance.CastleDefense.weekBuffID = res.weekBuffID;
		Singleton<NetDataManager>.Instance.CastleDefense.remainNextCalSecs = res.remainNextCalSecs;

		// Units and items are replaced wholesale, not merged, so the recalculations below start
		// from this snapshot.
		Singleton<NetDataManager>.Instance.CastleDefense.unitArray = res.unitList;
		Singleton<NetDataManager>.Instance.CastleDefense.openLeagueGradeArray = res.openedDefGrades;

		// 이전에 가지고있던 League유닛 리스트 초기화
		Singleton<NetDataManager>.Instance.CastleDefense.leagueMemberList.Clear();

		Singleton<PlayDataManager>.Instance.UserData.scenarioInventoryInfo.scenarioItemInfoList = res.itemList;

		// Each unit in the new list is registered, and nothing here unregisters units from an
		// earlier load.
		for (int i = 0; i < res.unitList.Length; i++)
		{
			Singleton<CastleDefenseManager>.Instance.RegisterUnit(res.unitList[i].unitNo);
		}

		// Derived recalculations come after every raw field, array and registration above is in
		// place.
		Singleton<NetDataManager>.Instance.CastleDefense.InvalidateWeeklyInfo();

		// 기본 정보들 갱신
		Singleton<NetDataManager>.Instance.CastleDefense.SetLegionLevel(res.legionLevel, res.legionExp);
		Singleton<NetDataManager>.Instance.CastleDefense.UpdateItemTotalCount();
		Singleton<NetDataManager>.Instance.CastleDefense.UpdateEquippedUnitsByUnitArray();
		Singleton<NetDataManager>.Instance.CastleDefense.UpdateBuffActive();
		Singleton<NetDataManager>.Instance.CastleDefense.UpdateGainedBuffCount();
		Singleton<NetDataManager>.Instance.CastleDefense.CalcCombatPower();
		Singleton<NetDataManager>.Instance.CastleDefense.UpdateCost();
		// These league flags are cleared on each full load.
		Singleton<CastleDefenseManager>.Instance.leagueGetReward = false;
		Singleton<CastleDefenseManager>.Instance.refreshListAfterLeagueClose = false;
		Singleton<CastleDefenseManager>.Instance.showRankingListUI = false;

		Singleton<CastleDefenseManager>.Instance.SetLeagueCloseTime( res.remainNextCalSecs );
		Singleton<CastleDefenseManager>.Instance.SetWeekRemainTime( res.remainNextWeekCalSecs );

		UI_CastleDefenseLobby ui = Singleton<UIManager>.Instance.GetUI<UI_CastleDefenseLobby>();
		// Open lobby UIs rebuild from the new data; closed ones are skipped.
		if( ui != null )
		{
			ui.Initialize();
		}

		UI_Lobby uiLobby = Singleton<UIManager>.Instance.GetUI<UI_Lobby>();
		if( uiLobby != null )
		{
			uiLobby.Initialize ();
		}

		// A leagueNo of zero or less skips the ranking request, which is sent only after local
		// state and UI are updated.
		if( res.leagueNo > 0 )
		{
			cCG_CASTLE_DEFENSE_TOTAL_RANKING_INFO_REQ req = new cCG_CASTLE_DEFENSE_TOTAL_RANKING_INFO_REQ();
			Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_CASTLE_DEFENSE_TOTAL_RANKING_INFO_REQ, ePacketOpcode.GC_CASTLE_DEFENSE_TOTAL_RANKING_INFO_RES, req, false);
		}
	}
}
