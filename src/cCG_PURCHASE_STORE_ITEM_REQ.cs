/// <summary>
/// Store item purchase request carrying one four-byte store identifier as its payload.
/// </summary>
public class cCG_PURCHASE_STORE_ITEM_REQ : cClientReqBasePacketBody
{
	[cPacketSizeAttribute(4)]
	public int storeGuid;
}
