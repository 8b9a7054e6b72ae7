/// <summary>
/// Mapping response whose only field is a result code.
/// </summary>
public class cGC_VALRARIX_MAPPING_RES : cClientResBasePacketBody
{
	[cPacketSizeAttribute(1)]
	public int resultCode;

}
