/*
 * Stores the item tutorial step carried by an in-game item purchase reply into the user data,
 * whatever its result code; the result code is then checked with no further action.
 */
using UnityEngine;

public class cGC_SCENARIO_PURCHASE_ITEM_IN_GAME_RES_HANDLER : RecvPacketHandler
{
	public cGC_SCENARIO_PURCHASE_ITEM_IN_GAME_RES_HANDLER()
	{
	}

	public override ePacketOpcode GetOpcode()
	{
		return ePacketOpcode.GC_SCENARIO_PURCHASE_ITEM_IN_GAME_RES;
	}

	public override void RecvPacket(string packetData)
	{
		cGC_SCENARIO_PURCHASE_ITEM_IN_GAME_RES res = JsonFx.Json.JsonReader.Deserialize<cGC_SCENARIO_PURCHASE_ITEM_IN_GAME_RES>(packetData);
		Singleton<PlayDataManager>.Instance.UserData.tutorialCompleteStageOrderId = res.itemTutorialStep;
		if (!PacketErrorMsg.CheckResultCode(res.resultCode))
		{
		}
	}
}
