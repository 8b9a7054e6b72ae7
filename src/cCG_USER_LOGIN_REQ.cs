/// <summary>
/// Declares no members beyond those it inherits from cClientReqBasePacketBody.
/// </summary>
public class cCG_USER_LOGIN_REQ : cClientReqBasePacketBody
{



}
