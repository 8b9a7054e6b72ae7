/*
 * Handles the castle defense start reply. After the result-code check it syncs the sword count and
 * refill time, marks the stage-start packet as sent, and stores the stage number, weekly buff and
 * league grade and code. It then either enters castle defense or, for a player not yet in a
 * league, requests past rankings and shows the league-enter alarm.
 */
using JsonFx.Json;

public class cGC_CASTLE_DEFENSE_BEGIN_RES_HANDLER : RecvPacketHandler
{
	public cGC_CASTLE_DEFENSE_BEGIN_RES_HANDLER() { }

	public override ePacketOpcode GetOpcode()
	{ return ePacketOpcode.GC_CASTLE_DEFENSE_BEGIN_RES; }

	public override void RecvPacket( string packetData )
	{
		cGC_CASTLE_DEFENSE_BEGIN_RES res = JsonReader.Deserialize<cGC_CASTLE_DEFENSE_BEGIN_RES>( packetData );
		if ( PacketErrorMsg.CheckResultCode( res.resultCode ) )
			return;

		Singleton<NetDataManager>.Instance.CastleDefense.finalCastleSoldier				= res.finalDefSword;
		Singleton<NetDataManager>.Instance.CastleDefense.remainingTimeForNextCastleSoldierInSecs	= res.remainingTimeForNextDefSwordInSecs;
		Singleton<CastleDefenseManager>.Instance.SetSwordData( res.remainingTimeForNextDefSwordInSecs, res.finalDefSword );

		Singleton<PlayDataManager>.Instance.StageStartPacketSent = true;

		Singleton<NetDataManager>.Instance.CastleDefense.stageNo				= res.castleDefenseStageNo;
		Singleton<NetDataManager>.Instance.CastleDefense.weekBuffRaceID		= res.weekBuffRaceID;
		Singleton<NetDataManager>.Instance.CastleDefense.weekBuffID			= res.weekBuffID;
		Singleton<NetDataManager>.Instance.CastleDefense.leagueGrade		= res.defGrade;
		Singleton<NetDataManager>.Instance.CastleDefense.leagueCode			= res.defLeagueCode;		
		// Runs only after all five stage, weekly and league fields above are set from this reply.
		Singleton<NetDataManager>.Instance.CastleDefense.InvalidateWeeklyInfo();

		// leagueNo is the stored value, not one from this reply. Example: leagueNo 0 and defGrade
		// 2 takes the alarm path, while leagueNo 0 with defGrade 0, or any positive leagueNo,
		// enters directly.
		if ( 0 >= Singleton<NetDataManager>.Instance.CastleDefense.leagueNo
			&& 0 < res.defGrade )
		{
			cCG_CASTLE_DEFENSE_TOTAL_RANKING_INFO_REQ req = new cCG_CASTLE_DEFENSE_TOTAL_RANKING_INFO_REQ();
			req.bPast = true;
			Singleton<NetManager>.Instance.SendPacket( ePacketOpcode.CG_CASTLE_DEFENSE_TOTAL_RANKING_INFO_REQ,
				ePacketOpcode.GC_CASTLE_DEFENSE_TOTAL_RANKING_INFO_RES,
				req );
			Singleton<UIManager>.Instance.CreateUI<UI_DefLeagueEnterAlarm>( "DefLeagueEnterAlarm", false );
		}
		else
		{
			Singleton<CastleDefenseManager>.Instance.EnterCastleDefense();
		}
	}
}
