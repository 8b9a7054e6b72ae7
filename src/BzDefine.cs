/// <summary>
/// Declares auth, block and market type enums whose values all start at 1, so a default of 0
/// matches no member.
/// </summary>
internal enum BzAuthType
{
	aos = 1,
	ios = 2,
	gamecenter = 4,
	googlecode = 5,
	pc = 90,
	debug = 99,
}

public enum BzBlockType
{
	blockType1 = 1,
	blockType2,
	blockType3,
	blockType4,
	blockType5,
	blockType6,
	blockType7,
	blockType8,
	blockType9,
	blockType10,
}

internal enum BzMarketType
{
	googleplay = 1,
	appstore = 2,
}
