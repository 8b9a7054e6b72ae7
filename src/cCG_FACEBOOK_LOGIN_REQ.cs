/// <summary>
/// Facebook login request that declares no fields; its empty constructor adds no payload.
/// </summary>
public class cCG_FACEBOOK_LOGIN_REQ : cClientReqBasePacketBody
{
	public cCG_FACEBOOK_LOGIN_REQ()
	{

	}
}
