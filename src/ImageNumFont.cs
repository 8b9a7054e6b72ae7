using UnityEngine;

/// <summary>
/// Member names give pixel sizes, and the sizes are not square in every case.
/// </summary>
public enum IconSize
{
	S42x42,
	S62x60,
	S84x80,
	S88x88,
	S128x128,
	S164x114,
}

public enum ImageNumFontType
{
	ShopBasicNum = 0,   // ìì ìì¸ ì¬í­ íë ë¡
	ShopPrice1Num,      // ìì¸ ì¬í­ ê° íë ë¡
	ShopPrice2Num,      // ìì¸ ì¬í­ ê° ì¸ íë ë¡
	GlobalMenuNum,      // í¸í±í ë©ë´ íë ë¡
	CastleDefenseLobbyNum,  // ìì±ë°©ì´ë¡ë¹ íë ë¡
	DefWaveNum,
	/// <summary>
	/// ImageNumFontCount must stay last so it equals the number of font types.
	/// </summary>
	ImageNumFontCount,
	MAX = ImageNumFontCount,
}
