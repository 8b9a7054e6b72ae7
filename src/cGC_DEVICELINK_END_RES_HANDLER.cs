/*
 * Handles the device-link end reply directly instead of through PacketErrorMsg. Any nonzero result
 * code shows one of two messages and stops, and success shows a message box whose callback is
 * OnRestartGame on the UIManager object.
 */
using UnityEngine;
using JsonFx.Json;

public class cGC_DEVICELINK_END_RES_HANDLER : RecvPacketHandler
{
	public cGC_DEVICELINK_END_RES_HANDLER() { }

	public override ePacketOpcode GetOpcode()
	{ return ePacketOpcode.GC_DEVICELINK_END_RES; }

	public override void RecvPacket( string packetData )
	{
		cGC_DEVICELINK_END_RES res = JsonReader.Deserialize<cGC_DEVICELINK_END_RES>( packetData );
		if ( res.resultCode != 0 )
		{
			// Result code 1400 gets its own message, and every other failure shares one.
			if ( res.resultCode == 1400 )
			{
				Singleton<UIManager>.Instance.MessageBox( Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage( 44 ), false);
			}
			else
			{
				Singleton<UIManager>.Instance.MessageBox( Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage( 143 ), false);
			}
			return;
		}
		string strMsg = Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage( 67 );
		Singleton<UIManager>.Instance.MessageBox( strMsg, Singleton<UIManager>.Instance.gameObject,"OnRestartGame", false );
	}
}
