/// <summary>
/// Pairs an int resultCode with an array of cDefLeagueMember users.
/// </summary>
public class cGC_CASTLE_DEFENSE_TOTAL_RANKING_INFO_RES : cClientResBasePacketBody
{

	public int resultCode;
	public cDefLeagueMember[] userList;
}
