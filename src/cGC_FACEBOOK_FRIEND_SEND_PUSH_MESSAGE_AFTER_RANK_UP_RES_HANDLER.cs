/*
 * Handles the reply to sharing a scenario rank-up with Facebook friends. It sets the user's ruby
 * to the server's finalRuby and tells an open ScenarioRankUp UI that the share reward arrived.
 */
using JsonFx.Json;

public class cGC_FACEBOOK_FRIEND_SEND_PUSH_MESSAGE_AFTER_RANK_UP_RES_HANDLER : RecvPacketHandler
{
	public cGC_FACEBOOK_FRIEND_SEND_PUSH_MESSAGE_AFTER_RANK_UP_RES_HANDLER()
	{
	}

	public override ePacketOpcode GetOpcode()
	{
		return ePacketOpcode.GC_FACEBOOK_FRIEND_SEND_PUSH_MESSAGE_AFTER_RANK_UP_RES;
	}

	public override void RecvPacket(string packetData)
	{
		cGC_FACEBOOK_FRIEND_SEND_PUSH_MESSAGE_AFTER_RANK_UP_RES cGC_FACEBOOK_FRIEND_SEND_PUSH_MESSAGE_AFTER_RANK_UP_RES = JsonReader.Deserialize<cGC_FACEBOOK_FRIEND_SEND_PUSH_MESSAGE_AFTER_RANK_UP_RES>(packetData);
		// Result code 800 ends the handler before CheckResultCode is called, so that code changes
		// neither ruby nor UI.
		if (cGC_FACEBOOK_FRIEND_SEND_PUSH_MESSAGE_AFTER_RANK_UP_RES.resultCode == 800)
		{
			return;
		}
		if (PacketErrorMsg.CheckResultCode(cGC_FACEBOOK_FRIEND_SEND_PUSH_MESSAGE_AFTER_RANK_UP_RES.resultCode))
		{
			return;
		}
		// finalRuby replaces the local ruby total rather than being added to it.
		Singleton<PlayDataManager>.Instance.UserData.ruby = cGC_FACEBOOK_FRIEND_SEND_PUSH_MESSAGE_AFTER_RANK_UP_RES.finalRuby;
		UI_ScenarioRankUp uI_ScenarioRankUp = Singleton<UIManager>.Instance.GetUI<UI_ScenarioRankUp>("ScenarioRankUp");
		if (null != uI_ScenarioRankUp)
		{
			uI_ScenarioRankUp.RecvShareReward();
		}
	}
}
