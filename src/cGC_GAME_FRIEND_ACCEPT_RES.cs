/// <summary>
/// Friend acceptance response with a result code and the echoed target user index.
/// </summary>
public class cGC_GAME_FRIEND_ACCEPT_RES : cClientResBasePacketBody
{
	[cPacketSizeAttribute(1)]
	public int resultCode;

	[cPacketSizeAttribute(8)]
	public long targetUserIdx;
}
