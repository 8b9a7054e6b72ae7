/// <summary>
/// Boss mode game data response that starts with a result code, league number and seconds to the
/// next opening. Original and scenario fields then come in pairs: rotation identifiers, reward
/// group arrays, need-calculation flags, league grade identifiers, best clear times, ranks and
/// total user counts. Within each pair the original field comes first. Ranks and user counts are
/// annotated with eight bytes, the flags with one and the rest with four. The response ends with a
/// deck unit array and the boss ticket count.
/// </summary>
public class cGC_USER_GAME_DATA_BOSS_RES : cClientResBasePacketBody
{
	[cPacketSizeAttribute(1)]
	public int resultCode;

	[cPacketSizeAttribute(4)]
	public int leagueNumber;

	[cPacketSizeAttribute(4)]
	public int remainingTimeForNextOpenInSecs;

	[cPacketSizeAttribute(4)]
	public int originalBossRotationGuid;

	[cPacketSizeAttribute(4)]
	public int scenarioBossRotationGuid;

	[cPacketSizeAttribute(cBossRewardGroupInfo.Size, false, false)]
	public cBossRewardGroupInfo[] originalRewardGroupList;

	[cPacketSizeAttribute(cBossRewardGroupInfo.Size, false, false)]
	public cBossRewardGroupInfo[] scenarioRewardGroupList;

	[cPacketSizeAttribute(1)]
	public bool needCalOriginalBoss;

	[cPacketSizeAttribute(1)]
	public bool needCalScenarioBoss;

	[cPacketSizeAttribute(4)]
	public int originalBossLeagueGradeGuid;

	[cPacketSizeAttribute(4)]
	public int scenarioBossLeagueGradeGuid;

	[cPacketSizeAttribute(4)]
	public int originalBossBestClearTime;

	[cPacketSizeAttribute(4)]
	public int scenarioBossBestClearTime;

	[cPacketSizeAttribute(8)]
	public long originalRank;

	[cPacketSizeAttribute(8)]
	public long scenarioRank;

	[cPacketSizeAttribute(8)]
	public long originalTotalUserCount;

	[cPacketSizeAttribute(8)]
	public long scenarioTotalUserCount;

	[cPacketSizeAttribute(cBossDeckUnitInfo.Size, false, false)]
	public cBossDeckUnitInfo[] deckUnitInfoList;

	[cPacketSizeAttribute(4)]
	public int bossTicket;
}
