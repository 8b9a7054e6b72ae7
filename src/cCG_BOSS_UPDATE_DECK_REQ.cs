/// <summary>
/// Adds one field to cClientReqBasePacketBody, an array of cBossDeckUnitInfo entries.
/// </summary>
public class cCG_BOSS_UPDATE_DECK_REQ : cClientReqBasePacketBody
{
	public cBossDeckUnitInfo[] deckUnitInfoList;
}
