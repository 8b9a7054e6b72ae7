using UnityEngine;

public class CinematicFunction_StartCinematic : CinematicFunction {

	public CameraPath _cameraPath;
	
	public override void OnUpdate()
	{
	}
	
	/// <summary>
	/// Snaps the camera to the path start at t = 0 without playing it, and completes at once.
	/// </summary>
	public override void OnUseFunction()
	{
		Camera cam = Singleton<CameraManager>.Instance.GetGameCamera();
		cam.transform.position = _cameraPath.GetPathPosition(0f);
		cam.transform.rotation = _cameraPath.GetPathRotation(0f);
		cam.fieldOfView = _cameraPath.GetPathFOV(0f);
		SetComplete();
	}
}
