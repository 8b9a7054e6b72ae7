//! @brief ì´ë²¤í¸ì ìí ëªìë©ëë¤.
public enum LeagueState : int
{
	None = 0,	//! ì¹´ì´í ê°ì²´ê° ê¸°ë³¸ì ì¼ë¡ ìラë ê°ì¼ ì ìì¼ë©° ê·¸ê²ì None ì ìê²ì´ë¤.

	InPlay,	
	Calculation,
	Close,
	Event,
}
