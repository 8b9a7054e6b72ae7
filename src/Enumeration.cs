/// <summary>
/// Each member's ordinal is its implicit value, so inserting or reordering members shifts every
/// value after it.
/// </summary>
public enum SupportItemTapType
{
	IronSword,
	IronArmor,
	MpPotion,
	HpPotion,
	Roulette
}

public enum TargetType
{
	GlobalPos,
	LocalPos,
	Transform,
	UnitCamp,
	UnitIdx,
	ObjExtraData
}

public delegate void TestHandler();

/// <summary>
/// HMS, DHM and DHMS are unions of the single-unit bits, so a check with HasFlag on a composite
/// succeeds only when every unit in it is set.
/// </summary>
[System.Flags]
public enum TimeFlag
{
	None = 0,
	Yr = 1,
	Mo = 2,
	D = 4,
	H = 8,
	M = 16,
	S = 32,
	/// <summary>
	/// 8 | 16 | 32 = 56, which is H, M and S together.
	/// </summary>
	HMS = 56,
	/// <summary>
	/// 4 | 8 | 16 = 28, which is D, H and M without S.
	/// </summary>
	DHM = 28,
	/// <summary>
	/// 4 | 8 | 16 | 32 = 60, which is D through S without Yr or Mo.
	/// </summary>
	DHMS = 60,
	DAY = D,
	HOUR = H,
	MINUTE = M,
	SECOND = S
}

public enum TimeFormatType
{
	None,
	Colon,
	hyphen,
	Word
}

public enum ToStringStyle
{
	SIMPLE,
	MULTILINE
}

public enum TouchDragDir
{
	None,
	Left,
	Right,
	LEFT = Left,
	RIGHT = Right
}

public enum TouchType
{
	None,
	Collider,
	Collider2D
}

public enum TransformConstraintType
{
	Pos,
	Rot
}

public enum TriggerConditionBuffType
{
	BuffId,
	BuffMixGroup,
	Buff = BuffId,
	HaveBuff = BuffId
}

public enum TryReconnectState
{
	Complete,
	TryReady,
	Requesting,
	Success = Complete
}

public enum TryReconnectType
{
	None,
	BenzeneInit,
	BenzeneDeviceLogin,
	ServerDisconnect
}

public enum TutorialConditionType
{
	Start,
	SoldierCountZero,
	WaitSeconds,
	ShotPowerRange,
	EndDialog,
	StartButtonPush,
	StageSwitch
}

public enum TutorialFunctionType
{
	Dialog,
	VisibleObject,
	UnvisibleObject,
	ShowEffect,
	HideEffect,
	UnlockPowerGauge,
	EndTutorial
}

/// <summary>
/// Each tutorial step is one bit, so completed steps accumulate in a single value by OR-ing.
/// </summary>
[System.Flags]
public enum TutorialState
{
	None = 0,
	ScenarioGuide1 = 1,
	ScenarioItemGuide = 2,
	/// <summary>
	/// 16777215 is 2^24 - 1, so ALL sets the low 24 bits and covers any step bit added below bit
	/// 24.
	/// </summary>
	ALL = 16777215
}

[System.Flags]
public enum TutorialState_Boss
{
	None = 0,
	Lobby = 1,
	Barrack = 2
}

[System.Flags]
public enum TutorialState_CastleDefense
{
	None = 0,
	Lobby = 1,
	Barrack = 2,
	ArcherAndGate = 4,
	LeagueInfo = 8,
	HeroInfo = 16
}

[System.Flags]
public enum TutorialState_Gamble
{
	None = 0,
	Lobby = 1
}

public enum UIAnimationType
{
	ScaleAppear,
	ScaleDisappear,
	AlphaAppear,
	AlphaDisappear
}

public enum UIBossStateType
{
	Open,
	CalculationClosing,
	WaitCalculation
}

public interface UIItemBounds
{
	UnityEngine.Bounds GetBounds();
}

public enum UIListState
{
	None,
	Top,
	Center,
	Bottom
}

/// <summary>
/// Values are explicit. Castle defense screens start at 500, which leaves room below for more
/// general screens without renumbering.
/// </summary>
public enum UIType
{
	None = 0,
	StageEnter = 1,
	ScenarioRanking = 2,
	ToturialSpotLightBG = 3,
	Shop = 4,
	ShopGold = 5,
	ShopRuby = 6,
	ShopScroll = 7,
	ShopSoldier = 8,
	ShopVip = 9,
	ShopSupportItem = 10,
	ShopDefSword = 11,
	ShopDefBox = 12,
	ShopRoulette = 13,
	MyInfo = 14,
	MailBox = 15,
	Quest = 16,
	Event = 17,
	Friend = 18,
	DailyTask = 19,
	Option = 20,
	SceneLoading = 21,
	ShopGacha = 22,
	CastleDefenseLobby = 500,
	CastleDefenseUnitSimpleView = 501
}

