/*
 * Records the native screen size, caps the width at 720 while keeping the aspect ratio, then waits
 * one frame and loads the PreTitle scene.
 */
using UnityEngine;
using System.Collections;

public class ProjectAInitialize : MonoBehaviour
{
	// Use this for initialization
	void Awake()
	{
	}

	private IEnumerator Start()
	{
		GameFramework.DisplayWidth = Screen.width;
		GameFramework.DisplayHeight = Screen.height;

		// A 1080x1920 screen gives a ratio of about 1.78 and becomes 720x1280.
		float currentAspectRatio = (float)Screen.height / Screen.width;

		if (Screen.width >= 720)
			Screen.SetResolution(720, (int)(720f * currentAspectRatio), true);

		yield return null;

		Application.LoadLevel("PreTitle");
	}

	// Update is called once per frame
	void Update()
	{

	}
}
