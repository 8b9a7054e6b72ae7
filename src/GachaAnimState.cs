/// <summary>
/// Enums for gacha animation types, animation playback states and animator states, each with its
/// zero member as the default.
/// </summary>
public enum GachaAnimType
{
	None	= 0,
	Reset	= 1,	// ìí¼ìì
	Gacha	= 2,	// ììì
}

public enum GachaAnimState
{
	None = 0,
	Begin,
	Loop,
	Finish,
	Custom,		// íì¤í¸ë¥¼ ìí´ì
}

public enum GachaAnimatorType
{
	Idle		= 0,
	ResetLoop	= 1,
	ResetFInishe = 2,
	GachaNormal	= 3,
	GachaPremium = 4,
}
