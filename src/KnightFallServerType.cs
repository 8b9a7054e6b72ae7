/// <summary>
/// Server targets numbered from zero, with LOCAL first and the default.
/// </summary>
public enum KnightFallServerType
{
	LOCAL = 0,	// LOCAL
	DEV,
	ALPHA,
	TED,
	TED2,	// ê°ì¸ì 
	MELLERIA,
	REAL,
	STRESS,
	BDEV,
	YOSHIKI,
}
