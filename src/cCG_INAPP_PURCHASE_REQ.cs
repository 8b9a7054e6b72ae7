/// <summary>
/// In-app purchase request carrying one four-byte store identifier as its payload.
/// </summary>
public class cCG_INAPP_PURCHASE_REQ : cClientReqBasePacketBody
{
	[cPacketSizeAttribute(4)]
	public int nStoreID;

}
