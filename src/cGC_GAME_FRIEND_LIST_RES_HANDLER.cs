/*
 * Stores the game friend list reply in NetDataManager.Friend together with its receive time,
 * clears gameFriendRejectList and refreshes an open Friend UI.
 */
using JsonFx.Json;

public class cGC_GAME_FRIEND_LIST_RES_HANDLER : RecvPacketHandler
{
	public cGC_GAME_FRIEND_LIST_RES_HANDLER()
	{
	}

	public override ePacketOpcode GetOpcode()
	{
		return ePacketOpcode.GC_GAME_FRIEND_LIST_RES;
	}

	public override void RecvPacket(string packetData)
	{
		cGC_GAME_FRIEND_LIST_RES cGC_GAME_FRIEND_LIST_RES = JsonReader.Deserialize<cGC_GAME_FRIEND_LIST_RES>(packetData);
		if (PacketErrorMsg.CheckResultCode(cGC_GAME_FRIEND_LIST_RES.resultCode))
		{
			return;
		}
		Singleton<NetDataManager>.Instance.Friend.gameFriendRejectList.Clear();
		// The game friend gift handler measures elapsed seconds from this time.
		Singleton<NetDataManager>.Instance.Friend.lastGameFriendListReceivedTime = UnityEngine.Time.realtimeSinceStartup;
		Singleton<NetDataManager>.Instance.Friend.gameFriendListRes = cGC_GAME_FRIEND_LIST_RES;
		if (null != Singleton<UIManager>.Instance.GetUI("Friend"))
		{
			Singleton<UIManager>.Instance.GetUI<UI_Friend>("Friend").UpdateFriendList();
		}
	}
}
