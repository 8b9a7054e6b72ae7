using UnityEngine;

/// <summary>
/// One stat line of the unit growth screen: icon, stat name, new value and the gain.
/// </summary>
public class UIUnitGrowthStatus : MonoBehaviour
{
	public UISprite spriteStatusIcon;
	public UILabel labelStatusName;
	public UILabel labelStatusValue;
	public UILabel labelStatusAddValue;
}
