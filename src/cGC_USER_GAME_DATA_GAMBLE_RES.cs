/// <summary>
/// Gamble mode game data response with a result code, need-calculation and can-play flags, rank,
/// best score, a stage identifier and accumulated ruby. It also gives seconds to the next
/// calculation and next start, an eight-byte percent value, reward ruby, a reward item identifier
/// and count, and an array of reward groups.
/// </summary>
public class cGC_USER_GAME_DATA_GAMBLE_RES : cClientResBasePacketBody
{
	[cPacketSizeAttribute(1)]
	public int resultCode;

	[cPacketSizeAttribute(1)]
	public bool needCal;

	[cPacketSizeAttribute(1)]
	public bool canPlay;

	[cPacketSizeAttribute(8)]
	public long rank;

	[cPacketSizeAttribute(8)]
	public long bestScore;

	[cPacketSizeAttribute(4)]
	public int stageGuid;

	[cPacketSizeAttribute(8)]
	public long accumulatedRuby;

	[cPacketSizeAttribute(8)]
	public long remainNextCalSecs;

	[cPacketSizeAttribute(8)]
	public long remainNextStartSecs;

	[cPacketSizeAttribute(8)]
	public long percent;

	[cPacketSizeAttribute(8)]
	public long rewardRuby;

	[cPacketSizeAttribute(4)]
	public int rewardItemGuid;

	[cPacketSizeAttribute(4)]
	public int rewardItemCount;

	[cPacketSizeAttribute(cGambleRewardGroupInfo.Size, false, false)]
	public cGambleRewardGroupInfo[] groupList;
}
