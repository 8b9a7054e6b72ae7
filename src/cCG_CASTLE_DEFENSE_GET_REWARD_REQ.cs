/// <summary>
/// Adds no fields, so it carries only what cClientReqBasePacketBody holds.
/// </summary>
public class cCG_CASTLE_DEFENSE_GET_REWARD_REQ : cClientReqBasePacketBody
{

}
