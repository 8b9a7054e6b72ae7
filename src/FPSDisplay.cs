using UnityEngine;

/// <summary>
/// Debug overlay: shows the frame time and frame rate in the top-left corner while enabled.
/// </summary>
public class FPSDisplay : MonoBehaviour
{
	float _deltaTime;

	void Update()
	{
		// Smoothed over about ten frames.
		_deltaTime += (Time.unscaledDeltaTime - _deltaTime) * 0.1f;
	}

	void OnGUI()
	{
		if (_deltaTime <= 0f)
			return;

		GUI.Label(new Rect(0, 0, Screen.width, Screen.height / 50), string.Format("{0:0.0} ms ({1:0.} fps)", _deltaTime * 1000.0f, 1.0f / _deltaTime));
	}
}
