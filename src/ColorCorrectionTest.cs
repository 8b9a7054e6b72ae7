using UnityEngine;

public class ColorCorrectionTest : MonoBehaviour
{
	public float fadeInTime;
	public float fadeOutTime;
	public float colorCorrectionTime;
	
	public int   colorCorrectionIdx;
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	void OnEnable()
	{
		// Starts the color correction each time the object is enabled.
		Singleton<CameraManager>.Instance.PlayColorCorrection(fadeInTime, fadeOutTime, colorCorrectionTime, colorCorrectionIdx);
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
