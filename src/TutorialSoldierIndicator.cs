/*
 * Fades this indicator out the first time the power gauge value changes. Awake records
 * PowerGauge3's current power and subscribes to its change event. ChangePower ignores an equal
 * value; otherwise it starts the attached FXAlphaDestroy with no delay and the configured
 * duration, then unsubscribes.
 */
using UnityEngine;

public class TutorialSoldierIndicator : MonoBehaviour
{
	public Renderer rendererFXEffect;
	public Renderer rendererFXEffectLoop;
	private bool _playAnim = false;
	private float _animTime = 0f;
	private float _power;
	
	public Color fromColor = Color.green;
	public Color toColor = Color.red;
	
	public float duration = 0.2f;
		
	private void Awake()
	{
		if( Singleton<UIManager>.Instance.GetUI("PowerGauge3") != null )
		{
			_power = Singleton<UIManager>.Instance.GetUI<UI_PowerGauge3>("PowerGauge3").GetCurrentPower ();
			Singleton<UIManager>.Instance.GetUI<UI_PowerGauge3>("PowerGauge3").OnsoldierLauncherChangePower += ChangePower;
		}
	}
	
	private void ChangePower(float newPower)
	{		
		if(_power == newPower)
			return;

		// Without an FXAlphaDestroy nothing fades, but the event is still removed, so later power
		// changes are ignored.
		FXAlphaDestroy destory = gameObject.GetComponent<FXAlphaDestroy>();
		if(destory != null)
		{
			destory.delay = 0;
			destory.duration = duration;
			destory.enabled = true;
		}
		
		RemoveEvent();
 	}
	
	private void OnDestroy()
 	{		
		RemoveEvent();
 	}
	
	private void RemoveEvent()
 	{
		// IsExistInstance is used instead of Instance, which could create a new UIManager while
		// the scene is being torn down.
		if( Singleton<UIManager>.IsExistInstance() == false )
			return;
				
		if( Singleton<UIManager>.Instance.GetUI("PowerGauge3") != null)
		{
			Singleton<UIManager>.Instance.GetUI<UI_PowerGauge3>("PowerGauge3").OnsoldierLauncherChangePower -= ChangePower;
		}
 	}
}
