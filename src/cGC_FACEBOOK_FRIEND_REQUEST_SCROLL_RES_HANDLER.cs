/*
 * Registers a handler for GC_FACEBOOK_FRIEND_REQUEST_SCROLL_RES whose RecvPacket does nothing with
 * the packet.
 */
using JsonFx.Json;

public class cGC_FACEBOOK_FRIEND_REQUEST_SCROLL_RES_HANDLER : RecvPacketHandler
{
	public cGC_FACEBOOK_FRIEND_REQUEST_SCROLL_RES_HANDLER()
	{
	}

	public override ePacketOpcode GetOpcode()
	{
		return ePacketOpcode.GC_FACEBOOK_FRIEND_REQUEST_SCROLL_RES;
	}

	public override void RecvPacket(string packetData)
	{
	}
}
