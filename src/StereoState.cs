/// <summary>
/// Each comment number matches the member's value, 0 to 6.
/// </summary>
public enum StereoState
{
	Interlace,				// 0 PASSIVE ï¼°ï¼¡ï¼³ï¼³ï¼©ï¼¶ï¼¥ ì¢,
	ReversedInterlace,		// 1 ë°ì  PASSIVE
	SideBySide,				// 2
	ReversedSideBySide,		// 3 ë°ì 
	TopBottom,				// 4
	ReversedTopBottom,		// 5 ë°ì 
	Anaglyph,				// 6 ANAGLYPH ììê¸°ë° ì¢ì´ìêµìì¦ì´ì¼ê²½
}
