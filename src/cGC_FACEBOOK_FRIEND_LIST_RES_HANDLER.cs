/// <summary>
/// Handles the Facebook friend list reply. On result code 800 it shows message 625, disconnects
/// Facebook and reports an SNS connect failure. For any other code it reports a connection, and if
/// CheckResultCode passes it stores the list with its receive time and refreshes the shop scroll,
/// SNS state, scenario ranking, portrait and lobby rank. It then asks the server for the scenario
/// friend list when a stored scenario friend is also a Facebook friend.
/// </summary>
public class cGC_FACEBOOK_FRIEND_LIST_RES_HANDLER : RecvPacketHandler
{
	public cGC_FACEBOOK_FRIEND_LIST_RES_HANDLER()
	{
	}

	public override ePacketOpcode GetOpcode()
	{
		return ePacketOpcode.GC_FACEBOOK_FRIEND_LIST_RES;
	}

	public override void RecvPacket(string packetData)
	{
		cGC_FACEBOOK_FRIEND_LIST_RES cGC_FACEBOOK_FRIEND_LIST_RES = JsonFx.Json.JsonReader.Deserialize<cGC_FACEBOOK_FRIEND_LIST_RES>(packetData);
		if (cGC_FACEBOOK_FRIEND_LIST_RES.resultCode == 800)
		{
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(625), false);
			Singleton<BenzeneManager>.Instance.BenzeneFaceBookSnsDisConnect();
			Singleton<SnsConnectManager>.Instance.Failed();
			return;
		}
		// Connected is reported before the result check, so every code other than 800 counts as a
		// connection even when CheckResultCode then ends the handler.
		Singleton<SnsConnectManager>.Instance.Connected();
		if (PacketErrorMsg.CheckResultCode(cGC_FACEBOOK_FRIEND_LIST_RES.resultCode))
		{
			return;
		}
		Singleton<NetDataManager>.Instance.Friend.lastFbFriendListReceivedTime = UnityEngine.Time.realtimeSinceStartup;
		Singleton<NetDataManager>.Instance.Friend.facebookFriendListRes = cGC_FACEBOOK_FRIEND_LIST_RES;
		if (null != Singleton<UIManager>.Instance.GetUI("ShopScroll"))
		{
			Singleton<UIManager>.Instance.GetUI<UI_ShopScroll>("ShopScroll").ReceivedFbFriendList();
		}
		Singleton<UIManager>.Instance.UpdateSNSState();
		Singleton<NetDataManager>.Instance.Friend.SortScenarioRanking();
		if (null != Singleton<UIManager>.Instance.GetUI("GlobalMenu"))
		{
			Singleton<UIManager>.Instance.GetUI<UI_GlobalMenu>("GlobalMenu").SetPortrait();
		}
		if (null != Singleton<UIManager>.Instance.GetUI("ScenarioLobby"))
		{
			Singleton<UIManager>.Instance.GetUI<UI_ScenarioLobby>("ScenarioLobby").UpdateRank();
		}
		if (this.CheckHaveScenarioFriend())
		{
			Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_SCENARIO_FRIEND_LIST_REQ, ePacketOpcode.GC_SCENARIO_FRIEND_LIST_RES, new cCG_SCENARIO_FRIEND_LIST_REQ(), false);
		}
	}

	/// <summary>
	/// Reads the list RecvPacket has just stored. Returns true on the first userIdx shared by a
	/// Facebook friend and a stored scenario friend, and false when either list is empty.
	/// </summary>
	private bool CheckHaveScenarioFriend()
	{
		cFacebookFriendInfo[] facebookFriendInfoList = Singleton<NetDataManager>.Instance.Friend.facebookFriendListRes.facebookFriendInfoList;
		cScenarioFriendInfoExtend[] scenarioFriendList = Singleton<NetDataManager>.Instance.Friend.scenarioFriendList;
		for (int i = 0; i < facebookFriendInfoList.Length; i++)
		{
			for (int j = 0; j < scenarioFriendList.Length; j++)
			{
				if (scenarioFriendList[j].friendInfo.userIdx == facebookFriendInfoList[i].userIdx)
				{
					return true;
				}
			}
		}
		return false;
	}
}
