/// <summary>
/// cUnlockedStageInfo.bestClearingTypeEver values: 0 is never cleared, 1 to 3 are the stars.
/// </summary>
public static class eBestClearingType
{
	public const int NoClear = 0;
}
