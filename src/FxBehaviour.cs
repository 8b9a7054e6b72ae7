/*
 * Drives a poolable particle effect: StartFx restarts every child particle system and, unless
 * auto-complete is off, schedules completion after duration seconds. Completion runs in one
 * coroutine that clears the playing flag, notifies the listener, resets any alpha fade to opaque,
 * and returns the object to its pool manager, or destroys it when it has none. AlphaProcess
 * separately fades all child materials' _AlphaFactor.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ProjectA;

/// <summary>
/// Particle을 Behaviour하는 FxBehaviour
/// </summary>
public class FxBehaviour : GameObjectExtend
{
	public delegate void FxEvent( FxBehaviour fxBehaviour );

	public float				duration;
	public bool					reuseFX;
	public bool 				autoComplete = true;
	public bool                 useLightProbe;

	Coroutine					_coroutine;
	Coroutine					_alphaCoroutine;
    bool                        _isPlaying;
	public FxBehaviour.FxEvent	OnComplteFxListener;

	List<Material>				_materialLists;
	Renderer[]					_renderers;

	[HideInInspector]
	public ParticleSystem[]		psArray = new ParticleSystem[0];

	public new void Awake()
	{
		base.Awake();

		psArray = gameObject.GetComponentsInChildren<ParticleSystem>();
        if( useLightProbe )
        {
            Renderer[] renderers = GetComponentsInChildren<Renderer>();
            foreach( var renderer in renderers )
                renderer.useLightProbes = true;
        }

        _isPlaying = false;

		// A duration of -1 means the effect runs until someone calls FxComplete.
		if( duration == -1 )
			autoComplete = false;
	}

    public bool IsPlaying()
    {
        return _isPlaying;
    }

	/// <summary>
	/// Fx를 실행시킴
	/// </summary>
	public void StartFx()
	{
		if( _coroutine != null )
		{
			StopCoroutine( _coroutine );
			_coroutine = null;
		}

		for( int i = 0; i < psArray.Length; ++i )
		{
			// Resetting time and simulating with restart set rewinds a reused system before Play.
			psArray[i].time = 0.0f;
			psArray[i].Simulate(0.0001f, false, true);
			psArray[i].Play();
		}

		// Set before FxComplete is scheduled: with a zero duration _return runs at once and reads
		// the flag.
		_isPlaying = true;

		if( autoComplete == true )
			FxComplete( duration );
	}

	/// <summary>
	/// Fx를 효과를 끝낸다
	/// </summary>
	/// <param name="delayTime">Delay time.</param>
	public void FxComplete( float delayTime = 0.0f)
	{
		Return( delayTime );
	}
	
	private void Return(float duration)
	{
		// Only one completion can be pending; a new call replaces the earlier timer.
		if( _coroutine != null )
			StopCoroutine(_coroutine);

		_coroutine = StartCoroutine( _return( duration ) );
	}

	public void OnDestroy()
	{
		if( GetGameObjectPoolManager() != null )
		{
			// Drops a destroyed instance from the manager's busy table so the pool no longer
			// tracks it.
			GetGameObjectPoolManager().RemovePoolObject(this);
		}
	}
	
	IEnumerator _return( float duration )
	{
		if( duration != 0.0f )
			yield return new WaitForSeconds( duration );

		_coroutine = null;

		// Completion happens once per StartFx; a second FxComplete without a restart stops here.
		if( _isPlaying == true )
			_isPlaying = false;
		else
			yield break;

		if( OnComplteFxListener != null )
			OnComplteFxListener( this );

		if( _materialLists != null && _alphaCoroutine != null )
		{
			StopCoroutine( _alphaCoroutine );

			// Reset to opaque so the next use of a pooled instance does not start faded.
			for( int i = 0; i < _materialLists.Count; i++ )
				_materialLists[i].SetFloat( "_AlphaFactor", 1.0f );
		}

		if( GetGameObjectPoolManager() != null )
		{
			GetGameObjectPoolManager().ReturnPoolObject(this);
		}else
		{
			Util.Destroy( this.gameObject );
		}
	}

	public void AlphaProcess( float duration, float from, float to )
	{
		// Unity's overloaded equality is true once the component is destroyed, so no coroutine is
		// started then.
		if( this == null )
			return;

		if( _alphaCoroutine != null )
			StopCoroutine( _alphaCoroutine );

		_alphaCoroutine = StartCoroutine( _alphaProcess( duration, from, to ) );
	}

	IEnumerator _alphaProcess( float duration, float from, float to )
	{
		float elapsedTime = 0.0f;

		if( _renderers == null )
            _renderers = GetComponentsInChildren<Renderer>();

		// Materials are gathered once from all renderers and reused by later fades and by the
		// reset in _return.
		if( _materialLists == null )
		{
			_materialLists = new List<Material>();

			for( int i = 0; i < _renderers.Length; i++ )
			{
				Material[] materials = _renderers[i].materials;

				for( int j = 0; j < materials.Length; j++ )
					_materialLists.Add( materials[j] );
			}
		}

		while( elapsedTime < duration )
		{
			// With duration 0.5, from 1 and to 0, alpha is 0.5 after 0.25 s; the final loop sets
			// the exact target, even when duration is zero or less.
			float alphaVal = Mathf.Lerp( from, to, elapsedTime / duration);
			
			for( int i = 0; i < _materialLists.Count; i++ )
				_materialLists[i].SetFloat( "_AlphaFactor", alphaVal );
			
			elapsedTime += TimeManager.GetDeltaTime();
			
			yield return null;
		}

		for( int i = 0; i < _materialLists.Count; i++ )
			_materialLists[i].SetFloat( "_AlphaFactor", to );
	}
}
