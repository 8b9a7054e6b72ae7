/// <summary>
/// Game friend acceptance request naming its target by an eight-byte user index.
/// </summary>
public class cCG_GAME_FRIEND_ACCEPT_REQ : cClientReqBasePacketBody
{
	[cPacketSizeAttribute(8)]
	public long targetUserIdx;
}
