/*
 * Applies the general user data response once the result-code check passes. It copies profile,
 * currency, timer, achievement, push and content settings into user data, updates dependent
 * managers and refreshes open lobby UIs. It then starts SNS initialization with DoNext as the
 * callback. DoNext moves from the initialize or title scene to the lobby scene, or otherwise
 * closes the sign-up UI. It then invalidates user data again and reinitializes the lobby when the
 * top static UI is active.
 */
using System;
using UnityEngine;
using JsonFx.Json;

public class cGC_USER_GAME_DATA_GENERAL_RES_HANDLER : RecvPacketHandler
{
	public cGC_USER_GAME_DATA_GENERAL_RES_HANDLER() {}

	public override ePacketOpcode GetOpcode()
	{
		return ePacketOpcode.GC_USER_GAME_DATA_GENERAL_RES;
	}

	private cGC_USER_GAME_DATA_GENERAL_RES res;

	public override void RecvPacket(string packetData)
	{
		res = JsonFx.Json.JsonReader.Deserialize<cGC_USER_GAME_DATA_GENERAL_RES>(packetData);

		if ( PacketErrorMsg.CheckResultCode(res.resultCode) )
		{
			return;
		}

		Singleton<PlayDataManager>.Instance.UserData.userIdx = res.userIdx;
		Singleton<PlayDataManager>.Instance.UserData.playerName = res.playerName;
		Singleton<PlayDataManager>.Instance.UserData.ruby = res.ruby;
		Singleton<PlayDataManager>.Instance.UserData.scroll = res.scroll;
		Singleton<PlayDataManager>.Instance.UserData.remainingTimeForNextScrollInSecs = res.remainingTimeForNextScrollInSecs;
		Singleton<PlayDataManager>.Instance.UserData.defSword = res.defSword;
		Singleton<PlayDataManager>.Instance.UserData.remainingTimeForNextDefSwordInSecs = res.remainingTimeForNextDefSwordInSecs;
		Singleton<PlayDataManager>.Instance.UserData.AchievementInfoList = res.AchievementInfoList;
		Singleton<PlayDataManager>.Instance.UserData.hasLinkedToFacebook = res.hasLinkedToFacebook;
		Singleton<PlayDataManager>.Instance.UserData.pushList = res.pushList;

		Singleton<PlayDataManager>.Instance.UserData.contentActivationList = res.contentActivationList;

		Singleton<PlayDataManager>.Instance.UserData.userPortraitId = res.userPortraitGuid;

		Singleton<NetDataManager>.Instance.Boss.bossTicket = res.bossTicket;

		Singleton<PlayDataManager>.Instance.UserData.waitingTimeForGainingGameFriendGiftInSecs = res.waitingTimeForGainingGameFriendGiftInSecs;
		Singleton<PlayDataManager>.Instance.SetRemainWaitingTimeForGainingGameFriendGift( res.waitingTimeForGainingGameFriendGiftInSecs );

		// Invalidate and the theme-unlock and VIP updates run only after every user field above is
		// assigned.
		Singleton<PlayDataManager>.Instance.UserData.Invalidate();
		Singleton<PlayDataManager>.Instance.UpdateThemeUnlock();
		Singleton<PlayDataManager>.Instance.UpdateVipFinalData();

		// The packet's player name is synced as the plugin's game id on each successful general
		// load.
		Benzene.Instance.NaverPlugSyncGameId(res.playerName);

		Singleton<AchievementManager>.Instance.UpdateAchievements( res.AchievementInfoList );
		Singleton<ScrollManager>.Instance.ResetConstractPoint( res.scroll, res.remainingTimeForNextScrollInSecs );
		Singleton<CastleDefenseManager>.Instance.SetSwordData( res.remainingTimeForNextDefSwordInSecs, res.defSword );
        // This flag comes from local PlayerPrefs, not the packet; a missing key reads as 0, so
        // anything other than a stored 1 gives false.
        Singleton<PlayDataManager>.Instance.UserData.openingMoviePlayed = (PlayerPrefs.GetInt("OpeningMoviePlay") == 1) ? true : false;

		if( null != Singleton<UIManager>.Instance.GetUI<UI_ScenarioLobby>("ScenarioLobby") )
		{
            // The scenario lobby refreshes only while waitingUserGameDataBasic is set, and the
            // flag is cleared before the refresh.
            if(Singleton<NetDataManager>.Instance.waitingUserGameDataBasic == true)
            {

                Singleton<NetDataManager>.Instance.waitingUserGameDataBasic = false;
                Singleton<UIManager>.Instance.GetUI<UI_ScenarioLobby>("ScenarioLobby").Refresh();
            }
		}
		

		// Lobby로드후 정기로드의 경우 닉네임 낡은 정보 노출 수정
		if(null != Singleton<UIManager>.Instance.GetUI<UI_Lobby>() )
		{
			Singleton<UIManager>.Instance.GetUI<UI_Lobby>().Initialize();
		}

		if(null != Singleton<UIManager>.Instance.GetUI<UI_CastleDefenseLobby>() )
		{
			Singleton<UIManager>.Instance.GetUI<UI_CastleDefenseLobby>().Initialize();	
		}

		// 소셜 유무 파악
		Singleton<SnsConnectManager>.Instance.SnsInit(true, DoNext);
	}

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
