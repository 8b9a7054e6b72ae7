/// <summary>
/// Scroll request to a Facebook friend, who is identified by an eight-byte user index.
/// </summary>
public class cCG_FACEBOOK_FRIEND_REQUEST_SCROLL_REQ : cClientReqBasePacketBody
{
	[cPacketSizeAttribute(8)]
	public long friendUserIdx;
}
