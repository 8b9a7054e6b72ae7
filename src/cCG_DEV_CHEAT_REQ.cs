/// <summary>
/// Wraps a single cGameCheatInfo object in a subclass of cClientReqBasePacketBody.
/// </summary>
public class cCG_DEV_CHEAT_REQ : cClientReqBasePacketBody
{
	public cGameCheatInfo cheat;
}
