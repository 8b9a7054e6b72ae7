/*
 * Acknowledges the tutorial-finished notice: the reply is deserialized and only its result code is
 * passed to PacketErrorMsg, with no other state changed.
 */
using JsonFx.Json;

public class cGC_CASTLE_DEFENSE_TUTORIAL_FINISHED_NOTIFY_RES_HANDLER : RecvPacketHandler
{
	public cGC_CASTLE_DEFENSE_TUTORIAL_FINISHED_NOTIFY_RES_HANDLER() { }

	public override ePacketOpcode GetOpcode()
	{ return ePacketOpcode.GC_CASTLE_DEFENSE_TUTORIAL_FINISHED_NOTIFY_RES; }

	public override void RecvPacket( string packetData )
	{
		cGC_CASTLE_DEFENSE_TUTORIAL_FINISHED_NOTIFY_RES res = JsonReader.Deserialize<cGC_CASTLE_DEFENSE_TUTORIAL_FINISHED_NOTIFY_RES>( packetData );
		if ( PacketErrorMsg.CheckResultCode( res.resultCode ) )
			return;
	}
}
