using UnityEngine;

/// <summary>
/// Fetches the renderer each frame without using it.
/// </summary>
public class BackgroundTexLog : MonoBehaviourExtend
{
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		Renderer renderer = GetComponent<Renderer>();
	}
}
