/// <summary>
/// Holds a resultCode, an actualUserIdx, and hasPlayerData, bBannedUser and bIosTest flags.
/// </summary>
public class cGC_USER_LOGIN_RES : cClientResBasePacketBody
{
	public int resultCode;

	public long actualUserIdx;


	public bool hasPlayerData;

	public bool bBannedUser;
	public bool bIosTest;
}
