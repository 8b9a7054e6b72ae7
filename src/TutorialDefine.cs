/// <summary>
/// Declares tutorial enums for arrow directions, completion steps, guide shapes and cameras, target
/// objects and soldier selections.
/// </summary>
public enum ETutorialArrowDirType
{
	None = 0,
	Left,
	Right,
	Top,
	Bottom,
}

public enum ETutorialCompleteType
{
	None = 0,
	/// <summary>
	/// Values are explicit and 6 is skipped, so CastleDefense_Lobby is 7.
	/// </summary>
	Scenario_Stage1 = 1,
	Scenario_StageItemGuide = 2,
	Scenario_IngameItemGuide_Start = 3,
	Scenario_IngameItemGuide_Clear = 4,
	Scenario_StarCompleteGuide = 5,
	CastleDefense_Lobby = 7,
	CastleDefense_Barrack = 8,
	CastleDefense_ArcherGate = 9,
	CastleDefense_HeroInfo = 10,
	leagueInfo = 11,
	Gamble_Lobby = 12,
	Boss_Lobby = 13,
	Boss_Barrack = 14,
}

public enum ETutorialGuidType
{
	None = 0,
	Box,
	Round,
}

public enum ETutorialGuideTargetType
{
	UICamera,
	SelectStage3DCamera,
	/// <summary>
	/// UI aliases UICamera at 0.
	/// </summary>
	UI = UICamera,
}

public enum ETutorialObjectType
{
	None = 0,
	Custom = 1,
	/// <summary>
	/// Values are grouped by hundreds for each screen prefix: Lobby 100, Scoremeter 200,
	/// SelectStage 300, GlobalMenu 400, StageEnter 500, InGame 600.
	/// </summary>
	Lobby_EnterScenarioButton = 100,
	Scoremeter_VictoryCondition = 200,
	SelectStage_Spot1 = 300,
	SelectStage_Spot2 = 301,
	SelectStage_Spot3 = 302,
	SelectStage_Spot4 = 303,
	SelectStage_Spot5 = 304,
	SelectStage_Spot6 = 305,
	GlobalMenu_Scroll = 400,
	GlobalMenu_Soldier = 401,
	StageEnter_EnterButton = 500,
	StageEnter_AllItemBG = 501,
	StageEnter_PassiveItemBG = 502,
	StageEnter_ActiveItemBG = 503,
	StageEnter_UseItemBG = 504,
	/// <summary>
	/// Slot n has value 504 + n; for example, ItemSlot3 = 507.
	/// </summary>
	StageEnter_ItemSlot1 = 505,
	StageEnter_ItemSlot2 = 506,
	StageEnter_ItemSlot3 = 507,
	StageEnter_ItemSlot4 = 508,
	StageEnter_ItemSlot5 = 509,
	StageEnter_ItemSlot6 = 510,
	StageEnter_ItemGroupBG = 511,
	InGame_BuffList = 600,
	InGame_ActiveItemLeft = 601,
}

public enum ETutorialSoldierOtherType
{
	None = 0,
	LastPrev,
	Last,
	ALL,
}
