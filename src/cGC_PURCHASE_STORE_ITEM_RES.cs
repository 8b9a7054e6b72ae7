/// <summary>
/// Store purchase response with a result code, the purchased store identifier, and final ruby,
/// scroll and defense sword, each with a seconds-to-next countdown where declared. It also holds
/// the final boss ticket, a single final scenario inventory annotated with
/// cScenarioInventoryInfo.Size, and an array of gained items.
/// </summary>
public class cGC_PURCHASE_STORE_ITEM_RES : cClientResBasePacketBody
{
	[cPacketSizeAttribute(1)]
	public int resultCode;

	[cPacketSizeAttribute(4)]
	public int purchasedStoreGuid;

	[cPacketSizeAttribute(8)]
	public long finalRuby;

	[cPacketSizeAttribute(2)]
	public short finalScroll;

	[cPacketSizeAttribute(4)]
	public int remainingTimeForNextScrollInSecs;

	[cPacketSizeAttribute(4)]
	public int finalDefSword;

	[cPacketSizeAttribute(4)]
	public int remainingTimeForNextDefSwordInSecs;

	[cPacketSizeAttribute(4)]
	public int finalBossTicket;

	[cPacketSizeAttribute(cScenarioInventoryInfo.Size, false, false)]
	public cScenarioInventoryInfo finalScenarioInventoryInfo;

	[cPacketSizeAttribute(cItemInfo.Size, false, false)]
	public cItemInfo[] gainedItemList;
}