public enum UI_Sound
{
	IG_SE_GetItem,
	UI_Popup_HighLight1,
	UI_VictoryStamp,
	UI_NewWay,
	UI_NewStageOpen,
	UI_EquipItem,
	UI_StageClear,
	UI_VictoryFire,
	UI_StageDefeat,
	UI_LevelUP,
	UI_Dragon_Swing,
	IG_SE_ShootSoldier,
	UI_RemoveItem,
	UI_ConqRankingSlide,
	UI_ModeStart,
	UI_Popup_Normal1,
	UI_ConqRewardRolling,
	UI_ConqReward1,
	UI_ConqReward2,
	UI_ConqReward3,
	/// <summary>
	/// UI_Sound_Count equals the number of sounds listed before it (20), so it has to stay the last
	/// member.
	/// </summary>
	UI_Sound_Count,
	GET_ITEM = IG_SE_GetItem,
	DIRECT_CARD = UI_Popup_HighLight1,
	SHOW_RESULT = UI_VictoryStamp,
	CHAPTEROPEN = UI_NewWay,
	STAGEOPEN = UI_NewStageOpen,
	BUFF_HERO = UI_EquipItem,
	STAGE_START = UI_StageClear,
	VICTORY_FIRE = UI_VictoryFire,
	WIN_LOSE = UI_StageDefeat,
	USERLEVELUP = UI_LevelUP,
	SUBJUGATION_WIND = UI_Dragon_Swing,
	SUBJUGATION_ROCK = IG_SE_ShootSoldier,
	REMOVE_EQUIP_ITEM = UI_RemoveItem,
	GUILD_RAID_RANKING_SLIDE = UI_ConqRankingSlide,
	TREASURE_OPEN = UI_ModeStart,
	SKILLRING = UI_Popup_Normal1,
	REFORGERESULT = UI_ConqRewardRolling,
	REFORGESTATSUP = UI_ConqReward1,
	REFORGESTATNOCHANGE = UI_ConqReward2,
	REFORGESTATSDOWN = UI_ConqReward3
}

/// <summary>
/// There is no Flags attribute, yet the first seven members are powers of two and the rest are
/// their unions. The named presets therefore share values with single bits, and ToString or
/// Enum.GetName can return either name for the same value.
/// </summary>
public enum UnitCardFlag
{
	Portrait = 1,
	Skill = 2,
	Level = 4,
	Cost = 8,
	Grade = 16,
	Frame = 32,
	GainStage = 64,
	Race = 128,
	/// <summary>
	/// Empty has the same value as Frame (32), so the two compare equal.
	/// </summary>
	Empty = 32,
	/// <summary>
	/// 97 = 64 | 32 | 1, which is GainStage, Frame and Portrait.
	/// </summary>
	NoneUnit = 97,
	/// <summary>
	/// BossSimpleDeck and DefLobbyDeck_Archer both equal Grade (16).
	/// </summary>
	BossSimpleDeck = 16,
	/// <summary>
	/// 18 = 16 | 2, which is Grade and Skill.
	/// </summary>
	DefLobbyDeck_Hero = 18,
	DefLobbyDeck_Archer = 16,
	/// <summary>
	/// This equals Portrait (1) alone.
	/// </summary>
	DefLobbyDeck_Gate = 1,
	/// <summary>
	/// 63 = 1 | 2 | 4 | 8 | 16 | 32, which is every bit except GainStage.
	/// </summary>
	DefBarracks_Hero = 63,
	/// <summary>
	/// 39 = 32 | 4 | 2 | 1, which is Frame, Level, Skill and Portrait. DefBarracks_Gate uses the
	/// same value.
	/// </summary>
	DefBarracks_Archer = 39,
	DefBarracks_Gate = 39,
	/// <summary>
	/// 53 = 32 | 16 | 4 | 1, which is Frame, Grade, Level and Portrait.
	/// </summary>
	BossBarracks_Hero = 53
}

public enum UnitCardState
{
	None,
	Idle,
	Appear,
	DragStart,
	DragOver,
	DragFinish,
	STATE_NONE = None
}

public enum UnitCheckResult
{
	Dead,
	DeadOnCheckSuccess,
	Remain,
	DeadOnCheckFail
}

public enum UnitCheckType
{
	UnitCamp,
	UnitIdx,
	ObjExtraData
}

/// <summary>
/// Bits 0 to 2 select the unit type, bit 3 is a display switch, and bits 4 to 9 select the race.
/// </summary>
[System.Flags]
public enum UnitFilter
{
	None = 0,
	Hero = 1,
	Archer = 2,
	Gate = 4,
	EmptyUnitShow = 8,
	Militia = 16,
	Empire = 32,
	Goblin = 64,
	Elf = 128,
	Lycanthrope = 256,
	EtcRace = 512,
	/// <summary>
	/// 1 | 2 | 4 = 7, which is Hero, Archer and Gate.
	/// </summary>
	AllUnitType = 7,
	/// <summary>
	/// 16 + 32 + 64 + 128 + 256 + 512 = 1008, which is every race bit. EmptyUnitShow (8) is in
	/// neither AllUnitType nor AllRace, so it must be OR-ed in separately.
	/// </summary>
	AllRace = 1008
}

