/// <summary>
/// Declares no fields of its own, so everything it carries comes from cClientReqBasePacketBody.
/// </summary>
public class cCG_CASTLE_DEFENSE_BEGIN_REQ : cClientReqBasePacketBody
{

}
