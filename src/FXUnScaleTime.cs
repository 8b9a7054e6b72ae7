using UnityEngine;

/// <summary>
/// Steps child particles by unscaled time so they keep moving while Time.timeScale is 0 or reduced.
/// </summary>
public class FXUnScaleTime : MonoBehaviour
{
	ParticleSystem[] _fxArray;
	
	// Use this for initialization
	void Awake()
	{
		// Get All Child
		_fxArray			= GetComponentsInChildren<ParticleSystem>();

		// With no particle systems the component disables itself so Update never runs.
		if( (_fxArray == null) || (_fxArray.Length == 0) )
		{
			this.enabled = false;
			return;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		for( int i = 0; i < _fxArray.Length; ++i )
			_fxArray[i].Simulate(Time.unscaledDeltaTime, false, false);
	}
}
