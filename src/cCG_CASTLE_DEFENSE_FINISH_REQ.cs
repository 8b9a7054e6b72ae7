/// <summary>
/// Carries a long score, a short wave, an array of victim user indices and a killed-enemy count.
/// </summary>
public class cCG_CASTLE_DEFENSE_FINISH_REQ : cClientReqBasePacketBody
{

	public long score;
	public short wave;
	public long[] victimUserIdxList;
	public int killedEnemyCount;

}
