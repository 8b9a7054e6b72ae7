/// <summary>
/// Castle defense game data request with no fields, so only its type distinguishes it.
/// </summary>
public class cCG_USER_GAME_DATA_CASTLE_DEFENSE_REQ : cClientReqBasePacketBody
{
	public cCG_USER_GAME_DATA_CASTLE_DEFENSE_REQ()
	{

	}
}
