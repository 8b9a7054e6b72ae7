/*
 * Handles the reject reply only by passing its resultCode to CheckResultCode. No friend data or UI
 * is changed here.
 */
using JsonFx.Json;

public class cGC_GAME_FRIEND_REJECT_RES_HANDLER : RecvPacketHandler
{
	public cGC_GAME_FRIEND_REJECT_RES_HANDLER()
	{
	}

	public override ePacketOpcode GetOpcode()
	{
		return ePacketOpcode.GC_GAME_FRIEND_REJECT_RES;
	}

	public override void RecvPacket(string packetData)
	{
		cGC_GAME_FRIEND_REJECT_RES cGC_GAME_FRIEND_REJECT_RES = JsonReader.Deserialize<cGC_GAME_FRIEND_REJECT_RES>(packetData);
		if (PacketErrorMsg.CheckResultCode(cGC_GAME_FRIEND_REJECT_RES.resultCode))
		{
			return;
		}
	}
}
