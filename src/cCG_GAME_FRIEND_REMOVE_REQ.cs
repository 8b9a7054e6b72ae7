/// <summary>
/// Game friend removal request identifying the friend by an eight-byte user index.
/// </summary>
public class cCG_GAME_FRIEND_REMOVE_REQ : cClientReqBasePacketBody
{
	[cPacketSizeAttribute(8)]
	public long friendUserIdx;
}
