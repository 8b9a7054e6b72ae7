/*
 * Base for request bodies, carrying one packet sequence number.
 */
using UnityEngine;

public class cClientReqBasePacketBody
{
	public ulong packetSequenceNumber;
}
