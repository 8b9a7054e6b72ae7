/// <summary>
/// One log line of the network test screen.
/// </summary>
public class NMessage
{
	public string message;
}
