using UnityEngine;

// íì¬ ì ì©/ë ê³ì¹ì ë ë²¨ ì í¥ ì í´ì ê¸°íì´ ê²°ì ëì§ ììì.
// ë¬¸ê³ ëë ì ê³ ë ê°ì ëë ¤ì¼ íëì§ ì ìì±ë ìëìë¤.
public struct LegionLevelupInfos
{
	public int prevLevel;
	public int finalLevel;

}
