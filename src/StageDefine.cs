/// <summary>
/// Declares the stage enums for collision setup, death handling, effects, joints, objects,
/// obstacles, clear conditions and results, play phases, triggers, colliders, and unit events,
/// grades, races, states and types.
/// </summary>
public enum CollisionGroupDef
{
	None = 0,
	PresetFile,
	Manually,
}

public enum EDamageZoneAttackRepeatType
{
	DamageZone,
	HittedUnit,
}

public enum EDeadRemainType
{
	Remove,
	Remain,
	RemainWithoutCollider,
}

public enum EDeadStateType
{
	Normal,
	Drop,
	Time,
	Fire,
	Ice,
	Poison,
	DropWater,
	/// <summary>
	/// DeadCount is an ordinary state with value 7, not the member count.
	/// </summary>
	DeadCount,
	Absorb,
	Gold,
	Lava,
	Bomb,
	LastAction,
	CP,
	Escape,
	Block,
	Stand,
	Attack,
	/// <summary>
	/// Count = 18, the number of states above it.
	/// </summary>
	Count,
}

public enum EFxType
{
	SoldierTrail,
	BoundingWall,
	BoundingWood,
	BoundingOrc,
	BoundingFire,
	SoldierDeath,
	BreakWood,
	OrcDeath,
	Warp,
	BreakIron,
	ObjectHintsA,
	ObjectHintsB,
	FireArcher,
	/// <summary>
	/// Count = 13, the number of effects above it.
	/// </summary>
	Count,
}

public enum EJointType
{
	HingeJoint,
	SpringJoint,
	DistanceJoint,
	SliderJoint,
	WheelJoint,
}

public enum EObjType
{
	None = 0,
	Unit,
	Trigger,
	Cinematic,
	/// <summary>
	/// Count = 4, which includes None.
	/// </summary>
	Count,
}

public enum EObstacleType
{
	Type1,
	Type2,
	Type3,
	Type4,
	Type5,
	Type6,
	Count,
}

public enum EStageClearConditionType
{
	None = 0,
	KillGroup,
	KillBoss,
	DestroyedBuilding,
	Escape,
	Time,
	/// <summary>
	/// Count = 6, which includes None.
	/// </summary>
	Count,
}

public enum EStageClearResultType
{
	None = 0,
	Fail,
	Success,
}

public enum EStagePlayType
{
	Start,
	Ready,
	Play,
	ClearedPlay,
	LastRewardSoldierShot,
	Pause,
	Stop,
}

public enum EState
{
	/// <summary>
	/// The only member is -1, so a default EState of 0 matches no name.
	/// </summary>
	None = -1,
}

public enum ETriggerConditionTime
{
	StageTime,
	ObjectTime,
}

public enum ETriggerConditionType
{
	None = 0,
	Kill,
	Mass,
	HP,
	Time,
}

public enum ETriggerConditionWaveTime
{
	TotalWave,
	CurrentWave,
}

public enum ETriggerFunctionType
{
	None = 0,
	Destruction,
	Gravity,
	Move,
	Scenario,
	StatusChange,
	EnableScript,
	FX,
}

public enum ETriggerTargetType
{
	DynamicUnit,
	Collider2D,
	MySelf,
	UnitIdx,
	CampIdx,
}

public enum EUnitCollider2DType
{
	Edge,
	Box,
	Circle,
	Polygon,
}

public enum EUnitEventType
{
	Die,
	Hit,
	GimmickEnter,
	GimmickUpdate,
	GimmickLeave,
}

public enum EUnitGrade
{
	Subordinate,
	MidBoss,
	Boss,
}

public enum EUnitRace
{
	Inanimate,
	Human,
	Orc,
	Goblin,
	Elf,
	Dragonian,
	Dwarf,
	Lycanthrope,
	Undead,
	Natural,
	Militia,
	Empire,
}

public enum EUnitState
{
	Idle,
	Hit,
	Dead,
	Groggy,
	SpecialAttack1,
}

public enum EUnitStatusVariationType
{
	Buff,
	StatusChange,
}

public enum EUnitType
{
	StaticUnit,
	GroupUnit,
	Structure,
	Player,
	Enemy,
	RandomBox,
	Count,
	Static = StaticUnit,
	/// <summary>
	/// None is -1 while Static aliases 0, so a default EUnitType is StaticUnit, not None. Count =
	/// 6.
	/// </summary>
	None = -1,
}
