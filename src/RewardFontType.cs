/// <summary>
/// None is 0.
/// </summary>
public enum RewardFontType
{
	None,
	Gold,       // ê³¨ë ëë³´ì¤ë ë£¨ë¹ê° ìë
	Point,      // ì í´ í¬ì¸í¸ ëë ê¸°íì ì¼ë¡ ì¬ì©ëë ê³¼ê¸ê³¼ ë£¨ë¹ì ì ì¸í ì¬í­
}
