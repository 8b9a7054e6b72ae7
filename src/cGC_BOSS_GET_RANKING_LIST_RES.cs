/// <summary>
/// Holds a resultCode, a boss mode type, a league grade id, a long total user count and an array of
/// cBossRankingUserInfo entries.
/// </summary>
public class cGC_BOSS_GET_RANKING_LIST_RES : cClientResBasePacketBody
{
	public int resultCode;
	public int bossModeType;
	public int leagueGradeGuid;
	public long totalRankingUserCount;
	public cBossRankingUserInfo[] bossRankingInfoList;
}
