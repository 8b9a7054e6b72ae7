using UnityEngine;

/// <summary>
/// Experience gauge of a hero: the fill, the "exp / need" label and the level-up mark.
/// </summary>
public class UIHeroExp : MonoBehaviour
{
	public UISprite spriteGauge;
	public UILabel labelExp;
	public GameObject objLevelUp;

	public float fillAmount
	{
		get { return null != spriteGauge ? spriteGauge.fillAmount : 0f; }
		set
		{
			if (null != spriteGauge)
			{
				spriteGauge.fillAmount = Mathf.Clamp01(value);
			}
		}
	}

	public bool levelUp
	{
		get { return null != objLevelUp && objLevelUp.activeSelf; }
		set
		{
			if (null != objLevelUp && objLevelUp.activeSelf != value)
			{
				objLevelUp.SetActive(value);
			}
		}
	}
}
