/// <summary>
/// Mapping request that pairs a 32-sized id string with a 1024-sized auth string.
/// </summary>
public class cCG_VALRARIX_MAPPING_REQ : cClientReqBasePacketBody
{
	[cPacketSizeAttribute(32)]
	public string lmid;

	[cPacketSizeAttribute(1024)]
	public string strEncAuth2;

}
