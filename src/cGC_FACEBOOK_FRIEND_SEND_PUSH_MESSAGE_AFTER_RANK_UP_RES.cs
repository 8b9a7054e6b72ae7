/// <summary>
/// Push message response returning a result code and the final ruby count.
/// </summary>
public class cGC_FACEBOOK_FRIEND_SEND_PUSH_MESSAGE_AFTER_RANK_UP_RES : cClientResBasePacketBody
{
	[cPacketSizeAttribute(1)]
	public int resultCode;

	[cPacketSizeAttribute(8)]
	public long finalRuby;
}
