/*
 * Fades child renderers using the from, to, curve, duration and start delay of an assigned
 * TweenAlpha, starting only when PlayHide is called and deactivating the object when done;
 * enabling the object resets it to opaque and idle.
 */
using UnityEngine;

public class FXAlphaHide : MonoBehaviour
{
	public TweenAlpha tweenAlpha;
	
	Renderer[] childs;
	
	bool 	_play;

	float 	_elapseDelayTime;	// 전체 딜레이 타임
	float	_elapseAlphaTime;

	public System.Action FinishEvent;

	// Use this for initialization
	void Awake()
	{
		childs	= this.GetComponentsInChildren<Renderer>();
		if( childs == null )
		{
			DestroySelf();
			return;
		}
	}

	void OnEnable()
	{
		SetAlpha(1.0f);
		_play = false;
	}

	void SetAlpha(float alpha)
	{
		var length = childs.Length;
		for( int i = 0; i < length; ++i )
			childs[i].material.SetFloat("_AlphaFactor", alpha);
	}
	
	void Update ()
	{
		if( !_play )
			return;

        float deltaTime = tweenAlpha.ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;

		_elapseDelayTime += deltaTime;

		if( _elapseDelayTime	< tweenAlpha._StartDelay )
			return;

		// Progress is normalized: with duration 0.5 it reaches 0.5 at 0.25 s past the delay, and
		// the curve is sampled there.
		_elapseAlphaTime += deltaTime / tweenAlpha.duration;

		var alphaRate = tweenAlpha.animationCurve.Evaluate( _elapseAlphaTime );

		var alpha	  = Mathf.Lerp( tweenAlpha.from, tweenAlpha.to, alphaRate );

		SetAlpha(alpha);

		// The last frame samples the curve slightly past 1 before the object is hidden.
		if( _elapseAlphaTime > 1.0f )
		{
			_play = false;
			gameObject.SetActive( false );
		}
	}

	public void PlayHide()
	{
		_play = true;
		_elapseDelayTime = 0.0f;
		_elapseAlphaTime = 0.0f;
	}
	
	void DestroySelf()
	{
		if( FinishEvent != null )
			FinishEvent();
			
		this.enabled = false;
		GameObject.Destroy(gameObject);
	}
}
