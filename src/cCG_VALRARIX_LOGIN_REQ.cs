/// <summary>
/// Login request sending a 32-sized id string, a one-byte auth type and a 512-sized auth token.
/// </summary>
public class cCG_VALRARIX_LOGIN_REQ : cClientReqBasePacketBody
{
	[cPacketSizeAttribute(32)]
	public string lmid;

	[cPacketSizeAttribute(1)]
	public sbyte authtype2;

	[cPacketSizeAttribute(512)]
	public string authtoken2;

}
