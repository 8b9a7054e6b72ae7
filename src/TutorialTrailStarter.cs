/*
 * Enables the trail once checkObject is on layer 20, then removes only this component so the
 * per-frame check stops.
 */
using UnityEngine;
using PigeonCoopToolkit.Effects.Trails;

public class TutorialTrailStarter : MonoBehaviour 
{
	public GameObject checkObject;
	public Trail trail;
	
	void Update (   ) 
	{
		if( checkObject.layer == 20 )
		{
			trail.enabled = true;
			Destroy( this );
		}
	}
}
