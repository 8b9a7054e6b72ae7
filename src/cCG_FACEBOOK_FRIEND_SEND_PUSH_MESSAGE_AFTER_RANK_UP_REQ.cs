/// <summary>
/// Rank-up push message request carrying an array of eight-byte friend user indices as its targets.
/// </summary>
public class cCG_FACEBOOK_FRIEND_SEND_PUSH_MESSAGE_AFTER_RANK_UP_REQ : cClientReqBasePacketBody
{
	[cPacketSizeAttribute(8, false, false)]
	public long[] targetFriendUserIdxList;
}
