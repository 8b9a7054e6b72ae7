using UnityEngine;

/// <summary>
/// NoticeFlow is pinned to zero; give every added log name its own value so existing ones keep
/// theirs.
/// </summary>
public enum FileLogName
{
	NoticeFlow = 0,	// ì±í ê°í¨ì ì¸ ì´ë²¤í¸ ì¬ì©ì íë¦ íìí¨.
}
