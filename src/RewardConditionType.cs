/// <summary>
/// Single reward condition, where SOCIAL is an alias equal to SocialFriendScale.
/// </summary>
public enum RewardConditionType
{
	SocialFriendScale,
	SOCIAL = SocialFriendScale,
}
