using UnityEngine;

/// <summary>
/// OK is 0 and YES_NO is 1.
/// </summary>
public enum MsgBoxType
{
	OK,						// íì¸ë§
	YES_NO,					// ì, ìëì¤
}

// YES, NO íìì¸ê² ìì¹ ë¥´ë¬¸ì
public enum MsgBoxYesNoType
{
	Normal,					// ê·¸ëª¥ì ê¸°ë³¸. O X ëë¥¼ ë¤ ëê²¨ì¤.
	Download,				// O ë¥¼ ëë¦¬ë©´ ì¸íë©´ëë¡ ì´ë
	GotoStore,				// O ë¥¼ ëë¦¬ë©´ ìì ì¤í ì´ì´ë¡ ì´ë
	Retry,					// O ë¥¼ ëë¥´ë©´ í´ë¹ íì¤ì í¨ì¤íê³  í ë² ë. ì§ê¸ì íì¤ì´ íì¨ì°¹ xmlêªìì ì¬ì©. ì´ë¨¸íì ì£¼ìì¬í­ìì½ ì¼ë¨ ê°ëì§ì ê³µì¬ ìí¨  ìì§ ì ìë ì ë zzz);
}
