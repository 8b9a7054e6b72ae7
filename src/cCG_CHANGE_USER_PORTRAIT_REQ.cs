/// <summary>
/// Portrait change request whose payload is one four-byte portrait identifier.
/// </summary>
public class cCG_CHANGE_USER_PORTRAIT_REQ : cClientReqBasePacketBody
{
	[cPacketSizeAttribute(4)]
	public int userPortraitGuid;

}
