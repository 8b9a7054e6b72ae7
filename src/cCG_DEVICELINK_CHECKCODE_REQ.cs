/// <summary>
/// Device-link code check request sending a one-byte auth type, a 512-sized auth token and a
/// 16-sized code string.
/// </summary>
public class cCG_DEVICELINK_CHECKCODE_REQ : cClientReqBasePacketBody
{
	[cPacketSizeAttribute(1)]
	public sbyte authType2;

	[cPacketSizeAttribute(512)]
	public string authToken2;

	[cPacketSizeAttribute(16)]
	public string code;
}
