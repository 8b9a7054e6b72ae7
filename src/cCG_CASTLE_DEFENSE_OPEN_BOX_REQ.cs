/// <summary>
/// Carries an item number and an item count on top of the base body.
/// </summary>
public class cCG_CASTLE_DEFENSE_OPEN_BOX_REQ : cClientReqBasePacketBody
{

	public int itemNo;
	public int itemCount;

}
