/// <summary>
/// Base type for packet handlers, each reporting the opcode it is bound to.
/// </summary>
public abstract class PacketHandler
{
	public abstract ePacketOpcode GetOpcode();	
}
