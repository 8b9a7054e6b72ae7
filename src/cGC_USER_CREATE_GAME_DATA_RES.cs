/// <summary>
/// Holds just an int resultCode beyond the fields of the base response body.
/// </summary>
public class cGC_USER_CREATE_GAME_DATA_RES : cClientResBasePacketBody
{
	public int resultCode;
}
