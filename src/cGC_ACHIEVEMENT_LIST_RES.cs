/// <summary>
/// Achievement list response with a result code, a refresh flag, daily and weekly remaining times,
/// and an achievement array annotated with cAchievementInfo.Size.
/// </summary>
public class cGC_ACHIEVEMENT_LIST_RES : cClientResBasePacketBody
{
	[cPacketSizeAttribute(1)]
	public int resultCode;

	[cPacketSizeAttribute(1)]
	public bool bRefreshed;

	[cPacketSizeAttribute(4)]
	public int remainingTimeForToday;

	[cPacketSizeAttribute(4)]
	public int remainingTimeForWeek;

	[cPacketSizeAttribute(cAchievementInfo.Size, false, false)]
	public cAchievementInfo[] AchievementInfoList;

}
