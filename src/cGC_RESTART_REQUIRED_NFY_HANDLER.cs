/// <summary>
/// Shows a message from the message table in a box whose reply is routed to OnRestartGame on the UI
/// manager's object; the packet's fields are not read.
/// </summary>
public class cGC_RESTART_REQUIRED_NFY_HANDLER : RecvPacketHandler
{
	public cGC_RESTART_REQUIRED_NFY_HANDLER()
	{
	}

	public override ePacketOpcode GetOpcode()
	{
		return ePacketOpcode.GC_RESTART_REQUIRED_NFY;
	}

	public override void RecvPacket(string packetData)
	{
		cGC_RESTART_REQUIRED_NFY res = JsonFx.Json.JsonReader.Deserialize<cGC_RESTART_REQUIRED_NFY>(packetData);
		string message = Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(68);
		Singleton<UIManager>.Instance.MessageBox(message, Singleton<UIManager>.Instance.gameObject, "OnRestartGame", false);
	}
}
