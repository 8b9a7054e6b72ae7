/*
 * Delegate signatures for connect and disconnect events, plus an interface that receives
 * opcode-tagged string packets.
 */
using System;
using System.Net.Sockets;

public delegate void OnConnect( NetManager net );
public delegate void OnDisConnect( NetManager net, Exception e );

public interface RecvDefaultPacketHandler
{
	void RecvPacket( ePacketOpcode op, string packetData );
}
