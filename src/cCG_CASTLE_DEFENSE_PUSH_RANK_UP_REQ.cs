/// <summary>
/// Adds one field beyond the base body, an array of long user indices named selectedUserIdxList.
/// </summary>
public class cCG_CASTLE_DEFENSE_PUSH_RANK_UP_REQ : cClientReqBasePacketBody
{

	public long[] selectedUserIdxList;

}
