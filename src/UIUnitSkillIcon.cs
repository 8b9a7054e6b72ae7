using UnityEngine;

/// <summary>
/// One learned-skill entry of the unit growth screen: icon, skill name, level and the level gain.
/// </summary>
public class UIUnitSkillIcon : MonoBehaviour
{
	public UISprite spriteIcon;
	public UILabel labelName;
	public UILabel labelLevelValue;
	public UILabel labelLevelAddValue;
}
