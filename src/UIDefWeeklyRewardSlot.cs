using UnityEngine;

/// <summary>
/// One weekly-total reward on the weekly gauge: its table row, icon and the mark shown once the
/// gauge has passed it. The screens show weeklyData.desc as its tooltip.
/// </summary>
public class UIDefWeeklyRewardSlot : MonoBehaviour
{
	public UISprite spriteIcon;
	public GameObject objComplete;

	[System.NonSerialized]
	public DefWeeklyTotalData weeklyData;

	public void SetData(DefWeeklyTotalData data)
	{
		weeklyData = data;
		if (null != spriteIcon)
		{
			spriteIcon.spriteName = data.icon;
		}
	}

	public void SetComplete(bool complete)
	{
		if (null != objComplete && objComplete.activeSelf != complete)
		{
			objComplete.SetActive(complete);
		}
	}
}
