/// <summary>
/// Mail read response with a result code, the mail type and index, and final ruby and scroll with
/// seconds to the next scroll. It carries arrays of gained items and gained castle defense units,
/// the wait before gaining a game friend gift, final defense sword with its countdown, and the
/// final boss ticket. It ends with legion level, experience and grade; every countdown is in
/// seconds.
/// </summary>
public class cGC_MAIL_READ_RES : cClientResBasePacketBody
{
	[cPacketSizeAttribute(1)]
	public int resultCode;

	[cPacketSizeAttribute(1)]
	public int mailType;

	[cPacketSizeAttribute(8)]
	public long mailIdx;

	[cPacketSizeAttribute(8)]
	public long finalRuby;

	[cPacketSizeAttribute(2)]
	public short finalScroll;

	[cPacketSizeAttribute(4)]
	public int remainingTimeForNextScrollInSecs;

	[cPacketSizeAttribute(cItemInfo.Size, false, false)]
	public cItemInfo[] gainedItemList;

	[cPacketSizeAttribute(4)]
	public int waitingTimeForGainingGameFriendGiftInSecs;

	[cPacketSizeAttribute(4)]
	public int finalDefSword;

	[cPacketSizeAttribute(4)]
	public int remainingTimeForNextDefSwordInSecs;

	[cPacketSizeAttribute(4)]
	public int finalBossTicket;

	[cPacketSizeAttribute(cCastleDefenseUnit.Size, false, false)]
	public cCastleDefenseUnit[] gainedUnitList;

	[cPacketSizeAttribute(2)]
	public short legionLevel;

	[cPacketSizeAttribute(4)]
	public int legionExp;

	[cPacketSizeAttribute(4)]
	public int legionGrade;
}
