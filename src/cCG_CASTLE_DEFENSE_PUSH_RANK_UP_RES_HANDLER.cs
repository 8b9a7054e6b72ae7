/*
 * Handles the push rank-up reply: after the result-code check it stores the new sword count and
 * refill time in both the castle defense data and CastleDefenseManager, then lets an open scenario
 * rank-up view receive its shared reward.
 */
using JsonFx.Json;
using UnityEngine;

public class cCG_CASTLE_DEFENSE_PUSH_RANK_UP_RES_HANDLER : RecvPacketHandler
{
	public cCG_CASTLE_DEFENSE_PUSH_RANK_UP_RES_HANDLER() { }

	public override ePacketOpcode GetOpcode()
	{ return ePacketOpcode.GC_CASTLE_DEFENSE_PUSH_RANK_UP_RES; }

	public override void RecvPacket( string packetData )
	{
		cGC_CASTLE_DEFENSE_PUSH_RANK_UP_RES res = JsonReader.Deserialize<cGC_CASTLE_DEFENSE_PUSH_RANK_UP_RES>( packetData );
		if ( PacketErrorMsg.CheckResultCode( res.resultCode ) )
			return;

		Singleton<NetDataManager>.Instance.CastleDefense.finalCastleSoldier					= res.finalDefSword;
		Singleton<NetDataManager>.Instance.CastleDefense.remainingTimeForNextCastleSoldierInSecs	= res.remainingTimeForNextDefSwordInSecs;
		Singleton<CastleDefenseManager>.Instance.SetSwordData( res.remainingTimeForNextDefSwordInSecs, res.finalDefSword	);

		// Nothing happens here when no ScenarioRankUp view is returned.
		var rankup = Singleton<UIManager>.Instance.GetUI<UI_ScenarioRankUp>("ScenarioRankUp" );
		if ( null != rankup )
			rankup.RecvShareReward();
	}
}
