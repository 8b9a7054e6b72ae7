/// <summary>
/// Achievement reward request carrying one four-byte achievement identifier as its payload.
/// </summary>
public class cCG_ACHIEVEMENT_REWARD_REQ : cClientReqBasePacketBody
{
	[cPacketSizeAttribute(4)]
	public int achievementGuid;

}
