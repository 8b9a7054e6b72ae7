/// <summary>
/// Public notice with no base body class that names a player by a 128-sized string and gives a
/// four-byte theme identifier.
/// </summary>
public class cGC_PUBLIC_NOTICE_THEME_CLEARING_RESULT_MARK_COMPLETED_NFY
{
	[cPacketSizeAttribute(128)]
	public string playerName;

	[cPacketSizeAttribute(4)]
	public int themeGuid;
}
