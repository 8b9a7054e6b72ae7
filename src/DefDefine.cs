public enum BossRewardGrade
{
	Grade1,
	Grade2,
	Grade3,
}

public enum DamageType
{
	Normal,
	Strong,
	Special,
	Critical,
}

public enum DefBuffFirstConditionType
{
	None = 0,
	TotalHeroRace,
	AdjoinHero,
	AdjoinRace,
	NoOneHero,
	NoOneHeroRace,
	TurnNumber,
	SpraddleSpaceHero,
	TotalArcherRace,
}

/// <summary>
/// Less/UNDER and Over/OVER are aliases of the same values, so converting 0 or 1 to a string may
/// give either name.
/// </summary>
public enum DefBuffOperatorType
{
	Less = 0,
	UNDER = 0,
	Over = 1,
	OVER = 1,
	OR = 2,
	AND = 3,
	EQUAL = 4,
	BEFORE = 5,
	AFTER = 6,
}

public enum DefBuffSecondConditionType
{
	None = 0,
	AppearHero,
	DisAppearHero,
	AppearHeroRace,
	DisAppearHeroRace,
	ClearWave,
	ContinueHeroRace,
	AppearHeroNumber,
	CLEAR,
	REPEAT,
	NONE = None,
}

/// <summary>
/// BEGIN and END alias the first and last race (0..4 inclusive). A race added after LYCANTHROPE
/// needs END moved.
/// </summary>
public enum DefRaceType
{
	MILITIA = 0,
	EMPIRE = 1,
	GOBLIN = 2,
	ELF = 3,
	LYCANTHROPE = 4,
	HUMAN = MILITIA,
	BEGIN = 0,
	END = 4,
}

public enum DefStateType
{
	Normal,
	Strong,
}

public enum DefUnitBuffMethodType
{
	PASSIVE,
	ACTIVE,
	ALLWAYS = PASSIVE,
}

public enum DefUnitGradeType
{
	Normal,
	Rare,
	Legend,
}

public enum DefUnitType
{
	None = 0,
	Hero,
	Gate,
	Archer,
}

/// <summary>
/// WaveFeedBackCount = 5 includes None and must stay last.
/// </summary>
#if UNUSED_DUPLICATE // built from StageWaveSystem.cs
public enum EWaveFeedBack
{
	None = 0,
	Good,
	Great,
	Exellent,
	Perfect,
	WaveFeedBackCount,
}
#endif
