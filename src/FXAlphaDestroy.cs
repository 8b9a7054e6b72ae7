/*
 * Waits for the delay, then fades every child renderer's _AlphaFactor from 1 to 0, then destroys
 * the object and raises FinishEvent.
 */
using UnityEngine;

public class FXAlphaDestroy : MonoBehaviour
{
	public float	duration		= 0.2f;
    public bool     ignoreTimeScale = true;
	
	Renderer[] childs;
	
	float _alpha = 1f;
	public float delay;
	float _elapseTime;
	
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
	
	// Update is called once per frame
	void Update ()
	{
        float elapsedTime = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;

		_elapseTime += elapsedTime;
		
		if( _elapseTime < delay )
			return;

        if( _alpha <= 0f )
		{
			// The IsInvoking guard keeps repeated zero-alpha frames from queueing more destroys.
			if( !IsInvoking() )
				Invoke("DestroySelf", 0.1f);
			return;
		}
		
		// Alpha drops by frame time over duration: with duration 0.2 and 0.05 s frames it reaches
		// 0 four frames after the delay.
		_alpha = ProjectA.Util.MinusToZero(_alpha - (elapsedTime / duration ));
		
		for( int i = 0; i < childs.Length; ++i )
			childs[i].material.SetFloat("_AlphaFactor", _alpha);
	}
	
	void DestroySelf()
	{
		if( FinishEvent != null )
			FinishEvent();
		
		this.enabled = false;
		GameObject.Destroy(gameObject);
	}
}
