/*
 * Once CheckResultCode passes, copies the Facebook nickname and profile picture from the reply
 * into user data, then registers that picture as the portrait of the local userIdx.
 */
using JsonFx.Json;

public class cGC_FACEBOOK_USER_INFO_RES_HANDLER : RecvPacketHandler
{
	public cGC_FACEBOOK_USER_INFO_RES_HANDLER()
	{
	}

	public override ePacketOpcode GetOpcode()
	{
		return ePacketOpcode.GC_FACEBOOK_USER_INFO_RES;
	}

	public override void RecvPacket(string packetData)
	{
		cGC_FACEBOOK_USER_INFO_RES cGC_FACEBOOK_USER_INFO_RES = JsonReader.Deserialize<cGC_FACEBOOK_USER_INFO_RES>(packetData);
		if (PacketErrorMsg.CheckResultCode(cGC_FACEBOOK_USER_INFO_RES.resultCode))
		{
			return;
		}
		Singleton<PlayDataManager>.Instance.UserData.nickname = cGC_FACEBOOK_USER_INFO_RES.nickname;
		Singleton<PlayDataManager>.Instance.UserData.profilePicture = cGC_FACEBOOK_USER_INFO_RES.profilePicture;
		// Reads profilePicture back from UserData, so it has to follow the assignment above.
		Singleton<NetDataManager>.Instance.AddPortrait(Singleton<PlayDataManager>.Instance.userIdx, Singleton<PlayDataManager>.Instance.UserData.profilePicture, true);
	}
}
