/// <summary>
/// Int-backed stage types where Count is 5; BossTrial follows at 6, outside the range Count covers,
/// and TUTORIAL aliases 4.
/// </summary>
public enum StageType : int
{
	Normal	= 0,	// ì¼ë°
	Hard	= 1,	// ííëª¨ë
	Boss	= 2,	// ë³´ì¤
	Bonus	= 3,
	Tutorial = 4,
	Count	= 5,
	BossTrial,
	TUTORIAL = Tutorial,
}
