/// <summary>
/// Recommended friend response returning a result code and an array of cGameFriendInfo entries.
/// </summary>
public class cGC_GAME_FRIEND_GET_RECOMMENDED_FRIEND_LIST_RES : cClientResBasePacketBody
{
	[cPacketSizeAttribute(1)]
	public int resultCode;

	[cPacketSizeAttribute(cGameFriendInfo.Size, false, false)]
	public cGameFriendInfo[] friendInfoList;
}
