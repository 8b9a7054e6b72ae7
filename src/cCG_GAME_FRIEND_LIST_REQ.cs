/// <summary>
/// Game friend list request that declares no fields of its own beyond its base body.
/// </summary>
public class cCG_GAME_FRIEND_LIST_REQ : cClientReqBasePacketBody
{
	public cCG_GAME_FRIEND_LIST_REQ()
	{

	}
}
