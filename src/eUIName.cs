/// <summary>
/// UI names (keys of UIManager's uiPathArray).
/// </summary>
public enum eUIName
{
	BossRanking,
	BossResult,
	RewardItemListView,
	Shop,
}
