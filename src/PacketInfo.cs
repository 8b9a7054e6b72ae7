/// <summary>
/// How one opcode travels on the game socket: encrypted (the default) and/or zlib-compressed.
/// NetManager registers these and looks them up on send and receive.
/// </summary>
public class PacketInfo
{
	public ePacketOpcode opcode;
	public bool encrypt = true;
	public bool compress = false;

	public PacketInfo(ePacketOpcode opcode, bool encrypt, bool compress)
	{
		this.opcode = opcode;
		this.encrypt = encrypt;
		this.compress = compress;
	}
}
