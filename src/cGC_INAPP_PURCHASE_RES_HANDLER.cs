/// <summary>
/// Handles the in-app purchase reply only by passing its resultCode to CheckResultCode. No purchase
/// data is applied in this handler.
/// </summary>
public class cGC_INAPP_PURCHASE_RES_HANDLER : RecvPacketHandler
{
	public cGC_INAPP_PURCHASE_RES_HANDLER()
	{
	}

	public override ePacketOpcode GetOpcode()
	{
		return ePacketOpcode.GC_INAPP_PURCHASE_RES;
	}

	public override void RecvPacket(string packetData)
	{
		cGC_INAPP_PURCHASE_RES cGC_INAPP_PURCHASE_RES = JsonFx.Json.JsonReader.Deserialize<cGC_INAPP_PURCHASE_RES>(packetData);
		if (PacketErrorMsg.CheckResultCode(cGC_INAPP_PURCHASE_RES.resultCode))
		{
			return;
		}
	}
}
