/// <summary>
/// Declares nothing of its own and inherits all its contents from cClientReqBasePacketBody.
/// </summary>
public class cCG_GAMBLE_BEGIN_REQ : cClientReqBasePacketBody
{



}
