/// <summary>
/// An empty body type whose data, if any, comes from cClientReqBasePacketBody.
/// </summary>
public class cCG_GAMBLE_GET_REWARD_REQ : cClientReqBasePacketBody
{

}
