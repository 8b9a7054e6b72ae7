/// <summary>
/// Stage modes where Normal is an alias of Scenario, so both are zero.
/// </summary>
public enum StageMode
{
	Scenario,
	MissionBattle,
	CastleDefense,
	Boss,
	Gamble,
	Normal = Scenario,
}
