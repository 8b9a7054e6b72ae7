/// <summary>
/// Phases are listed in the order they run, from Ready to Playing.
/// </summary>
public enum StagePhase
{
	Ready,
	Cinematic,				// ìì¸ë§¤í± ì§í
	NotifyVictoryCondition, // ìì¸ë§¤í± Start íë¢°í ì ëíì ìí ì¡°ê±´ ì ê²¨ì£¼ë UI
	WaitStart,				// ì ëíìí°ì ì¤ì  ì¤íì ê¸°ë¤ë¦¬ë ìê°
	Playing,
	NotifyWinLoseCondition = NotifyVictoryCondition,
}
