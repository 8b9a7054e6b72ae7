

/// <summary>
/// Enumerations of effect tint sources, effect movement modes and the play mode an effect belongs
/// to.
/// </summary>
public enum EffectTintColorType
{
	ConqUserColor = 0,
	ConqBuffColor,
	CustomColor,
	None,
}

public enum EffectMoveType
{
	Stay = 0,
	StayOnTarget,
	MoveToTarget,
	MoveFromTarget,
	
}

public enum EffectUsingMode
{
	Scenario = 0,
	Conquest,
}
