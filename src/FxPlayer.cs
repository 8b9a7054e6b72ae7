/*
 * Plays a particle system whenever the object is enabled with enablePlay set, using its own
 * ParticleSystem if none is assigned; onlyOnce stops replays after the first successful play.
 */
using UnityEngine;

/// <summary>
///  FX Player : Enable되면 FX 플레이
/// </summary>
public class FxPlayer : MonoBehaviour 
{
	public bool enablePlay;
	public bool onlyOnce;
	
	public ParticleSystem fxTarget;

	int playCount = 0;
	
	void OnEnable()
	{
		if( onlyOnce && playCount > 0)
			return;
		
		if( !enablePlay )
			return;
		
		if( null == fxTarget )
			fxTarget = GetComponent<ParticleSystem>();
		
		if( null == fxTarget )
			return;
		
		fxTarget.Play();
		playCount++;
	}
}
