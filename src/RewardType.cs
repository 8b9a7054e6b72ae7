/// <summary>
/// Reward kinds numbered from zero; None and Empty are distinct values.
/// </summary>
public enum RewardType
{
	None,
	Empty,
	Item,
	DefUnit,
}
