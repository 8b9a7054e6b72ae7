/// <summary>
/// Gacha purchase response with a result code, the free ticket count and its countdown, final ruby,
/// the used ticket item, and arrays of gained items and gained castle defense units. It also
/// carries the same three purchase counters as the list response, followed by legion level,
/// experience and grade. The level is annotated with two bytes; experience and grade are annotated
/// with four.
/// </summary>
public class cGC_GACHA_PURCHASE_RES : cClientResBasePacketBody
{
	[cPacketSizeAttribute(1)]
	public int resultCode;

	[cPacketSizeAttribute(4)]
	public int finalGachaFreeTicket;

	[cPacketSizeAttribute(4)]
	public int remainingTimeForNextGachaFreeTicketInSecs;

	[cPacketSizeAttribute(8)]
	public long finalRuby;

	[cPacketSizeAttribute(cItemInfo.Size, false, false)]
	public cItemInfo usedTicketItem;

	[cPacketSizeAttribute(cItemInfo.Size, false, false)]
	public cItemInfo[] gainedItemList;

	[cPacketSizeAttribute(cCastleDefenseUnit.Size, false, false)]
	public cCastleDefenseUnit[] gainedUnitList;

	[cPacketSizeAttribute(4)]
	public int purchaseCount;

	[cPacketSizeAttribute(4)]
	public int premiumPurchaseCount;

	[cPacketSizeAttribute(4)]
	public int purchaseMaxCount;

	[cPacketSizeAttribute(2)]
	public short legionLevel;

	[cPacketSizeAttribute(4)]
	public int legionExp;

	[cPacketSizeAttribute(4)]
	public int legionGrade;
}
