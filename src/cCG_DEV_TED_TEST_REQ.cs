/// <summary>
/// Carries one string field, message, beyond the fields of the base body.
/// </summary>
public class cCG_DEV_TED_TEST_REQ : cClientReqBasePacketBody
{
	public string message;
}
