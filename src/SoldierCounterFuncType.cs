/// <summary>
/// Each value is a distinct bit, so members can be combined; for example, 3 means StageSwitch with
/// ClearCount.
/// </summary>
public enum SoldierCounterFuncType
{
	StageSwitch = 1,
	ClearCount = 2,
	Score = 4,
}
