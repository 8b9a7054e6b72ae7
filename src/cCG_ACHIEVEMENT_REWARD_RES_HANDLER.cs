/*
 * Applies an achievement reward response: it writes the server's final ruby and scroll totals into
 * the local user data, then tells the achievement manager which achievement was rewarded. Any
 * nonzero result code stops processing before anything changes.
 */
using JsonFx.Json;

public class cCG_ACHIEVEMENT_REWARD_RES_HANDLER : RecvPacketHandler
{
	public cCG_ACHIEVEMENT_REWARD_RES_HANDLER()
	{
	}

    public override ePacketOpcode GetOpcode()
    {
        return ePacketOpcode.GC_ACHIEVEMENT_REWARD_RES;
    }

    public override void RecvPacket(string packetData)
    {
        cGC_ACHIEVEMENT_REWARD_RES res = JsonReader.Deserialize<cGC_ACHIEVEMENT_REWARD_RES>(packetData);

        if (PacketErrorMsg.CheckResultCode(res.resultCode))			return;

        //루비, 스크롤 갱신
        Singleton<PlayDataManager>.Instance.UserData.ruby = res.finalRuby;
        // Runs after the ruby value is assigned so that whatever it refreshes reads the new total.
        Singleton<PlayDataManager>.Instance.UserData.InvalidateRuby();

        // Final totals from the server replace the local values outright instead of being added to
        // them.
        Singleton<ScrollManager>.Instance.scroll = res.finalScroll;

        // 인게임에서 보상받을때 이 singleton이 초기화 되어있지 않아서 아래와 같은 처리
        if (Singleton<AchievementManager>.IsExistInstance())
        {
            Singleton<AchievementManager>.Instance.ReciveReward(res.achievementGuid);
        }
    }
}
