/// <summary>
/// Holds an int resultCode alongside one string field named message.
/// </summary>
public class cGC_DEV_TED_TEST_RES : cClientResBasePacketBody
{
	public int resultCode;
	public string message;
}
