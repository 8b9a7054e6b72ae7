/// <summary>
/// Pairs an int resultCode with an array of cBossDeckUnitInfo deck entries.
/// </summary>
public class cGC_BOSS_UPDATE_DECK_RES : cClientResBasePacketBody
{
	public int resultCode;
	public cBossDeckUnitInfo[] deckUnitInfoList;
}
