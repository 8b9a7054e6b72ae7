/// <summary>
/// Holds a resultCode, the score, rank and rank score both before and after, a bRenewalRecord flag,
/// before and after percents, and cGambleRewardGroupInfo groups.
/// </summary>
public class cGC_GAMBLE_FINISH_RES : cClientResBasePacketBody
{
	public int resultCode;
    public long score;
	public long beforeRank;
	public long afterRank;
	public long beforeRankScore;
	public long afterRankScore;
	public bool bRenewalRecord;
	public int beforePercent;
	public int afterPercent;
	public cGambleRewardGroupInfo[] groupList;
}
