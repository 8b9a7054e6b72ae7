/// <summary>
/// Scenario item use response with a result code and the item tutorial step.
/// </summary>
public class cGC_SCENARIO_USE_ITEM_RES : cClientResBasePacketBody
{
	[cPacketSizeAttribute(1)]
	public int resultCode;

	[cPacketSizeAttribute(4)]
	public int itemTutorialStep;
}