public enum UnitFrameType
{
	None,
	Unit,
	Gate
}

public enum UnitOfMeasure
{
	Metric,
	Imperial
}

public enum UnitPageViewOpenType
{
	CastleDefence,
	Boss
}

/// <summary>
/// Begin and End alias the first and last real sort keys (Level and Cost), so a loop from Begin to
/// End inclusive visits each key once.
/// </summary>
public enum UnitSortType
{
	None = 0,
	Level = 1,
	Cost = 2,
	Begin = 1,
	End = 2
}

public enum Units
{
	Millimeter,
	Centimeter,
	Meter,
	Inch,
	Foot
}

/// <summary>
/// This is a value type, so copies taken from a collection must be written back for changes to
/// persist.
/// </summary>
public struct UseItemSlot
{
	public ItemMethodType methodType;
	public bool open;
	public int itemGuid;
	public string noUseSpriteBG;
	public string useSpriteBg;
	public string notOpenSpriteBg;
	public KioskData kioskData;
}

public delegate UnityEngine.Color VPaintObjectPositionalModifier(UnityEngine.Color color, float distance);

[System.Serializable]
public enum VariationType
{
	Float,
	Int,
	Quaternion,
	Vector2,
	Vector3,
	Vector4,
	Color,
	TextureScale,
	TextureOffset
}

#if UNUSED_DUPLICATE // built from MeshVertexAni.cs
public enum VertexAniType
{
	A,
	B,
	C,
	D
}
#endif

public enum VictoryNextType
{
	Lobby,
	PlayAgain,
	PlayNext
}

public enum WayPointType
{
	Global,
	Local,
	World = Global
}

public enum WebVIewLoadState
{
	None,
	Loading,
	Loaded,
	Error
}

/// <summary>
/// These values sit in ranges separate from eResultCode, so the two enums cannot be cast into each
/// other.
/// </summary>
public enum eBenzeneResultCode
{
	None = 0,
	Coupon_NotFindCode = 15098,
	Coupon_UnknownCode = 15099,
	Coupon_AlreadyCode1 = 15100,
	Coupon_AlreadyCode2 = 15101,
	Coupon_CompleteEvent = 15104,
	DeviceLink_AlreadyLink = 26002
}

public enum eBossHeroSlot
{
	BossHeroSlot_None,
	BossHeroSlot_Hero1,
	BossHeroSlot_Hero2,
	BossHeroSlot_Hero3
}

public enum eBossModeType
{
	BossModeType_Invalid,
	BossModeType_Original,
	BossModeType_Scenario
}

internal enum eBossRewardLevel
{
	R1,
	R2,
	R3
}

/// <summary>
/// The best grade has the lowest number, so a smaller value means a higher rank. The values start
/// at 1, so default(0) names no grade.
/// </summary>
public enum eCastleDefenseGrade
{
	CastleDefenseGrade_SSS = 1,
	CastleDefenseGrade_SS = 2,
	CastleDefenseGrade_S = 3,
	CastleDefenseGrade_A = 4,
	CastleDefenseGrade_B = 5,
	CastleDefenseGrade_C = 6,
	CastleDefenseGrade_D = 7,
	CastleDefenseGrade_E = 8,
	CastleDefenseGrade_F = 9
}

/// <summary>
/// Heroes use 1 to 10, the gate uses 20 and archers use 31 to 33. Code that derives a slot from an
/// index must add the matching base, for example Archer2 = 30 + 2.
/// </summary>
public enum eCastleDefenseSlot
{
	CastleDefenseSlot_None = 0,
	CastleDefenseSlot_Hero1 = 1,
	CastleDefenseSlot_Hero2 = 2,
	CastleDefenseSlot_Hero3 = 3,
	CastleDefenseSlot_Hero4 = 4,
	CastleDefenseSlot_Hero5 = 5,
	CastleDefenseSlot_Hero6 = 6,
	CastleDefenseSlot_Hero7 = 7,
	CastleDefenseSlot_Hero8 = 8,
	CastleDefenseSlot_Hero9 = 9,
	CastleDefenseSlot_Hero10 = 10,
	CastleDefenseSlot_Gate = 20,
	CastleDefenseSlot_Archer1 = 31,
	CastleDefenseSlot_Archer2 = 32,
	CastleDefenseSlot_Archer3 = 33
}

public enum eCastleDefenseUnitType
{
	eCastleDefenseUnitType_None,
	eCastleDefenseUnitType_Hero,
	eCastleDefenseUnitType_Gate,
	eCastleDefenseUnitType_Archer
}

