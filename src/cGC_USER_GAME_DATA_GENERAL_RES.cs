/// <summary>
/// General game data response with a result code, the user index, player name, portrait identifier,
/// and ruby. It includes scroll and defense sword, each with seconds to its next increment as
/// named, and the boss ticket. It also carries an achievement array, the game friend gift wait, a
/// Facebook link flag, a push info array and an int array of content activation values.
/// </summary>
public class cGC_USER_GAME_DATA_GENERAL_RES : cClientResBasePacketBody
{
	[cPacketSizeAttribute(1)]
	public int resultCode;

	[cPacketSizeAttribute(8)]
	public long userIdx;

	[cPacketSizeAttribute(64)]
	public string playerName;

	[cPacketSizeAttribute(4)]
	public int userPortraitGuid;

	[cPacketSizeAttribute(8)]
	public long ruby;

	[cPacketSizeAttribute(2)]
	public short scroll;

	[cPacketSizeAttribute(4)]
	public int remainingTimeForNextScrollInSecs;

	[cPacketSizeAttribute(4)]
	public int defSword;

	[cPacketSizeAttribute(4)]
	public int remainingTimeForNextDefSwordInSecs;

	[cPacketSizeAttribute(4)]
	public int bossTicket;

	[cPacketSizeAttribute(cAchievementInfo.Size, false, false)]
	public cAchievementInfo[] AchievementInfoList;

	[cPacketSizeAttribute(4)]
	public int waitingTimeForGainingGameFriendGiftInSecs;

	[cPacketSizeAttribute(1)]
	public bool hasLinkedToFacebook;

	[cPacketSizeAttribute(cPushInfo.Size, false, false)]
	public cPushInfo[] pushList;

	[cPacketSizeAttribute(4, false, false)]
	public int[] contentActivationList;
}
