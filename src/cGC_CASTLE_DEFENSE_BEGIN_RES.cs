/// <summary>
/// Holds a resultCode, a final def sword count and its seconds-remaining value, a stage number, two
/// weekly buff ids, a grade and a string league code.
/// </summary>
public class cGC_CASTLE_DEFENSE_BEGIN_RES : cClientResBasePacketBody
{

	public int resultCode;
	public int finalDefSword;
	public int remainingTimeForNextDefSwordInSecs;
	public int castleDefenseStageNo;
	public int weekBuffRaceID;
	public int weekBuffID;
	public int defGrade;
	public string defLeagueCode;

}
