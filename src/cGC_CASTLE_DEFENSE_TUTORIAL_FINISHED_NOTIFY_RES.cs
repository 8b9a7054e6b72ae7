/// <summary>
/// Carries nothing but an int resultCode beyond the base response body.
/// </summary>
public class cGC_CASTLE_DEFENSE_TUTORIAL_FINISHED_NOTIFY_RES : cClientResBasePacketBody
{

	public int resultCode;


}
