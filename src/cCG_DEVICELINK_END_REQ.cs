/// <summary>
/// Device-link end request that repeats the check request's auth type, token and code fields,
/// preceded by an eight-byte user index.
/// </summary>
public class cCG_DEVICELINK_END_REQ : cClientReqBasePacketBody
{
	[cPacketSizeAttribute(8)]
	public long userIdx;

	[cPacketSizeAttribute(1)]
	public sbyte authType2;

	[cPacketSizeAttribute(512)]
	public string authToken2;

	[cPacketSizeAttribute(16)]
	public string code;

}
