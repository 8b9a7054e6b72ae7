/// <summary>
/// Development command request carrying a single command-line string annotated with a size of 1024.
/// </summary>
public class cCG_DEVEL_COMMAND_REQ : cClientReqBasePacketBody
{
	[cPacketSizeAttribute(1024)]
	public string develCommandLine;
}
