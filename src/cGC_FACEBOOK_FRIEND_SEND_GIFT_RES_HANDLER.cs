/// <summary>
/// Handles the Facebook friend gift reply. After CheckResultCode passes, it restarts the gift
/// cooldown of the friend with friendUserIdx and notifies an open Friend UI.
/// </summary>
public class cGC_FACEBOOK_FRIEND_SEND_GIFT_RES_HANDLER : RecvPacketHandler
{
	public cGC_FACEBOOK_FRIEND_SEND_GIFT_RES_HANDLER()
	{
	}

	public override ePacketOpcode GetOpcode()
	{
		return ePacketOpcode.GC_FACEBOOK_FRIEND_SEND_GIFT_RES;
	}

	public override void RecvPacket(string packetData)
	{
		cGC_FACEBOOK_FRIEND_SEND_GIFT_RES cGC_FACEBOOK_FRIEND_SEND_GIFT_RES = JsonFx.Json.JsonReader.Deserialize<cGC_FACEBOOK_FRIEND_SEND_GIFT_RES>(packetData);
		if (PacketErrorMsg.CheckResultCode(cGC_FACEBOOK_FRIEND_SEND_GIFT_RES.resultCode))
		{
			return;
		}
		// With no Facebook list received yet, the cooldown update is skipped but the Friend UI is
		// still notified.
		if (Singleton<NetDataManager>.Instance.Friend.facebookFriendListRes != null)
		{
			cFacebookFriendInfo[] facebookFriendInfoList = Singleton<NetDataManager>.Instance.Friend.facebookFriendListRes.facebookFriendInfoList;
			for (int i = 0; i < facebookFriendInfoList.Length; i++)
			{
				cFacebookFriendInfo cFacebookFriendInfo = facebookFriendInfoList[i];
				if (cFacebookFriendInfo.userIdx == cGC_FACEBOOK_FRIEND_SEND_GIFT_RES.friendUserIdx)
				{
					// Stores the plain GiftSendingIntervalInSecs with no offset for time since the
					// list arrived, unlike the game friend gift handler. Only the first matching
					// userIdx changes.
					cFacebookFriendInfo.remainingSecsForSendingGift = Singleton<GameDataManager>.Instance.GameConstant.constantData.Friend.GiftSendingIntervalInSecs;
					break;
				}
			}
		}
		if (null != Singleton<UIManager>.Instance.GetUI("Friend"))
		{
			Singleton<UIManager>.Instance.GetUI<UI_Friend>("Friend").SendItemFbRes();
		}
	}
}
