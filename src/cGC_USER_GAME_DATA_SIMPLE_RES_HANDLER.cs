/*
 * Applies the lighter user data response once the result-code check passes. It updates scroll,
 * sword and content data, castle defense league and legion fields, and gamble state and timers. It
 * then refreshes derived user data and every open lobby UI and starts SNS initialization with
 * DoNext as the callback. DoNext follows the general handler's flow: it moves to the lobby scene
 * or closes sign-up, invalidates user data and reinitializes the lobby.
 */
using System;
using UnityEngine;
using JsonFx.Json;

public class cGC_USER_GAME_DATA_SIMPLE_RES_HANDLER : RecvPacketHandler
{
	public cGC_USER_GAME_DATA_SIMPLE_RES_HANDLER() {}

	public override ePacketOpcode GetOpcode()
	{
		return ePacketOpcode.GC_USER_GAME_DATA_SIMPLE_RES;
	}

	private cGC_USER_GAME_DATA_SIMPLE_RES res;

	public override void RecvPacket(string packetData)
	{
		res = JsonFx.Json.JsonReader.Deserialize<cGC_USER_GAME_DATA_SIMPLE_RES>(packetData);

		if ( PacketErrorMsg.CheckResultCode(res.resultCode) )
		{
			return;
		}

		Singleton<PlayDataManager>.Instance.UserData.scroll = res.scroll;
		Singleton<PlayDataManager>.Instance.UserData.remainingTimeForNextScrollInSecs = res.remainingTimeForNextScrollInSecs;
		Singleton<PlayDataManager>.Instance.UserData.defSword = res.defSword;
		Singleton<PlayDataManager>.Instance.UserData.remainingTimeForNextDefSwordInSecs = res.remainingTimeForNextDefSwordInSecs;

		Singleton<PlayDataManager>.Instance.UserData.contentActivationList = res.contentActivationList;

		// Only a subset of castle defense fields is touched here; units, items and scores from the
		// full castle defense load stay as they were.
		Singleton<NetDataManager>.Instance.CastleDefense.needCal = res.castleDefenceNeedCal;
		Singleton<NetDataManager>.Instance.CastleDefense.rank = res.castleDefenseRank;
		Singleton<NetDataManager>.Instance.CastleDefense.stageNo = res.castleDefenseStageNo;
		Singleton<NetDataManager>.Instance.CastleDefense.weekBuffRaceID = res.weekBuffRaceID;
		Singleton<NetDataManager>.Instance.CastleDefense.weekBuffID = res.weekBuffID;
		Singleton<NetDataManager>.Instance.CastleDefense.remainNextCalSecs = res.remainNextCalSecs;
		Singleton<NetDataManager>.Instance.CastleDefense.legionGrade = res.legionGrade;
		Singleton<NetDataManager>.Instance.CastleDefense.SetLegionLevel(res.legionLevel, res.legionExp);
		Singleton<NetDataManager>.Instance.CastleDefense.InvalidateWeeklyInfo();

		Singleton<PlayDataManager>.Instance.UserData.Invalidate();
		Singleton<PlayDataManager>.Instance.UpdateThemeUnlock();
		Singleton<PlayDataManager>.Instance.UpdateVipFinalData();

		Singleton<ScrollManager>.Instance.ResetConstractPoint( res.scroll, res.remainingTimeForNextScrollInSecs );
		Singleton<CastleDefenseManager>.Instance.SetSwordData( res.remainingTimeForNextDefSwordInSecs, res.defSword );
		Singleton<CastleDefenseManager>.Instance.SetLeagueCloseTime( res.remainNextCalSecs );
        // A missing OpeningMoviePlay key reads as 0, so the flag stays false until 1 is stored.
        Singleton<PlayDataManager>.Instance.UserData.openingMoviePlayed = (PlayerPrefs.GetInt("OpeningMoviePlay") == 1) ? true : false;

		// The gamble data request fires only on a false-to-true change of needCal, so it is sent
		// when the stored value is false and the packet's is true. It is not sent when both are
		// true. The comparison must run before needCal is overwritten below, or the change would
		// never be seen.
		if( !Singleton<NetDataManager>.Instance.Gamble.needCal && res.needCalGamble )
		{
			cCG_USER_GAME_DATA_GAMBLE_REQ req = new cCG_USER_GAME_DATA_GAMBLE_REQ();
			Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_USER_GAME_DATA_GAMBLE_REQ, ePacketOpcode.GC_USER_GAME_DATA_GAMBLE_RES, req, false);
		}

		Singleton<NetDataManager>.Instance.Gamble.needCal = res.needCalGamble;
		Singleton<NetDataManager>.Instance.Gamble.canPlay = res.canPlayGamble;
		Singleton<NetDataManager>.Instance.Gamble.remainNextCalSecs = res.remainNextCalGambleSecs;
		Singleton<NetDataManager>.Instance.Gamble.remainNextStartSecs = res.remainNextStartGambleSecs;
		Singleton<GambleManager>.Instance.SetGambleNextCalTime( res.remainNextCalGambleSecs );
		Singleton<GambleManager>.Instance.SetGambleNextStartTime( res.remainNextStartGambleSecs );

		// Unlike the general handler, the scenario lobby refreshes whatever
		// waitingUserGameDataBasic holds, and the flag is cleared here.
		if(null != Singleton<UIManager>.Instance.GetUI<UI_ScenarioLobby>("ScenarioLobby"))
		{
			Singleton<NetDataManager>.Instance.waitingUserGameDataBasic = false;
			Singleton<UIManager>.Instance.GetUI<UI_ScenarioLobby>("ScenarioLobby").Refresh();
		}

		if(null != Singleton<UIManager>.Instance.GetUI<UI_Lobby>() )
		{
			Singleton<UIManager>.Instance.GetUI<UI_Lobby>().Initialize();
		}

		if(null != Singleton<UIManager>.Instance.GetUI<UI_CastleDefenseLobby>() )
		{
			Singleton<UIManager>.Instance.GetUI<UI_CastleDefenseLobby>().Initialize();
		}

		if(null != Singleton<UIManager>.Instance.GetUI<UI_BossLobby>() )
		{
			Singleton<UIManager>.Instance.GetUI<UI_BossLobby>().Initialize();
		}

		// 소셜 유무 파악
		Singleton<SnsConnectManager>.Instance.SnsInit(true, DoNext);
	}

	/// <summary>
	/// When the loaded scene is the initialize or title scene, the lobby scene is loaded; otherwise
	/// an open sign-up UI is destroyed. User data is then invalidated, and the lobby is
	/// reinitialized only if it exists and the top static UI is active.
	/// </summary>
	private void DoNext()
	{
		var controller = Singleton<SceneManager>.Instance;

		// 로비 씬 진입시
		if ( Application.loadedLevelName.Equals(controller.settingVariable.initializeSceneName) ||
			 Application.loadedLevelName.Equals(controller.settingVariable.titleSceneName) )
		{
			controller.LoadSceneByName(controller.settingVariable.lobbySceneName);
		}
		else if ( null != Singleton<UIManager>.Instance.GetUI("SignUp") )
		{
			Singleton<UIManager>.Instance.DestroyUI("SignUp");
		}

		Singleton<PlayDataManager>.Instance.UserData.Invalidate();
		if( null != Singleton<UIManager>.Instance.GetUI<UI_Lobby>("Lobby") && NGUITools.GetActive(Singleton<UIManager>.Instance.topStaticUI) == true)
		{
			Singleton<UIManager>.Instance.GetUI<UI_Lobby>("Lobby").Initialize();
		}
	}
	
}
