/// <summary>
/// Friend removal response with a result code and the echoed friend user index.
/// </summary>
public class cGC_GAME_FRIEND_REMOVE_RES : cClientResBasePacketBody
{
	[cPacketSizeAttribute(1)]
	public int resultCode;

	[cPacketSizeAttribute(8)]
	public long friendUserIdx;
}
