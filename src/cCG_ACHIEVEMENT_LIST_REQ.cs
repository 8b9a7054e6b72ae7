/// <summary>
/// Achievement list request whose only payload is a one-byte refresh flag.
/// </summary>
public class cCG_ACHIEVEMENT_LIST_REQ : cClientReqBasePacketBody
{
	[cPacketSizeAttribute(1)]
	public bool bRefresh;

}
