/// <summary>
/// Refresh targets for friend lists, mail and rankings, where None is zero.
/// </summary>
public enum RefreshType
{
    None,
    FB_Friend,
    Game_Friend,
    MailBox,
	RecommendFriend,
	CastleDefenseTotalRanking,
	ScenarioRanking,
}
