/*
 * Sets a trail's material tint once, in Awake, from the power gauge's current ratio, blending from
 * green through yellow to red.
 */
using UnityEngine;

public class TrailRendererGradientColor : MonoBehaviour
{
	public static readonly Color RedColor 	= new Color(0.7f, 0f, 0f);
	public static readonly Color YellowColor = new Color(0.7f, 0.7f, 0f);
	public static readonly Color GreenColor = new Color(0f, 0.7f, 0f);

	public TrailRenderer trailRenderer;
	public Material trailMaterial;
	
	bool _playAnim;
	float _animTime;
	float _powerRatio;
	
	public float duration = 0.2f;

	private void Awake()
	{
		trailRenderer	= GetComponent<TrailRenderer>();
		trailMaterial	= trailRenderer.material;

		if (null != Singleton<UIManager>.Instance.GetUI("PowerGauge3"))
		{
			_powerRatio									= Singleton<UIManager>.Instance.GetUI<UI_PowerGauge3>("PowerGauge3").GetCurrentRatio();
		}
		
		SetColor(_powerRatio);
	}

	void SetColor(float ratio)
	{
		Color c = Color.white;
		// A ratio of 0.75 gives (0.75-0.5)/0.5 = 0.5, halfway from yellow to red, and 0.25 is
		// halfway from green to yellow; the ratio stays 0 when no gauge is found, which gives pure
		// green.
		if (ratio >= 0.5f)	c = Color.Lerp(YellowColor, RedColor, (ratio - 0.5f) / 0.5f);
		else 				c = Color.Lerp(GreenColor,  YellowColor, ratio / 0.5f);

		trailMaterial.SetColor("_TintColor", c);
	}
}
