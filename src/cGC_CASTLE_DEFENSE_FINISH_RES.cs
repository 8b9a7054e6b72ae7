/// <summary>
/// Groups the result of a finished run: resultCode, a needCal flag, the score and wave, weekly
/// total and base scores with a percent, and weekly reward-step data. Rank and rank score are given
/// both before and after, along with def sword state, a bRenewalRecord flag and victim user
/// indices. Further arrays carry gained items, weekly accumulated items, gained units, final items
/// and cDefLeagueMember users.
/// </summary>
public class cGC_CASTLE_DEFENSE_FINISH_RES : cClientResBasePacketBody
{

	public int resultCode;
	public bool needCal;
	public long score;
	public short wave;
	public long weekTotalScore;
	public long weekTotalBaseScore;
	public int weekTotalPercent;

	public long lastWeekTotalRewardStep;
	public int[] weekTotalRewardStepList;

	public long beforeRank;
	public long beforeRankScore;
	public long afterRank;
	public long afterRankScore;
	public int finalDefSword;
	public int remainingTimeForNextDefSwordInSecs;
	public bool bRenewalRecord;
	public long[] victimUserIdxList;
	public cItemInfo[] gainedItemList;
	public cItemInfo[] gainedWeekAccumulateItemList;
	public cCastleDefenseUnit[] gainedUnitList;

	public cItemInfo[] finalItemList;

	public cDefLeagueMember[] userList;


}
