/// <summary>
/// Achievement reward response that echoes the achievement identifier and returns final ruby,
/// scroll and defense sword counts, annotated with eight, two and four bytes respectively.
/// </summary>
public class cGC_ACHIEVEMENT_REWARD_RES : cClientResBasePacketBody
{
	[cPacketSizeAttribute(1)]
	public int resultCode;

	[cPacketSizeAttribute(4)]
	public int achievementGuid;

	[cPacketSizeAttribute(8)]
	public long finalRuby;

	[cPacketSizeAttribute(2)]
	public short finalScroll;

	[cPacketSizeAttribute(4)]
	public int finalDefSword;

}
