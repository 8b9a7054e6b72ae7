/// <summary>
/// Three reward mail kinds numbered 0 to 2, with Scroll first.
/// </summary>
public enum RewardMailType
{
	Scroll,
	Gold,
	Ruby
}
