/// <summary>
/// Scenario friend list response returning a result code and an array of cScenarioFriendInfo
/// entries.
/// </summary>
public class cGC_SCENARIO_FRIEND_LIST_RES : cClientResBasePacketBody
{
	[cPacketSizeAttribute(1)]
	public int resultCode;

	[cPacketSizeAttribute(cScenarioFriendInfo.Size, false, false)]
	public cScenarioFriendInfo[] scenarioFriendInfoList;
}
