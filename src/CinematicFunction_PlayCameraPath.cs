/*
 * Plays the camera path animation on the game camera's transform. It reports completion at once,
 * without waiting for the path to end.
 */
using UnityEngine;

public class CinematicFunction_PlayCameraPath : CinematicFunction {
	
	public CameraPathAnimator _cameraPathAnimator;

	public override void OnUpdate()
	{
		
	}
	
	public override void OnUseFunction()
	{
		if( _cameraPathAnimator )
		{
			_cameraPathAnimator.SetAnimationObject( Singleton<CameraManager>.Instance.GetGameCamera().transform );
			_cameraPathAnimator.Play();
		}
		
		// Completion is set even when no animator is assigned.
		SetComplete();
	}
	

}
