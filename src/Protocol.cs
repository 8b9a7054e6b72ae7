/// <summary>
/// Packet value sets. ClearingType: cUnlockedStageInfo.bestClearingTypeEver values, 0 is never
/// cleared.
/// </summary>
public static class Protocol
{
	public static class ClearingType
	{
		public const int None = 0;
	}
}
