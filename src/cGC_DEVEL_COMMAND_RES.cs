/// <summary>
/// Development command response returning a result code, a 256-sized message, a 64-sized command
/// name and a 64-sized data string.
/// </summary>
public class cGC_DEVEL_COMMAND_RES : cClientResBasePacketBody
{
	[cPacketSizeAttribute(1)]
	public int resultCode;

	[cPacketSizeAttribute(256)]
	public string resultMessage;

	[cPacketSizeAttribute(64)]
	public string commandName;

	[cPacketSizeAttribute(64)]
	public string finalData;
}
