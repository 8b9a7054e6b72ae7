/// <summary>
/// Base type for incoming packet handlers, which receive the packet data as a string.
/// </summary>
public abstract class RecvPacketHandler : PacketHandler
{
	public abstract void RecvPacket(string packetData);
}
