/// <summary>
/// Device-link code check response with a result code and the code echoed back, followed by a
/// user's index, player name, ruby, scroll and last stage order number.
/// </summary>
public class cGC_DEVICELINK_CHECKCODE_RES : cClientResBasePacketBody
{
	[cPacketSizeAttribute(1)]
	public int resultCode;

	[cPacketSizeAttribute(16)]
	public string code;

	[cPacketSizeAttribute(8)]
	public long userIdx;

	[cPacketSizeAttribute(64)]
	public string playerName;

	[cPacketSizeAttribute(8)]
	public long ruby;

	[cPacketSizeAttribute(2)]
	public short scroll;

	[cPacketSizeAttribute(4)]
	public int lastStageOrderNumber;
}
