/*
 * Sets the trail's length every frame from an animation curve, evaluated at the time elapsed since
 * Awake or since the last ResetTime.
 */
using UnityEngine;

public class TrailRendererTime : MonoBehaviour {
	float time;

	private TrailRenderer trailRenderer;

	public AnimationCurve AniCureve = new AnimationCurve(
		new Keyframe (0, 0), 
		new Keyframe (1, 1)
		);

	void Awake()
	{
		trailRenderer = GetComponent<TrailRenderer>();
		
		Material m = trailRenderer.sharedMaterial;
		if (m != null)
		{
			// This changes the shared material, so the render queue applies to every trail that
			// uses it.
			m.renderQueue = 3033;
		}
		
	}
	// Update is called once per frame
	void Update () {
		time += Time.deltaTime;
		if (trailRenderer != null) {
			trailRenderer.time = AniCureve.Evaluate(time);
		}

	}

	public void ResetTime()
	{
		time = 0;
	}

	public TrailRenderer GetTrailRenderer()
	{
		return trailRenderer;
	}
}
