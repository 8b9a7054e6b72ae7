/*
 * Base for response bodies, carrying an echoed packet sequence number.
 */
using UnityEngine;

public class cClientResBasePacketBody
{
	public ulong echoedPacketSequenceNumber;
}
