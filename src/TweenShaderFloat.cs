using UnityEngine;

/// <summary>
/// Tweens a float property of the renderer's material (its own instance).
/// </summary>
[AddComponentMenu("NGUI/Tween/Tween Shader Float")]
public class TweenShaderFloat : UITweener
{
	public string propertyName = "_AlphaFactor";
	public float from = 0f;
	public float to = 1f;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		GetComponent<Renderer>().material.SetFloat(propertyName, from * (1f - factor) + to * factor);
	}
}
