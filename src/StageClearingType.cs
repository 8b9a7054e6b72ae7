/// <summary>
/// cUnlockedStageInfo.bestClearingTypeEver values: lose (0) is never cleared.
/// </summary>
public enum StageClearingType
{
	lose,
}
