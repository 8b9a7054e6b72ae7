/// <summary>
/// Game friend list response with a result code and two cGameFriendInfo arrays, one for friends and
/// one for requesters.
/// </summary>
public class cGC_GAME_FRIEND_LIST_RES : cClientResBasePacketBody
{
	[cPacketSizeAttribute(1)]
	public int resultCode;

	[cPacketSizeAttribute(cGameFriendInfo.Size, false, false)]
	public cGameFriendInfo[] gameFriendInfoList;

	[cPacketSizeAttribute(cGameFriendInfo.Size, false, false)]
	public cGameFriendInfo[] requesterInfoList;
}
