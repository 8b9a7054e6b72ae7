/*
 * Is met when the assigned camera path animator's playing state equals isPlaying; with no animator
 * it is never met.
 */
using UnityEngine;

public class CinematicCondition_IsPlayingCameraPath : CinematicCondition {
	
	public CameraPathAnimator _cameraPathAniamtor;

	public bool isPlaying = false;
	
	public override bool CheckCondition()
	{
		if( _cameraPathAniamtor == false )
		{
			return false;
		}
		
		if( _cameraPathAniamtor.isPlaying == isPlaying )
		{
			return true;
		}
		
		return false;
	}
	

}
