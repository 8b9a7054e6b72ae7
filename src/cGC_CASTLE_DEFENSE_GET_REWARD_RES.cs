/// <summary>
/// Reports a resultCode, rank, rank score, total user count, wave, final ruby, def sword count with
/// seconds remaining, and a bRewardMail flag.
/// </summary>
public class cGC_CASTLE_DEFENSE_GET_REWARD_RES : cClientResBasePacketBody
{

	public int resultCode;
	public long rank;
	public long rankScore;
	public long totalUserCount;
	public int wave;
	public long finalRuby;
	public int finalDefSword;
	public int remainingTimeForNextDefSwordInSecs;
	public bool bRewardMail;


}
