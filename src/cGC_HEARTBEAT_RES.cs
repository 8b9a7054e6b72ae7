/// <summary>
/// Heartbeat response whose only field is a result code.
/// </summary>
public class cGC_HEARTBEAT_RES : cClientResBasePacketBody
{
	[cPacketSizeAttribute(1)]
	public int resultCode;

};
