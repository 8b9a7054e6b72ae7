/// <summary>
/// Mail read request identifying the mail to read by an eight-byte index.
/// </summary>
public class cCG_MAIL_READ_REQ : cClientReqBasePacketBody
{
	[cPacketSizeAttribute(8)]
	public long mailIdx;
}
