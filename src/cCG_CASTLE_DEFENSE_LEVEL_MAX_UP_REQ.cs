/// <summary>
/// Carries an int unitNo and a bUseRuby flag alongside the base body's fields.
/// </summary>
public class cCG_CASTLE_DEFENSE_LEVEL_MAX_UP_REQ : cClientReqBasePacketBody
{
	public int unitNo;
	public bool bUseRuby;
}
