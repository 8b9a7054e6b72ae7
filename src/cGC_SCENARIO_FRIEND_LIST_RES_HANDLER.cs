/*
 * Rebuilds NetDataManager.Friend.scenarioFriendList from the reply. Each friend info is wrapped in
 * a cScenarioFriendInfoExtend whose high score is computed, then the ranking is sorted and the
 * global menu portrait and lobby rank are refreshed if those UIs are open.
 */
using JsonFx.Json;

public class cGC_SCENARIO_FRIEND_LIST_RES_HANDLER : RecvPacketHandler
{
	public cGC_SCENARIO_FRIEND_LIST_RES_HANDLER()
	{
	}

	public override ePacketOpcode GetOpcode()
	{
		return ePacketOpcode.GC_SCENARIO_FRIEND_LIST_RES;
	}

	public override void RecvPacket(string packetData)
	{
		cGC_SCENARIO_FRIEND_LIST_RES cGC_SCENARIO_FRIEND_LIST_RES = JsonReader.Deserialize<cGC_SCENARIO_FRIEND_LIST_RES>(packetData);
		if (PacketErrorMsg.CheckResultCode(cGC_SCENARIO_FRIEND_LIST_RES.resultCode))
		{
			return;
		}
		// An empty reply gives a zero-length array, not null, so later loops over the list just
		// run zero times.
		Singleton<NetDataManager>.Instance.Friend.scenarioFriendList = new cScenarioFriendInfoExtend[cGC_SCENARIO_FRIEND_LIST_RES.scenarioFriendInfoList.Length];
		for (int i = 0; i < Singleton<NetDataManager>.Instance.Friend.scenarioFriendList.Length; i++)
		{
			Singleton<NetDataManager>.Instance.Friend.scenarioFriendList[i] = new cScenarioFriendInfoExtend();
			Singleton<NetDataManager>.Instance.Friend.scenarioFriendList[i].friendInfo = cGC_SCENARIO_FRIEND_LIST_RES.scenarioFriendInfoList[i];
			Singleton<NetDataManager>.Instance.Friend.scenarioFriendList[i].UpdateHighScore();
		}
		// Sorting runs only after every entry has its high score.
		Singleton<NetDataManager>.Instance.Friend.SortScenarioRanking();
		if (null != Singleton<UIManager>.Instance.GetUI("GlobalMenu"))
		{
			Singleton<UIManager>.Instance.GetUI<UI_GlobalMenu>("GlobalMenu").SetPortrait();
		}
		if (null != Singleton<UIManager>.Instance.GetUI("ScenarioLobby"))
		{
			Singleton<UIManager>.Instance.GetUI<UI_ScenarioLobby>("ScenarioLobby").UpdateRank();
		}
	}
}
