/// <summary>
/// Pairs an int resultCode with an array of cCastleDefenseUnitSlot entries.
/// </summary>
public class cGC_CASTLE_DEFENSE_UPDATE_UNIT_RES : cClientResBasePacketBody
{

	public int resultCode;
	public cCastleDefenseUnitSlot[] unitSlotList;


}
