using UnityEngine;

/// <summary>
/// Serializable; keep the order of damage types since assets store them by number.
/// </summary>
[System.Serializable]
public enum SkillDamageType
{
	/// <summary>
	/// The damage. ë°ë¯¸ì§ 
	/// </summary>
	Damage,

	/// <summary>
	/// The heal. í (ì¡°ê±´ì²´í¬ - ë¤ì êµì nonvariablesì ìë¦´ìì½ê³ í¨ì¤í ìê¸¸ë³´ì) 
	/// </summary>
	
	Heal,

	/// <summary>
	/// The damage and absorb. ë°ë¯¸ì§ í¡ì ì©(ëë¼í¸ys) 
	/// </summary>
	DamageAndAbsorb,
}
