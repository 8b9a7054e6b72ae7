using UnityEngine;

/// <summary>
/// None is -1 so that Ruby can be 0; a default field therefore reads as Ruby, not None.
/// </summary>
public enum StoreItemType
{
	None = -1,

	Ruby = 0,		//ë£¨ë¹
	Heart,			// ííí¸
	SupportItem,	//ì¤ìí¸ìì´í
	SupportItemSlot,//ì¤ìí¸ìì´íìì¦ì´ì¼íë¤.
	SupportItemSoldier, //ì¤ìí¸ìì´íìì¦ì´ì¼íë¤.
	VIP,			//Vipë ê´ê³ ì ê±°ì¸ë° ììì í ìì§ ì ìê¸¸ë³´ì.
	Gold,			//ê³¨låºë£¨ë¹ìë£ê¸°ê³µë¦¬ì¼ìì¬.
	AddSoldier,
	AddConqSoldier,
	ConqItem,
	Roulette,
	ThemeOpen,
	DefenseSoldier,	//ìì¹ì¦ê°ìí¤ê¸° (ê³¨ëë¡ ê³ì¹ìë ì¸ì ì¦ê°)
	DefenseBox,     //ìì±ë°©ì´ì ëí ìªëªì ëìë° ì¼íì´

	/// <summary>
	/// The ticket members follow on from DefenseBox, so inserting any member above shifts them.
	/// </summary>
	NormalTicket,	//ì¼ë° ê°ì± ëª¨ì¤í°
	RareTicket,		//í¬ê·ê°ì± ëª¨ì¤í°
	InitializeTicket,//ì¥ë¹ ì¼ê´ ì´ë ì¿ í°
	BossTicket,		//ìí¼ì¤ ì´ëí 보ì¤ì°í

	
}
