/*
 * Handles a boss ranking list response: the league grade, ranking list and total user count go
 * into either the original or the scenario fields of the boss data, chosen by the numeric mode
 * type. The ranking UI, if open, is then refreshed for that mode.
 */
using JsonFx.Json;

public class cGC_BOSS_GET_RANKING_LIST_RES_HANDLER : RecvPacketHandler
{
	public cGC_BOSS_GET_RANKING_LIST_RES_HANDLER()
	{
	}

	public override ePacketOpcode GetOpcode()
	{
		return ePacketOpcode.GC_BOSS_GET_RANKING_LIST_RES;
	}

	private cGC_BOSS_GET_RANKING_LIST_RES res;

	public override void RecvPacket(string packetData)
	{
		this.res = JsonReader.Deserialize<cGC_BOSS_GET_RANKING_LIST_RES>(packetData);
		if (PacketErrorMsg.CheckResultCode(this.res.resultCode))
		{
			return;
		}
		
		// 1 fills the original-boss fields and 2 the scenario ones. Any other value stores
		// nothing, yet the ranking UI below is still refreshed with that value cast to
		// eBossModeType.
		if (1 == this.res.bossModeType)
		{
			Singleton<NetDataManager>.Instance.Boss.originalBossLeagueGradeGuid = this.res.leagueGradeGuid;
			Singleton<NetDataManager>.Instance.Boss.originalBossRankingInfoList = this.res.bossRankingInfoList;
			Singleton<NetDataManager>.Instance.Boss.originalTotalUserCount = this.res.totalRankingUserCount;
		}
		else if (2 == this.res.bossModeType)
		{
			Singleton<NetDataManager>.Instance.Boss.scenarioBossLeagueGradeGuid = this.res.leagueGradeGuid;
			Singleton<NetDataManager>.Instance.Boss.scenarioaBossRankingInfoList = this.res.bossRankingInfoList;
			Singleton<NetDataManager>.Instance.Boss.scenarioTotalUserCount = this.res.totalRankingUserCount;
		}

		UI_BossRanking ui = Singleton<UIManager>.Instance.GetUI<UI_BossRanking>();
		if (ui != null)
		{
			ui.RefreshBossRanking((eBossModeType)this.res.bossModeType);
		}
	}

}
