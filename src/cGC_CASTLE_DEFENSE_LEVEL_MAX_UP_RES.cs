/// <summary>
/// Holds a resultCode, one cCastleDefenseUnit, used and final ruby amounts, a stone item, and
/// legion level, exp and grade.
/// </summary>
public class cGC_CASTLE_DEFENSE_LEVEL_MAX_UP_RES : cClientResBasePacketBody
{
	public int resultCode;

	public cCastleDefenseUnit unitInfo;

	public long usedRuby;
	public long finalRuby;
	public cItemInfo stoneItem;

	public short legionLevel;
	public int legionExp;
	public int legionGrade;
}
