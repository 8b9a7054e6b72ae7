/// <summary>
/// Facebook gift response with a result code and the echoed friend user index.
/// </summary>
public class cGC_FACEBOOK_FRIEND_SEND_GIFT_RES : cClientResBasePacketBody
{
	[cPacketSizeAttribute(1)]
	public int resultCode;

	[cPacketSizeAttribute(8)]
	public long friendUserIdx;
}
