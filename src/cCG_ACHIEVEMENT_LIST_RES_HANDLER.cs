/*
 * Handles the achievement list response: on a zero result it passes the refresh flag and today's
 * remaining time to the achievement manager, stores the list, updates achievements from it, then
 * fires the daily-task-clear tracking event if every daily task is done.
 */
using JsonFx.Json;

public class cCG_ACHIEVEMENT_LIST_RES_HANDLER : RecvPacketHandler
{
	public cCG_ACHIEVEMENT_LIST_RES_HANDLER()
	{
	}

	public override ePacketOpcode GetOpcode()
	{
		return ePacketOpcode.GC_ACHIEVEMENT_LIST_RES;
	}

    public override void RecvPacket(string packetData)
    {
        cGC_ACHIEVEMENT_LIST_RES res = JsonReader.Deserialize<cGC_ACHIEVEMENT_LIST_RES>(packetData);

        if (PacketErrorMsg.CheckResultCode(res.resultCode))			return;

        Singleton<AchievementManager>.Instance.Recive_RefreshAchievementList(res.bRefreshed, res.remainingTimeForToday);
        Singleton<AchievementManager>.Instance.SetAchievementList(res.AchievementInfoList);

        Singleton<AchievementManager>.Instance.UpdateAchievements(res.AchievementInfoList);

        // Checked after UpdateAchievements so the check sees the list from this response.
        if (Singleton<AchievementManager>.Instance.IsDailyTask_AllDone() == true)
        {
            Benzene.Instance.AdjustEvent(BzAdjustEventToken.dailyTaskAllClear);
        }
    }
}