/// <summary>
/// Begin and End alias the first and last real categories: Begin is ScenarioMode (0) and End is
/// Gamble (8).
/// </summary>
public enum eContentActivationCategory
{
	ContentActivationCategory_Begin = 0,
	ContentActivationCategory_ScenarioMode = 0,
	ContentActivationCategory_ConquestMode = 1,
	ContentActivationCategory_CastleDefenseMode = 2,
	ContentActivationCategory_Mailbox = 3,
	ContentActivationCategory_Quest = 4,
	ContentActivationCategory_Event = 5,
	ContentActivationCategory_Forum = 6,
	ContentActivationCategory_Boss = 7,
	ContentActivationCategory_Gamble = 8,
	/// <summary>
	/// Count is End + 1 (9), so it can size an array indexed by category.
	/// </summary>
	ContentActivationCategory_Count = 9,
	/// <summary>
	/// None (10) lies outside the Begin to End range and past Count, so it never indexes a
	/// Count-sized array.
	/// </summary>
	ContentActivationCategory_None = 10,
	ContentActivationCategory_End = 8
}

public enum eDefUnitGradeType
{
	DefUnitGradeType_Normal,
	DefUnitGradeType_Rare,
	DefUnitGradeType_Legend
}

/// <summary>
/// Numbering starts at 1, so default(0) matches no event type.
/// </summary>
public enum eEventType
{
	EventType_Login = 1,
	EventType_Coupon = 2,
	EventType_Sns = 3,
	EventType_Billing = 4,
	EventType_Attendance = 5,
	EventType_StageEnd = 6,
	EventType_GameShopPurchase = 7,
	EventType_UsingItem = 8,
	EventType_CompletingEvent = 9,
	EventType_StageBegin = 10,
	EventType_Ranking = 11,
	EventType_GainingItem = 12,
	EventType_UpgradingItem = 13
}

public enum eGachaType
{
	GachaType_Normal = 1,
	GachaType_Special = 2
}

public enum eMailClientOption
{
	MailClientOption_CastleDefenseGrade = 1,
	MailClientOption_TextID = 2,
	MailClientOption_Number = 3,
	MailClientOption_String = 4
}

public enum eMailType
{
	MailType_System = 1,
	MailType_FacebookFriend_Scroll = 2,
	MailType_FacebookFriend_Gold = 3,
	MailType_GameFriend_Gold = 4,
	MailType_FacebookFriend_UnsealingTheme = 5,
	MailType_CastleDefenseResult = 6,
	friendpoint = 7,
	friendheart = 8,
	requestheart = 9
}

