/// <summary>
/// Base type for outgoing packets. SendPacket gives NetManager the body, the request opcode and the
/// response opcode.
/// </summary>
public abstract class SendPacketHandler : PacketHandler
{
	public abstract ePacketOpcode GetResOpcode();

	public virtual void SendPacket(cClientReqBasePacketBody packetData)
	{
		Singleton<NetManager>.Instance.SendPacket(GetOpcode(), GetResOpcode(), packetData, false);
	}
}
