/// <summary>
/// Facebook login response with a result code, a ruby reward and the final ruby total.
/// </summary>
public class cGC_FACEBOOK_LOGIN_RES : cClientResBasePacketBody
{
	[cPacketSizeAttribute(1)]
	public int resultCode;

	[cPacketSizeAttribute(8)]
	public long rubyReward;

	[cPacketSizeAttribute(8)]
	public long finalRuby;
}
