/// <summary>
/// Scenario stage start request carrying one four-byte stage identifier as its payload.
/// </summary>
public class cCG_SCENARIO_BEGIN_STAGE_REQ : cClientReqBasePacketBody
{
	[cPacketSizeAttribute(4)]
	public int stageGuid;
}
