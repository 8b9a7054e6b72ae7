/// <summary>
/// Declares the buff enums for container kinds, stacking rules, triggers, output, targets and stat
/// types, plus item buff kinds, item effect ranges and a per-type result struct. Several enums add
/// aliases that share an existing value.
/// </summary>
public enum BuffContainerType
{
	ConquestBuffContainer,
	ItemBuffContainer,
	StageBuffContainer,
	DefUnitBuffContainer,
	/// <summary>
	/// BuffContainerCount = 4, the number of containers above it.
	/// </summary>
	BuffContainerCount,
	/// <summary>
	/// These short aliases reuse values 1 to 3, so converting one of those values to a string may
	/// give either name.
	/// </summary>
	Item = ItemBuffContainer, Stage = StageBuffContainer, DefUnit = DefUnitBuffContainer,
}

public enum BuffMixType
{
	Disable,
	Replaced,
	AddForce,
	AddTime,
	MultipleApplicationsOfSameGroup,
}

public enum BuffOccurType
{
	Attack,
	Hit,
	DeadAttack,
	LastAttack,
	BuffMaintenance,
}

public enum BuffOutputType
{
	NONE = 0,
	ScreenEffect,
	UnitEffect,
	ImpactEffect,
	UnitShader,
}

public enum BuffTargetType
{
	NONE = 0,
	/// <summary>
	/// None shares 0 with NONE. Aliases don't advance the counter, so ALL_ENEMY is 1.
	/// </summary>
	None = NONE,
	ALL_ENEMY,
	ALL_PLAYER,
	ALL_STRONGPLAYER,
	ALL_UNIT,
	EACH_UNIT,
	HEROGROUP_PLAYER,
	HEROGROUP_STRONGPLAYER,
	DEF_ARCHER,
	DEF_ARCHERGROUP,
	DEF_GATE,
}

/// <summary>
/// BUFFTYPE_COUNT = 61 counts NONE plus the 60 buff types. Append new types before it.
/// </summary>
public enum BuffType
{
	NONE = 0,
	BUFF_ATK,
	BUFF_HP,
	BUFF_ATKHP,
	BUFF_DEF,
	MP_UP,
	ADDSOLDIER,
	BUFF_CRITICAL,
	BOMBSOLDIER,
	BERSERKER,
	DEFENSEFORMATION,
	DAMAGEALL,
	FREETERRITORY,
	MOVECONQBUFF,
	MOVEPRISONER,
	SOLDIERDROP,
	OVERTHROW,
	OFFLIMITS,
	BUFF_CONQPOINT,
	BUFF_MAGICTOWER,
	KILL_MP_UP,
	SAVE_MP,
	BUFF_STAGEBUFF_HP,
	BUFF_STAGEBUFF_ATK,
	BUFF_STAGEBUFF_ATKHP,
	BUFF_BLOCK,
	BUFF_BERSERKERATK,
	BUFF_STAGEBUFF_CRITICAL,
	BUFF_BOMBSOLDIER,
	BUFF_DAMAGEALLDAMAGE,
	KILL_HP_UP,
	RANDOMDAMAGEALL,
	CHANGE_HP,
	DAMAGEALL_3,
	BOMB,
	LIGHTNING,
	STAGE_BUFF_ATK,
	STAGE_BUFF_HP,
	STAGE_BUFF_ATKHP,
	STAGE_BUFF_CRITICAL,
	STAGE_DEFENSEFORMATION,
	HP_RATE,
	POWER_RATE,
	DEFENCE,
	CRITICAL_RATE,
	POWER_RATE_BY_EQUIP_ITEM_SLOT,
	CRITICAL_RATE_BY_TIME,
	HP_RATE_INCREASE_PER_USER,
	POWER_RATE_INCREASE_PER_USER,
	DEFENCE_RATE_INCREASE_PER_USER,
	CRITICAL_RATE_INCREASE_PER_USER,
	HP_OR_POWER_RATE_BY_SOLDIER_DEAD,
	CRITICAL_DAMAGE_RATE,
	CRITICAL_DAMAGE_RATE_BY_EQUIP_ITEM_SLOT,
	CRITICAL_RATE_BY_SOLDIER_DEAD,
	BLOCK_BY_SKILL,
	SKILL_BY_EQUIP_ITEM_SLOT,
	BOMBSOLDIER_INCREASE_BY_DAMAGED,
	BERSERKER_INCREASE_BY_DAMAGED,
	ALLOUT_DMG,
	SuperShotReduceConsumptionMagic,
	BUFFTYPE_COUNT,
	/// <summary>
	/// This alias sits after BUFFTYPE_COUNT and takes 0 from NONE, so it leaves the count
	/// unchanged.
	/// </summary>
	None = NONE,
}

/// <summary>
/// Pairs an apply count with per-buff values. A default instance has applyCount 0 and buffVal null.
/// </summary>
public struct BuffTypeResult
{
	public int applyCount;
	public int[] buffVal;
}

public enum EItemBuffType
{
	NormalBuff,
	SoliderCount,
	None = NormalBuff,
}

/// <summary>
/// Each value is a distinct bit, so values combine as a mask: NewPlayer | Enemy = 5. The enum has
/// no [Flags] attribute, so 5 prints as a plain number.
/// </summary>
public enum EItemEffectRangeMask
{
	NewPlayer = 1,
	LaunchedPlayer = 2,
	Enemy = 4,
}

public enum EItemType
{
	None = 0,
	Buff,
}
