/*
 * Applies the end-of-run result for castle defense. Finish-specific result codes are handled first
 * and then the generic check runs. On success, the run's score, wave, weekly totals, rank changes,
 * rewards and league members are copied into the shared castle defense data, and best rank, wave
 * and score are merged with earlier values. The result view then replaces the in-game views,
 * leftover score balls are cashed in and gained unit types are flagged. A clear event, a data
 * refresh and local notifications follow.
 */
using System;
using JsonFx.Json;
using UnityEngine;

public class cGC_CASTLE_DEFENSE_FINISH_RES_HANDLER : RecvPacketHandler
{
	public cGC_CASTLE_DEFENSE_FINISH_RES_HANDLER() { }

	public override ePacketOpcode GetOpcode()
	{ return ePacketOpcode.GC_CASTLE_DEFENSE_FINISH_RES; }

	public override void RecvPacket( string packetData )
	{
		cGC_CASTLE_DEFENSE_FINISH_RES res = JsonReader.Deserialize<cGC_CASTLE_DEFENSE_FINISH_RES>( packetData );
		// The finish-specific codes are checked before the generic handler; each one shows its own
		// message and returns, and only codes it does not match reach CheckResultCode.
		if ( CheckCastleDefenceResultCodeByFinsihPacket( res.resultCode ) )
			return;
		if ( PacketErrorMsg.CheckResultCode( res.resultCode ) )
			return;

		Singleton<NetDataManager>.Instance.CastleDefense.needCal							= res.needCal;
		Singleton<NetDataManager>.Instance.CastleDefense.clearScore						= res.score;
		Singleton<NetDataManager>.Instance.CastleDefense.clearWave							= res.wave;
		Singleton<NetDataManager>.Instance.CastleDefense.weekTotalScore				= res.weekTotalScore;
		Singleton<NetDataManager>.Instance.CastleDefense.weekTotalBaseScore			= res.weekTotalBaseScore;
		Singleton<NetDataManager>.Instance.CastleDefense.lastWeekTotalRewardStep	= res.lastWeekTotalRewardStep;
		Singleton<NetDataManager>.Instance.CastleDefense.weekTotalRewardStepArray	= res.weekTotalRewardStepList;
		Singleton<NetDataManager>.Instance.CastleDefense.beforeRank						= res.beforeRank;
		Singleton<NetDataManager>.Instance.CastleDefense.beforeRankScore				= res.beforeRankScore;
		Singleton<NetDataManager>.Instance.CastleDefense.afterRank						= res.afterRank;
		Singleton<NetDataManager>.Instance.CastleDefense.afterRankScore					= res.afterRankScore;
		// This must run before finalCastleSoldier is overwritten on the next line, because it
		// subtracts the stored count from the new one; after that line the difference would always
		// be 0. Example: stored 3 and final 5 gives 2, while stored 5 and final 3 passes -2 to
		// MinusToZero.
		Singleton<NetDataManager>.Instance.CastleDefense.gainedDefShiled					= ProjectA.Util.MinusToZero( res.finalDefSword - Singleton<NetDataManager>.Instance.CastleDefense.finalCastleSoldier );
		Singleton<NetDataManager>.Instance.CastleDefense.finalCastleSoldier				= res.finalDefSword;
		Singleton<NetDataManager>.Instance.CastleDefense.remainingTimeForNextCastleSoldierInSecs	= res.remainingTimeForNextDefSwordInSecs;
		Singleton<NetDataManager>.Instance.CastleDefense.gainedItemArray				= res.gainedItemList;
		Singleton<NetDataManager>.Instance.CastleDefense.gainedWeekAccumulateItemList	= res.gainedWeekAccumulateItemList;
		Singleton<NetDataManager>.Instance.CastleDefense.gainedUnitArray				= res.gainedUnitList;
		Singleton<NetDataManager>.Instance.CastleDefense.bRenewalRecord					= res.bRenewalRecord;
		Singleton<NetDataManager>.Instance.CastleDefense.SetLeagueMemberList( res.userList );
		Singleton<CastleDefenseManager>.Instance.SetSwordData( res.remainingTimeForNextDefSwordInSecs, res.finalDefSword );

		// The array is built before rank is reassigned below, so its first entry holds the rank
		// stored before this result, alongside the reply's after and before ranks.
		long[] rankNos = new long[3] {
											Singleton<NetDataManager>.Instance.CastleDefense.rank,
											res.afterRank,
											res.beforeRank };

		long[] rankScores = new long[3] {
											res.score,
											res.afterRankScore,
											res.beforeRankScore };

		// MathUtil.Min is applied to the three ranks with a second argument of 0; score likewise
		// takes MathUtil.Max over this run's score and the after and before rank scores.
		Singleton<NetDataManager>.Instance.CastleDefense.rank							= MathUtil.Min( rankNos, 0 );
		// Keeps the higher wave: stored 12 with res.wave 9 stays 12, and stored 12 with res.wave
		// 15 becomes 15.
		Singleton<NetDataManager>.Instance.CastleDefense.wave							= Mathf.Max( Singleton<NetDataManager>.Instance.CastleDefense.wave, (int)res.wave);
		Singleton<NetDataManager>.Instance.CastleDefense.score							= MathUtil.Max( rankScores );

		Singleton<PlayDataManager>.Instance.UserData.SetScenarioItemList( res.finalItemList );

		// The result view is created on the top stage panel before the in-game views are torn
		// down.
		Singleton<UIManager>.Instance.CreateUI( "CastleDefenseResult", true, true, Singleton<UIManager>.Instance.topStageUIMoveablePanel.transform );

		// Release comes first because the launcher is fetched by name and DestroyUI then removes
		// it.
		if ( null != Singleton<UIManager>.Instance.GetUI( "SoldierLauncher" ) )
		{
			Singleton<UIManager>.Instance.GetUI<UI_SoldierLauncher>("SoldierLauncher" ).Release();
			Singleton<UIManager>.Instance.DestroyUI( "SoldierLauncher" );
		}

		Singleton<UIManager>.Instance.DestroyUI( "PowerGauge3" );
		Singleton<UIManager>.Instance.DestroyUI( "Scoremeter" );
		Singleton<UIManager>.Instance.DestroyUI( "WaveScoremeter" );
		Singleton<UIManager>.Instance.DestroyUI( "ScreenCover" );
		Singleton<UIManager>.Instance.DestroyUI( "PauseButton" );

		Singleton<UIManager>.Instance.DestroyUI( "CastleDefenseBestScore" );
		Singleton<UIManager>.Instance.DestroyUI( "CastleDefenseRankUp" );
		Singleton<UIManager>.Instance.DestroyUI( "CastleDefenseInGameDeck" );
		Singleton<UIManager>.Instance.DestroyUI( "ItemActive" );

		// Each score ball still in the scene is added to the stage score and then destroyed; when
		// none are found, the loop does nothing.
		var balls = GameObject.FindGameObjectsWithTag( "ScoreBall" );
		for ( int i = 0; i < balls.Length; ++i )
		{
			Singleton<StageManager>.Instance.ApplyAddScoreByObject( balls[i] );
			UnityEngine.Object.Destroy( balls[i] );
		}

		balls = null;

		// Each gained unit's type is flagged in CastleDefenseManager, and an empty gainedUnitList
		// makes no calls.
		for ( int i = 0; i < res.gainedUnitList.Length; ++i )
		{
			Singleton<CastleDefenseManager>.Instance.SetUnitCategory( (eCastleDefenseUnitType)res.gainedUnitList[i].unitType, true, true );
		}

		// This runs after this reply's item lists have been stored.
		Singleton<NetDataManager>.Instance.CastleDefense.UpdateItemTotalCount();

		// The clear event fires if the wave gate is dead, or if remaining heroes and soldiers are
		// both at 0 or below.
		if ( Singleton<StageManager>.Instance.IsWaveGateDead() ||
			( 0 >= Singleton<StageManager>.Instance.GetRemnantHeroCount() &&
			  0 >= Singleton<StageManager>.Instance.GetSoldierCount() ) )
			Benzene.Instance.AdjustEvent(BzAdjustEventToken.castleDefenceClear);
		
		// With no league yet (leagueNo 0 or less), a full castle defense data request is sent;
		// players already in a league skip it.
		if ( 0 >= Singleton<NetDataManager>.Instance.CastleDefense.leagueNo )
		{
			var req = new cCG_USER_GAME_DATA_CASTLE_DEFENSE_REQ();
			Singleton<NetManager>.Instance.SendPacket( ePacketOpcode.CG_USER_GAME_DATA_CASTLE_DEFENSE_REQ, ePacketOpcode.GC_USER_GAME_DATA_CASTLE_DEFENSE_RES, req );
		}

		// Local notifications are reserved on every successful finish, after all the data above
		// has been stored.
		Singleton<CastleDefenseManager>.Instance.reserveLocalNotification();
	}

