/// <summary>
/// Gacha list response with a result code, final ruby, and the used ticket as one cItemInfo. It
/// also holds the free ticket count, seconds to the next free ticket and to the next gacha,
/// separate normal and premium cGachaItemInfo arrays, and normal, premium and maximum purchase
/// counts. Nested fields take their type's Size constant instead of a byte count.
/// </summary>
public class cGC_GACHA_LIST_RES : cClientResBasePacketBody
{
	[cPacketSizeAttribute(1)]
	public int resultCode;

	[cPacketSizeAttribute(8)]
	public long finalRuby;

	[cPacketSizeAttribute(cItemInfo.Size, false, false)]
	public cItemInfo usedTicketItem;

	[cPacketSizeAttribute(4)]
	public int finalGachaFreeTicket;

	[cPacketSizeAttribute(4)]
	public int remainingTimeForNextGachaFreeTicketInSecs;

	[cPacketSizeAttribute(4)]
	public int remainingTimeForNextGachaInSecs;

	[cPacketSizeAttribute(cGachaItemInfo.Size, false, false)]
	public cGachaItemInfo[] normalList;

	[cPacketSizeAttribute(cGachaItemInfo.Size, false, false)]
	public cGachaItemInfo[] premiumList;

	[cPacketSizeAttribute(4)]
	public int purchaseCount;

	[cPacketSizeAttribute(4)]
	public int premiumPurchaseCount;

	[cPacketSizeAttribute(4)]
	public int purchaseMaxCount;

}
