/*
 * At start, derives the visible height and width of the camera's view at the world origin's depth
 * from the vertical field of view and the aspect ratio.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraLog : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
		Camera cameraCompo = GetComponent<Camera>();
		float distance = Vector3.Distance(cameraCompo.transform.position, Vector3.zero);
		// Height is 2·d·tan(fov/2). For example, a fov of 60 at distance 10 gives about 11.55.
		float height = 2.0f * distance * Mathf.Tan( cameraCompo.fieldOfView * 0.5f * Mathf.Deg2Rad );
		float scale = 640 / Mathf.Tan( cameraCompo.fieldOfView * 0.5f * Mathf.Deg2Rad );
		float width = height * cameraCompo.aspect;
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
