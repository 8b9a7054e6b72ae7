/// <summary>
/// Simple game data response that bundles summary values from several modes. It starts with a
/// result code, scroll and defense sword with their countdowns, and a content activation array.
/// Castle defense values follow: the need-calculation flag, rank, stage number, weekly buff race
/// and buff identifiers, and seconds to the next calculation. After legion level, experience and
/// grade, it ends with gamble need-calculation and can-play flags and seconds to the next gamble
/// calculation and start. These castle defense and gamble fields mirror ones in the fuller mode
/// responses.
/// </summary>
public class cGC_USER_GAME_DATA_SIMPLE_RES : cClientResBasePacketBody
{
	[cPacketSizeAttribute(1)]
	public int resultCode;

	[cPacketSizeAttribute(2)]
	public short scroll;

	[cPacketSizeAttribute(4)]
	public int remainingTimeForNextScrollInSecs;

	[cPacketSizeAttribute(4)]
	public int defSword;

	[cPacketSizeAttribute(4)]
	public int remainingTimeForNextDefSwordInSecs;

	[cPacketSizeAttribute(4, false, false)]
	public int[] contentActivationList;

	[cPacketSizeAttribute(1)]
	public bool castleDefenceNeedCal;

	[cPacketSizeAttribute(8)]
	public long castleDefenseRank;

	[cPacketSizeAttribute(4)]
	public int castleDefenseStageNo;

	[cPacketSizeAttribute(4)]
	public int weekBuffRaceID;

	[cPacketSizeAttribute(4)]
	public int weekBuffID;

	[cPacketSizeAttribute(8)]
	public long remainNextCalSecs;

	[cPacketSizeAttribute(2)]
	public short legionLevel;

	[cPacketSizeAttribute(4)]
	public int legionExp;

	[cPacketSizeAttribute(4)]
	public int legionGrade;

	[cPacketSizeAttribute(1)]
	public bool needCalGamble;

	[cPacketSizeAttribute(1)]
	public bool canPlayGamble;

	[cPacketSizeAttribute(8)]
	public long remainNextCalGambleSecs;

	[cPacketSizeAttribute(8)]
	public long remainNextStartGambleSecs;
}
