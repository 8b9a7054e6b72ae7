/// <summary>
/// Login response with a result code, an account-exists flag, the user index, player name, ruby and
/// last stage order number. It also carries a 1024-sized auth string, the same size as the mapping
/// request's field, followed by legion level, experience and grade.
/// </summary>
public class cGC_VALRARIX_LOGIN_RES : cClientResBasePacketBody
{
	[cPacketSizeAttribute(1)]
	public int resultCode;

	[cPacketSizeAttribute(1)]
	public bool bExistAccount;

	[cPacketSizeAttribute(8)]
	public long userIdx;

	[cPacketSizeAttribute(64)]
	public string playerName;

	[cPacketSizeAttribute(8)]
	public long ruby;

	[cPacketSizeAttribute(4)]
	public int lastStageOrderNumber;

	[cPacketSizeAttribute(1024)]
	public string strEncAuth2;

	[cPacketSizeAttribute(2)]
	public short legionLevel;

	[cPacketSizeAttribute(4)]
	public int legionExp;

	[cPacketSizeAttribute(4)]
	public int legionGrade;

}
