/// <summary>
/// Holds a resultCode, rank, rank score, total user count, final ruby, a percent, reward ruby, a
/// reward item guid and count, a bRewardMail flag and final items.
/// </summary>
public class cGC_GAMBLE_GET_REWARD_RES : cClientResBasePacketBody
{
	public int resultCode;
    public long rank;
    public long rankScore;
    public long totalUserCount;

    public long finalRuby;
    public int percent;
    public long rewardRuby;
    public int rewardItemGuid;
    public int rewardItemCount;

    public bool bRewardMail;
    public cItemInfo[] finalItemList;
}
