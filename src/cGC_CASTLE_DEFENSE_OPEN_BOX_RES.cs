/// <summary>
/// Holds a resultCode, a unit array, an item number and count, final items, and legion level, exp
/// and grade.
/// </summary>
public class cGC_CASTLE_DEFENSE_OPEN_BOX_RES : cClientResBasePacketBody
{

	public int resultCode;

	public cCastleDefenseUnit[] unitList;

	public int itemNo;
	public int itemCount;

	public cItemInfo[] finalItemList;

	public short legionLevel;
	public int legionExp;
	public int legionGrade;


}
