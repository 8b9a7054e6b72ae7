/*
 * Applies a castle defense reward claim. After the result-code check it stores the settled wave,
 * rank, rank score and user count, syncs swords and ruby, and clears the pending-settlement flag.
 * It then shows the ruby gained, notes any mailed rewards, updates an open ranking view and
 * requests full castle defense data again.
 */
using JsonFx.Json;
using UnityEngine;

public class cGC_CASTLE_DEFENSE_GET_REWARD_RES_HANDLER : RecvPacketHandler
{
	public cGC_CASTLE_DEFENSE_GET_REWARD_RES_HANDLER() { }

	public override ePacketOpcode GetOpcode()
	{ return ePacketOpcode.GC_CASTLE_DEFENSE_GET_REWARD_RES; }

	public override void RecvPacket( string packetData )
	{
		cGC_CASTLE_DEFENSE_GET_REWARD_RES res = JsonReader.Deserialize<cGC_CASTLE_DEFENSE_GET_REWARD_RES>( packetData );

		if ( PacketErrorMsg.CheckResultCode( res.resultCode ) )
			return;

		Singleton<NetDataManager>.Instance.CastleDefense.calcWave					= res.wave;
		Singleton<NetDataManager>.Instance.CastleDefense.calcRank					= res.rank;
		Singleton<NetDataManager>.Instance.CastleDefense.calcRankScore				= res.rankScore;
		Singleton<NetDataManager>.Instance.CastleDefense.calcTotalUserCount			= res.totalUserCount;
		Singleton<NetDataManager>.Instance.CastleDefense.finalCastleSoldier					= res.finalDefSword;
		Singleton<NetDataManager>.Instance.CastleDefense.remainingTimeForNextCastleSoldierInSecs	= res.remainingTimeForNextDefSwordInSecs;

		// The gain is taken before ruby is overwritten on the next line. Example: stored 100 and
		// finalRuby 150 show 50 in the popup.
		long gotRuby												= res.finalRuby - Singleton<PlayDataManager>.Instance.UserData.ruby;
		Singleton<PlayDataManager>.Instance.UserData.ruby			= res.finalRuby;
		Singleton<PlayDataManager>.Instance.UserData.InvalidateRuby();

		Singleton<NetDataManager>.Instance.CastleDefense.needCal			= false;

		var popup = Singleton<UIManager>.Instance.CreateUI<UI_RewardPopup>( "RewardPopup", true );
		popup.CreatePopup( ItemType.Ruby, (int)gotRuby );

		// This message appears only when the reply flags that rewards were sent by mail.
		if ( res.bRewardMail )
			Singleton<UIManager>.Instance.MessageBox( Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage( 1318 ), false );

		var rankingUI = Singleton<UIManager>.Instance.GetUI<UI_CastleDefenseRanking>("CastleDefenseRanking");
		if ( null != rankingUI )
			rankingUI.LeagueGetReward();

		// Sent on every successful claim, with true as a fourth SendPacket argument, unlike the
		// other requests here.
		var req = new cCG_USER_GAME_DATA_CASTLE_DEFENSE_REQ();
		Singleton<NetManager>.Instance.SendPacket( ePacketOpcode.CG_USER_GAME_DATA_CASTLE_DEFENSE_REQ, ePacketOpcode.GC_USER_GAME_DATA_CASTLE_DEFENSE_RES, req, true );
	}
}
