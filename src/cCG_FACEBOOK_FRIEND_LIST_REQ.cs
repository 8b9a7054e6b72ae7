/// <summary>
/// Facebook friend list request whose only payload is a one-byte force-refresh flag.
/// </summary>
public class cCG_FACEBOOK_FRIEND_LIST_REQ : cClientReqBasePacketBody
{
	[cPacketSizeAttribute(1)]
	public bool forceRefresh;
}
