/// <summary>
/// Scenario stage start response with a result code, scroll and its countdown, and the challenge
/// count. It also gives item and buff identifiers from a random box and the minimum challenge count
/// for a bonus soldier.
/// </summary>
public class cGC_SCENARIO_BEGIN_STAGE_RES : cClientResBasePacketBody
{
	[cPacketSizeAttribute(1)]
	public int resultCode;

	[cPacketSizeAttribute(2)]
	public short scroll;

	[cPacketSizeAttribute(4)]
	public int remainingTimeForNextScrollInSecs;

	[cPacketSizeAttribute(2)]
	public short challengeCount;

	[cPacketSizeAttribute(4)]
	public int itemGuidFromRandomBox;

	[cPacketSizeAttribute(4)]
	public int buffGuidFromRandomBox;

	[cPacketSizeAttribute(4)]
	public int minChallengeCountForBonusSoldier;
}
