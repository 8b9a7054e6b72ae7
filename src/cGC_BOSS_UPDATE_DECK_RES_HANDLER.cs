/*
 * Handles the boss deck update response: on a zero result, the deck list from the server replaces
 * the stored boss deck.
 */
using JsonFx.Json;

public class cGC_BOSS_UPDATE_DECK_RES_HANDLER : RecvPacketHandler
{
	public cGC_BOSS_UPDATE_DECK_RES_HANDLER()
	{
	}

	public override ePacketOpcode GetOpcode()
	{
		return ePacketOpcode.GC_BOSS_UPDATE_DECK_RES;
	}

	private cGC_BOSS_UPDATE_DECK_RES res;

	public override void RecvPacket(string packetData)
	{
		this.res = JsonReader.Deserialize<cGC_BOSS_UPDATE_DECK_RES>(packetData);
		if (PacketErrorMsg.CheckResultCode(this.res.resultCode))
		{
			return;
		}

		Singleton<NetDataManager>.Instance.Boss.deckUnitInfoList = this.res.deckUnitInfoList;
	}
}
