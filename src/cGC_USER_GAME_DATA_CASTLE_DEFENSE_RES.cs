/// <summary>
/// Castle defense game data response with a result code, an eight-byte league number and the
/// defense grade. It continues with a need-calculation flag, rank, score, wave, stage number, a
/// weekly buff race and buff identifier, and seconds to the next calculation. Unit and item arrays
/// follow, then legion level, experience and grade. The last fields are seconds to the next weekly
/// calculation, weekly total and base scores, a 64-sized league code, and an int array of opened
/// defense grades annotated with four.
/// </summary>
public class cGC_USER_GAME_DATA_CASTLE_DEFENSE_RES : cClientResBasePacketBody
{
	[cPacketSizeAttribute(1)]
	public int resultCode;

	[cPacketSizeAttribute(8)]
	public long leagueNo;

	[cPacketSizeAttribute(4)]
	public int defGrade;

	[cPacketSizeAttribute(1)]
	public bool needCal;

	[cPacketSizeAttribute(8)]
	public long rank;

	[cPacketSizeAttribute(8)]
	public long score;

	[cPacketSizeAttribute(4)]
	public int wave;

	[cPacketSizeAttribute(4)]
	public int stageNo;

	[cPacketSizeAttribute(4)]
	public int weekBuffRaceID;

	[cPacketSizeAttribute(4)]
	public int weekBuffID;

	[cPacketSizeAttribute(8)]
	public long remainNextCalSecs;

	[cPacketSizeAttribute(cCastleDefenseUnit.Size, false, false)]
	public cCastleDefenseUnit[] unitList;

	[cPacketSizeAttribute(cItemInfo.Size, false, false)]
	public cItemInfo[] itemList;

	[cPacketSizeAttribute(2)]
	public short legionLevel;

	[cPacketSizeAttribute(4)]
	public int legionExp;

	[cPacketSizeAttribute(4)]
	public int legionGrade;

	[cPacketSizeAttribute(8)]
	public long remainNextWeekCalSecs;

	[cPacketSizeAttribute(8)]
	public long weekTotalScore;

	[cPacketSizeAttribute(8)]
	public long weekTotalBaseScore;

	[cPacketSizeAttribute(64)]
	public string defLeagueCode;

	[cPacketSizeAttribute(4, false, false)]
	public int[] openedDefGrades;
}