	/// <summary>
	/// Shows a message for each of 14 finish-specific failure codes and returns true so the caller
	/// stops; any other code returns false and is left to PacketErrorMsg.CheckResultCode. Thirteen
	/// of the codes open a message box that names LoadCastleDefenceLobbyScene on the UIEventHandler
	/// object as its callback.
	/// </summary>
	public bool CheckCastleDefenceResultCodeByFinsihPacket( int resultCode )
	{
		switch ( (eResultCode)resultCode )
		{
			case eResultCode.CASTLE_DEFENSE_NEED_NOT_CALCULATE:
				Singleton<UIManager>.Instance.MessageBox( Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage( 1000 ), Singleton<UIEventHandler>.Instance.gameObject, "LoadCastleDefenceLobbyScene" );
				return true;

			case eResultCode.CASTLE_DEFENSE_NOT_ENOUGH_SWORD:
				Singleton<UIManager>.Instance.MessageBox( Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage( 1001 ), Singleton<UIEventHandler>.Instance.gameObject, "LoadCastleDefenceLobbyScene" );
				return true;

			case eResultCode.CASTLE_DEFENSE_HASNT_ENTER_STAGE:
				Singleton<UIManager>.Instance.MessageBox( Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage( 1002 ), Singleton<UIEventHandler>.Instance.gameObject, "LoadCastleDefenceLobbyScene" );
				return true;

			case eResultCode.CASTLE_DEFENSE_NEED_CALCULATE:
				Singleton<UIManager>.Instance.MessageBox( Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage( 1003 ), Singleton<UIEventHandler>.Instance.gameObject, "LoadCastleDefenceLobbyScene" );
				return true;

			case eResultCode.CASTLE_DEFENSE_UNIT_SLOT_INVALID:
				Singleton<UIManager>.Instance.MessageBox( Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage( 1004 ), Singleton<UIEventHandler>.Instance.gameObject, "LoadCastleDefenceLobbyScene" );
				return true;

			case eResultCode.CASTLE_DEFENSE_ITEM_NOT_FOUND:
				Singleton<UIManager>.Instance.MessageBox( Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage( 1005 ), Singleton<UIEventHandler>.Instance.gameObject, "LoadCastleDefenceLobbyScene" );
				return true;

			case eResultCode.CASTLE_DEFENSE_UNIT_NOT_EXIST:
				Singleton<UIManager>.Instance.MessageBox( Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage( 1006 ), Singleton<UIEventHandler>.Instance.gameObject, "LoadCastleDefenceLobbyScene" );
				return true;

			// Unlike the other cases, a full sword count gets only an instant message, with no
			// lobby callback.
			case eResultCode.ITEM_CASTLE_DEFENSE_SWORD_MAX:
				Singleton<UIManager>.Instance.AddInstantMessage( Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage( 1007 ) );
				return true;

			case eResultCode.CASTLE_DEFENSE_IS_NOT_OPEN:
				Singleton<UIManager>.Instance.MessageBox( Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage( 113 ), Singleton<UIEventHandler>.Instance.gameObject, "LoadCastleDefenceLobbyScene" );
				return true;

			case eResultCode.CASTLE_DEFENSE_LEVEL_MAX_FULL:
				Singleton<UIManager>.Instance.MessageBox( Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage( 121 ), Singleton<UIEventHandler>.Instance.gameObject, "LoadCastleDefenceLobbyScene" );
				return true;

			case eResultCode.CASTLE_DEFENSE_NOT_ENOUGH_RUBY:
				Singleton<UIManager>.Instance.MessageBox( Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage( 142 ), Singleton<UIEventHandler>.Instance.gameObject, "LoadCastleDefenceLobbyScene" );
				return true;

			case eResultCode.CASTLE_DEFENSE_NOT_ENOUGH_STONE:
				Singleton<UIManager>.Instance.MessageBox( Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage( 124 ), Singleton<UIEventHandler>.Instance.gameObject, "LoadCastleDefenceLobbyScene" );
				return true;

			case eResultCode.CASTLE_DEFENSE_IS_CALCULATING:
				Singleton<UIManager>.Instance.MessageBox( Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage( 31332 ), Singleton<UIEventHandler>.Instance.gameObject, "LoadCastleDefenceLobbyScene" );
				return true;

			case eResultCode.CASTLE_DEFENSE_RESULT_IS_TOO_LATE:
				Singleton<UIManager>.Instance.MessageBox( Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage( 152 ), Singleton<UIEventHandler>.Instance.gameObject, "LoadCastleDefenceLobbyScene" );
				return true;
		}

		return false;
	}
}
