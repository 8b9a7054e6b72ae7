/*
 * Handles the device-link code check reply: on a passing result code it gets or creates the
 * DeviceLink view and hands it the full reply.
 */
using UnityEngine;
using JsonFx.Json;

public class cGC_DEVICELINK_CHECKCODE_RES_HANDLER : RecvPacketHandler
{
	public cGC_DEVICELINK_CHECKCODE_RES_HANDLER() { }

	public override ePacketOpcode GetOpcode()
	{ return ePacketOpcode.GC_DEVICELINK_CHECKCODE_RES; }

	public override void RecvPacket( string packetData )
	{
		cGC_DEVICELINK_CHECKCODE_RES res = JsonReader.Deserialize<cGC_DEVICELINK_CHECKCODE_RES>( packetData );
		if ( PacketErrorMsg.CheckResultCode( res.resultCode ) )
			return;

		// The null check covers GetOrCreateUI returning no view.
		UI_DeviceLink deviceLinkUI = Singleton<UIManager>.Instance.GetOrCreateUI<UI_DeviceLink>("DeviceLink", false, true, null, true);
		if ( null != deviceLinkUI )
			deviceLinkUI.SucessCode(res);
	}
}
