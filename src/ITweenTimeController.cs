using UnityEngine;
/// <summary>
/// Drag & dropìì ì¼ë¶ tween ì ì´ ê¸°ë¥ì ì½ê² íë¤ê³  íì ë TweenRotationì´ê±°ë TweenPositionê³¼ ê°ì tweenì´ extendíë Base Clsaë¥¼ ê°ê³  ì¤ì ë¥¼ ì´ê¸°íì¼ë¡ ì¼ë¶ tween ê¸°ë¥ì ì íí  ì ìê² í¨.
/// (ìë¡ì´ ì¤í¬ë¦½í¸ í μë¼) ì£¼ì UIÂ tweenì íìì¼ë¡ í ë¿ì
/// </summary>
/// 
public interface ITweenTimeController
{
    UITweener.ActionType _Type { get; }
	float _StartDelay
	{
		get;
		set;
	}
	float _Duration
	{
		get;
		set;
	}
	GameObject _GameObject
	{
		get;
	}
	bool _TweenEnable
	{
		get;
		set;
	}
	/// <summary>
	/// time is the controller's clock and delta the step since the last update.
	/// </summary>
	void UpdateTween( float time, float delta );
	void TweenReset();
	/// <summary>
	/// reverse plays the tween backwards from the given time.
	/// </summary>
	void TweenPlay( float time, bool reverse );
	/// <summary>
	/// factor is the normalized tween progress passed to sampling.
	/// </summary>
	void ControllerSample( float factor );
}
