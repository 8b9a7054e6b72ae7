/*
 * Waiting indicator that remembers which outgoing packet it was shown for, so callers can test
 * with == whether it belongs to a given packet.
 */
using UnityEngine;

public class UI_PacketWaiting : UIBase
{
	public UILabel labelWaiting;
	private NetManager.SendPacketData _waitingPacketData;
	public void Awake()
	{
	}
	public void SetWaitingPacketData(NetManager.SendPacketData waitingPacketData)
	{
		this._waitingPacketData = waitingPacketData;
	}
	public bool IsCheckWaitingPacketData(NetManager.SendPacketData waitingPacketData)
	{
		return this._waitingPacketData == waitingPacketData;
	}
}
