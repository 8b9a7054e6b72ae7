using UnityEngine;

/// <summary>
/// Success is 0, so any non-zero value is a failure reason.
/// </summary>
public enum LevelupErrorType
{
	Success = 0,				// ì ì
	
	EmptyUnit,					// ìê°ì© ë¶ëì í¨.
	MaxLevel,					// ë¨ìì¸ìê² ìê°ì© ë¹ë¤ ë² ì¬ì´ì¦ê° ìê³ 
	NotEnoughLevel,				// ë¨ìì¸ìê² ì¬ì©í  ì¬ë£ ì¬ì´ì¦ê° ìì§ ë¹íìí¨.
    NotEnoughExp,                // ë¨ìì¸ìê² ì¬ì©í  ì¬ë£ ê²½íì¹ë¥¼ ìëí¨

}
