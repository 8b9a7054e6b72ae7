/*
 * Registers a handler for GC_GAME_FRIEND_REMOVE_RES whose RecvPacket does nothing with the packet.
 */
using JsonFx.Json;

public class cGC_GAME_FRIEND_REMOVE_RES_HANDLER : RecvPacketHandler
{
	public cGC_GAME_FRIEND_REMOVE_RES_HANDLER()
	{
	}

	public override ePacketOpcode GetOpcode()
	{
		return ePacketOpcode.GC_GAME_FRIEND_REMOVE_RES;
	}

	public override void RecvPacket(string packetData)
	{
	}
}
