/*
 * Each enabled instance registers with a shared container and gives its own tweeners the
 * container's current delay, so later registrants start later.
 */
using UnityEngine;

public class TweenDelay : MonoBehaviour {
	
	public TweenDelayContainer container;
	
	private bool	 _register;
	private UITweener[] tweenList;
	
	void Awake()
	{
		if (null == container)
		{
			enabled = false;
			return;
		}
		tweenList = this.gameObject.GetComponents<UITweener>();
		Register();
	}
	
	void OnEnable()
	{
		Register();
	}
	
	void OnDisable()
	{
		UnRegister();
	}
	
	void OnDestory()
	{
		UnRegister();
	}
	
	void Register()
	{
		// Awake and OnEnable both call this; the flag keeps Add and Del paired so the count
		// changes once per registration.
		if (_register || null == container)
		{
			return;
		}
		_register = true;
		container.Add();
		UpdateDelay();
	}
	
	void UnRegister()
	{
		if (!_register || null == container)
		{
			return;
		}	
		_register = false;
		container.Del();
	}
	
	void UpdateDelay()
	{
		for (int i = 0, imax = tweenList.Length; i < imax; ++i)
		{
			UITweener tween = tweenList[i];
			if (null == tween) continue;
			
			tween.delay = container.delay;
		}
	}
}
