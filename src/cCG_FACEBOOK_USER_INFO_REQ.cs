/// <summary>
/// Facebook user info request carrying only a one-byte force-refresh flag.
/// </summary>
public class cCG_FACEBOOK_USER_INFO_REQ : cClientReqBasePacketBody
{
	[cPacketSizeAttribute(1)]
	public bool forceRefresh;
}
