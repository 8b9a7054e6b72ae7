/*
 * Handles the castle defense unit update response: it shows the generic error handling for a
 * nonzero result code and applies nothing on success.
 */
using JsonFx.Json;

public class cGC_CASTLE_DEFENSE_UPDATE_UNIT_RES_HANDLER : RecvPacketHandler
{
	public cGC_CASTLE_DEFENSE_UPDATE_UNIT_RES_HANDLER()
	{
	}

	public override ePacketOpcode GetOpcode()
	{
		return ePacketOpcode.GC_CASTLE_DEFENSE_UPDATE_UNIT_RES;
	}

	public override void RecvPacket(string packetData)
	{
		cGC_CASTLE_DEFENSE_UPDATE_UNIT_RES res = JsonReader.Deserialize<cGC_CASTLE_DEFENSE_UPDATE_UNIT_RES>(packetData);

		if (PacketErrorMsg.CheckResultCode(res.resultCode))			return;
	}
}
