/// <summary>
/// Holds a resultCode, a final ruby amount, a stage guid and an array of cGambleRewardGroupInfo
/// groups.
/// </summary>
public class cGC_GAMBLE_BEGIN_RES : cClientResBasePacketBody
{
	public int resultCode;
	public long finalRuby;
    public int stageGuid;
    public cGambleRewardGroupInfo[] rewardGroupList;

}
