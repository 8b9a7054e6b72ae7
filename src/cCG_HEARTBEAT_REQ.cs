/// <summary>
/// Heartbeat request that declares no fields of its own beyond its base body.
/// </summary>
public class cCG_HEARTBEAT_REQ : cClientReqBasePacketBody
{
	public cCG_HEARTBEAT_REQ()
	{

	}
};