/// <summary>
/// Codes prefixed CG go from client to game server, and codes prefixed GC go the other way. Each
/// response is its request plus one. Codes ending in NFY stand alone as server notices with no
/// paired request.
/// </summary>
public enum ePacketOpcode
{
	CG_DEV_TED_TEST_REQ = 100,
	GC_DEV_TED_TEST_RES = 101,
	CG_DEV_CHEAT_REQ = 102,
	GC_DEV_CHEAT_RES = 103,
	/// <summary>
	/// General account and social codes start at 10000. Scenario codes start at 10500, castle
	/// defense at 11000, gamble at 11500 and boss at 12000.
	/// </summary>
	GC_RESTART_REQUIRED_NFY = 10000,
	CG_USER_LOGIN_REQ = 10001,
	GC_USER_LOGIN_RES = 10002,
	CG_USER_CREATE_GAME_DATA_REQ = 10003,
	GC_USER_CREATE_GAME_DATA_RES = 10004,
	CG_USER_GAME_DATA_GENERAL_REQ = 10005,
	GC_USER_GAME_DATA_GENERAL_RES = 10006,
	CG_USER_GAME_DATA_SCENARIO_MODE_REQ = 10007,
	GC_USER_GAME_DATA_SCENARIO_MODE_RES = 10008,
	CG_USER_GAME_DATA_CASTLE_DEFENSE_REQ = 10009,
	GC_USER_GAME_DATA_CASTLE_DEFENSE_RES = 10010,
	CG_USER_GAME_DATA_GAMBLE_REQ = 10011,
	GC_USER_GAME_DATA_GAMBLE_RES = 10012,
	CG_USER_GAME_DATA_BOSS_REQ = 10013,
	GC_USER_GAME_DATA_BOSS_RES = 10014,
	CG_USER_GAME_DATA_SIMPLE_REQ = 10015,
	GC_USER_GAME_DATA_SIMPLE_RES = 10016,
	GC_ACHIEVEMENT_LIST_UPDATED_NFY = 10017,
	CG_ACHIEVEMENT_LIST_REQ = 10018,
	GC_ACHIEVEMENT_LIST_RES = 10019,
	CG_ACHIEVEMENT_REWARD_REQ = 10020,
	GC_ACHIEVEMENT_REWARD_RES = 10021,
	CG_DEVEL_COMMAND_REQ = 10022,
	GC_DEVEL_COMMAND_RES = 10023,
	CG_HEARTBEAT_REQ = 10024,
	GC_HEARTBEAT_RES = 10025,
	CG_PURCHASE_STORE_ITEM_REQ = 10026,
	GC_PURCHASE_STORE_ITEM_RES = 10027,
	CG_FACEBOOK_LOGIN_REQ = 10028,
	GC_FACEBOOK_LOGIN_RES = 10029,
	CG_FACEBOOK_FRIEND_LIST_REQ = 10030,
	GC_FACEBOOK_FRIEND_LIST_RES = 10031,
	CG_FACEBOOK_FRIEND_SEND_GIFT_REQ = 10032,
	GC_FACEBOOK_FRIEND_SEND_GIFT_RES = 10033,
	CG_FACEBOOK_FRIEND_REQUEST_SCROLL_REQ = 10034,
	GC_FACEBOOK_FRIEND_REQUEST_SCROLL_RES = 10035,
	CG_FACEBOOK_FRIEND_SEND_PUSH_MESSAGE_AFTER_RANK_UP_REQ = 10036,
	GC_FACEBOOK_FRIEND_SEND_PUSH_MESSAGE_AFTER_RANK_UP_RES = 10037,
	CG_GAME_FRIEND_LIST_REQ = 10038,
	GC_GAME_FRIEND_LIST_RES = 10039,
	CG_GAME_FRIEND_SEND_GIFT_REQ = 10040,
	GC_GAME_FRIEND_SEND_GIFT_RES = 10041,
	CG_GAME_FRIEND_GET_RECOMMENDED_FRIEND_LIST_REQ = 10042,
	GC_GAME_FRIEND_GET_RECOMMENDED_FRIEND_LIST_RES = 10043,
	CG_GAME_FRIEND_REQUEST_REQ = 10044,
	GC_GAME_FRIEND_REQUEST_RES = 10045,
	CG_GAME_FRIEND_ACCEPT_REQ = 10046,
	GC_GAME_FRIEND_ACCEPT_RES = 10047,
	CG_GAME_FRIEND_REJECT_REQ = 10048,
	GC_GAME_FRIEND_REJECT_RES = 10049,
	CG_GAME_FRIEND_REMOVE_REQ = 10050,
	GC_GAME_FRIEND_REMOVE_RES = 10051,
	CG_SCENARIO_FRIEND_LIST_REQ = 10052,
	GC_SCENARIO_FRIEND_LIST_RES = 10053,
	CG_MAIL_READ_REQ = 10054,
	GC_MAIL_READ_RES = 10055,
	CG_FACEBOOK_USER_INFO_REQ = 10056,
	GC_FACEBOOK_USER_INFO_RES = 10057,
	GC_PUBLIC_NOTICE_THEME_CLEARING_RESULT_MARK_COMPLETED_NFY = 10058,
	GC_PUBLIC_NOTICE_STAGE_CLEARING_RESULT_MARK_COMPLETED_NFY = 10059,
	CG_INAPP_PURCHASE_REQ = 10060,
	GC_INAPP_PURCHASE_RES = 10061,
	CG_DEVICELINK_CHECKCODE_REQ = 10062,
	GC_DEVICELINK_CHECKCODE_RES = 10063,
	CG_DEVICELINK_END_REQ = 10064,
	GC_DEVICELINK_END_RES = 10065,
	CG_VALRARIX_LOGIN_REQ = 10066,
	GC_VALRARIX_LOGIN_RES = 10067,
	CG_VALRARIX_MAPPING_REQ = 10068,
	GC_VALRARIX_MAPPING_RES = 10069,
	CG_GACHA_LIST_REQ = 10070,
	GC_GACHA_LIST_RES = 10071,
	CG_GACHA_PURCHASE_REQ = 10072,
	GC_GACHA_PURCHASE_RES = 10073,
	CG_CHANGE_USER_PORTRAIT_REQ = 10074,
	GC_CHANGE_USER_PORTRAIT_RES = 10075,
	CG_SCENARIO_BEGIN_STAGE_REQ = 10500,
	GC_SCENARIO_BEGIN_STAGE_RES = 10501,
	CG_SCENARIO_USE_ITEM_REQ = 10502,
	GC_SCENARIO_USE_ITEM_RES = 10503,
	CG_SCENARIO_GAINED_ITEM_FROM_RANDOM_BOX_REQ = 10504,
	GC_SCENARIO_GAINED_ITEM_FROM_RANDOM_BOX_RES = 10505,
	CG_SCENARIO_PURCHASE_ITEM_IN_GAME_REQ = 10506,
	GC_SCENARIO_PURCHASE_ITEM_IN_GAME_RES = 10507,
	CG_SCENARIO_CALL_BONUS_SOLDIER_REQ = 10508,
	GC_SCENARIO_CALL_BONUS_SOLDIER_RES = 10509,
	CG_SCENARIO_FINISH_STAGE_REQ = 10510,
	GC_SCENARIO_FINISH_STAGE_RES = 10511,
	CG_SCENARIO_GET_REWARD_BY_CLEARING_RESULT_MARK_REQ = 10512,
	GC_SCENARIO_GET_REWARD_BY_CLEARING_RESULT_MARK_RES = 10513,
	CG_CASTLE_DEFENSE_BEGIN_REQ = 11000,
	GC_CASTLE_DEFENSE_BEGIN_RES = 11001,
	CG_CASTLE_DEFENSE_FINISH_REQ = 11002,
	GC_CASTLE_DEFENSE_FINISH_RES = 11003,
	CG_CASTLE_DEFENSE_GET_REWARD_REQ = 11004,
	GC_CASTLE_DEFENSE_GET_REWARD_RES = 11005,
	CG_CASTLE_DEFENSE_TOTAL_RANKING_INFO_REQ = 11006,
	GC_CASTLE_DEFENSE_TOTAL_RANKING_INFO_RES = 11007,
	CG_CASTLE_DEFENSE_UPDATE_UNIT_REQ = 11008,
	GC_CASTLE_DEFENSE_UPDATE_UNIT_RES = 11009,
	CG_CASTLE_DEFENSE_OPEN_BOX_REQ = 11010,
	GC_CASTLE_DEFENSE_OPEN_BOX_RES = 11011,
	CG_CASTLE_DEFENSE_PUSH_RANK_UP_REQ = 11012,
	GC_CASTLE_DEFENSE_PUSH_RANK_UP_RES = 11013,
	CG_CASTLE_DEFENSE_LEVEL_MAX_UP_REQ = 11014,
	GC_CASTLE_DEFENSE_LEVEL_MAX_UP_RES = 11015,
	CG_CASTLE_DEFENSE_TUTORIAL_FINISHED_NOTIFY_REQ = 11016,
	GC_CASTLE_DEFENSE_TUTORIAL_FINISHED_NOTIFY_RES = 11017,
	CG_GAMBLE_BEGIN_REQ = 11500,
	GC_GAMBLE_BEGIN_RES = 11501,
	CG_GAMBLE_FINISH_REQ = 11502,
	GC_GAMBLE_FINISH_RES = 11503,
	CG_GAMBLE_GET_REWARD_REQ = 11504,
	GC_GAMBLE_GET_REWARD_RES = 11505,
	CG_BOSS_BEGIN_ATTACK_REQ = 12000,
	GC_BOSS_BEGIN_ATTACK_RES = 12001,
	CG_BOSS_FINISH_ATTACK_REQ = 12002,
	GC_BOSS_FINISH_ATTACK_RES = 12003,
	CG_BOSS_GET_RANKING_REWARD_REQ = 12004,
	GC_BOSS_GET_RANKING_REWARD_RES = 12005,
	CG_BOSS_GET_RANKING_LIST_REQ = 12006,
	GC_BOSS_GET_RANKING_LIST_RES = 12007,
	CG_BOSS_UPDATE_DECK_REQ = 12008,
	GC_BOSS_UPDATE_DECK_RES = 12009
}

