/*
 * Tints a trail through a MaterialPropertyBlock in response to power changes reported by a UI
 * power gauge. When the gauge reports a different power, Update lerps the tint from its current
 * value to RedColor over _colorDuration. It then lerps from RedColor to GreenColor over
 * _inverseDuration and disables the component until the next change. The subscription is made in
 * Awake and ResetColor and removed in OnDestroy.
 */
using UnityEngine;

public class TrailRendererColor : MonoBehaviour
{
	public static readonly Color RedColor 	= new Color(0.5f, 0.4f, 0.3f, 0f);
	public static readonly Color GreenColor = new Color(1f,   1f,   1f);

	/// <summary>
	/// These are static, so every instance shares them; a duration of zero makes Update jump to the
	/// end colour in a single frame.
	/// </summary>
	public static float _colorDuration 		= 0f;
	public static float _inverseDuration 	= 4.5f;

	public TrailRenderer trailRenderer;
	public Material trailMaterial;
	
	bool _playAnim;
	float _animTime;
	float _power;

	Color _from;
	Color _to;
	Color _color;
	bool _inverse;
	float _duration;
	
	/// <summary>
	/// A per-renderer block lets the tint vary without changing the shared material.
	/// </summary>
	MaterialPropertyBlock _trailMpb;
	int _tintColorPropertyId;

	private void Awake()
	{
		trailRenderer	= GetComponent<TrailRenderer>();
		trailMaterial	= trailRenderer.sharedMaterial;
		
		_trailMpb 				= new MaterialPropertyBlock();
		_tintColorPropertyId 	= Shader.PropertyToID("_TintColor");
		
		AddEvent();

		trailMaterial.renderQueue = 3021;
		
		SetColor(GreenColor);
	}
	
	public void ResetColor()
	{
		AddEvent();
		SetColor(GreenColor);
		
		_animTime 	= 0;
		_playAnim 	= false;
		_inverse 	= false;

		enabled 	= true;
	}
	
	void Update()
	{
		if (!_playAnim) return;
		
		if (_duration == 0) {
			_animTime = 1f;
		}
		else  {
			_animTime += Time.deltaTime / _duration;
		}
		
		SetColor(Color.Lerp(_from, _to, _animTime));

		if (_animTime >= 1f) {
			if (!_inverse)
				InverseColor();
			else {
				_playAnim = false;
				enabled = false;
			}
		}
	}
	
	void ChangePower(float newPower)
	{
		// A repeated report of the same power is ignored, so an animation already running is not
		// restarted.
		if (_power == newPower) return;
		
		_power = newPower;
		_playAnim = true;
		_from = _color;
		_to = RedColor;
		_animTime = 0f;
		_inverse = false;
		_duration = _colorDuration;
		enabled = true;
	}
	
	void InverseColor()
	{		
		_playAnim = true;
		_from = RedColor;
		_to = GreenColor;
		_animTime = 0f;
		_inverse = true;
		_duration = _inverseDuration;
	}

	void OnDestroy()
	{
		if (IsInvoking())
			CancelInvoke("InverseColor");

		RemoveEvent();
	}

	void SetColor(Color color)
	{
		_color 							= color;
		trailRenderer.GetPropertyBlock(_trailMpb);
		_trailMpb.SetColor(_tintColorPropertyId, color);
		trailRenderer.SetPropertyBlock(_trailMpb);
	}
	
	void AddEvent()
	{
		if (!Singleton<UIManager>.IsExistInstance())
			return;
		
		var pg3 = Singleton<UIManager>.Instance.GetUI<UI_PowerGauge3>("PowerGauge3");
		if(null != pg3)
		{
			// Removing the handler before adding it keeps a single subscription when AddEvent runs
			// again from ResetColor.
			pg3.OnsoldierLauncherChangePower -= ChangePower;
			pg3.OnsoldierLauncherChangePower += ChangePower;
			_power = pg3.GetCurrentPower();
		}
	}
	
	void RemoveEvent()
	{
		if (!Singleton<UIManager>.IsExistInstance())
			return;
		
		var pg3 = Singleton<UIManager>.Instance.GetUI<UI_PowerGauge3>("PowerGauge3");
		if(null != pg3)
			pg3.OnsoldierLauncherChangePower -= ChangePower;
	}
}
