/// <summary>
/// Holds a resultCode, a def sword count with its seconds-remaining value, and selected user
/// indices.
/// </summary>
public class cGC_CASTLE_DEFENSE_PUSH_RANK_UP_RES : cClientResBasePacketBody
{

	public int resultCode;
	public int finalDefSword;
	public int remainingTimeForNextDefSwordInSecs;
	public long[] selectedUserIdxList;


}
