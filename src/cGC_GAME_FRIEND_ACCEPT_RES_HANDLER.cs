/// <summary>
/// Handles acceptance of a game friend request. The accepted user moves from requesterInfoList to
/// the end of gameFriendInfoList in the stored friend list, the Friend UI is refreshed and message
/// 90 is shown with that user's playerName.
/// </summary>
public class cGC_GAME_FRIEND_ACCEPT_RES_HANDLER : RecvPacketHandler
{
	public cGC_GAME_FRIEND_ACCEPT_RES_HANDLER()
	{
	}

	public override ePacketOpcode GetOpcode()
	{
		return ePacketOpcode.GC_GAME_FRIEND_ACCEPT_RES;
	}

	public override void RecvPacket(string packetData)
	{
		cGC_GAME_FRIEND_ACCEPT_RES cGC_GAME_FRIEND_ACCEPT_RES = JsonFx.Json.JsonReader.Deserialize<cGC_GAME_FRIEND_ACCEPT_RES>(packetData);
		if (PacketErrorMsg.CheckResultCode(cGC_GAME_FRIEND_ACCEPT_RES.resultCode))
		{
			return;
		}
		// Stays null when no friend list is stored or no requester has targetUserIdx, and then no
		// message box appears.
		cGameFriendInfo acceptedFriend = null;
		if (Singleton<NetDataManager>.Instance.Friend.gameFriendListRes != null)
		{
			cGameFriendInfo[] requesterInfoList = Singleton<NetDataManager>.Instance.Friend.gameFriendListRes.requesterInfoList;
			// Sized for the requesters that remain once the target is taken out.
			int remainingCount = 0;
			for (int k = 0; k < requesterInfoList.Length; k++)
			{
				if (requesterInfoList[k].userIdx != cGC_GAME_FRIEND_ACCEPT_RES.targetUserIdx)
				{
					remainingCount++;
				}
			}
			cGameFriendInfo[] newRequesterInfoList = new cGameFriendInfo[remainingCount];
			int requesterCount = 0;
			cGameFriendInfo[] requesters = requesterInfoList;
			// Every requester with targetUserIdx is dropped, and if several match, the last one
			// becomes acceptedFriend. Example: requesters [5,7,9] with target 7 leave [5,9] and
			// make 7 the accepted friend.
			for (int i = 0; i < requesters.Length; i++)
			{
				cGameFriendInfo requester = requesters[i];
				if (requester.userIdx == cGC_GAME_FRIEND_ACCEPT_RES.targetUserIdx)
				{
					acceptedFriend = requester;
				}
				else
				{
					newRequesterInfoList[requesterCount] = requester;
					requesterCount++;
				}
			}
			Singleton<NetDataManager>.Instance.Friend.gameFriendListRes.requesterInfoList = newRequesterInfoList;
			cGameFriendInfo[] gameFriendInfoList = Singleton<NetDataManager>.Instance.Friend.gameFriendListRes.gameFriendInfoList;
			// Old friends are copied in order into the front slots, which leaves index
			// gameFriendInfoList.Length free for the accepted user.
			cGameFriendInfo[] newGameFriendInfoList = new cGameFriendInfo[gameFriendInfoList.Length + (acceptedFriend != null ? 1 : 0)];
			int friendCount = 0;
			cGameFriendInfo[] friends = gameFriendInfoList;
			for (int j = 0; j < friends.Length; j++)
			{
				cGameFriendInfo friend = friends[j];
				newGameFriendInfoList[friendCount] = friend;
				friendCount++;
			}
			// The accepted requester moves to the end of the friend list; if none matched, the
			// list keeps its length.
			if (acceptedFriend != null)
				newGameFriendInfoList[gameFriendInfoList.Length] = acceptedFriend;
			Singleton<NetDataManager>.Instance.Friend.gameFriendListRes.gameFriendInfoList = newGameFriendInfoList;
		}
		// The Friend UI refresh runs whether or not a friend list was stored.
		if (null != Singleton<UIManager>.Instance.GetUI("Friend"))
		{
			Singleton<UIManager>.Instance.GetUI<UI_Friend>("Friend").UpdateFriendList();
		}
		if (acceptedFriend != null)
		{
			Singleton<UIManager>.Instance.MessageBox(string.Format(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(90), acceptedFriend.playerName), false);
		}
	}
}
