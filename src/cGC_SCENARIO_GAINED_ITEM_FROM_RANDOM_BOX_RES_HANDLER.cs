/// <summary>
/// Handles the scenario random-box item reply by deserializing it; the handler changes no game
/// state.
/// </summary>
public class cGC_SCENARIO_GAINED_ITEM_FROM_RANDOM_BOX_RES_HANDLER : RecvPacketHandler
{
	public cGC_SCENARIO_GAINED_ITEM_FROM_RANDOM_BOX_RES_HANDLER()
	{
	}

	public override ePacketOpcode GetOpcode()
	{
		return ePacketOpcode.GC_SCENARIO_GAINED_ITEM_FROM_RANDOM_BOX_RES;
	}

	public override void RecvPacket(string packetData)
	{
		cGC_SCENARIO_GAINED_ITEM_FROM_RANDOM_BOX_RES res = JsonFx.Json.JsonReader.Deserialize<cGC_SCENARIO_GAINED_ITEM_FROM_RANDOM_BOX_RES>(packetData);
	}
}
