/*
 * Applies a scenario book reward reply. The requested reward id is appended to
 * scenarioBookRewardGuidList, and each reward item is merged into the scenario inventory, with a
 * popup for items that have item data. Finally the lobby's achieve items are refreshed.
 */
using System.Collections.Generic;
using JsonFx.Json;

public class cGC_SCENARIO_GET_REWARD_BY_CLEARING_RESULT_MARK_RES_HANDLER : RecvPacketHandler
{
	public cGC_SCENARIO_GET_REWARD_BY_CLEARING_RESULT_MARK_RES_HANDLER()
	{
	}

	public override ePacketOpcode GetOpcode()
	{
		return ePacketOpcode.GC_SCENARIO_GET_REWARD_BY_CLEARING_RESULT_MARK_RES;
	}

	public override void RecvPacket(string packetData)
	{
		cGC_SCENARIO_GET_REWARD_BY_CLEARING_RESULT_MARK_RES cGC_SCENARIO_GET_REWARD_BY_CLEARING_RESULT_MARK_RES = JsonReader.Deserialize<cGC_SCENARIO_GET_REWARD_BY_CLEARING_RESULT_MARK_RES>(packetData);
		if (PacketErrorMsg.CheckResultCode(cGC_SCENARIO_GET_REWARD_BY_CLEARING_RESULT_MARK_RES.resultCode))
		{
			return;
		}
		// The appended id comes from NetDataManager.Scenario.reqRewardDataId, not from the reply,
		// so it must still hold the id of the request this reply answers. With reqRewardDataId 12,
		// [3,8] becomes [3,8,12].
		int[] array = new int[Singleton<PlayDataManager>.Instance.UserData.scenarioBookRewardGuidList.Length + 1];
		for (int i = 0; i < Singleton<PlayDataManager>.Instance.UserData.scenarioBookRewardGuidList.Length; i++)
		{
			array[i] = Singleton<PlayDataManager>.Instance.UserData.scenarioBookRewardGuidList[i];
		}
		array[array.Length - 1] = Singleton<NetDataManager>.Instance.Scenario.reqRewardDataId;
		Singleton<PlayDataManager>.Instance.UserData.scenarioBookRewardGuidList = array;
		List<cItemInfo> list = new List<cItemInfo>();
		for (int j = 0; j < cGC_SCENARIO_GET_REWARD_BY_CLEARING_RESULT_MARK_RES.rewardItemInfoList.Length; j++)
		{
			bool flag = false;
			cItemInfo cItemInfo = cGC_SCENARIO_GET_REWARD_BY_CLEARING_RESULT_MARK_RES.rewardItemInfoList[j];
			// Only the first inventory slot with the same itemGuid gets the count added; rewards
			// with no match are collected for appending.
			for (int k = 0; k < Singleton<PlayDataManager>.Instance.UserData.scenarioInventoryInfo.scenarioItemInfoList.Length; k++)
			{
				if (cItemInfo.itemGuid == Singleton<PlayDataManager>.Instance.UserData.scenarioInventoryInfo.scenarioItemInfoList[k].itemGuid)
				{
					flag = true;
					Singleton<PlayDataManager>.Instance.UserData.scenarioInventoryInfo.scenarioItemInfoList[k].itemCount += cItemInfo.itemCount;
					break;
				}
			}
			if (!flag)
			{
				list.Add(cItemInfo);
			}
			// A popup is shown for each reward, merged or new, but only when itemDataHandler knows
			// its guid.
			ItemData data = Singleton<GameDataManager>.Instance.itemDataHandler.GetData(cItemInfo.itemGuid);
			if (data != null)
			{
				UI_RewardPopup orCreateUI = Singleton<UIManager>.Instance.GetOrCreateUI<UI_RewardPopup>("RewardPopup", true, true, null, true);
				if (null != orCreateUI)
				{
					orCreateUI.CreatePopup(cItemInfo.itemGuid, cItemInfo.itemCount);
				}
			}
		}
		// Example: inventory [A:3, B:1] and rewards [B:2, C:5] give [A:3, B:3, C:5]. Two rewards
		// with the same new guid stay as two slots, since only the old inventory is searched.
		cItemInfo[] newInventoryList = new cItemInfo[Singleton<PlayDataManager>.Instance.UserData.scenarioInventoryInfo.scenarioItemInfoList.Length + list.Count];
		for (int l = 0; l < Singleton<PlayDataManager>.Instance.UserData.scenarioInventoryInfo.scenarioItemInfoList.Length; l++)
		{
			newInventoryList[l] = Singleton<PlayDataManager>.Instance.UserData.scenarioInventoryInfo.scenarioItemInfoList[l];
		}
		// Starts at -1 because it is pre-incremented, so the first appended item is list[0].
		int num = -1;
		for (int m = Singleton<PlayDataManager>.Instance.UserData.scenarioInventoryInfo.scenarioItemInfoList.Length; m < newInventoryList.Length; m++)
		{
			newInventoryList[m] = list[++num];
		}
		Singleton<PlayDataManager>.Instance.UserData.scenarioInventoryInfo.scenarioItemInfoList = newInventoryList;
		UI_ScenarioLobby scenarioLobby = Singleton<UIManager>.Instance.GetUI("ScenarioLobby") as UI_ScenarioLobby;
		if (null != scenarioLobby)
		{
			scenarioLobby.UpdateAchieveItems();
		}
	}
}
