/// <summary>
/// Notification carrying only an achievement array; unlike the responses, it derives from no base
/// body class.
/// </summary>
public class cGC_ACHIEVEMENT_LIST_UPDATED_NFY 
{
	[cPacketSizeAttribute(cAchievementInfo.Size, false, false)]
	public cAchievementInfo[] AchievementInfoList;
}
