using UnityEngine;

/// <summary>
/// Cash is 0; later values follow declaration order.
/// </summary>
public enum PaymentType
{
	Cash = 0,	// íê¸ë£¨ë¹(ê²°ì/ííì¸)
	Ruby,		//ë£¨ë¹
	Gold,		// ê³¨ë
	Roulette,	// ë£°ë ì´
	Conq_Point
}
