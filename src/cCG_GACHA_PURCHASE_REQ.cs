/// <summary>
/// Gacha purchase request with the list request's three fields, ordered as type, flag, ticket
/// rather than flag, type, ticket.
/// </summary>
public class cCG_GACHA_PURCHASE_REQ : cClientReqBasePacketBody
{
	[cPacketSizeAttribute(4)]
	public int gachaType;

	[cPacketSizeAttribute(1)]
	public bool bUseRuby;

	[cPacketSizeAttribute(4)]
	public int ticketItemNo;

}
