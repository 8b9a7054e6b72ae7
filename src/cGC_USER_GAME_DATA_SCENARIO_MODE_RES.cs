/// <summary>
/// Scenario mode game data response with a result code, a single scenario inventory, an unlocked
/// stage array and the item tutorial step. It ends with a one-byte extended item slot count and an
/// int array of scenario book reward identifiers.
/// </summary>
public class cGC_USER_GAME_DATA_SCENARIO_MODE_RES : cClientResBasePacketBody
{
	[cPacketSizeAttribute(1)]
	public int resultCode;

	[cPacketSizeAttribute(cScenarioInventoryInfo.Size, false, false)]
	public cScenarioInventoryInfo scenarioInventoryInfo;

	[cPacketSizeAttribute(cUnlockedStageInfo.Size, false, false)]
	public cUnlockedStageInfo[] unlockedStageInfoList;

	[cPacketSizeAttribute(4)]
	public int itemTutorialStep;

	[cPacketSizeAttribute(1)]
	public sbyte extendItemSlotCount;

	[cPacketSizeAttribute(4, false, false)]
	public int[] scenarioBookRewardGuidList;
}
