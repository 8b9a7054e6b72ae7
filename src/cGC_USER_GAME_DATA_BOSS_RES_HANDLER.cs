/*
 * Loads the full boss mode state from the server: on a zero result it overwrites every boss field
 * in NetDataManager with the response. It sends the ticket count and next-open time to
 * BossManager, rebuilds the boss unit array and equipped units, and reinitialises the boss lobby
 * if it is open. The ranking reward handler requests this response once both pending-calculation
 * flags are cleared.
 */
using JsonFx.Json;
public class cGC_USER_GAME_DATA_BOSS_RES_HANDLER : RecvPacketHandler
{
	public cGC_USER_GAME_DATA_BOSS_RES_HANDLER()
	{
	}

	public override ePacketOpcode GetOpcode()
	{
		return ePacketOpcode.GC_USER_GAME_DATA_BOSS_RES;
	}

	private cGC_USER_GAME_DATA_BOSS_RES res;

	public override void RecvPacket(string packetData)
	{
		this.res = JsonReader.Deserialize<cGC_USER_GAME_DATA_BOSS_RES>(packetData);
		if (PacketErrorMsg.CheckResultCode(this.res.resultCode))
		{
			return;
		}
		
		Singleton<NetDataManager>.Instance.Boss.remainingTimeForNextOpenInSecs = this.res.remainingTimeForNextOpenInSecs;
		Singleton<NetDataManager>.Instance.Boss.leagueNumber = this.res.leagueNumber;
		Singleton<NetDataManager>.Instance.Boss.originalBossRotationGuid = this.res.originalBossRotationGuid;
		Singleton<NetDataManager>.Instance.Boss.scenarioBossRotationGuid = this.res.scenarioBossRotationGuid;
		Singleton<NetDataManager>.Instance.Boss.originalRewardGroupList = this.res.originalRewardGroupList;
		Singleton<NetDataManager>.Instance.Boss.scenarioRewardGroupList = this.res.scenarioRewardGroupList;
		// These flags come from the server here; the ranking reward handler clears them locally as
		// rewards are collected.
		Singleton<NetDataManager>.Instance.Boss.needCalOriginalBoss = this.res.needCalOriginalBoss;
		Singleton<NetDataManager>.Instance.Boss.needCalScenarioBoss = this.res.needCalScenarioBoss;
		Singleton<NetDataManager>.Instance.Boss.originalBossBestClearTime = this.res.originalBossBestClearTime;
		Singleton<NetDataManager>.Instance.Boss.scenarioBossBestClearTime = this.res.scenarioBossBestClearTime;
		Singleton<NetDataManager>.Instance.Boss.originalRank = this.res.originalRank;
		Singleton<NetDataManager>.Instance.Boss.scenarioRank = this.res.scenarioRank;
		Singleton<NetDataManager>.Instance.Boss.originalTotalUserCount = this.res.originalTotalUserCount;
		Singleton<NetDataManager>.Instance.Boss.scenarioTotalUserCount = this.res.scenarioTotalUserCount;
		Singleton<NetDataManager>.Instance.Boss.originalBossLeagueGradeGuid = this.res.originalBossLeagueGradeGuid;
		Singleton<NetDataManager>.Instance.Boss.scenarioBossLeagueGradeGuid = this.res.scenarioBossLeagueGradeGuid;
		Singleton<NetDataManager>.Instance.Boss.deckUnitInfoList = this.res.deckUnitInfoList;

		//보스배틀 입장권
		Singleton<NetDataManager>.Instance.Boss.bossTicket = this.res.bossTicket;
		// As in the battle-start handler, the ticket count is written to both holders so they
		// agree.
		Singleton<BossManager>.Instance.SetBossTicket(this.res.bossTicket);

		// These two calls run after every boss field above is assigned, including
		// deckUnitInfoList, and in this order.
		Singleton<NetDataManager>.Instance.Boss.InitBossUnitArray();
		Singleton<NetDataManager>.Instance.Boss.UpdateEquippedUnitsByUnitArray();
		
		Singleton<BossManager>.Instance.SetBossNextOpenTime(this.res.remainingTimeForNextOpenInSecs);

		UI_BossLobby bossLobby = Singleton<UIManager>.Instance.GetUI<UI_BossLobby>();
		if (bossLobby != null && bossLobby != null)
		{
			bossLobby.Initialize();
		}
	}
}
