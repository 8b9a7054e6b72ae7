/// <summary>
/// Gacha list request with a ruby-use flag, a gacha type and a ticket item number.
/// </summary>
public class cCG_GACHA_LIST_REQ : cClientReqBasePacketBody
{
	[cPacketSizeAttribute(1)]
	public bool bUseRuby;

	[cPacketSizeAttribute(4)]
	public int gachaType;

	[cPacketSizeAttribute(4)]
	public int ticketItemNo;

}
