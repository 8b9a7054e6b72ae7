/// <summary>
/// In-app purchase response with a result code and an eight-byte ruby value.
/// </summary>
public class cGC_INAPP_PURCHASE_RES : cClientResBasePacketBody
{
	[cPacketSizeAttribute(1)]
	public int resultCode;

	[cPacketSizeAttribute(8)]
	public long ruby;
}
