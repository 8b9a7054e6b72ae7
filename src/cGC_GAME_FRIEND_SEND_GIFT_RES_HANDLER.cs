/// <summary>
/// Handles the game friend gift reply. After CheckResultCode passes, it resets the gift cooldown of
/// the friend with friendUserIdx and refreshes an open Friend UI.
/// </summary>
public class cGC_GAME_FRIEND_SEND_GIFT_RES_HANDLER : RecvPacketHandler
{
	public cGC_GAME_FRIEND_SEND_GIFT_RES_HANDLER()
	{
	}

	public override ePacketOpcode GetOpcode()
	{
		return ePacketOpcode.GC_GAME_FRIEND_SEND_GIFT_RES;
	}

	public override void RecvPacket(string packetData)
	{
		cGC_GAME_FRIEND_SEND_GIFT_RES cGC_GAME_FRIEND_SEND_GIFT_RES = JsonFx.Json.JsonReader.Deserialize<cGC_GAME_FRIEND_SEND_GIFT_RES>(packetData);
		if (PacketErrorMsg.CheckResultCode(cGC_GAME_FRIEND_SEND_GIFT_RES.resultCode))
		{
			return;
		}
		// Reads gameFriendListRes without a null check, so a game friend list must already have
		// been received.
		cGameFriendInfo[] gameFriendInfoList = Singleton<NetDataManager>.Instance.Friend.gameFriendListRes.gameFriendInfoList;
		for (int i = 0; i < gameFriendInfoList.Length; i++)
		{
			cGameFriendInfo cGameFriendInfo = gameFriendInfoList[i];
			if (cGameFriendInfo.userIdx == cGC_GAME_FRIEND_SEND_GIFT_RES.friendUserIdx)
			{
				// Adds the whole seconds since lastGameFriendListReceivedTime to the interval.
				// With an interval of 3600 and the list received 90.7 s ago, the cast truncates to
				// 90 and 3690 is stored.
				cGameFriendInfo.remainingSecsForSendingGift = Singleton<GameDataManager>.Instance.GameConstant.constantData.Friend.GiftSendingIntervalInSecs + (int)(UnityEngine.Time.realtimeSinceStartup - Singleton<NetDataManager>.Instance.Friend.lastGameFriendListReceivedTime);
				break;
			}
		}
		if (null != Singleton<UIManager>.Instance.GetUI("Friend"))
		{
			Singleton<UIManager>.Instance.GetUI<UI_Friend>("Friend").UpdateFriendList();
		}
	}
}
