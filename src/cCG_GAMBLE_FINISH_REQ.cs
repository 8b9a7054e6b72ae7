/// <summary>
/// Adds a single long score to the fields of cClientReqBasePacketBody.
/// </summary>
public class cCG_GAMBLE_FINISH_REQ : cClientReqBasePacketBody
{
	public long score;
}
