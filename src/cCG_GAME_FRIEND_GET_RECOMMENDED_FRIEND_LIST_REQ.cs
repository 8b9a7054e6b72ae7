/// <summary>
/// Recommended-friend list request whose payload is one player name string sized at 64.
/// </summary>
public class cCG_GAME_FRIEND_GET_RECOMMENDED_FRIEND_LIST_REQ : cClientReqBasePacketBody
{
	[cPacketSizeAttribute(64)]
	public string playerName;
}
