/// <summary>
/// Handles the recommended friend list reply only by passing its resultCode to CheckResultCode. The
/// list itself is neither stored nor shown, so a passing code has no further effect.
/// </summary>
public class cGC_GAME_FRIEND_GET_RECOMMENDED_FRIEND_LIST_RES_HANDLER : RecvPacketHandler
{
	public cGC_GAME_FRIEND_GET_RECOMMENDED_FRIEND_LIST_RES_HANDLER()
	{
	}

	public override ePacketOpcode GetOpcode()
	{
		return ePacketOpcode.GC_GAME_FRIEND_GET_RECOMMENDED_FRIEND_LIST_RES;
	}

	public override void RecvPacket(string packetData)
	{
		cGC_GAME_FRIEND_GET_RECOMMENDED_FRIEND_LIST_RES cGC_GAME_FRIEND_GET_RECOMMENDED_FRIEND_LIST_RES = JsonFx.Json.JsonReader.Deserialize<cGC_GAME_FRIEND_GET_RECOMMENDED_FRIEND_LIST_RES>(packetData);
		if (PacketErrorMsg.CheckResultCode(cGC_GAME_FRIEND_GET_RECOMMENDED_FRIEND_LIST_RES.resultCode))
		{
			return;
		}
	}
}
