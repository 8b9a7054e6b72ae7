/// <summary>
/// Values follow declaration order, so CallBuff is 0 and BossTicket is 16.
/// </summary>
public enum ItemType
{
	CallBuff,			//ê¸´í¸ì½ì¼ ìì´íì ë§ì£½ì´ë¦¬ í¬ê¸° ë©ëª¨ ê°ì ê±°ìë²íì¼ ë¿ì¼ë© ì¤ê°ì¤ê°í°
	Gold,				// ê³¨ë
	Ruby,				// ë£¨ë¹
	ConqPoint,			// ì í´ í¬ì¸í¸
	Scroll,				// ì¤í¬ë¡¤
	ConqSoldier,		// ì í´ë³ì¬ (íëë ëª¨ë¦ ê²°ì íììã ììì í ì ìììì)
	DepositSoldier,		// íì¥ ë³ì¬íì (íëë ëª¨ë¦ ê²°ì íììã ììì í ì ìììì) == ì ê³ í¨ì¤!
	ThemeOpen,			// ì ìê°ë°© ì¿ í° ì´ë¥¼ íµí´ ì¬ì©ëì§ ìë ê°ë¥ì±ë íë ì¡´ì¬
	DefItemBox,			// ìì±ë°©ì´ìì ë¤ë íì.
	DefSword,			//ìì±ë°©ì´ ê²ì ìì ì§ê¸í  ì ìë ì ê²ì ì¬ì©íë  Default í.
	DefRandomItemBox,	//ìì±ë°©ì´ ê¸°ë³¸ ëë¤ ìì´íì¸ë°ã ìíª!!!.
	TranscendentalStone,

	/// <summary>
	/// Inserting a type above this point shifts every later value, including these tickets.
	/// </summary>
	BossSword,			// ë³´ì¤ì ì¸ ì´ ìì¥
	NormalTicket,
	RareTicket,
	InitializeTicket,
	BossTicket,
}
