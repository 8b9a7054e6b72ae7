/*
 * Applies a ruby reward from the Facebook login reply. The user's ruby becomes finalRuby, the ruby
 * display is invalidated and a reward popup shows the amount.
 */
using JsonFx.Json;

public class cGC_FACEBOOK_LOGIN_RES_HANDLER : RecvPacketHandler
{
	public cGC_FACEBOOK_LOGIN_RES_HANDLER()
	{
	}

	public override ePacketOpcode GetOpcode()
	{
		return ePacketOpcode.GC_FACEBOOK_LOGIN_RES;
	}

	public override void RecvPacket(string packetData)
	{
		cGC_FACEBOOK_LOGIN_RES cGC_FACEBOOK_LOGIN_RES = JsonReader.Deserialize<cGC_FACEBOOK_LOGIN_RES>(packetData);
		if (PacketErrorMsg.CheckResultCode(cGC_FACEBOOK_LOGIN_RES.resultCode))
		{
			return;
		}
		// A zero rubyReward returns before finalRuby is applied, so the local ruby stays
		// unchanged.
		if (cGC_FACEBOOK_LOGIN_RES.rubyReward == 0L)
		{
			return;
		}
		Singleton<PlayDataManager>.Instance.UserData.ruby = cGC_FACEBOOK_LOGIN_RES.finalRuby;
		Singleton<PlayDataManager>.Instance.UserData.InvalidateRuby();
		UI_RewardPopup orCreateUI = Singleton<UIManager>.Instance.GetOrCreateUI<UI_RewardPopup>("RewardPopup", true, true, null, true);
		if (null != orCreateUI)
		{
			// rubyReward is a long narrowed to int for the popup.
			orCreateUI.CreatePopup(ItemType.Ruby, (int)cGC_FACEBOOK_LOGIN_RES.rubyReward);
		}
	}
}
