/// <summary>
/// Carries two strings, a playerName and a lang value, on top of the base body.
/// </summary>
public class cCG_USER_CREATE_GAME_DATA_REQ : cClientReqBasePacketBody
{
	public string playerName;
    public string lang;
}
