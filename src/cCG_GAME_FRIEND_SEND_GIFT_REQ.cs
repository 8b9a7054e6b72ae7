/// <summary>
/// Game friend gift request identifying the recipient by an eight-byte user index.
/// </summary>
public class cCG_GAME_FRIEND_SEND_GIFT_REQ : cClientReqBasePacketBody
{
	[cPacketSizeAttribute(8)]
	public long friendUserIdx;
}
