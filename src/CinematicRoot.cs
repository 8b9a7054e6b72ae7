/*
 * Init puts the game camera at the start of startCameraPath, copying its position, rotation and
 * field of view at t = 0. It does nothing without a path or a camera.
 */
using UnityEngine;

public class CinematicRoot : MonoBehaviourExtend {
	
	public CameraPath		startCameraPath;

	public void Init () 
	{
		if( startCameraPath )
		{
			Camera cam = Singleton<CameraManager>.Instance.GetGameCamera();
			if( cam != null )
			{
				cam.transform.position = startCameraPath.GetPathPosition(0f);
				cam.transform.rotation = startCameraPath.GetPathRotation(0f);
				cam.fieldOfView = startCameraPath.GetPathFOV(0f);
			}
		}
	}
}
