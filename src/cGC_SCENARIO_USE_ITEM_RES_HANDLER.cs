/// <summary>
/// Copies the item tutorial step from a scenario use-item reply into the user data; no other field
/// of the reply is read.
/// </summary>
public class cGC_SCENARIO_USE_ITEM_RES_HANDLER : RecvPacketHandler
{
	public cGC_SCENARIO_USE_ITEM_RES_HANDLER()
	{
	}

	public override ePacketOpcode GetOpcode()
	{
		return ePacketOpcode.GC_SCENARIO_USE_ITEM_RES;
	}

	public override void RecvPacket(string packetData)
	{
		cGC_SCENARIO_USE_ITEM_RES res = JsonFx.Json.JsonReader.Deserialize<cGC_SCENARIO_USE_ITEM_RES>(packetData);
		Singleton<PlayDataManager>.Instance.UserData.tutorialCompleteStageOrderId = res.itemTutorialStep;
	}
}
