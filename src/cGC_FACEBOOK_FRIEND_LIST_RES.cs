/// <summary>
/// Facebook friend list response with a result code, an array of friend entries, and a one-byte
/// count of last rewarded friends.
/// </summary>
public class cGC_FACEBOOK_FRIEND_LIST_RES : cClientResBasePacketBody
{
	[cPacketSizeAttribute(1)]
	public int resultCode;

	[cPacketSizeAttribute(cFacebookFriendInfo.Size, false, false)]
	public cFacebookFriendInfo[] facebookFriendInfoList;

	[cPacketSizeAttribute(1)]
	public sbyte lastRewardedFacebookFriendCount;
}
