/// <summary>
/// Device-link end response whose only field is a result code.
/// </summary>
public class cGC_DEVICELINK_END_RES : cClientResBasePacketBody
{
	[cPacketSizeAttribute(1)]
	public int resultCode;

}
