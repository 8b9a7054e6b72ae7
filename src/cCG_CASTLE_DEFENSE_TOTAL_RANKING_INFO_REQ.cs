/// <summary>
/// Holds a single boolean, bPast, added to the fields of cClientReqBasePacketBody.
/// </summary>
public class cCG_CASTLE_DEFENSE_TOTAL_RANKING_INFO_REQ : cClientReqBasePacketBody
{

	public bool bPast;


}
