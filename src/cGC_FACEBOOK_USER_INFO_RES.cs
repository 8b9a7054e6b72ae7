/// <summary>
/// Facebook user info response returning a result code, a 64-sized nickname and a 256-sized picture
/// string.
/// </summary>
public class cGC_FACEBOOK_USER_INFO_RES : cClientResBasePacketBody
{
	[cPacketSizeAttribute(1)]
	public int resultCode;

	[cPacketSizeAttribute(64)]
	public string nickname;

	[cPacketSizeAttribute(256)]
	public string profilePicture;
}
