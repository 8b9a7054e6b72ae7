/// <summary>
/// Reward item markers numbered from zero, with None as the default.
/// </summary>
public enum RewardItemType
{
	None,
	NewRecord,
	FirstClear,
}
