/// <summary>
/// Handles the heartbeat response opcode and ignores its payload entirely.
/// </summary>
public class cGC_HEARTBEAT_RES_HANDLER : RecvPacketHandler
{
	public override ePacketOpcode GetOpcode()
	{
		return ePacketOpcode.GC_HEARTBEAT_RES;
	}

	public override void RecvPacket(string packetData)
	{
	}
}
