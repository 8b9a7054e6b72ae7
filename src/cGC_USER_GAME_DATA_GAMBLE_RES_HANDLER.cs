/*
 * Refreshes the shared gamble state from the server. After the result-code check, every reply
 * field is copied into the gamble data and both timers are handed to GambleManager. Depending on
 * needCal, canPlay and the showGambleLobby flag, the lobby is then opened or refreshed, or a wait
 * message is shown; the flag is cleared at the end.
 */
using System;
using JsonFx.Json;
using UnityEngine;

public class cGC_USER_GAME_DATA_GAMBLE_RES_HANDLER : RecvPacketHandler
{
	/// <summary>
	/// Keeps the latest deserialized reply after RecvPacket returns.
	/// </summary>
	cGC_USER_GAME_DATA_GAMBLE_RES res;

	public cGC_USER_GAME_DATA_GAMBLE_RES_HANDLER() { }

	public override ePacketOpcode GetOpcode()
	{ return ePacketOpcode.GC_USER_GAME_DATA_GAMBLE_RES; }

	public override void RecvPacket( string packetData )
	{
		res = JsonReader.Deserialize<cGC_USER_GAME_DATA_GAMBLE_RES>( packetData );

		if ( PacketErrorMsg.CheckResultCode( res.resultCode ) )
			return;

		Singleton<NetDataManager>.Instance.Gamble.needCal		= res.needCal;	
		Singleton<NetDataManager>.Instance.Gamble.canPlay		= res.canPlay;	
		Singleton<NetDataManager>.Instance.Gamble.rank			= res.rank;	
		Singleton<NetDataManager>.Instance.Gamble.bestScore		= res.bestScore;	
		Singleton<NetDataManager>.Instance.Gamble.stageGuid		= res.stageGuid;	
		Singleton<NetDataManager>.Instance.Gamble.accumulatedRuby	= res.accumulatedRuby;	
		Singleton<NetDataManager>.Instance.Gamble.remainNextCalSecs	= res.remainNextCalSecs;
		Singleton<NetDataManager>.Instance.Gamble.remainNextStartSecs = res.remainNextStartSecs;
		Singleton<NetDataManager>.Instance.Gamble.percent		= res.percent;	
		Singleton<NetDataManager>.Instance.Gamble.rewardRuby	= res.rewardRuby;	
		Singleton<NetDataManager>.Instance.Gamble.rewardItemGuid	= res.rewardItemGuid;	
		Singleton<NetDataManager>.Instance.Gamble.rewardItemCount	= res.rewardItemCount;
		Singleton<NetDataManager>.Instance.Gamble.groupList		= res.groupList;

		// The timers are set before the branch below, which reads the next-start time back from
		// GambleManager.
		Singleton<GambleManager>.Instance.SetGambleNextCalTime( res.remainNextCalSecs );
		Singleton<GambleManager>.Instance.SetGambleNextStartTime( res.remainNextStartSecs );

		UI_GambleLobby gambleLobyUI = Singleton<UIManager>.Instance.GetUI<UI_GambleLobby>();

		// When play is ready, the lobby is created only if one was requested and none is open. If
		// settlement is done but play is closed and the lobby was requested, a countdown message
		// is shown instead; while needCal is true, neither happens.
		if ( !res.needCal &&		// 계산 끝나고
			  res.canPlay )			// 게임을 시작할수 있으면
		{
			if ( Singleton<NetDataManager>.Instance.Gamble.showGambleLobby &&
				null == gambleLobyUI )
				gambleLobyUI = Singleton<UIManager>.Instance.CreateUI<UI_GambleLobby>( "GambleLobby", false );
		}
		else
		{
			if ( !res.needCal &&		// 계산 끝나고
			    !res.canPlay &&			// 게임을 시작할수 없으면
				Singleton<NetDataManager>.Instance.Gamble.showGambleLobby )
			{
				int days, hours, miniutes, seconds;

				long nextStart	= (int)Singleton<GambleManager>.Instance.GetRemainGambleNextStartTime();
				TimeUtil.CalcRemainTime( nextStart, out days, out hours, out miniutes, out seconds );
				Singleton<UIManager>.Instance.AddInstantMessage( String.Format( Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage( 182 ), hours, miniutes, seconds ) );
			}
		}

		if ( null != gambleLobyUI )
			gambleLobyUI.RefreshGambleLobby();

		// Cleared on every successful reply, so a later refresh opens or announces nothing until
		// the flag is set again.
		Singleton<NetDataManager>.Instance.Gamble.showGambleLobby = false;
	}
}
