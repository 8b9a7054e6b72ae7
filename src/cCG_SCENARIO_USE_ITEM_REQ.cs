/// <summary>
/// Scenario item use request with a four-byte kiosk identifier and a four-byte free item
/// identifier.
/// </summary>
public class cCG_SCENARIO_USE_ITEM_REQ : cClientReqBasePacketBody
{
	[cPacketSizeAttribute(4)]
	public int kioskGuid;

	[cPacketSizeAttribute(4)]
	public int usedFreeItemGuid;
}
