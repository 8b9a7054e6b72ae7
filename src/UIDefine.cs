/// <summary>
/// Declares UI enums for card overlap, notices, drag directions, character sides, message-box
/// toggles, shops, social news and status views.
/// </summary>
public enum CardOverlapType
{
	None = 0,
	Front,
	Back,
	Overlap,
}

public enum EAdminNoticeType
{
	None = 0,
	Text,
	Image,
	Shop,
}

public enum EBookShelfDragDir
{
	None = 0,
	Left,
	Right,
}

public enum ECharacterPosType
{
	Left,
	Right,
	/// <summary>
	/// Count = 2, the number of sides above it.
	/// </summary>
	Count,
}

public enum EMessageBoxToggleType
{
	None = 0,
	CastleDefense_EnterGateNeverShow,
	CastleDefense_EnterLevelUpNeverShow,
	CastleDefense_EnterHeroBoxNeverShow,
}

public enum EPublicNoticeType
{
	None = 0,
	ThemeClearResultMarkCompleted,
	StageClearResultMarkCompleted,
	SixOFRouletteItem,
	GreateFreeTerritory,
}

public enum EShopType
{
	/// <summary>
	/// None is -1 and Main is 0, so a default EShopType is Main. Count = 9.
	/// </summary>
	None = -1,
	Main = 0,
	Ruby,
	Gold,
	Scroll,
	SupportItem,
	DefSword,
	DefHeroBox,
	Gacha,
	Purchase,
	Count,
	/// <summary>
	/// COUNT aliases Count at 9.
	/// </summary>
	COUNT = Count,
}

public enum ESocialNewsMode
{
	Scenario,
	Conquest,
	Defense,
	Score,
}

public enum ESocialNewsType
{
	None = 0,
	Scenario_ClearTheme,
	Scenario_StagePodium,
	Scenario_TotalRankingUp,
	Defense_RankingUp,
	Defense_CompleteWeekPoint,
	Defense_LegionLevelUp,
	Gamble_RankingUp,
	/// <summary>
	/// Max = 8, which includes None.
	/// </summary>
	Max,
}

public enum ESocialNoticeType
{
	None = 0,
	ScrollFullCharge,
	RankingChange,
	KnightFullCharge,
}

public enum ESpotLightType
{
	None = 0,
	Box,
	Round,
	NoneBlack,
	NoneWhite,
	NoneBlack7,
	NoneBlack9,
}

public enum EStatusViewMode
{
	/// <summary>
	/// None is -1, so a default EStatusViewMode is Scenario.
	/// </summary>
	None = -1,
	Scenario = 0,
	DefCastle,
}

public enum EUIType
{
	None = 0,
	ScenarioRanking,
}