/// <summary>
/// The values start at 1, so default(0) names no slot.
/// </summary>
public enum ePushSlot
{
	PushSlot_Use = 1,
	PushSlot_Notice = 2,
	PushSlot_Scenario = 3,
	PushSlot_Conquest = 4,
	PushSlot_Defense = 5,
	PushSlot_Gamble = 6
}

/// <summary>
/// On is 1 and Off is 2. A zero value is neither, so it cannot be read as off.
/// </summary>
public enum ePushSlotValue
{
	PushSlotValue_On = 1,
	PushSlotValue_Off = 2
}

/// <summary>
/// Complete and InsertSlot share the value 2, so the two compare equal and a switch statement
/// cannot hold a case for both.
/// </summary>
public enum eRankingChangeStep
{
	None = 0,
	FocusSlot = 1,
	InsertSlot = 2,
	Complete = 2
}

/// <summary>
/// Zero means success, and every nonzero value is a failure. Codes are grouped by area: system 1 to
/// 10, item caps 50 and up, user 100 and up, scenario 200 and up, store 400 and up, friend 600 and
/// up, mail 700, Facebook 800, ValraRix login 900 and up, achievement 950 and up, castle defense 1000
/// and up, gamble 1050 and up, gacha 1200 and up, boss 1300 and up, and device link 1400.
/// </summary>
public enum eResultCode
{
	SUCCESS = 0,
	RESULT_SUCCESS = SUCCESS,
	INVALID_GAME_TOKEN = 1,
	SYSTEM_ERROR = 2,
	TEMPORARILY_UNABLE_TO_HANDLE = 3,
	SYSTEM_UPDATE_BUILD = 4,
	SYSTEM_UPDATE_CDN = 5,
	SYSTEM_MAINTENANCE = 6,
	SYSTEM_NO_AUTHORITY = 7,
	USER_NOT_FOUND = 8,
	SYSTEM_CONTENT_NOT_ACTIVATED = 9,
	SYSTEM_MAYBE_OLD_VERSION_CLIENT = 10,
	ITEM_RUBY_MAX = 50,
	ITEM_SCROLL_MAX = 51,
	ITEM_CASTLE_DEFENSE_SWORD_MAX = 52,
	ITEM_MAX = 53,
	ITEM_BOSS_TICKET_MAX = 54,
	USER_INVALID_LETTER_IN_PLAYER_NAME = 100,
	USER_GAME_DATA_ALREADY_EXISTS = 101,
	USER_NO_USER_WITH_THAT_NAME = 102,
	USER_NAME_ALREADY_EXIST = 103,
	INVENTORY_ITEM_NOT_EXIST = 104,
	USER_INVALID_WORD_IN_PLAYER_NAME = 105,
	USER_NAME_IS_TOO_SHORT = 106,
	USER_NAME_IS_TOO_LONG = 107,
	USER_NOT_EXISTING_USER_PORTRAIT = 108,
	USER_NAME_IS_BANNED = 109,
	SCENARIO_NOT_ENOUGH_SCROLL = 200,
	SCENARIO_NOT_UNLOCKED_STAGE = 201,
	SCENARIO_CLOSED_STAGE = 202,
	SCENARIO_SAME_ITEMS_IN_MULTIPLE_SLOTS = 203,
	SCENARIO_THE_ITEM_DOESNT_EXIST = 204,
	SCENARIO_THE_ITEM_CANT_BE_USED_FOR_THE_STAGE = 205,
	SCENARIO_TOO_MANY_ITEMS = 206,
	SCENARIO_CANT_FIND_SCENARIO_MAP = 207,
	SCENARIO_NOT_ENOUGH_SCENARIO_ITEM = 208,
	SCENARIO_NOT_ENOUGH_GOLD_FOR_SCENARIO_ITEM = 209,
	SCENARIO_HASNT_ENTER_STAGE = 210,
	SCENARIO_MORE_SOLDIER_IS_NOT_ALLOWED_IN_STAGE = 211,
	SCENARIO_NOT_ENOUGH_CHALLENGE_COUNT_FOR_MORE_SOLDIER = 212,
	SCENARIO_ALREADY_ADDED_SOLDIER = 213,
	SCENARIO_NOT_ENOUGH_RUBY_FOR_MORE_SOLDIER = 214,
	SCENARIO_NO_SEALED_THEME = 215,
	SCENARIO_CANT_UNSEAL_THEME_YET = 216,
	SCENARIO_NOT_ENOUGH_RUBY_FOR_UNSEALING_THEME = 217,
	SCENARIO_CANT_ENTER_STAGE_IN_SEALED_THEME = 218,
	SCENARIO_CANT_USE_KINGS_PASS_YET = 219,
	SCENARIO_CANT_USE_KINGS_PASS_ON_THAT_STAGE = 220,
	SCENARIO_CANT_USE_ITEM_YET = 221,
	SCENARIO_CANT_USE_KINGS_PASS_ON_BONUS_STAGE = 222,
	SCENARIO_KINGS_PASS_IS_ALREADY_USED = 223,
	SCENARIO_ONLY_ONE_ITEM_FROM_RANDOM_BOX_ALLOWED = 224,
	SCENARIO_NOT_ENOUGH_RUBY_FOR_SCENARIO_ITEM = 225,
	SCENARIO_NOT_EXISTING_BOOK_REWARD_REQUESTED = 226,
	SCENARIO_ALREADY_GAINED_BOOK_REWARD = 227,
	SCENARIO_NOT_ENOUGH_CLEARING_RESULT_FOR_REWARD = 228,
	STORE_THE_PRODUCT_DOESNT_EXIST = 400,
	STORE_NOT_ENOUGH_GOLD_FOR_THE_PRODUCT = 401,
	STORE_NOT_ENOUGH_RUBY_FOR_THE_PRODUCT = 402,
	STORE_INVALID_ACCESS_TO_THE_PRODUCT = 403,
	STORE_YOU_ALREADY_HAS_SUPPORT_ITEM_SLOT = 404,
	STORE_YOU_CANT_BUY_SCROLL_ONLY_WHEN_NO_SCROLL = 405,
	FRIEND_THE_FACEBOOK_FRIEND_DOESNT_EXIST = 600,
	FRIEND_YOU_CANT_SEND_GIFT_TO_THE_FRIEND_YET = 601,
	FRIEND_YOU_CANT_REQUEST_SCROLL_TO_THE_FRIEND_YET = 602,
	FRIEND_THE_GAME_FRIEND_DOESNT_EXIST = 603,
	FRIEND_YOU_CANT_BE_YOUR_FRIEND = 604,
	FRIEND_THE_USER_IS_YOUR_FRIEND_ALREADY = 605,
	FRIEND_YOU_ALREADY_HAVE_REQUESTED_FRIENDSHIP = 606,
	FRIEND_THE_USER_HAS_ALREADY_REQUESTED_FRIENDSHIP = 607,
	FRIEND_THE_USER_CANT_ACCEPT_FRIENDSHIP_REQUEST = 608,
	FRIEND_THE_USER_HAS_NOT_REQUESTED_FRIENDSHIP = 609,
	FRIEND_YOU_CANT_ADD_FRIEND_ANY_MORE = 610,
	FRIEND_CANT_REQUEST_UNSEALING_THEME_TO_THE_FRIEND_YET = 611,
	FRIEND_YOU_HAVE_NO_SEALED_THEME = 612,
	FRIEND_YOU_CANT_SEARCH_YOURSELF = 613,
	FRIEND_YOU_GAINED_ENOUGH_GIFT_FROM_GAME_FRIEND_TODAY = 614,
	MAIL_THE_MAIL_DOESNT_EXIST = 700,
	FACEBOOK_YOU_ARENT_LOGGED_IN_FACEBOOK = 800,
	IDPLOGIN_EXIST_ANOTHER_ACCOUNT = 900,
	IDPLOGIN_EXIST_MAPPED_ANOTHER_VALRARIX = 901,
	IDPLOGIN_NO_AUTH_TOKEN = 902,
	RESULT_VALRARIX_MAPPING_DATA_NOT_FOUND = 903,
	RESULT_VALRARIX_MAPPING_FAILED_BROKEN_VALRARIX_DATA = 904,
	ACHIEVEMENT_NOT_EXIST = 950,
	ACHIEVEMENT_NOT_DONE = 951,
	ACHIEVEMENT_ALREADY_REWARDED = 952,
	CASTLE_DEFENSE_NEED_NOT_CALCULATE = 1000,
	CASTLE_DEFENSE_NOT_ENOUGH_SWORD = 1001,
	CASTLE_DEFENSE_HASNT_ENTER_STAGE = 1002,
	CASTLE_DEFENSE_NEED_CALCULATE = 1003,
	CASTLE_DEFENSE_UNIT_SLOT_INVALID = 1004,
	CASTLE_DEFENSE_ITEM_NOT_FOUND = 1005,
	CASTLE_DEFENSE_UNIT_NOT_EXIST = 1006,
	CASTLE_DEFENSE_IS_NOT_OPEN = 1007,
	CASTLE_DEFENSE_COST_OVER = 1008,
	CASTLE_DEFENSE_LEVEL_MAX_FULL = 1009,
	CASTLE_DEFENSE_NOT_ENOUGH_RUBY = 1010,
	CASTLE_DEFENSE_NOT_ENOUGH_STONE = 1011,
	CASTLE_DEFENSE_LEAGUE_NOT_FOUND = 1012,
	CASTLE_DEFENSE_IS_CALCULATING = 1013,
	CASTLE_DEFENSE_CANT_FIND_MAP = 1014,
	CASTLE_DEFENSE_RESULT_IS_TOO_LATE = 1015,
	GAMBLE_NEED_NOT_CALCULATE = 1050,
	GAMBLE_NEED_CALCULATE = 1051,
	GAMBLE_HASNT_ENTER_STAGE = 1052,
	GAMBLE_IS_NOT_OPEN = 1053,
	GAMBLE_NOT_ENOUGH_RUBY = 1054,
	GAMBLE_IS_CALCULATING = 1055,
	GAMBLE_CANT_FIND_MAP = 1056,
	GAMBLE_RESULT_IS_TOO_LATE = 1057,
	GACHA_NOT_ENOUGH_FREE_TICKET = 1200,
	GACHA_TICKET_NOT_FOUND = 1201,
	GACHA_NEED_REFRESH = 1202,
	GACHA_NOT_ENOUGH_RUBY = 1203,
	GACHA_IS_NOT_OPEN = 1204,
	GACHA_TICKET_PURCHASE_LIMIT = 1205,
	BOSS_LOADING_SCHEDULE_INFO = 1300,
	BOSS_INVALID_BOSS = 1301,
	BOSS_NOT_ENOUGH_TICKET = 1302,
	BOSS_NEED_TO_GET_REWARD_FIRST = 1303,
	BOSS_CANT_FINISH_BATTLE_BECAUSE_LEAGUE_ENDED = 1304,
	BOSS_NO_LEAGUE_REWARD_TO_GET = 1305,
	BOSS_CANT_START_BATTLE_DUE_TO_CALCULATION_TIME = 1306,
	BOSS_TWO_OR_MORE_HEROES_IN_THE_SAME_SLOT = 1307,
	BOSS_NON_EXISTING_HERO_DEPLOYED = 1308,
	BOSS_YOU_ALREADY_HAVE_BOSS_TICKET = 1309,
	BOSS_MODE_IS_NOT_OPEN = 1310,
	BOSS_INVALID_SLOT_SPECIFIED = 1311,
	BOSS_NOT_CONSECUTIVE_SLOT_NUMBER = 1312,
	DEVICE_LINK_TIME_EXPIRED = 1400
}
