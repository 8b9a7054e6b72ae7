/// <summary>
/// Portrait change response with a result code and the echoed portrait identifier.
/// </summary>
public class cGC_CHANGE_USER_PORTRAIT_RES : cClientResBasePacketBody
{
	[cPacketSizeAttribute(1)]
	public int resultCode;

	[cPacketSizeAttribute(4)]
	public int userPortraitGuid;

}
